namespace SoldeVik.IxdaVan.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string CalculateGeometry_measurement_type_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_measurement_type_DisplayName", resourceCulture);
            }
        }

        public static string CalculateGeometry_out_features_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_out_features_DisplayName", resourceCulture);
            }
        }

        public static string CalculateGeometry_spatial_ref_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_spatial_ref_Description", resourceCulture);
            }
        }

        public static string CalculateGeometry_spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_spatial_ref_DisplayName", resourceCulture);
            }
        }

        public static string CalculateGeometry_spatial_ref_Tooltip {
            get {
                return ResourceManager.GetString("CalculateGeometry_spatial_ref_Tooltip", resourceCulture);
            }
        }

        public static string CalculateGeometry_unknown_sr_units_Description {
            get {
                return ResourceManager.GetString("CalculateGeometry_unknown_sr_units_Description", resourceCulture);
            }
        }

        public static string CalculateGeometry_unknown_sr_units_DisplayName {
            get {
                return ResourceManager.GetString("CalculateGeometry_unknown_sr_units_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_in_features_Description {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_in_features_Description", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_in_features_DisplayName {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_in_features_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_in_features_Label {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_in_features_Label", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_in_features_Tooltip {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_in_features_Tooltip", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_out_feature_class_Description {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_out_feature_class_Description", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_out_feature_class_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_out_feature_class_Label {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_out_feature_class_Label", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_out_feature_class_Tooltip", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_part_id_field_name_Description {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_part_id_field_name_Description", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_part_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_part_id_field_name_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_part_id_field_name_Label {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_part_id_field_name_Label", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_part_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_part_id_field_name_Tooltip", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_polygon_id_field_name_Description {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_polygon_id_field_name_Description", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_polygon_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_polygon_id_field_name_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_polygon_id_field_name_Label {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_polygon_id_field_name_Label", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_polygon_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_polygon_id_field_name_Tooltip", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_width_field_name_Description {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_width_field_name_Description", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_width_field_name_DisplayName {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_width_field_name_DisplayName", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_width_field_name_Label {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_width_field_name_Label", resourceCulture);
            }
        }

        public static string CalculatePolygonWidth_width_field_name_Tooltip {
            get {
                return ResourceManager.GetString("CalculatePolygonWidth_width_field_name_Tooltip", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_max_Description {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_max_Description", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_max_DisplayName {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_max_DisplayName", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_max_Label {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_max_Label", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_min_Description {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_min_Description", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_min_DisplayName {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_min_DisplayName", resourceCulture);
            }
        }

        public static string CenterLinesOutside_cutoff_distance_min_Tooltip {
            get {
                return ResourceManager.GetString("CenterLinesOutside_cutoff_distance_min_Tooltip", resourceCulture);
            }
        }

        public static string CenterLinesOutside_in_features_Description {
            get {
                return ResourceManager.GetString("CenterLinesOutside_in_features_Description", resourceCulture);
            }
        }

        public static string CenterLinesOutside_in_features_DisplayName {
            get {
                return ResourceManager.GetString("CenterLinesOutside_in_features_DisplayName", resourceCulture);
            }
        }

        public static string CenterLinesOutside_in_features_Tooltip {
            get {
                return ResourceManager.GetString("CenterLinesOutside_in_features_Tooltip", resourceCulture);
            }
        }

        public static string ChangeDirectionMethod_Any {
            get {
                return ResourceManager.GetString("ChangeDirectionMethod_Any", resourceCulture);
            }
        }

        public static string ChangeDirectionMethod_Slope3D {
            get {
                return ResourceManager.GetString("ChangeDirectionMethod_Slope3D", resourceCulture);
            }
        }

        public static string Common_Error_EmptyOrInvalidExtent {
            get {
                return ResourceManager.GetString("Common_Error_EmptyOrInvalidExtent", resourceCulture);
            }
        }

        public static string Common_Error_InvalidInputDataType {
            get {
                return ResourceManager.GetString("Common_Error_InvalidInputDataType", resourceCulture);
            }
        }

        public static string ConcaveHull_allow_holes_Description {
            get {
                return ResourceManager.GetString("ConcaveHull_allow_holes_Description", resourceCulture);
            }
        }

        public static string ConcaveHull_allow_holes_DisplayName {
            get {
                return ResourceManager.GetString("ConcaveHull_allow_holes_DisplayName", resourceCulture);
            }
        }

        public static string ConcaveHull_group_by_fields_Description {
            get {
                return ResourceManager.GetString("ConcaveHull_group_by_fields_Description", resourceCulture);
            }
        }
    }
}
