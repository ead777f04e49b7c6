namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    /// Prefixes, namespaces and element names that the manager's parts name without a class.
    /// </summary>
    public partial class MetadataManager
    {
        private const string USEGNAMESPACEPREFIX = GMD;
        private const string GNAMESPACEDATA = GMD_Namespace;
        private const string XsiNamespaceName = GMD;
        private const string XsiNamespaceUri = GMD_Namespace;
        private const string IdentificationInfo = "/MD_Metadata/identificationInfo/MD_DataIdentification";
        private const string XML_ELEM_EXTENT = "EX_Extent";
        private const string XML_ELEM_EX_EXTENT = "EX_GeographicDescription";
        private const string XML_ELEM_EXTENT_TYPE_CODE = "extentTypeCode";
        private const string XML_ELEM_WEST_LONGITUDE = "westBoundLongitude";
        private const string XML_ELEM_EAST_LONGITUDE = "eastBoundLongitude";
        private const string XML_ELEM_SOUTH_LATITUDE = "southBoundLatitude";
        private const string XML_ELEM_NORTH_LATITUDE = "northBoundLatitude";
        private const string XML_ELEM_GEOG_ID = "geographicIdentifier";
        private const string XML_ELEM_STRING = "CharacterString";
        private const string XML_ELEM_BOUNDING_BOX = "EX_GeographicBoundingBox";
        private const string XML_ELEM_BOUNDING_POLYGON = "EX_BoundingPolygon";
        private const string XML_ELEM_INSTANT = "TimeInstant";
        private const string XML_ELEM_TIMEPERIOD = "TimePeriod";
        private const string XML_ELEM_SPATIAL_EXTENT = "geographicElement";
        private const string XML_ELEM_TEMPORAL_EXTENT = "EX_TemporalExtent";
        private const string XML_ELEM_SPATIAL_TEMPORAL_EXTENT = "EX_SpatialTemporalExtent";
    }
}
