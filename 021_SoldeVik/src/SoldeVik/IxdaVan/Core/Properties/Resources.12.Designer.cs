namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string EditWithExcel_in_table_DisplayName {
            get {
                return ResourceManager.GetString("EditWithExcel_in_table_DisplayName", resourceCulture);
            }
        }
        
        public static string EditWithExcel_in_table_Tooltip {
            get {
                return ResourceManager.GetString("EditWithExcel_in_table_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_id_field_name_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_id_field_name_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_id_field_name_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_id_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_in_features_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_in_features_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_in_features_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_in_features_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_max_area_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_max_area_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_max_area_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_max_area_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_max_area_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_max_area_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_modification_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_modification_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_modification_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_modification_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_modification_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_modification_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_origin_field_name_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_origin_field_name_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_origin_field_name_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_origin_field_name_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_origin_field_name_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_origin_field_name_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_out_feature_class_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_max_Description {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_max_Description", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_max_DisplayName {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_max_DisplayName", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_max_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_max_Tooltip", resourceCulture);
            }
        }
        
        public static string EliminateSlivers_shape_factor_Tooltip {
            get {
                return ResourceManager.GetString("EliminateSlivers_shape_factor_Tooltip", resourceCulture);
            }
        }
        
        public static string EraseFeatures_in_features_Description {
            get {
                return ResourceManager.GetString("EraseFeatures_in_features_Description", resourceCulture);
            }
        }
        
        public static string EraseFeatures_in_features_DisplayName {
            get {
                return ResourceManager.GetString("EraseFeatures_in_features_DisplayName", resourceCulture);
            }
        }
        
        public static string EraseFeatures_in_features_Tooltip {
            get {
                return ResourceManager.GetString("EraseFeatures_in_features_Tooltip", resourceCulture);
            }
        }
        
        public static string EraseFeatures_out_feature_class_Description {
            get {
                return ResourceManager.GetString("EraseFeatures_out_feature_class_Description", resourceCulture);
            }
        }
        
        public static string EraseFeatures_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("EraseFeatures_out_feature_class_DisplayName", resourceCulture);
            }
        }
        
        public static string EraseFeatures_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("EraseFeatures_out_feature_class_Tooltip", resourceCulture);
            }
        }
        
        public static string EraseFeatures_overlay_features_Description {
            get {
                return ResourceManager.GetString("EraseFeatures_overlay_features_Description", resourceCulture);
            }
        }
        
        public static string EraseFeatures_overlay_features_DisplayName {
            get {
                return ResourceManager.GetString("EraseFeatures_overlay_features_DisplayName", resourceCulture);
            }
        }
        
        public static string EraseFeatures_overlay_features_Tooltip {
            get {
                return ResourceManager.GetString("EraseFeatures_overlay_features_Tooltip", resourceCulture);
            }
        }
        
        public static string EraseFeatures_tolerance_Description {
            get {
                return ResourceManager.GetString("EraseFeatures_tolerance_Description", resourceCulture);
            }
        }
        
        public static string EraseFeatures_tolerance_DisplayName {
            get {
                return ResourceManager.GetString("EraseFeatures_tolerance_DisplayName", resourceCulture);
            }
        }
        
        public static string EraseFeatures_tolerance_Tooltip {
            get {
                return ResourceManager.GetString("EraseFeatures_tolerance_Tooltip", resourceCulture);
            }
        }
        
        public static string Error_DelimiterIsTooLong {
            get {
                return ResourceManager.GetString("Error_DelimiterIsTooLong", resourceCulture);
            }
        }
        
        public static string Error_OutputDatasetExists {
            get {
                return ResourceManager.GetString("Error_OutputDatasetExists", resourceCulture);
            }
        }
        
        public static string Export2Excel_domain_descriptions_Description {
            get {
                return ResourceManager.GetString("Export2Excel_domain_descriptions_Description", resourceCulture);
            }
        }
        
        public static string Export2Excel_domain_descriptions_DisplayName {
            get {
                return ResourceManager.GetString("Export2Excel_domain_descriptions_DisplayName", resourceCulture);
            }
        }
        
        public static string Export2Excel_domain_descriptions_Tooltip {
            get {
                return ResourceManager.GetString("Export2Excel_domain_descriptions_Tooltip", resourceCulture);
            }
        }
        
        public static string Export2Excel_export_relates_DisplayName {
            get {
                return ResourceManager.GetString("Export2Excel_export_relates_DisplayName", resourceCulture);
            }
        }
        
        public static string Export2Excel_export_relates_Tooltip {
            get {
                return ResourceManager.GetString("Export2Excel_export_relates_Tooltip", resourceCulture);
            }
        }
        
        public static string Export2Excel_field_aliases_Description {
            get {
                return ResourceManager.GetString("Export2Excel_field_aliases_Description", resourceCulture);
            }
        }
        
        public static string Export2Excel_field_aliases_DisplayName {
            get {
                return ResourceManager.GetString("Export2Excel_field_aliases_DisplayName", resourceCulture);
            }
        }
        
        public static string Export2Excel_field_aliases_Tooltip {
            get {
                return ResourceManager.GetString("Export2Excel_field_aliases_Tooltip", resourceCulture);
            }
        }
        
        public static string Export2Excel_fields_Description {
            get {
                return ResourceManager.GetString("Export2Excel_fields_Description", resourceCulture);
            }
        }
        
        public static string Export2Excel_fields_DisplayName {
            get {
                return ResourceManager.GetString("Export2Excel_fields_DisplayName", resourceCulture);
            }
        }
    }
}
