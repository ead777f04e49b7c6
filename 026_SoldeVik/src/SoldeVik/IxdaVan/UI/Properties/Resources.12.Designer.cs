namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtDefinitionQueryManager_Query_Info_FeatureCountMessage {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61939), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_MoveTagConfirmation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 62673), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Edit_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 63225), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Edit_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61622), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Info_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58847), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Info_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60082), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Load_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 57546), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Load_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 59384), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Pan_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61509), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Pan_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61890), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Rename_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61666), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Rename_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 63251), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Save_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58176), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Save_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 62670), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 59688), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Zoom_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60342), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Options_Zoom_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 63526), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_RemoveTag_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61309), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Tags_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61955), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Tags_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 59442), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_UnassignLastTagConfirmation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60195), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_RemoveAllQueries_Confirmation_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58024), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_RemoveAllQueries_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60837), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_RemoveAllQueries_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 59991), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_ResetQuery_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 61894), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_ResetQuery_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 57705), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_SaveExpressionFileDialog_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 59825), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_SelectionLayerFieldsValuesWarning {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 57699), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_ShowHideLeftPanel_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58819), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_ShowHideTagsPanel_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 57804), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Apply_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58897), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Apply_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58905), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Error_DuplicatedName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60029), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Error_EmptyName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60897), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Pan_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 62293), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Pan_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 58794), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Rename_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 63441), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Rename_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("2peraq", 60433), resourceCulture);
            }
        }
    }
}
