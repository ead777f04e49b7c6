namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// The messages of the statistics properties' errors.
    /// </summary>
    internal static class Strings
    {
        public const string FeatureExceptionPropertiesCanNotSetWhenReadOnly = "Properties can not be set when read only.";
        public const string FeatureExceptionCannotRemovePropertyNotCommited = "Cannot remove a property that is not committed.";
    }
}
