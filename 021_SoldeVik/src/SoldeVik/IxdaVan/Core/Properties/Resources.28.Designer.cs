namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        
        public static string SmoothPolylines_in_features_Description {
            get {
                return ResourceManager.GetString("SmoothPolylines_in_features_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_in_features_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolylines_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_level_of_detail_Description {
            get {
                return ResourceManager.GetString("SmoothPolylines_level_of_detail_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_level_of_detail_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolylines_level_of_detail_Tooltip", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_out_feature_class_Description {
            get {
                return ResourceManager.GetString("SmoothPolylines_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string SmoothPolylines_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("SmoothPolylines_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeatures_fields_Description {
            get {
                return ResourceManager.GetString("SortFeatures_fields_Description", resourceCulture);
            }
        }
        
        public static string SortFeatures_fields_DisplayName {
            get {
                return ResourceManager.GetString("SortFeatures_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string SortFeatures_fields_Tooltip {
            get {
                return ResourceManager.GetString("SortFeatures_fields_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeatures_id_field_name_Description {
            get {
                return ResourceManager.GetString("SortFeatures_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string SortFeatures_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("SortFeatures_id_field_name_DisplayName", resourceCulture);
            }
        }
        
        public static string SortFeatures_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("SortFeatures_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeatures_in_dataset_Description {
            get {
                return ResourceManager.GetString("SortFeatures_in_dataset_Description", resourceCulture);
            }
        }
        
        public static string SortFeatures_in_dataset_DisplayName {
            get {
                return ResourceManager.GetString("SortFeatures_in_dataset_DisplayName", resourceCulture);
            }
        }
        
        public static string SortFeatures_in_dataset_Tooltip {
            get {
                return ResourceManager.GetString("SortFeatures_in_dataset_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeatures_out_dataset_Description {
            get {
                return ResourceManager.GetString("SortFeatures_out_dataset_Description", resourceCulture);
            }
        }
        
        public static string SortFeatures_out_dataset_DisplayName {
            get {
                return ResourceManager.GetString("SortFeatures_out_dataset_DisplayName", resourceCulture);
            }
        }
        
        public static string SortFeatures_out_dataset_Tooltip {
            get {
                return ResourceManager.GetString("SortFeatures_out_dataset_Tooltip", resourceCulture);
            }
        }
        
        public static string SortFeatures_spatial_sort_order_Description {
            get {
                return ResourceManager.GetString("SortFeatures_spatial_sort_order_Description", resourceCulture);
            }
        }
        
        public static string SortFeatures_spatial_sort_order_DisplayName {
            get {
                return ResourceManager.GetString("SortFeatures_spatial_sort_order_DisplayName", resourceCulture);
            }
        }
        
        public static string spatial_ref_DisplayName {
            get {
                return ResourceManager.GetString("spatial_ref_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_append_value_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_append_value_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_append_value_DisplayName {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_append_value_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_append_value_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_append_value_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_in_features_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_in_features_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_in_features_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_out_type_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_out_type_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_out_type_DisplayName {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_out_type_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_out_type_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_out_type_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_output_storage_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_output_storage_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_output_storage_DisplayName {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_output_storage_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_output_storage_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_output_storage_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_split_by_field_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_split_by_field_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_split_by_field_DisplayName {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_split_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_split_by_field_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_split_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_template_Description {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_template_Description", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_template_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_template_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitOverlappingPolygons_fill_in_holes_Description {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygons_fill_in_holes_Description", resourceCulture);
            }
        }
        
        public static string SplitOverlappingPolygons_fill_in_holes_DisplayName {
            get {
                return ResourceManager.GetString("SplitOverlappingPolygons_fill_in_holes_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_field_Description {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_field_Description", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_field_DisplayName {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_field_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_field_Tooltip {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_field_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_type_Description {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_type_Description", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_type_DisplayName {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_type_DisplayName", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_type_Tooltip {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_type_Tooltip", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_value_Description {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_value_Description", resourceCulture);
            }
        }
        
        public static string SplitPolygons_buffer_value_DisplayName {
            get {
                return ResourceManager.GetString("SplitPolygons_buffer_value_DisplayName", resourceCulture);
            }
        }
    }
}
