namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Element names of the application schema, portrayal catalogue and content information parts.
    /// </summary>
    internal static class NAP_CONSTANTS
    {
        public const string PARAM_RELATION = "subject";
        public const string APPLICATIONSCHEMAINFORMATION = "MD_ApplicationSchemaInformation";
        public const string NAME = "name";
        public const string SCHEMALANGUAGE = "schemaLanguage";
        public const string CONSTRAINTLANGUAGE = "constraintLanguage";
        public const string APPLICATIONSCHEMAASCII = "schemaAscii";
        public const string GRAPHICSFILE = "graphicsFile";
        public const string SOFTWAREDEVFILE = "softwareDevelopmentFile";
        public const string SOFTWAREDEVFILEFORMAT = "softwareDevelopmentFileFormat";
        public const string PORTRAYALCATALOGUEREFERENCE = "MD_PortrayalCatalogueReference";
        public const string PORTRAYALCATALOGUECITATION = "portrayalCatalogueCitation";
        public const string CITATION = "CI_Citation";
        public const string MD_FEATURECATALOGUEDESC = "gmd:MD_FeatureCatalogueDescription";
        public const string MD_FEATURECATALOGUEDESCRIPTION = "MD_FeatureCatalogueDescription";
        public const string MD_COVERAGEDESC = "gmd:MD_CoverageDescription";
        public const string MD_COVERAGEDESCRIPTION = "MD_CoverageDescription";
        public const string MD_IMAGEDESCRIPTION = "gmd:MD_ImageDescription";
        public const string COMPLIANCECODE = "complianceCode";
        public const string LANGUAGE = "language";
        public const string INCLUDEDWITHDS = "includedWithDataset";
        public const string FEATURETYPES = "featureTypes";
        public const string FEATURECATALOGUECITATION = "featureCatalogueCitation";
        public const string ATTRIBUTEDESCRIPTION = "attributeDescription";
        public const string CONTENTTYPE = "contentType";
        public const string DIMENSION = "dimension";
        public const string MD_IMAGINGCONDCODE = MetadataManager.GMD;
        public const string ISO_MD_IMAGINGCONDCODE = "MD_ImagingConditionCode";
        public const string HREF_MD_IMAGINGCONDCODE = MetadataManager.GMD_Namespace;
    }
}
