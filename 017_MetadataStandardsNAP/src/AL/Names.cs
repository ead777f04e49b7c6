namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Element names of the citation and application schema parts, and the argument names their checks give.
    /// </summary>
    internal static class Names
    {
        public const string NODE_PARAMETER_NAME = "e";
        public const string TEXT_PARAMETER_NAME = "x";
        public const string CODELIST_TAG = MetadataManager.GMD;
        public const string LOCATION_VALUE = MetadataManager.GMD_Namespace;
        public const string CI_CITATION_TAG = "CI_Citation";
        public const string CI_DATE_TAG = "CI_Date";
        public const string CI_DATETYPECODE_TAG = "CI_DateTypeCode";
        public const string CI_IDENTIFIER_TAG = "MD_Identifier";
        public const string CI_PRESENTATIONFORMCODE_TAG = "CI_PresentationFormCode";
        public const string CI_RESPONSIBLEPARTY_TAG = "CI_ResponsibleParty";
        public const string CI_SERIES_TAG = "CI_Series";
        public const string TITLE_TAG = "title";
        public const string ALTERNATE_TITLE_TAG = "alternateTitle";
        public const string DATE_TAG = "date";
        public const string EDITION_TAG = "edition";
        public const string EDITION_DATE_TAG = "editionDate";
        public const string IDENTIFIER_TAG = "identifier";
        public const string CITEDRESPONSIBLEPARTY_TAG = "citedResponsibleParty";
        public const string PRESENTATIONFORM_TAG = "presentationForm";
        public const string SERIES_TAG = "series";
        public const string OTHERCITATIONDETAILS_TAG = "otherCitationDetails";
        public const string COLLECTIVETITLE_TAG = "collectiveTitle";
        public const string ISBN_TAG = "ISBN";
        public const string ISSN_TAG = "ISSN";
        public const string NAME_TAG = "name";
        public const string SCHEMALANGUAGE_TAG = "schemaLanguage";
        public const string CONSTRAINTLANGUAGE_TAG = "constraintLanguage";
        public const string SCHEMAASCII_TAG = "schemaAscii";
        public const string GRAPHICSFILE_TAG = "graphicsFile";
        public const string SOFTWAREDEVELOPMENTFILE_TAG = "softwareDevelopmentFile";
        public const string SOFTWAREDEVELOPMENTFILEFORMAT_TAG = "softwareDevelopmentFileFormat";
    }
}
