namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Element names of the band, range dimension, series and time parts, with the gmd prefix and namespace.
    /// </summary>
    internal static class Constants
    {
        public const string _PrefixGMD = MetadataManager.GMD;
        public const string _NamespaceGMD = MetadataManager.GMD_Namespace;
        public const string _ElementMDRangeDimension = "MD_RangeDimension";
        public const string _ElementMDBand = "MD_Band";
        public const string _ElementMASequenceIdentifier = "sequenceIdentifier";
        public const string _ElementMDDescriptor = "descriptor";
        public const string _ElementMDMaxValue = "maxValue";
        public const string _ElementMDMinValue = "minValue";
        public const string _ElementMDUnits = "units";
        public const string _ElementMDPeakResponse = "peakResponse";
        public const string _ElementMDBitsPerValue = "bitsPerValue";
        public const string _ElementMDToneGradation = "toneGradation";
        public const string _ElementMDScaleFactor = "scaleFactor";
        public const string _ElementMDOffset = "offset";
        public const string _ElementCICitationSeries = "CI_Series";
        public const string _ElementCISeriesName = "name";
        public const string _ElementCISeriesIssueIdentification = "issueIdentification";
        public const string _ElementCISeriesPage = "page";
        public const string _ElementEXExtentTypeCode = "extentTypeCode";
        public const string _ElementEXPolygon = "polygon";
        public const string _ElementGMLTimeInstant = "TimeInstant";
        public const string _ElementGMLTimePeriod = "TimePeriod";
        public const string _ElementGMLTimePosition = "timePosition";
        public const string _ElementGMLBeginPosition = "beginPosition";
        public const string _ElementGMLEndPosition = "endPosition";
    }
}
