namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {

        public static string ModifyTableFieldDefinitionTablePage_SaveFieldSchema_Tooltip {
            get {
                return ResourceManager.GetString("ModifyTableFieldDefinitionTablePage_SaveFieldSchema_Tooltip", resourceCulture);
            }
        }

        public static string ModifyTableInputDatasetOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableInputDatasetOptionsPage_DisplayName", resourceCulture);
            }
        }

        public static string ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Comma_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Comma_DisplayName", resourceCulture);
            }
        }

        public static string ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Custom_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Custom_DisplayName", resourceCulture);
            }
        }

        public static string ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Dot_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableInputDatasetOptionsPage_NumberDecimalSeparator_Dot_DisplayName", resourceCulture);
            }
        }

        public static string ModifyTableOutputDatasetOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableOutputDatasetOptionsPage_DisplayName", resourceCulture);
            }
        }

        public static string ModifyTableOutputTableOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString("ModifyTableOutputTableOptionsPage_DisplayName", resourceCulture);
            }
        }

        public static string MultipleOptionsDialog_Help_Description {
            get {
                return ResourceManager.GetString("MultipleOptionsDialog_Help_Description", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        public static string OpenFileDialogFilterLayerFiles {
            get {
                return ResourceManager.GetString("OpenFileDialogFilterLayerFiles", resourceCulture);
            }
        }

        public static string OptionsPageTitle {
            get {
                return ResourceManager.GetString("OptionsPageTitle", resourceCulture);
            }
        }

        public static string OutputStorageControl_SaveButtonCaption {
            get {
                return ResourceManager.GetString("OutputStorageControl_SaveButtonCaption", resourceCulture);
            }
        }

        public static string Report_ForUser {
            get {
                return ResourceManager.GetString("Report_ForUser", resourceCulture);
            }
        }

        public static string Report_Header {
            get {
                return ResourceManager.GetString("Report_Header", resourceCulture);
            }
        }

        public static string Report_Subject {
            get {
                return ResourceManager.GetString("Report_Subject", resourceCulture);
            }
        }

        public static string Report_Text {
            get {
                return ResourceManager.GetString("Report_Text", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string SelectionManagerActivate {
            get {
                return ResourceManager.GetString("SelectionManagerActivate", resourceCulture);
            }
        }

        public static string SelectionManagerActivateSelection {
            get {
                return ResourceManager.GetString("SelectionManagerActivateSelection", resourceCulture);
            }
        }

        public static string SelectionManagerActiveLayers {
            get {
                return ResourceManager.GetString("SelectionManagerActiveLayers", resourceCulture);
            }
        }

        public static string SelectionManagerAddToCurrentSelection {
            get {
                return ResourceManager.GetString("SelectionManagerAddToCurrentSelection", resourceCulture);
            }
        }

        public static string SelectionManagerClearLayersSelection {
            get {
                return ResourceManager.GetString("SelectionManagerClearLayersSelection", resourceCulture);
            }
        }

        public static string SelectionManagerCreate {
            get {
                return ResourceManager.GetString("SelectionManagerCreate", resourceCulture);
            }
        }

        public static string SelectionManagerCreatedSelectionLayerNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerCreatedSelectionLayerNameTemplate", resourceCulture);
            }
        }

        public static string SelectionManagerCreateFromCurrentSelection {
            get {
                return ResourceManager.GetString("SelectionManagerCreateFromCurrentSelection", resourceCulture);
            }
        }

        public static string SelectionManagerCreateLayer {
            get {
                return ResourceManager.GetString("SelectionManagerCreateLayer", resourceCulture);
            }
        }

        public static string SelectionManagerDeactivate {
            get {
                return ResourceManager.GetString("SelectionManagerDeactivate", resourceCulture);
            }
        }

        public static string SelectionManagerDeactivateSelection {
            get {
                return ResourceManager.GetString("SelectionManagerDeactivateSelection", resourceCulture);
            }
        }

        public static string SelectionManagerDragLayers {
            get {
                return ResourceManager.GetString("SelectionManagerDragLayers", resourceCulture);
            }
        }

        public static string SelectionManagerExportToDataset {
            get {
                return ResourceManager.GetString("SelectionManagerExportToDataset", resourceCulture);
            }
        }

        public static string SelectionManagerHelp {
            get {
                return ResourceManager.GetString("SelectionManagerHelp", resourceCulture);
            }
        }

        public static string SelectionManagerIntersectionsSelectionNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerIntersectionsSelectionNameTemplate", resourceCulture);
            }
        }

        public static string SelectionManagerIntersectSelections {
            get {
                return ResourceManager.GetString("SelectionManagerIntersectSelections", resourceCulture);
            }
        }

        public static string SelectionManagerInvalidLicense {
            get {
                return ResourceManager.GetString("SelectionManagerInvalidLicense", resourceCulture);
            }
        }

        public static string SelectionManagerLayerQueryNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerLayerQueryNameTemplate", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_AddToSelection {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_AddToSelection", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_Caption {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_Caption", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_CreateSelection {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_CreateSelection", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_CreateSelectionByAttribute {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_CreateSelectionByAttribute", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_Message {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_Message", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_RemoveFromSelection {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_RemoveFromSelection", resourceCulture);
            }
        }

        public static string SelectionManagerMultiItem_ShowManager {
            get {
                return ResourceManager.GetString("SelectionManagerMultiItem_ShowManager", resourceCulture);
            }
        }

        public static string SelectionManagerObjectsSelectedNumber {
            get {
                return ResourceManager.GetString("SelectionManagerObjectsSelectedNumber", resourceCulture);
            }
        }

        public static string SelectionManagerOptions {
            get {
                return ResourceManager.GetString("SelectionManagerOptions", resourceCulture);
            }
        }

        public static string SelectionManagerPanTo {
            get {
                return ResourceManager.GetString("SelectionManagerPanTo", resourceCulture);
            }
        }

        public static string SelectionManagerPanToSelection {
            get {
                return ResourceManager.GetString("SelectionManagerPanToSelection", resourceCulture);
            }
        }

        public static string SelectionManagerRefreshSelectionInfo {
            get {
                return ResourceManager.GetString("SelectionManagerRefreshSelectionInfo", resourceCulture);
            }
        }

        public static string SelectionManagerRemove {
            get {
                return ResourceManager.GetString("SelectionManagerRemove", resourceCulture);
            }
        }

        public static string SelectionManagerRemoveSelection {
            get {
                return ResourceManager.GetString("SelectionManagerRemoveSelection", resourceCulture);
            }
        }

        public static string SelectionManagerRename {
            get {
                return ResourceManager.GetString("SelectionManagerRename", resourceCulture);
            }
        }

        public static string SelectionManagerSelect {
            get {
                return ResourceManager.GetString("SelectionManagerSelect", resourceCulture);
            }
        }

        public static string SelectionManagerSelectFromCurrentSelection {
            get {
                return ResourceManager.GetString("SelectionManagerSelectFromCurrentSelection", resourceCulture);
            }
        }

        public static string SelectionManagerSelectionNameEmpty {
            get {
                return ResourceManager.GetString("SelectionManagerSelectionNameEmpty", resourceCulture);
            }
        }
    }
}
