namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {

        public static string GeometryAggregationType_NO {
            get {
                return ResourceManager.GetString("GeometryAggregationType_NO", resourceCulture);
            }
        }

        public static string GeometryAggregationType_NO_Description {
            get {
                return ResourceManager.GetString("GeometryAggregationType_NO_Description", resourceCulture);
            }
        }

        public static string GeometryAggregationType_POLYGON {
            get {
                return ResourceManager.GetString("GeometryAggregationType_POLYGON", resourceCulture);
            }
        }

        public static string GeometryAggregationType_POLYGON_Description {
            get {
                return ResourceManager.GetString("GeometryAggregationType_POLYGON_Description", resourceCulture);
            }
        }

        public static string GeometryAggregationType_POLYLINE {
            get {
                return ResourceManager.GetString("GeometryAggregationType_POLYLINE", resourceCulture);
            }
        }

        public static string GeometryAggregationType_POLYLINE_Description {
            get {
                return ResourceManager.GetString("GeometryAggregationType_POLYLINE_Description", resourceCulture);
            }
        }

        public static string GeometryParameter_ACRES {
            get {
                return ResourceManager.GetString("GeometryParameter_ACRES", resourceCulture);
            }
        }

        public static string GeometryParameter_AREA {
            get {
                return ResourceManager.GetString("GeometryParameter_AREA", resourceCulture);
            }
        }

        public static string GeometryParameter_HECTARES {
            get {
                return ResourceManager.GetString("GeometryParameter_HECTARES", resourceCulture);
            }
        }

        public static string GeometryParameter_LENGTH {
            get {
                return ResourceManager.GetString("GeometryParameter_LENGTH", resourceCulture);
            }
        }

        public static string GeometryParameter_PERIMETER {
            get {
                return ResourceManager.GetString("GeometryParameter_PERIMETER", resourceCulture);
            }
        }

        public static string GeometryType_Line {
            get {
                return ResourceManager.GetString("GeometryType_Line", resourceCulture);
            }
        }

        public static string GeometryType_Multipatch {
            get {
                return ResourceManager.GetString("GeometryType_Multipatch", resourceCulture);
            }
        }

        public static string GeometryType_Multipoint {
            get {
                return ResourceManager.GetString("GeometryType_Multipoint", resourceCulture);
            }
        }

        public static string GeometryType_Point {
            get {
                return ResourceManager.GetString("GeometryType_Point", resourceCulture);
            }
        }

        public static string GeometryType_Point_Description {
            get {
                return ResourceManager.GetString("GeometryType_Point_Description", resourceCulture);
            }
        }

        public static string GeometryType_Polygon {
            get {
                return ResourceManager.GetString("GeometryType_Polygon", resourceCulture);
            }
        }

        public static string GeometryType_Polygon_Description {
            get {
                return ResourceManager.GetString("GeometryType_Polygon_Description", resourceCulture);
            }
        }

        public static string GeometryType_Polyline {
            get {
                return ResourceManager.GetString("GeometryType_Polyline", resourceCulture);
            }
        }

        public static string GeometryType_Polyline_Description {
            get {
                return ResourceManager.GetString("GeometryType_Polyline_Description", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_GEO_Description {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_GEO_Description", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_GEO_DisplayName {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_GEO_DisplayName", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_GML_Description {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_GML_Description", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_GML_DisplayName {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_GML_DisplayName", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_SIMPLE_Description {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_SIMPLE_Description", resourceCulture);
            }
        }

        public static string GeoRssFeedFormat_SIMPLE_DisplayName {
            get {
                return ResourceManager.GetString("GeoRssFeedFormat_SIMPLE_DisplayName", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_COMMENT {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_COMMENT", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_COMMENT_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_COMMENT_Description", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_DATETIME {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_DATETIME", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_DATETIME_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_DATETIME_Description", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_DESCRIPTION {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_DESCRIPTION", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_DESCRIPTION_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_DESCRIPTION_Description", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_ELEVATION {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_ELEVATION", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_ELEVATION_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_ELEVATION_Description", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_NAME {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_NAME", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_NAME_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_NAME_Description", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_SYMBOL {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_SYMBOL", resourceCulture);
            }
        }

        public static string GPXAttributeTypes_SYMBOL_Description {
            get {
                return ResourceManager.GetString("GPXAttributeTypes_SYMBOL_Description", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_ROUTEPOINTS {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_ROUTEPOINTS", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_ROUTEPOINTS_Description {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_ROUTEPOINTS_Description", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_ROUTES {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_ROUTES", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_ROUTES_Description {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_ROUTES_Description", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_TRACKPOINTS {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_TRACKPOINTS", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_TRACKPOINTS_Description {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_TRACKPOINTS_Description", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_TRACKS {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_TRACKS", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_TRACKS_Description {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_TRACKS_Description", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_WAYPOINTS {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_WAYPOINTS", resourceCulture);
            }
        }

        public static string GPXGeometryTypes_WAYPOINTS_Description {
            get {
                return ResourceManager.GetString("GPXGeometryTypes_WAYPOINTS_Description", resourceCulture);
            }
        }

        public static string GpxObjectType_ROUTE {
            get {
                return ResourceManager.GetString("GpxObjectType_ROUTE", resourceCulture);
            }
        }

        public static string GpxObjectType_ROUTE_Description {
            get {
                return ResourceManager.GetString("GpxObjectType_ROUTE_Description", resourceCulture);
            }
        }

        public static string GpxObjectType_TRACK {
            get {
                return ResourceManager.GetString("GpxObjectType_TRACK", resourceCulture);
            }
        }

        public static string GpxObjectType_TRACK_Description {
            get {
                return ResourceManager.GetString("GpxObjectType_TRACK_Description", resourceCulture);
            }
        }

        public static string GpxObjectType_WAYPOINT {
            get {
                return ResourceManager.GetString("GpxObjectType_WAYPOINT", resourceCulture);
            }
        }

        public static string GpxObjectType_WAYPOINT_Description {
            get {
                return ResourceManager.GetString("GpxObjectType_WAYPOINT_Description", resourceCulture);
            }
        }

        public static string GroupingIndexType_DISTINCTS_AND_OTHERS {
            get {
                return ResourceManager.GetString("GroupingIndexType_DISTINCTS_AND_OTHERS", resourceCulture);
            }
        }

        public static string GroupingIndexType_GROUPS_INDEXES {
            get {
                return ResourceManager.GetString("GroupingIndexType_GROUPS_INDEXES", resourceCulture);
            }
        }

        public static string HandlingTopologicalErrors_FLAG_ERRORS {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_FLAG_ERRORS", resourceCulture);
            }
        }

        public static string HandlingTopologicalErrors_FLAG_ERRORS_Description {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_FLAG_ERRORS_Description", resourceCulture);
            }
        }
    }
}
