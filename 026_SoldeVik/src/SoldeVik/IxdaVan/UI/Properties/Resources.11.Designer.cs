namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtDataSourceSelector_QuickLinks_Default_Location {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Default_Location", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Favorites {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Favorites", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_History {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_History", resourceCulture);
            }
        }

        public static string XtDataSourceSelector_QuickLinks_Home_Gdb {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Home_Gdb", resourceCulture);
            }
        }

        public static string XtDataSourceSelector_QuickLinks_Input_Folder {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Input_Folder", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Input_Label {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Input_Label", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Map_Content {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Map_Content", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Mxd_Workspaces {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Mxd_Workspaces", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Output_Folder {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Output_Folder", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Output_Label {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Output_Label", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_QuickLinks_Overlay_Label {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_QuickLinks_Overlay_Label", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_SelectedFeaturesContent {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_SelectedFeaturesContent", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelector_SelectedRowsContent {
            get {
                return ResourceManager.GetString("XtDataSourceSelector_SelectedRowsContent", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelectorX_InvalidDatasetName {
            get {
                return ResourceManager.GetString("XtDataSourceSelectorX_InvalidDatasetName", resourceCulture);
            }
        }
        
        public static string XtDataSourceSelectorX_Warning_NoRecords {
            get {
                return ResourceManager.GetString("XtDataSourceSelectorX_Warning_NoRecords", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CloseConfirmation {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CloseConfirmation", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQuery_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQuery_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQuery_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQuery_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromCurrent_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromCurrent_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromCurrent_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromCurrent_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromFile_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromFile_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromFile_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromFile_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_CreateQueryFromSelection_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_CreateQueryFromSelection_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_GoToQuery_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_GoToQuery_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_GoToQuery_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_GoToQuery_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_LayersFilter_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_LayersFilter_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_LayersFilter_Watermark {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_LayersFilter_Watermark", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_NewQueryNameTemplate {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_NewQueryNameTemplate", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_OpenExpressionFileDialog_Title {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_OpenExpressionFileDialog_Title", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_OpenSaveExpressionFileDialog_Filter {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_OpenSaveExpressionFileDialog_Filter", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Activate_DisplayName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Activate_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Activate_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Activate_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_ActiveLabel {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_ActiveLabel", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Delete_Tooltip {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Delete_Tooltip", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_DeleteConfirmation {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_DeleteConfirmation", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Error_DuplicatedName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Error_DuplicatedName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Error_EmptyName {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Error_EmptyName", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Info_CalculatingMessage {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Info_CalculatingMessage", resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Query_Info_ErrorMessage {
            get {
                return ResourceManager.GetString("XtDefinitionQueryManager_Query_Info_ErrorMessage", resourceCulture);
            }
        }
    }
}
