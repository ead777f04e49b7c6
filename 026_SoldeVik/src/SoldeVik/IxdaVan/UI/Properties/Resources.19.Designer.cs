namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {

        public static string XtFieldsManagementToolbar_CutFields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_CutFields_DisplayName", 58195), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_CutFields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_CutFields_Tooltip", 61556), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_DeleteFields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_DeleteFields_DisplayName", 59272), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_DeleteFields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_DeleteFields_Tooltip", 58545), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_ImportFields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_ImportFields_DisplayName", 61068), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_ImportFields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_ImportFields_Tooltip", 62279), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_LoadFieldSchema_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_LoadFieldSchema_DisplayName", 61912), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_LoadFieldSchema_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_LoadFieldSchema_Tooltip", 62806), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_PasteFields_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_PasteFields_DisplayName", 60425), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_PasteFields_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_PasteFields_Tooltip", 58003), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_SaveFieldSchema_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_SaveFieldSchema_DisplayName", 62227), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_SaveFieldSchema_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_SaveFieldSchema_Tooltip", 58204), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_TextFilter_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_TextFilter_Tooltip", 62471), resourceCulture);
            }
        }
        
        public static string XtFieldsManagementToolbar_TextFilter_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldsManagementToolbar_TextFilter_Watermark", 62203), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Field_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Field_Description", 59344), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Field_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Field_DisplayName", 57787), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Unique_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Unique_Description", 61947), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Unique_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Unique_DisplayName", 58169), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Value_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Value_Description", 59066), resourceCulture);
            }
        }
        
        public static string XtFieldValuesSourceType_Value_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFieldValuesSourceType_Value_DisplayName", 63563), resourceCulture);
            }
        }
        
        public static string XtFindDuplicates_FieldsToCompare_Filter_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindDuplicates_FieldsToCompare_Filter_Tooltip", 63234), resourceCulture);
            }
        }
        
        public static string XtFindDuplicates_FieldsToCompare_Filter_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindDuplicates_FieldsToCompare_Filter_Watermark", 59768), resourceCulture);
            }
        }
        
        public static string XtFindDuplicatesGeometryOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindDuplicatesGeometryOptionsPage_DisplayName", 59170), resourceCulture);
            }
        }
        
        public static string XtFindDuplicatesOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindDuplicatesOptionsPage_DisplayName", 62313), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Cancelling_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Cancelling_Message", 63402), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_EmptySelectionLayerMessage {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_EmptySelectionLayerMessage", 59175), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Error_NoFeatureClassLocation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Error_NoFeatureClassLocation", 63052), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Error_NoSelectionLayerName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Error_NoSelectionLayerName", 59896), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Error_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Error_Title", 58803), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Executing_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Executing_Message", 62380), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Executing_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Executing_Title", 61173), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Expression_Where_ButtonDisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Expression_Where_ButtonDisplayName", 57667), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Help_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Help_DisplayName", 57499), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_Help_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_Help_Tooltip", 63567), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputChanged_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputChanged_Message", 63518), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputChanged_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputChanged_Title", 59007), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesConstraint_All_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesConstraint_All_Description", 59674), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesConstraint_All_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesConstraint_All_DisplayName", 59425), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesConstraint_Selected_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesConstraint_Selected_Description", 61409), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesConstraint_Selected_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesConstraint_Selected_DisplayName", 61164), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesString_FeaturesOf {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesString_FeaturesOf", 58444), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesString_FindAmong {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesString_FindAmong", 61598), resourceCulture);
            }
        }
        
        public static string XtFindFeatures_InputFeaturesString_Matching {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("XtFindFeatures_InputFeaturesString_Matching", 60885), resourceCulture);
            }
        }
    }
}
