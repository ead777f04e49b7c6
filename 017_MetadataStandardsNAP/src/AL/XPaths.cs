namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Paths (PR_) and element names (MN_) of the ISO 19139 document that the metadata manager reads and writes.
    /// </summary>
    internal static class XPaths
    {
        public const string RootNodes = "/MD_Metadata/contact";
        public const string Contact = MetadataManager.GMD;
        public const string ContactInformation = "CI_ResponsibleParty";
        public const string PR_MD_DATA_IDENTIFICATION = "/MD_Metadata/identificationInfo/MD_DataIdentification";
        public const string PR_SV_SERVICE_IDENTIFICATION = "/MD_Metadata/identificationInfo/SV_ServiceIdentification";
        public const string PR_SV_SERVICE_MAINTENANCE_INFORMATION = "/resourceMaintenance";
        public const string PR_BROWSE_GRAPHIC = "/graphicOverview";
        public const string PR_KEYWORDS = "/descriptiveKeywords";
        public const string PR_MD_REFERENCE_SYSTEM_INFORMATION = "/MD_Metadata/referenceSystemInfo";
        public const string MN_MD_MAINTENANCE_INFORMATION = "MD_MaintenanceInformation";
        public const string MN_MD_REFERENCE_SYSTEM_MD_REFERENCE_SYSTEM = "MD_ReferenceSystem";
        public const string MN_MD_DATA_IDENTIFICATION_BROWSE_GRAPHIC = "MD_BrowseGraphic";
        public const string MN_MD_DATA_IDENTIFICATION_KEYWORDS = "MD_Keywords";
    }
}
