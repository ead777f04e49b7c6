namespace SoldeVik.IxdaVan.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string ExtractRasterZonalStatistics_in_statistics_std_field_Tooltip {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_in_statistics_std_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_in_statistics_std_Tooltip {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_in_statistics_std_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_in_statistics_sum_DisplayName {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_in_statistics_sum_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_in_statistics_sum_field_Tooltip {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_in_statistics_sum_field_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_in_statistics_sum_Tooltip {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_in_statistics_sum_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_out_table_Description {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_out_table_Description", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_out_table_DisplayName {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_out_table_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractRasterZonalStatistics_out_table_Tooltip {
            get {
                return ResourceManager.GetString("ExtractRasterZonalStatistics_out_table_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Centroids_group_by_field_Description {
            get {
                return ResourceManager.GetString("Features2Centroids_group_by_field_Description", resourceCulture);
            }
        }
        
        public static string Features2Centroids_group_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Features2Centroids_group_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Centroids_group_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Features2Centroids_group_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Centroids_in_features_Description {
            get {
                return ResourceManager.GetString("Features2Centroids_in_features_Description", resourceCulture);
            }
        }
        
        public static string Features2Centroids_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Features2Centroids_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Centroids_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Features2Centroids_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Features2Centroids_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Features2Centroids_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Centroids_point_location_DisplayName {
            get {
                return ResourceManager.GetString("Features2Centroids_point_location_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Centroids_weight_by_field_Description {
            get {
                return ResourceManager.GetString("Features2Centroids_weight_by_field_Description", resourceCulture);
            }
        }
        
        public static string Features2Centroids_weight_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Features2Centroids_weight_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Centroids_weight_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Features2Centroids_weight_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Points_EqPointsInterval_interval_Description {
            get {
                return ResourceManager.GetString("Features2Points_EqPointsInterval_interval_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_EqPointsInterval_interval_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_EqPointsInterval_interval_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_EqPointsInterval_point_direction_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_EqPointsInterval_point_direction_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_EqPointsNumber_points_number_Description {
            get {
                return ResourceManager.GetString("Features2Points_EqPointsNumber_points_number_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_EqPointsNumber_points_number_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_EqPointsNumber_points_number_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_id_field_name_Description {
            get {
                return ResourceManager.GetString("Features2Points_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("Features2Points_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Points_in_features_Description {
            get {
                return ResourceManager.GetString("Features2Points_in_features_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Features2Points_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Points_interval_Description {
            get {
                return ResourceManager.GetString("Features2Points_interval_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_interval_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_interval_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_interval_Tooltip {
            get {
                return ResourceManager.GetString("Features2Points_interval_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Points_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Features2Points_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Features2Points_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Features2Points_point_type_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_point_type_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_points_number_Description {
            get {
                return ResourceManager.GetString("Features2Points_points_number_Description", resourceCulture);
            }
        }
        
        public static string Features2Points_points_number_DisplayName {
            get {
                return ResourceManager.GetString("Features2Points_points_number_DisplayName", resourceCulture);
            }
        }
        
        public static string Features2Points_points_number_Tooltip {
            get {
                return ResourceManager.GetString("Features2Points_points_number_Tooltip", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_fields_Description {
            get {
                return ResourceManager.GetString("FeatureStatistics_fields_Description", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_fields_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatistics_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_in_features_Description {
            get {
                return ResourceManager.GetString("FeatureStatistics_in_features_Description", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_in_features_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatistics_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_in_features_Tooltip {
            get {
                return ResourceManager.GetString("FeatureStatistics_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_out_feature_class_Description {
            get {
                return ResourceManager.GetString("FeatureStatistics_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatistics_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatistics_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("FeatureStatistics_out_feature_class_Tooltip", resourceCulture);
            }
        }
    }
}
