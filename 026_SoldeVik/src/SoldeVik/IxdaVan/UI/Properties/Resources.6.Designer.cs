#pragma warning disable 1591

namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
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
        
        public static string SendStatisticsWindow_CancelButton_Text {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_CancelButton_Text", resourceCulture);
            }
        }
        
        public static string SendStatisticsWindow_HeaderText {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_HeaderText", resourceCulture);
            }
        }
        
        public static string SendStatisticsWindow_SendButton_Text {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_SendButton_Text", resourceCulture);
            }
        }
        
        public static string SendStatisticsWindow_SendInBackground {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_SendInBackground", resourceCulture);
            }
        }
        
        public static string SendStatisticsWindow_Text {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_Text", resourceCulture);
            }
        }
        
        public static string SendStatisticsWindow_Title {
            get {
                return ResourceManager.GetString("SendStatisticsWindow_Title", resourceCulture);
            }
        }
        
        public static string SpatialReference_NotSpecified {
            get {
                return ResourceManager.GetString("SpatialReference_NotSpecified", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_AngularUnit {
            get {
                return ResourceManager.GetString("SpatialRefInfo_AngularUnit", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_Authority {
            get {
                return ResourceManager.GetString("SpatialRefInfo_Authority", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_CentralMeridian {
            get {
                return ResourceManager.GetString("SpatialRefInfo_CentralMeridian", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_Datum {
            get {
                return ResourceManager.GetString("SpatialRefInfo_Datum", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_FalseEasting {
            get {
                return ResourceManager.GetString("SpatialRefInfo_FalseEasting", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_FalseEasting_Northing {
            get {
                return ResourceManager.GetString("SpatialRefInfo_FalseEasting_Northing", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_FalseNorthing {
            get {
                return ResourceManager.GetString("SpatialRefInfo_FalseNorthing", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_GCS_Name {
            get {
                return ResourceManager.GetString("SpatialRefInfo_GCS_Name", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_InverseFlattening {
            get {
                return ResourceManager.GetString("SpatialRefInfo_InverseFlattening", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_LinearUnit {
            get {
                return ResourceManager.GetString("SpatialRefInfo_LinearUnit", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_Name {
            get {
                return ResourceManager.GetString("SpatialRefInfo_Name", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_PrimeMeridian {
            get {
                return ResourceManager.GetString("SpatialRefInfo_PrimeMeridian", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_Projection {
            get {
                return ResourceManager.GetString("SpatialRefInfo_Projection", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_SemiMajorAxis {
            get {
                return ResourceManager.GetString("SpatialRefInfo_SemiMajorAxis", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_SemiMinorAxis {
            get {
                return ResourceManager.GetString("SpatialRefInfo_SemiMinorAxis", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_Spheroid {
            get {
                return ResourceManager.GetString("SpatialRefInfo_Spheroid", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_StandardParallel {
            get {
                return ResourceManager.GetString("SpatialRefInfo_StandardParallel", resourceCulture);
            }
        }
        
        public static string SpatialRefInfo_WKID {
            get {
                return ResourceManager.GetString("SpatialRefInfo_WKID", resourceCulture);
            }
        }
        
        public static string SplitLayerByAttributes_Wand_Tooltip {
            get {
                return ResourceManager.GetString("SplitLayerByAttributes_Wand_Tooltip", resourceCulture);
            }
        }
        
        public static string SystemInfoViewModel_ArcGISInfoGroupName {
            get {
                return ResourceManager.GetString("SystemInfoViewModel_ArcGISInfoGroupName", resourceCulture);
            }
        }
        
        public static string SystemInfoViewModel_SystemInfoGroupName {
            get {
                return ResourceManager.GetString("SystemInfoViewModel_SystemInfoGroupName", resourceCulture);
            }
        }
        
        public static string SystemInfoViewModel_IxdaVanInfoGroupName {
            get {
                return ResourceManager.GetString("SystemInfoViewModel_IxdaVanInfoGroupName", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_Csv_Description {
            get {
                return ResourceManager.GetString("Table2FileFormat_Csv_Description", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_Csv_DisplayName {
            get {
                return ResourceManager.GetString("Table2FileFormat_Csv_DisplayName", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_ExcelWorkbook_Description {
            get {
                return ResourceManager.GetString("Table2FileFormat_ExcelWorkbook_Description", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_ExcelWorkbook_DisplayName {
            get {
                return ResourceManager.GetString("Table2FileFormat_ExcelWorkbook_DisplayName", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_Html_Description {
            get {
                return ResourceManager.GetString("Table2FileFormat_Html_Description", resourceCulture);
            }
        }
        
        public static string Table2FileFormat_Html_DisplayName {
            get {
                return ResourceManager.GetString("Table2FileFormat_Html_DisplayName", resourceCulture);
            }
        }
        
        public static string ThemeEditorAddField {
            get {
                return ResourceManager.GetString("ThemeEditorAddField", resourceCulture);
            }
        }
        
        public static string ThemeEditorAddGroup {
            get {
                return ResourceManager.GetString("ThemeEditorAddGroup", resourceCulture);
            }
        }
        
        public static string ThemeEditorAddLayer {
            get {
                return ResourceManager.GetString("ThemeEditorAddLayer", resourceCulture);
            }
        }
        
        public static string ThemeEditorAddNewGroup {
            get {
                return ResourceManager.GetString("ThemeEditorAddNewGroup", resourceCulture);
            }
        }
        
        public static string ThemeEditorAddNewLayer {
            get {
                return ResourceManager.GetString("ThemeEditorAddNewLayer", resourceCulture);
            }
        }
        
        public static string ThemeEditorConditionAny {
            get {
                return ResourceManager.GetString("ThemeEditorConditionAny", resourceCulture);
            }
        }
    }
}
