namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string ExportDataToGeoRSS_out_file_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_out_file_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToGeoRSS_out_file_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_out_file_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_field_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_field_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_mode_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_mode_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_mode_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_mode_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_mode_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_mode_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_units_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_units_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_units_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_units_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_units_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_units_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_value_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_value_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_value_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_value_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_altitude_value_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_altitude_value_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_boundaries_type_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_boundaries_type_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_boundaries_type_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_boundaries_type_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_boundaries_type_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_boundaries_type_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_by_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_by_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_by_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_by_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_by_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_by_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_field_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_field_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_class_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_class_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_end_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_end_field_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_end_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_end_field_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_end_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_end_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extent_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_extent_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extent_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_extent_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extent_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_extent_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extrude_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_extrude_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extrude_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_extrude_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_extrude_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_extrude_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_image_format_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_image_format_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_image_format_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_image_format_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_image_format_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_image_format_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_in_features_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_in_features_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_in_features_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_in_features_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_by_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_by_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_by_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_by_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_by_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_by_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_field_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_field_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_points_location_Description {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_points_location_Description", resourceCulture);
            }
        }
        
        public static string ExportDataToKML_label_points_location_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToKML_label_points_location_DisplayName", resourceCulture);
            }
        }
    }
}
