namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string AppendRasterZonalStatistics_in_features_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_features_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_raster_Description {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_raster_Description", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_raster_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_raster_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_raster_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_raster_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_count_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_count_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_count_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_count_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_count_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_count_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_max_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_max_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_max_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_max_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_max_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_max_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_mean_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_mean_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_mean_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_mean_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_mean_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_mean_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_min_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_min_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_min_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_min_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_min_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_min_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_range_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_range_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_range_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_range_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_range_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_range_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_std_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_std_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_std_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_std_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_std_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_std_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_sum_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_sum_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_sum_field_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_sum_field_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_in_statistics_sum_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_in_statistics_sum_Tooltip", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_out_table_Description {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_out_table_Description", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_out_table_DisplayName {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_out_table_DisplayName", resourceCulture);
            }
        }

        public static string AppendRasterZonalStatistics_out_table_Tooltip {
            get {
                return ResourceManager.GetString("AppendRasterZonalStatistics_out_table_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_id_field_name_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_id_field_name_Description", resourceCulture);
            }
        }

        public static string AttractFeatures_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_id_field_name_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_id_field_name_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_id_field_name_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_id_field_name_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_crossing_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_crossing_Description", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_crossing_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_crossing_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_crossing_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_crossing_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_crossing_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_crossing_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_Description", resourceCulture);
            }
        }
    }
}
