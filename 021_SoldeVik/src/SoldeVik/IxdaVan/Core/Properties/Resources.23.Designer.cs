namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string InteractiveOptions_disperse_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_disperse_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_min_area_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_min_area_Description", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_min_area_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_min_area_DisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_min_area_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_min_area_Tooltip", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_tolerance_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_tolerance_Description", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_simplify_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_simplify_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_smooth_handling_errors_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_smooth_handling_errors_Description", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_smooth_handling_errors_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_smooth_handling_errors_DisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_smooth_level_of_detail_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_smooth_level_of_detail_Description", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_smooth_level_of_detail_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_smooth_level_of_detail_DisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_smooth_level_of_detail_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_smooth_level_of_detail_Tooltip", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_square_off_max_deviation_Description {
            get {
                return ResourceManager.GetString("InteractiveOptions_square_off_max_deviation_Description", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_square_off_max_deviation_DisplayName {
            get {
                return ResourceManager.GetString("InteractiveOptions_square_off_max_deviation_DisplayName", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_square_off_max_deviation_Tooltip {
            get {
                return ResourceManager.GetString("InteractiveOptions_square_off_max_deviation_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_extent_Description {
            get {
                return ResourceManager.GetString("KMLImport_extent_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_extent_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_extent_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_extent_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_extent_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_fields_Description {
            get {
                return ResourceManager.GetString("KMLImport_fields_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_fields_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_fields_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_fields_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_fields_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_in_file_Description {
            get {
                return ResourceManager.GetString("KMLImport_in_file_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_in_file_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_in_file_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_in_file_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_in_file_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_additional_attributes_Description {
            get {
                return ResourceManager.GetString("KMLImport_keep_additional_attributes_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_additional_attributes_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_keep_additional_attributes_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_additional_attributes_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_keep_additional_attributes_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_z_Description {
            get {
                return ResourceManager.GetString("KMLImport_keep_z_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_z_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_keep_z_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_keep_z_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_keep_z_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_out_dataset_Description {
            get {
                return ResourceManager.GetString("KMLImport_out_dataset_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_out_dataset_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_out_dataset_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_out_dataset_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_out_dataset_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_out_layer_Description {
            get {
                return ResourceManager.GetString("KMLImport_out_layer_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_out_layer_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_out_layer_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_out_layer_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_out_layer_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_placemarks_filter_Description {
            get {
                return ResourceManager.GetString("KMLImport_placemarks_filter_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_placemarks_filter_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_placemarks_filter_DisplayName", resourceCulture);
            }
        }
        
        public static string KMLImport_placemarks_filter_Tooltip {
            get {
                return ResourceManager.GetString("KMLImport_placemarks_filter_Tooltip", resourceCulture);
            }
        }
        
        public static string KMLImport_split_output_Description {
            get {
                return ResourceManager.GetString("KMLImport_split_output_Description", resourceCulture);
            }
        }
        
        public static string KMLImport_split_output_DisplayName {
            get {
                return ResourceManager.GetString("KMLImport_split_output_DisplayName", resourceCulture);
            }
        }
        
        public static string level_of_detail_DisplayName {
            get {
                return ResourceManager.GetString("level_of_detail_DisplayName", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_attachments_Description {
            get {
                return ResourceManager.GetString("ModifyTable_copy_attachments_Description", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_attachments_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTable_copy_attachments_DisplayName", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_attachments_Tooltip {
            get {
                return ResourceManager.GetString("ModifyTable_copy_attachments_Tooltip", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_domains_Description {
            get {
                return ResourceManager.GetString("ModifyTable_copy_domains_Description", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_domains_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTable_copy_domains_DisplayName", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_domains_Tooltip {
            get {
                return ResourceManager.GetString("ModifyTable_copy_domains_Tooltip", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_subtypes_Description {
            get {
                return ResourceManager.GetString("ModifyTable_copy_subtypes_Description", resourceCulture);
            }
        }
        
        public static string ModifyTable_copy_subtypes_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTable_copy_subtypes_DisplayName", resourceCulture);
            }
        }
    }
}
