namespace SoldeVik.IxdaVan.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string ExtractMap_checkout_replica_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_checkout_replica_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_clip_features_Description {
            get {
                return ResourceManager.GetString("ExtractMap_clip_features_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_clip_features_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_clip_features_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_clip_features_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_clip_features_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_create_map_package_Description {
            get {
                return ResourceManager.GetString("ExtractMap_create_map_package_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_create_map_package_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_create_map_package_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_create_map_package_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_create_map_package_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_data_frame_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_data_frame_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_drop_empty_layers_Description {
            get {
                return ResourceManager.GetString("ExtractMap_drop_empty_layers_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_drop_empty_layers_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_drop_empty_layers_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_drop_empty_layers_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_drop_empty_layers_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_extent_Description {
            get {
                return ResourceManager.GetString("ExtractMap_extent_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_extent_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_extent_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_extent_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_extent_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_extraction_boundaries_Description {
            get {
                return ResourceManager.GetString("ExtractMap_extraction_boundaries_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_extraction_boundaries_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_extraction_boundaries_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_extraction_boundaries_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_extraction_boundaries_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_in_features_Description {
            get {
                return ResourceManager.GetString("ExtractMap_in_features_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_in_features_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_in_features_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_in_file_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_in_file_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_keep_layout_Description {
            get {
                return ResourceManager.GetString("ExtractMap_keep_layout_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_keep_layout_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_keep_layout_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_keep_layout_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_keep_layout_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_mask_layer_Description {
            get {
                return ResourceManager.GetString("ExtractMap_mask_layer_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_mask_layer_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_mask_layer_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_mask_layer_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_mask_layer_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_open_in_another_session_Description {
            get {
                return ResourceManager.GetString("ExtractMap_open_in_another_session_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_open_in_another_session_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_open_in_another_session_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_open_in_another_session_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_open_in_another_session_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_out_file_Description {
            get {
                return ResourceManager.GetString("ExtractMap_out_file_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_out_file_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_out_file_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_out_file_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_out_file_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_out_file_Tooltip2 {
            get {
                return ResourceManager.GetString("ExtractMap_out_file_Tooltip2", resourceCulture);
            }
        }
        
        public static string ExtractMap_output_storage_Description {
            get {
                return ResourceManager.GetString("ExtractMap_output_storage_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_output_storage_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_output_storage_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_output_storage_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_output_storage_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_output_storage_Tooltip2 {
            get {
                return ResourceManager.GetString("ExtractMap_output_storage_Tooltip2", resourceCulture);
            }
        }
        
        public static string ExtractMap_project_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_project_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_replica_name_Description {
            get {
                return ResourceManager.GetString("ExtractMap_replica_name_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_replica_name_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_replica_name_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_replica_name_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_replica_name_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_features_Description {
            get {
                return ResourceManager.GetString("ExtractMap_selected_features_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_features_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_selected_features_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_features_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_selected_features_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_layers_Description {
            get {
                return ResourceManager.GetString("ExtractMap_selected_layers_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_layers_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_selected_layers_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_selected_layers_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_selected_layers_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_spatial_ref_Description {
            get {
                return ResourceManager.GetString("ExtractMap_spatial_ref_Description", resourceCulture);
            }
        }
        
        public static string ExtractMap_spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_spatial_ref_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMap_spatial_ref_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMap_spatial_ref_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMap_spatial_ref_Tooltip2 {
            get {
                return ResourceManager.GetString("ExtractMap_spatial_ref_Tooltip2", resourceCulture);
            }
        }
        
        public static string ExtractMap_visible_layers_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMap_visible_layers_DisplayName", resourceCulture);
            }
        }
    }
}
