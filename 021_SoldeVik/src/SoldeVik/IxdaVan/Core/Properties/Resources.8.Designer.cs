namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        
        public static string ConvexHull_buffer_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63087), resourceCulture);
            }
        }
        
        public static string ConvexHull_fields_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58704), resourceCulture);
            }
        }
        
        public static string ConvexHull_fields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63341), resourceCulture);
            }
        }
        
        public static string ConvexHull_fields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60003), resourceCulture);
            }
        }
        
        public static string ConvexHull_in_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60561), resourceCulture);
            }
        }
        
        public static string ConvexHull_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58592), resourceCulture);
            }
        }
        
        public static string ConvexHull_level_of_detail_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57422), resourceCulture);
            }
        }
        
        public static string ConvexHull_level_of_detail_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58795), resourceCulture);
            }
        }
        
        public static string ConvexHull_level_of_detail_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58031), resourceCulture);
            }
        }
        
        public static string ConvexHull_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61756), resourceCulture);
            }
        }
        
        public static string ConvexHull_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59411), resourceCulture);
            }
        }
        
        public static string ConvexHullMultiple_buffer_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60901), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_out_table_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61600), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_out_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60347), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_out_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57847), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_schema_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62455), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_schema_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57810), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_schema_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60342), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_spatial_ref {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58359), resourceCulture);
            }
        }
        
        public static string CreateFeatureClass_spatial_ref_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58592), resourceCulture);
            }
        }
        
        public static string CreateFileGdb_folder_path_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61134), resourceCulture);
            }
        }
        
        public static string CreateFileGdb_gdb_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60451), resourceCulture);
            }
        }
        
        public static string CreateFileGdb_out_gdb_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63739), resourceCulture);
            }
        }
        
        public static string CreateFishnet_area_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63340), resourceCulture);
            }
        }
        
        public static string CreateFishnet_area_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59853), resourceCulture);
            }
        }
        
        public static string CreateFishnet_area_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57516), resourceCulture);
            }
        }
        
        public static string CreateFishnet_cell_angle_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57479), resourceCulture);
            }
        }
        
        public static string CreateFishnet_cell_angle_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59724), resourceCulture);
            }
        }
        
        public static string CreateFishnet_cell_angle_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58943), resourceCulture);
            }
        }
        
        public static string CreateFishnet_cell_shape_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60783), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_count_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59436), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_count_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61702), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_count_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63531), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_index_field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61248), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_index_field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63395), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_index_field_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61945), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_index_type_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62341), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_index_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61782), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_parameter_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63414), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_width_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59996), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_width_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61293), resourceCulture);
            }
        }
        
        public static string CreateFishnet_columns_width_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60237), resourceCulture);
            }
        }
        
        public static string CreateFishnet_fishnet_angle_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61511), resourceCulture);
            }
        }
        
        public static string CreateFishnet_fishnet_angle_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60208), resourceCulture);
            }
        }
        
        public static string CreateFishnet_fishnet_angle_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59106), resourceCulture);
            }
        }
        
        public static string CreateFishnet_geometry_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58131), resourceCulture);
            }
        }
        
        public static string CreateFishnet_hexagon_parameter_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59826), resourceCulture);
            }
        }
        
        public static string CreateFishnet_length_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62080), resourceCulture);
            }
        }
        
        public static string CreateFishnet_length_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58445), resourceCulture);
            }
        }
        
        public static string CreateFishnet_length_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62922), resourceCulture);
            }
        }
        
        public static string CreateFishnet_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58371), resourceCulture);
            }
        }
        
        public static string CreateFishnet_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63667), resourceCulture);
            }
        }
    }
}
