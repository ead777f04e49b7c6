namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Bridge for a platform-neutral coded value domain
    /// </summary>
    public interface IXtCodedValueDomainBridge : IXtDomainBridge
    {
        /// <summary>
        /// Codes are read by position from 0 to CodeCount minus 1, and GetName and GetValue use the
        /// same index.
        /// </summary>
        int CodeCount { get; }

        void AddCode(object value, string name);
        void DeleteCode(object value);
        string GetName(int index);
        object GetValue(int index);
    }
}
