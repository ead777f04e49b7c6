namespace BriteTra.Resources {
    
    
    public partial class Resource {

        public static string ChangeDatasourcesForm_MappingsIncorrectFile {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_MappingsIncorrectFile", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_MappingsInFileMessage {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_MappingsInFileMessage", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_MappingsNotExistsMessage {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_MappingsNotExistsMessage", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_MappingToFileErrorMessage {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_MappingToFileErrorMessage", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_MappingToFileSuccessMessage {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_MappingToFileSuccessMessage", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_SaveButtonText {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_SaveButtonText", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_StatusBarText {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_StatusBarText", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_StopFixingQuestion {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_StopFixingQuestion", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_Title {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_Title", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_CurrentDatasource {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_CurrentDatasource", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_InvalidToolTip {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_InvalidToolTip", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_Item {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_Item", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_Layer {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_Layer", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_NewDatasource {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_NewDatasource", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_Valid {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_Valid", resourceCulture);
            }
        }
        
        public static string ChangeDatasourcesForm_TreeViewColumn_ValidToolTip {
            get {
                return ResourceManager.GetString("ChangeDatasourcesForm_TreeViewColumn_ValidToolTip", resourceCulture);
            }
        }
        
        public static string ChooseLayersError {
            get {
                return ResourceManager.GetString("ChooseLayersError", resourceCulture);
            }
        }
        
        public static string ClipFeatures {
            get {
                return ResourceManager.GetString("ClipFeatures", resourceCulture);
            }
        }
        
        public static string CloseButtonText {
            get {
                return ResourceManager.GetString("CloseButtonText", resourceCulture);
            }
        }
        
        public static string ComError {
            get {
                return ResourceManager.GetString("ComError", resourceCulture);
            }
        }
        
        public static string CommandSummary {
            get {
                return ResourceManager.GetString("CommandSummary", resourceCulture);
            }
        }
        
        public static string CommonInvalidFieldNameQuestion {
            get {
                return ResourceManager.GetString("CommonInvalidFieldNameQuestion", resourceCulture);
            }
        }
        
        public static string CommonInvalidSelectedLayer {
            get {
                return ResourceManager.GetString("CommonInvalidSelectedLayer", resourceCulture);
            }
        }
        
        public static string CommonNoneFieldDisplayName {
            get {
                return ResourceManager.GetString("CommonNoneFieldDisplayName", resourceCulture);
            }
        }
        
        public static string CommonNoValidInputLayers {
            get {
                return ResourceManager.GetString("CommonNoValidInputLayers", resourceCulture);
            }
        }
        
        public static string CommonOutputDatasetNotSpecified {
            get {
                return ResourceManager.GetString("CommonOutputDatasetNotSpecified", resourceCulture);
            }
        }
        
        public static string CommonOutputStorageNotSpecified {
            get {
                return ResourceManager.GetString("CommonOutputStorageNotSpecified", resourceCulture);
            }
        }
        
        public static string CommonOutputWorkspaceIsBeingEdited {
            get {
                return ResourceManager.GetString("CommonOutputWorkspaceIsBeingEdited", resourceCulture);
            }
        }
        
        public static string ContourFieldNameNotSpecified {
            get {
                return ResourceManager.GetString("ContourFieldNameNotSpecified", resourceCulture);
            }
        }
        
        public static string ContourInputBandIsNotSpecified {
            get {
                return ResourceManager.GetString("ContourInputBandIsNotSpecified", resourceCulture);
            }
        }
        
        public static string ContourIntervalInvalid {
            get {
                return ResourceManager.GetString("ContourIntervalInvalid", resourceCulture);
            }
        }
        
        public static string ConvertGridToContour_ContourParamsNotCorrect {
            get {
                return ResourceManager.GetString("ConvertGridToContour_ContourParamsNotCorrect", resourceCulture);
            }
        }
        
        public static string ConvertGridToContour_GridNotSpecified {
            get {
                return ResourceManager.GetString("ConvertGridToContour_GridNotSpecified", resourceCulture);
            }
        }
        
        public static string ConvexHullGeometryBuildingMessage {
            get {
                return ResourceManager.GetString("ConvexHullGeometryBuildingMessage", resourceCulture);
            }
        }
        
        public static string ConvexHullPrepareDataMessage {
            get {
                return ResourceManager.GetString("ConvexHullPrepareDataMessage", resourceCulture);
            }
        }
        
        public static string ConvexHullProcessingMessage {
            get {
                return ResourceManager.GetString("ConvexHullProcessingMessage", resourceCulture);
            }
        }
        
        public static string CopyData {
            get {
                return ResourceManager.GetString("CopyData", resourceCulture);
            }
        }
        
        public static string CopyLayerLabelsCmd_Caption {
            get {
                return ResourceManager.GetString("CopyLayerLabelsCmd_Caption", resourceCulture);
            }
        }
        
        public static string CopyLayerLabelsCmd_Message {
            get {
                return ResourceManager.GetString("CopyLayerLabelsCmd_Message", resourceCulture);
            }
        }
        
        public static string CopyLayerLabelsCmd_ToolTip {
            get {
                return ResourceManager.GetString("CopyLayerLabelsCmd_ToolTip", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Brightness {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Brightness", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Contrast {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Contrast", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Credits {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Credits", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_DefinitionQuery {
            get {
                return ResourceManager.GetString("CopyLayerProperties_DefinitionQuery", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Description {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Description", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_DisplayQuality {
            get {
                return ResourceManager.GetString("CopyLayerProperties_DisplayQuality", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_FieldOrder {
            get {
                return ResourceManager.GetString("CopyLayerProperties_FieldOrder", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_FieldsAlias {
            get {
                return ResourceManager.GetString("CopyLayerProperties_FieldsAlias", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_FieldsNumberFormat {
            get {
                return ResourceManager.GetString("CopyLayerProperties_FieldsNumberFormat", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_FieldsVisibility {
            get {
                return ResourceManager.GetString("CopyLayerProperties_FieldsVisibility", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_InteractiveEffects {
            get {
                return ResourceManager.GetString("CopyLayerProperties_InteractiveEffects", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Labels {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Labels", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Name {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Name", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_NoSelectedProperies {
            get {
                return ResourceManager.GetString("CopyLayerProperties_NoSelectedProperies", resourceCulture);
            }
        }
    }
}
