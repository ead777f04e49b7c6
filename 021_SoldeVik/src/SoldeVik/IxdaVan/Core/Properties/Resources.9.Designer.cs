namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string CreateGridFromPoints_grid_width_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_grid_width_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_grid_width_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_grid_width_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_in_features_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_in_features_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_in_features_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_in_features_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mask_layer_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mask_layer_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mask_layer_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mask_layer_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mask_layer_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mask_layer_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_max_neighbors_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_max_neighbors_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_max_neighbors_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_max_neighbors_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mean_neighbors_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mean_neighbors_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mean_neighbors_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mean_neighbors_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_mean_neighbors_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_mean_neighbors_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_out_raster_dataset_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_out_raster_dataset_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_outlier_probability_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_outlier_probability_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_outlier_probability_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_outlier_probability_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_outlier_probability_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_outlier_probability_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_quality_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_quality_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_quality_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_quality_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_quality_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_quality_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_rect_height_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_rect_height_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_rect_height_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_rect_height_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_rect_width_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_rect_width_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_rect_width_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_rect_width_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_regression_method_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_regression_method_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_regression_method_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_regression_method_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_value_field_Description {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_value_field_Description", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_value_field_DisplayName {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_value_field_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateGridFromPoints_value_field_Tooltip {
            get {
                return ResourceManager.GetString("CreateGridFromPoints_value_field_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_in_features_Description {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_in_features_Description", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_in_features_DisplayName {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_in_features_Tooltip {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_out_feature_class_Description {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_overlay_features_Description {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_overlay_features_Description", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_overlay_features_DisplayName {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_overlay_features_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_overlay_features_Tooltip {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_overlay_features_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_remove_duplicates_Description {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_remove_duplicates_Description", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_remove_duplicates_DisplayName {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_remove_duplicates_DisplayName", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPoints_remove_duplicates_Tooltip {
            get {
                return ResourceManager.GetString("CreateIntersectionPoints_remove_duplicates_Tooltip", resourceCulture);
            }
        }
        
        public static string CreatePersonalGdb_folder_path_DisplayName {
            get {
                return ResourceManager.GetString("CreatePersonalGdb_folder_path_DisplayName", resourceCulture);
            }
        }
    }
}
