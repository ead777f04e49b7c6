namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtExtentSourceType_Custom_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 57817), resourceCulture);
            }
        }
        public static string XtExtentSourceType_Graphics_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59101), resourceCulture);
            }
        }
        public static string XtExtentSourceType_Graphics_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59767), resourceCulture);
            }
        }
        public static string XtExtentSourceType_LayerOrDataset_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 57607), resourceCulture);
            }
        }
        public static string XtExtentSourceType_LayerOrDataset_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60838), resourceCulture);
            }
        }
        public static string XtExtentSourceType_MapCurrent_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62830), resourceCulture);
            }
        }
        public static string XtExtentSourceType_MapCurrent_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58822), resourceCulture);
            }
        }
        public static string XtExtentSourceType_MapFull_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62046), resourceCulture);
            }
        }
        public static string XtExtentSourceType_MapFull_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58830), resourceCulture);
            }
        }
        public static string XtExtentSourceType_SelectedGraphics_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59560), resourceCulture);
            }
        }
        public static string XtExtentSourceType_SelectedGraphics_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61423), resourceCulture);
            }
        }
        public static string XtFeatureStatisticsOutputPage_Title {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62833), resourceCulture);
            }
        }
        public static string XtField_Alias {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60153), resourceCulture);
            }
        }
        public static string XtField_Name {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59992), resourceCulture);
            }
        }
        public static string XtField_Type {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60816), resourceCulture);
            }
        }
        public static string XtFieldDefinitionControl_EditExpression_Error {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60471), resourceCulture);
            }
        }
        public static string XtFieldDefinitionControl_ImportFields_Error {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58676), resourceCulture);
            }
        }
        public static string XtFieldDefinitionControl_LoadSchema_Caption {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59380), resourceCulture);
            }
        }
        public static string XtFieldDefinitionControl_SaveSchema_Caption {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60795), resourceCulture);
            }
        }
        public static string XtFieldDefinitionControl_SaveSchema_Error {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59106), resourceCulture);
            }
        }
        public static string XtFieldsControl_CheckAllCommand_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61242), resourceCulture);
            }
        }
        public static string XtFieldsControl_CheckNoneCommand_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61135), resourceCulture);
            }
        }
        public static string XtFieldsControl_Error_FieldNameIsNotRecognized {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58441), resourceCulture);
            }
        }
        public static string XtFieldsControl_Error_NoSuchField {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61283), resourceCulture);
            }
        }
        public static string XtFieldsControl_InvertCheckedStateCommand_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 63146), resourceCulture);
            }
        }
        public static string XtFieldsControl_QuickLinks_FieldList {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62109), resourceCulture);
            }
        }
        public static string XtFieldsControl_QuickLinks_Label {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 57970), resourceCulture);
            }
        }
        public static string XtFieldsControl_QuickLinks_Label_Single {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 63220), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowDateFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61602), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowDateFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60626), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowNumericFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58734), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowNumericFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59701), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowOtherFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 63012), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowOtherFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60661), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowSelectedFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 57567), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowSelectedFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 58989), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowTextFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61900), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowTextFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59016), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowVisibleFields_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 57549), resourceCulture);
            }
        }
        public static string XtFieldsControl_ShowVisibleFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61485), resourceCulture);
            }
        }
        public static string XtFieldsControl_TextFilter_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62953), resourceCulture);
            }
        }
        public static string XtFieldsControl_TextFilter_Watermark {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 59782), resourceCulture);
            }
        }
        public static string XtFieldsControl_Watermark {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62497), resourceCulture);
            }
        }
        public static string XtFieldsManagementToolbar_AddField_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 61011), resourceCulture);
            }
        }
        public static string XtFieldsManagementToolbar_AddField_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 60960), resourceCulture);
            }
        }
        public static string XtFieldsManagementToolbar_CopyFields_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62990), resourceCulture);
            }
        }
        public static string XtFieldsManagementToolbar_CopyFields_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.Decrypt("", 62285), resourceCulture);
            }
        }
    }
}
