namespace IxdaVan
{
    /// <summary>
    /// Messages of the workspace domain manager's argument checks.
    /// </summary>
    internal static class ArgumentErrorStrings
    {
        internal const string InvalidDomainKind = "The domain is neither a coded value domain nor a range domain.";
    }

    /// <summary>
    /// Messages and names that the workspace domain manager reports.
    /// </summary>
    internal static class ExceptionErrorStrings
    {
        internal const string DomainIsNotConvertableToESRIDomain = "The domain cannot be converted to a geodatabase domain.";
        internal const string CodedValueDomain = "Coded value domain";
        internal const string RangeDomain = "Range domain";
        internal const string UnknownDomain = "Unknown domain";
    }
}
