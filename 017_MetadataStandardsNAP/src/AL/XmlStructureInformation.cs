namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Prefixes and namespace URLs of the ISO 19139 document that the metadata manager writes.
    /// </summary>
    internal static class XmlStructureInformation
    {
        public const string GmdPrefix = MetadataManager.GMD;
        public const string GmdUrl = MetadataManager.GMD_Namespace;
        public const string GcoPrefix = MetadataManager.GCO;
        public const string GcoUrl = MetadataManager.GCO_Namespace;
        public const string GmlPrefix = MetadataManager.GML;
        public const string GmlUrl = MetadataManager.GML_Namespace;
        public const string SrvPrefix = MetadataManager.SRV;
        public const string SrvUrl = MetadataManager.SRV_Namespace;
        public const string GtsPrefix = MetadataManager.GTS;
        public const string GtsUrl = MetadataManager.GTS_Namespace;
        public const string XLinkPrefix = MetadataManager.XLINK;
        public const string XLinkUrl = MetadataManager.XLINK_Namespace;
    }
}
