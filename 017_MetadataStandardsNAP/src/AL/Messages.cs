namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Argument names and profile that the manager's checks and NAP contact writing give.
    /// </summary>
    internal static class SystemMessages
    {
        public const string ERROR_DATA_MISSING = "data";
    }

    internal static class NAPMessageNames
    {
        public const string ArgumentNullExceptionMessage = "data";
    }

    internal static class CORE_CONSTANTS
    {
        public const string NODE_NULL = "node";
    }

    internal static class C
    {
        public const string NAP_DEFAULT_PROFILE = MetadataManager.GMD_Namespace;
    }

    internal static class XmlType
    {
        public const string none = MetadataManager.GMD_Namespace;
    }
}
