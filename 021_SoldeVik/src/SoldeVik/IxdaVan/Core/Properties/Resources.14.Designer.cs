namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        public static string Export2Gpx_keep_additional_attributes_DisplayName {
            get {
                return ResourceManager.GetString("Export2Gpx_keep_additional_attributes_DisplayName", resourceCulture);
            }
        }
        public static string Export2Gpx_keep_additional_attributes_Tooltip {
            get {
                return ResourceManager.GetString("Export2Gpx_keep_additional_attributes_Tooltip", resourceCulture);
            }
        }
        public static string Export2Gpx_use_zero_date_Description {
            get {
                return ResourceManager.GetString("Export2Gpx_use_zero_date_Description", resourceCulture);
            }
        }
        public static string Export2Gpx_use_zero_date_DisplayName {
            get {
                return ResourceManager.GetString("Export2Gpx_use_zero_date_DisplayName", resourceCulture);
            }
        }
        public static string Export2Gpx_use_zero_date_Tooltip {
            get {
                return ResourceManager.GetString("Export2Gpx_use_zero_date_Tooltip", resourceCulture);
            }
        }
        public static string Export2Gpx_utc_timezone_Description {
            get {
                return ResourceManager.GetString("Export2Gpx_utc_timezone_Description", resourceCulture);
            }
        }
        public static string Export2Gpx_utc_timezone_DisplayName {
            get {
                return ResourceManager.GetString("Export2Gpx_utc_timezone_DisplayName", resourceCulture);
            }
        }
        public static string Export2Gpx_utc_timezone_Tooltip {
            get {
                return ResourceManager.GetString("Export2Gpx_utc_timezone_Tooltip", resourceCulture);
            }
        }
        public static string ExportCoordinates_angular_units_format_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_angular_units_format_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_fields_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_fields_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_in_features_Description {
            get {
                return ResourceManager.GetString("ExportCoordinates_in_features_Description", resourceCulture);
            }
        }
        public static string ExportCoordinates_in_features_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_in_features_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_in_features_Tooltip {
            get {
                return ResourceManager.GetString("ExportCoordinates_in_features_Tooltip", resourceCulture);
            }
        }
        public static string ExportCoordinates_out_file_Description {
            get {
                return ResourceManager.GetString("ExportCoordinates_out_file_Description", resourceCulture);
            }
        }
        public static string ExportCoordinates_out_file_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_out_file_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_out_file_Tooltip {
            get {
                return ResourceManager.GetString("ExportCoordinates_out_file_Tooltip", resourceCulture);
            }
        }
        public static string ExportCoordinates_point_type_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_point_type_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_source_fields_Description {
            get {
                return ResourceManager.GetString("ExportCoordinates_source_fields_Description", resourceCulture);
            }
        }
        public static string ExportCoordinates_source_fields_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_source_fields_DisplayName", resourceCulture);
            }
        }
        public static string ExportCoordinates_source_fields_Tooltip {
            get {
                return ResourceManager.GetString("ExportCoordinates_source_fields_Tooltip", resourceCulture);
            }
        }
        public static string ExportCoordinates_spatial_ref_Description {
            get {
                return ResourceManager.GetString("ExportCoordinates_spatial_ref_Description", resourceCulture);
            }
        }
        public static string ExportCoordinates_spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString("ExportCoordinates_spatial_ref_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_link_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_link_field_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_link_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_link_field_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_link_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_link_field_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_summary_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_summary_field_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_summary_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_summary_field_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_summary_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_summary_field_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_title_field_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_title_field_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_title_field_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_title_field_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_entry_title_field_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_entry_title_field_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_author_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_author_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_author_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_author_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_author_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_author_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_link_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_link_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_link_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_link_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_link_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_link_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_title_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_title_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_title_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_title_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_feed_title_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_feed_title_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_format_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_format_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_format_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_format_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_format_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_format_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_in_features_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_in_features_Description", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_in_features_DisplayName {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_in_features_DisplayName", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_in_features_Tooltip {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_in_features_Tooltip", resourceCulture);
            }
        }
        public static string ExportDataToGeoRSS_out_file_Description {
            get {
                return ResourceManager.GetString("ExportDataToGeoRSS_out_file_Description", resourceCulture);
            }
        }
    }
}
