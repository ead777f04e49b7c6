namespace SoldeVik.IxdaVan.Core.Properties {
    
    public partial class Resources {
        
        public static string NearNewTable_near_features_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_near_features_DisplayName", resourceCulture);
            }
        }

        public static string NearNewTable_near_features_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_near_features_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_out_table_Description {
            get {
                return ResourceManager.GetString("NearNewTable_out_table_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_out_table_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_out_table_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_out_table_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_out_table_Tooltip", resourceCulture);
            }
        }
        
        public static string NearNewTable_search_radius_Description {
            get {
                return ResourceManager.GetString("NearNewTable_search_radius_Description", resourceCulture);
            }
        }
        
        public static string NearNewTable_search_radius_DisplayName {
            get {
                return ResourceManager.GetString("NearNewTable_search_radius_DisplayName", resourceCulture);
            }
        }
        
        public static string NearNewTable_search_radius_Tooltip {
            get {
                return ResourceManager.GetString("NearNewTable_search_radius_Tooltip", resourceCulture);
            }
        }
        
        public static string NearParameter_ANGLE {
            get {
                return ResourceManager.GetString("NearParameter_ANGLE", resourceCulture);
            }
        }
        
        public static string NearParameter_DATASET_PATH {
            get {
                return ResourceManager.GetString("NearParameter_DATASET_PATH", resourceCulture);
            }
        }
        
        public static string NearParameter_DISTANCE {
            get {
                return ResourceManager.GetString("NearParameter_DISTANCE", resourceCulture);
            }
        }
        
        public static string NearParameter_FID {
            get {
                return ResourceManager.GetString("NearParameter_FID", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_X {
            get {
                return ResourceManager.GetString("NearParameter_POINT_X", resourceCulture);
            }
        }
        
        public static string NearParameter_POINT_Y {
            get {
                return ResourceManager.GetString("NearParameter_POINT_Y", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string order_by_field_DisplayName {
            get {
                return ResourceManager.GetString("order_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string other_output_cs_DisplayName {
            get {
                return ResourceManager.GetString("other_output_cs_DisplayName", resourceCulture);
            }
        }
        
        public static string out_datasets_DisplayName {
            get {
                return ResourceManager.GetString("out_datasets_DisplayName", resourceCulture);
            }
        }
        
        public static string out_feature_class_Description {
            get {
                return ResourceManager.GetString("out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string out_features_DisplayName {
            get {
                return ResourceManager.GetString("out_features_DisplayName", resourceCulture);
            }
        }
        
        public static string out_file_Description {
            get {
                return ResourceManager.GetString("out_file_Description", resourceCulture);
            }
        }
        
        public static string out_file_DisplayName {
            get {
                return ResourceManager.GetString("out_file_DisplayName", resourceCulture);
            }
        }
        
        public static string out_file_Tooltip {
            get {
                return ResourceManager.GetString("out_file_Tooltip", resourceCulture);
            }
        }
        
        public static string out_point_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("out_point_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string out_raster_dataset_Description {
            get {
                return ResourceManager.GetString("out_raster_dataset_Description", resourceCulture);
            }
        }
        
        public static string out_raster_dataset_DisplayName {
            get {
                return ResourceManager.GetString("out_raster_dataset_DisplayName", resourceCulture);
            }
        }
        
        public static string out_raster_dataset_Tooltip {
            get {
                return ResourceManager.GetString("out_raster_dataset_Tooltip", resourceCulture);
            }
        }
        
        public static string output_cs_DisplayName {
            get {
                return ResourceManager.GetString("output_cs_DisplayName", resourceCulture);
            }
        }
        
        public static string output_cs_source_DisplayName {
            get {
                return ResourceManager.GetString("output_cs_source_DisplayName", resourceCulture);
            }
        }
        
        public static string output_cs_source_Tooltip {
            get {
                return ResourceManager.GetString("output_cs_source_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polygons_group_by_field_Description {
            get {
                return ResourceManager.GetString("Points2Polygons_group_by_field_Description", resourceCulture);
            }
        }
        
        public static string Points2Polygons_group_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polygons_group_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polygons_group_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polygons_group_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polygons_in_features_Description {
            get {
                return ResourceManager.GetString("Points2Polygons_in_features_Description", resourceCulture);
            }
        }
        
        public static string Points2Polygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polygons_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polygons_order_by_field_Description {
            get {
                return ResourceManager.GetString("Points2Polygons_order_by_field_Description", resourceCulture);
            }
        }
        
        public static string Points2Polygons_order_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polygons_order_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polygons_order_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polygons_order_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("Points2Polygons_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string Points2Polygons_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polygons_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polygons_tolerance_Description {
            get {
                return ResourceManager.GetString("Points2Polygons_tolerance_Description", resourceCulture);
            }
        }
        
        public static string Points2Polygons_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polygons_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polygons_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polygons_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_close_line_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_close_line_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_close_line_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polylines_close_line_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polylines_close_line_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_close_line_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_group_by_field_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_group_by_field_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_group_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polylines_group_by_field_DisplayName", resourceCulture);
            }
        }
        
        public static string Points2Polylines_group_by_field_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_group_by_field_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_in_features_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_in_features_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_in_features_Tooltip {
            get {
                return ResourceManager.GetString("Points2Polylines_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string Points2Polylines_order_by_field_Description {
            get {
                return ResourceManager.GetString("Points2Polylines_order_by_field_Description", resourceCulture);
            }
        }
        
        public static string Points2Polylines_order_by_field_DisplayName {
            get {
                return ResourceManager.GetString("Points2Polylines_order_by_field_DisplayName", resourceCulture);
            }
        }
    }
}
