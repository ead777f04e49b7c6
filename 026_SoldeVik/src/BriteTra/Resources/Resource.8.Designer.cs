#pragma warning disable 1591

namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string SelectedRowsCount {
            get {
                return ResourceManager.GetString("SelectedRowsCount", resourceCulture);
            }
        }
        public static string SelectFolderForExtracting {
            get {
                return ResourceManager.GetString("SelectFolderForExtracting", resourceCulture);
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
        public static string SelectionManagerSelectionNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerSelectionNameTemplate", resourceCulture);
            }
        }
        public static string SelectionManagerSQLQueryEmpty {
            get {
                return ResourceManager.GetString("SelectionManagerSQLQueryEmpty", resourceCulture);
            }
        }
        public static string SelectionManagerSQLQueryInvalid {
            get {
                return ResourceManager.GetString("SelectionManagerSQLQueryInvalid", resourceCulture);
            }
        }
        public static string SelectionManagerStoredSelections {
            get {
                return ResourceManager.GetString("SelectionManagerStoredSelections", resourceCulture);
            }
        }
        public static string SelectionManagerSubtractSelections {
            get {
                return ResourceManager.GetString("SelectionManagerSubtractSelections", resourceCulture);
            }
        }
        public static string SelectionManagerSubtractsSelectionNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerSubtractsSelectionNameTemplate", resourceCulture);
            }
        }
        public static string SelectionManagerUnionsSelectionNameTemplate {
            get {
                return ResourceManager.GetString("SelectionManagerUnionsSelectionNameTemplate", resourceCulture);
            }
        }
        public static string SelectionManagerUniteSelections {
            get {
                return ResourceManager.GetString("SelectionManagerUniteSelections", resourceCulture);
            }
        }
        public static string SelectionManagerUnselect {
            get {
                return ResourceManager.GetString("SelectionManagerUnselect", resourceCulture);
            }
        }
        public static string SelectionManagerZoomTo {
            get {
                return ResourceManager.GetString("SelectionManagerZoomTo", resourceCulture);
            }
        }
        public static string SelectionManagerZoomToSelection {
            get {
                return ResourceManager.GetString("SelectionManagerZoomToSelection", resourceCulture);
            }
        }
        public static string SelectionsManager_Caption {
            get {
                return ResourceManager.GetString("SelectionsManager_Caption", resourceCulture);
            }
        }
        public static string SelectionsManager_Message {
            get {
                return ResourceManager.GetString("SelectionsManager_Message", resourceCulture);
            }
        }
        public static string SelectionsManager_Tooltip {
            get {
                return ResourceManager.GetString("SelectionsManager_Tooltip", resourceCulture);
            }
        }
        public static string SelectionsManagerRemoveLayerQueryConfirmation {
            get {
                return ResourceManager.GetString("SelectionsManagerRemoveLayerQueryConfirmation", resourceCulture);
            }
        }
        public static string SelectionsManagerRemoveSelectionsConfirmation {
            get {
                return ResourceManager.GetString("SelectionsManagerRemoveSelectionsConfirmation", resourceCulture);
            }
        }
        public static string SelectLayers4Extract {
            get {
                return ResourceManager.GetString("SelectLayers4Extract", resourceCulture);
            }
        }
        public static string SelectOutputStorage {
            get {
                return ResourceManager.GetString("SelectOutputStorage", resourceCulture);
            }
        }
        public static string SelOutMapFormatAndLocation {
            get {
                return ResourceManager.GetString("SelOutMapFormatAndLocation", resourceCulture);
            }
        }
        public static string SendStatistics_Error {
            get {
                return ResourceManager.GetString("SendStatistics_Error", resourceCulture);
            }
        }
        public static string SendStatisticsProgress_Message {
            get {
                return ResourceManager.GetString("SendStatisticsProgress_Message", resourceCulture);
            }
        }
        public static string SetSrcDataForm_FeaturesSelected {
            get {
                return ResourceManager.GetString("SetSrcDataForm_FeaturesSelected", resourceCulture);
            }
        }
        public static string SetSrcDataForm_FieldsSelected {
            get {
                return ResourceManager.GetString("SetSrcDataForm_FieldsSelected", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
