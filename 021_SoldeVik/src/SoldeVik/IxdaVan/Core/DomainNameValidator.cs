namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Helper class for 'Domain' name validation.
    /// </summary>
    public abstract class DomainNameValidator
    {
        /// <summary>
        /// Abstract contract: one answer for yes or no, the other returns a string for the name.
        /// </summary>
        public abstract bool IsValid(string name);
        public abstract string Validate(string name);
    }
}
