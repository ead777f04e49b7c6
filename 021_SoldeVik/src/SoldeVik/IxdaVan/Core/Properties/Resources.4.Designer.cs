namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {

        public static string AttractFeatures_in_baseline_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_in_baseline_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_in_baseline_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_in_features_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_in_features_Description", resourceCulture);
            }
        }

        public static string AttractFeatures_in_features_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_in_features_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_in_features_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_in_features_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_in_features_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_in_features_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_max_distance_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_max_distance_Description", resourceCulture);
            }
        }

        public static string AttractFeatures_max_distance_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_max_distance_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_max_distance_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_max_distance_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_max_distance_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_max_distance_Tooltip", resourceCulture);
            }
        }

        public static string AttractFeatures_out_feature_class_Description {
            get {
                return ResourceManager.GetString("AttractFeatures_out_feature_class_Description", resourceCulture);
            }
        }

        public static string AttractFeatures_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("AttractFeatures_out_feature_class_DisplayName", resourceCulture);
            }
        }

        public static string AttractFeatures_out_feature_class_Label {
            get {
                return ResourceManager.GetString("AttractFeatures_out_feature_class_Label", resourceCulture);
            }
        }

        public static string AttractFeatures_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("AttractFeatures_out_feature_class_Tooltip", resourceCulture);
            }
        }

        public static string Band {
            get {
                return ResourceManager.GetString("Band", resourceCulture);
            }
        }

        public static string Band0 {
            get {
                return ResourceManager.GetString("Band0", resourceCulture);
            }
        }

        public static string BatchEraseMetadata_in_features_Description {
            get {
                return ResourceManager.GetString("BatchEraseMetadata_in_features_Description", resourceCulture);
            }
        }

        public static string BatchEraseMetadata_in_features_DisplayName {
            get {
                return ResourceManager.GetString("BatchEraseMetadata_in_features_DisplayName", resourceCulture);
            }
        }

        public static string BatchEraseMetadata_in_features_Tooltip {
            get {
                return ResourceManager.GetString("BatchEraseMetadata_in_features_Tooltip", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_folder_path_Description {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_folder_path_Description", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_folder_path_DisplayName {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_folder_path_DisplayName", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_folder_path_Tooltip {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_folder_path_Tooltip", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_in_features_Description {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_in_features_Description", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_in_features_DisplayName {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_in_features_DisplayName", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_in_features_Tooltip {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_in_features_Tooltip", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_styles_Description {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_styles_Description", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_styles_DisplayName {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_styles_DisplayName", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_styles_Tooltip {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_styles_Tooltip", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_template_Description {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_template_Description", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_template_DisplayName {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_template_DisplayName", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_template_Tooltip {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_template_Tooltip", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_transform_file_Description {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_transform_file_Description", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_transform_file_DisplayName {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_transform_file_DisplayName", resourceCulture);
            }
        }

        public static string BatchExportMetadataToHtml_transform_file_Tooltip {
            get {
                return ResourceManager.GetString("BatchExportMetadataToHtml_transform_file_Tooltip", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_id_field_name_Description {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_id_field_name_Description", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_id_field_name_DisplayName", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_id_field_name_Tooltip", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_in_features_Description {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_in_features_Description", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_in_features_DisplayName {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_in_features_DisplayName", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_in_features_Tooltip {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_in_features_Tooltip", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_out_feature_class_Description {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_out_feature_class_Description", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_out_feature_class_DisplayName", resourceCulture);
            }
        }

        public static string BuildConstrainedThiessenPolygons_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString("BuildConstrainedThiessenPolygons_out_feature_class_Tooltip", resourceCulture);
            }
        }
    }
}
