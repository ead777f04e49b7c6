namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Prefixes and element names of the data quality, lineage and number parts.
    /// </summary>
    internal static class XMLMD
    {
        /// <summary>Namespaces of the elements.</summary>
        internal static class CodeSpace
        {
            public const string GMD = MetadataManager.GMD_Namespace;
            public const string URI_XForms = MetadataManager.GCO_Namespace;
            public const string URI_CT_Codelist = MetadataManager.GMD_Namespace;
        }

        public const string decimal_nodeID = MetadataManager.GCO;
        public const string charString = "CharacterString";
        public const string integer_nodeID = "Integer";
        public const string real__nodeID = "Real";
        public const string CharacterString_nodeID = MetadataManager.GMD;
        public const string gmd_DQ_DataQuality_nodeID = MetadataManager.GMD;
        public const string DQ_DataQuality_nodeID = "DQ_DataQuality";
        public const string LI_Lineage_nodeID = "LI_Lineage";
        public const string scope_nodeID = "scope";
        public const string report_nodeID = "report";
        public const string lineage_nodeID = "lineage";
        public const string statement_nodeID = "statement";
        public const string processStep_nodeID = "processStep";
        public const string source_nodeID = "source";
        public const string CI_ResponsibleParty_nodeID = "CI_ResponsibleParty";
    }
}
