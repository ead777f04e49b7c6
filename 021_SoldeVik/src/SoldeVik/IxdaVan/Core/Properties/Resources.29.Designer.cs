namespace SoldeVik.IxdaVan.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string TableStatistics_out_table_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62286), resourceCulture);
            }
        }
        
        public static string TableStatistics_out_table_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62213), resourceCulture);
            }
        }
        
        public static string template_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58758), resourceCulture);
            }
        }
        
        public static string tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59393), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_id_field_name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60688), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_id_field_name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59933), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_id_field_name_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59339), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_in_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62622), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57398), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_target_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60860), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_target_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57567), resourceCulture);
            }
        }
        
        public static string TransferConvertFeatures_target_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58203), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_in_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61976), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_in_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60673), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_in_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57605), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_out_feature_class_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63182), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_out_feature_class_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62457), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_out_feature_class_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62379), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_overlay_features_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57607), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_overlay_features_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62390), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_overlay_features_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62292), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_tolerance_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61561), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59580), resourceCulture);
            }
        }
        
        public static string UpdatePolygonFeatures_tolerance_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62646), resourceCulture);
            }
        }
        
        public static string Validate_DirectoryDoesNotExist_0 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60601), resourceCulture);
            }
        }
        
        public static string Validate_DirectoryIsNotSpecified {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59994), resourceCulture);
            }
        }
        
        public static string Validate_EmptyGPX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62151), resourceCulture);
            }
        }
        
        public static string Validate_FileDoesNotExist_0 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62482), resourceCulture);
            }
        }
        
        public static string Validate_FileNameIsNotSpecified {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59814), resourceCulture);
            }
        }
        
        public static string Validate_FileTypeNotSupported {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62615), resourceCulture);
            }
        }
        
        public static string Validate_IncorrectFeatureType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59532), resourceCulture);
            }
        }
        
        public static string Validate_IncorrectGeometryType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57504), resourceCulture);
            }
        }
        
        public static string Validate_InputIsGPX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60234), resourceCulture);
            }
        }
        
        public static string Validate_InputIsNotGPX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63307), resourceCulture);
            }
        }
        
        public static string Validate_InvalidDatasetName_0 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57468), resourceCulture);
            }
        }
        
        public static string Validate_InvalidFileExtension {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58797), resourceCulture);
            }
        }
        
        public static string Validate_InvalidFileName_0 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58649), resourceCulture);
            }
        }
        
        public static string Validate_NoSuchField_0 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57977), resourceCulture);
            }
        }
        
        public static string Validate_RasterDatasetInFeatureDataset {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63682), resourceCulture);
            }
        }
        
        public static string Validate_WorkspaceTypeNotSupported {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62617), resourceCulture);
            }
        }
        
        public static string Warning_ExistingTargetField {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60919), resourceCulture);
            }
        }
        
        public static string Warning_NoRecordsInInputDataset {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61371), resourceCulture);
            }
        }
        
        public static string Warning_OutputDatasetExists {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61891), resourceCulture);
            }
        }
        
        public static string Warning_OutputDatasetNameIsTooLong {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61463), resourceCulture);
            }
        }
        
        public static string XtDatasetNameValidationErrorType_DuplicatedInTheDialog {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60506), resourceCulture);
            }
        }
        
        public static string XtFieldNameReplace {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59806), resourceCulture);
            }
        }
        
        public static string XtFieldValidationErrorType_DuplicatedInTheDialog {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60698), resourceCulture);
            }
        }
        
        public static string XtFieldValidationErrorType_DuplicatedName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59361), resourceCulture);
            }
        }
        
        public static string XtFieldValidationErrorType_GeodatabaseReservedWord {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62141), resourceCulture);
            }
        }
    }
}
