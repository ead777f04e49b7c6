namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string LayerInterpolator_LinearRadialConstantTendingMethod {
            get {
                return ResourceManager.GetString("LayerInterpolator_LinearRadialConstantTendingMethod", resourceCulture);
            }
        }
        
        public static string LayerInterpolator_LinearRadialLinearTendingMethod {
            get {
                return ResourceManager.GetString("LayerInterpolator_LinearRadialLinearTendingMethod", resourceCulture);
            }
        }
        
        public static string LayerInterpolator_MultiLinearPositiveDefiniteMethod {
            get {
                return ResourceManager.GetString("LayerInterpolator_MultiLinearPositiveDefiniteMethod", resourceCulture);
            }
        }
        
        public static string LayerInterpolator_QuadraticRadialLinearTendingMethod {
            get {
                return ResourceManager.GetString("LayerInterpolator_QuadraticRadialLinearTendingMethod", resourceCulture);
            }
        }
        
        public static string LengthCalculator_CalculatingLengthsProgressMessage {
            get {
                return ResourceManager.GetString("LengthCalculator_CalculatingLengthsProgressMessage", resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPolylines_InternalError {
            get {
                return ResourceManager.GetString("MakePolygonsFromPolylines_InternalError", resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPolylines_TooBigToleranceError {
            get {
                return ResourceManager.GetString("MakePolygonsFromPolylines_TooBigToleranceError", resourceCulture);
            }
        }
        
        public static string Many2OneBadFieldMessage {
            get {
                return ResourceManager.GetString("Many2OneBadFieldMessage", resourceCulture);
            }
        }
        
        public static string Many2OneCorrectedFieldMessage {
            get {
                return ResourceManager.GetString("Many2OneCorrectedFieldMessage", resourceCulture);
            }
        }
        
        public static string Many2OneFieldsNamesChanged {
            get {
                return ResourceManager.GetString("Many2OneFieldsNamesChanged", resourceCulture);
            }
        }
        
        public static string MapDocumentProperties {
            get {
                return ResourceManager.GetString("MapDocumentProperties", resourceCulture);
            }
        }
        
        public static string MapPackage {
            get {
                return ResourceManager.GetString("MapPackage", resourceCulture);
            }
        }
        
        public static string MapPackageDescription {
            get {
                return ResourceManager.GetString("MapPackageDescription", resourceCulture);
            }
        }
        
        public static string MapScaleManagerCmd_Caption {
            get {
                return ResourceManager.GetString("MapScaleManagerCmd_Caption", resourceCulture);
            }
        }
        
        public static string MapScaleManagerCmd_Message {
            get {
                return ResourceManager.GetString("MapScaleManagerCmd_Message", resourceCulture);
            }
        }
        
        public static string MapScaleManagerCmd_Tooltip {
            get {
                return ResourceManager.GetString("MapScaleManagerCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string MaxValue {
            get {
                return ResourceManager.GetString("MaxValue", resourceCulture);
            }
        }
        
        public static string MinValue {
            get {
                return ResourceManager.GetString("MinValue", resourceCulture);
            }
        }
        
        public static string MNF_File_Template {
            get {
                return ResourceManager.GetString("MNF_File_Template", resourceCulture);
            }
        }
        
        public static string MNF_File_TemplateE2 {
            get {
                return ResourceManager.GetString("MNF_File_TemplateE2", resourceCulture);
            }
        }
        
        public static string MultiRenaming_AddDatasetsError {
            get {
                return ResourceManager.GetString("MultiRenaming_AddDatasetsError", resourceCulture);
            }
        }
        
        public static string MultiRenaming_AddSomeInvalidDatasetsInfo {
            get {
                return ResourceManager.GetString("MultiRenaming_AddSomeInvalidDatasetsInfo", resourceCulture);
            }
        }
        
        public static string MultiRenaming_IncorrectMask {
            get {
                return ResourceManager.GetString("MultiRenaming_IncorrectMask", resourceCulture);
            }
        }
        
        public static string MultiRenaming_OperationCanceled {
            get {
                return ResourceManager.GetString("MultiRenaming_OperationCanceled", resourceCulture);
            }
        }
        
        public static string MultiRenaming_OperationFailed {
            get {
                return ResourceManager.GetString("MultiRenaming_OperationFailed", resourceCulture);
            }
        }
        
        public static string MultiRenaming_ProgressMessage {
            get {
                return ResourceManager.GetString("MultiRenaming_ProgressMessage", resourceCulture);
            }
        }
        
        public static string MultiRenamingCmd_Caption {
            get {
                return ResourceManager.GetString("MultiRenamingCmd_Caption", resourceCulture);
            }
        }
        
        public static string MultiRenamingCmd_Message {
            get {
                return ResourceManager.GetString("MultiRenamingCmd_Message", resourceCulture);
            }
        }
        
        public static string MultiRenamingCmd_Tooltip {
            get {
                return ResourceManager.GetString("MultiRenamingCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_AddDataButton {
            get {
                return ResourceManager.GetString("MultiRenamingForm_AddDataButton", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_AddDataTitle {
            get {
                return ResourceManager.GetString("MultiRenamingForm_AddDataTitle", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_AllLowercase {
            get {
                return ResourceManager.GetString("MultiRenamingForm_AllLowercase", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_AllUppercase {
            get {
                return ResourceManager.GetString("MultiRenamingForm_AllUppercase", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_CannotGetDatasets {
            get {
                return ResourceManager.GetString("MultiRenamingForm_CannotGetDatasets", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_CannotRenameDatasets {
            get {
                return ResourceManager.GetString("MultiRenamingForm_CannotRenameDatasets", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_CannotRenameToolTip {
            get {
                return ResourceManager.GetString("MultiRenamingForm_CannotRenameToolTip", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_CaseUnchanged {
            get {
                return ResourceManager.GetString("MultiRenamingForm_CaseUnchanged", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_DiscardChanges {
            get {
                return ResourceManager.GetString("MultiRenamingForm_DiscardChanges", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_DuplicateNameToolTip {
            get {
                return ResourceManager.GetString("MultiRenamingForm_DuplicateNameToolTip", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_ExistedDatasets {
            get {
                return ResourceManager.GetString("MultiRenamingForm_ExistedDatasets", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_FirstLetterUppercase {
            get {
                return ResourceManager.GetString("MultiRenamingForm_FirstLetterUppercase", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_FirstOfEachWordUppercase {
            get {
                return ResourceManager.GetString("MultiRenamingForm_FirstOfEachWordUppercase", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_IncorrectNames {
            get {
                return ResourceManager.GetString("MultiRenamingForm_IncorrectNames", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_IncorrectNameToolTip {
            get {
                return ResourceManager.GetString("MultiRenamingForm_IncorrectNameToolTip", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_ReadMaskError {
            get {
                return ResourceManager.GetString("MultiRenamingForm_ReadMaskError", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_SaveMaskError {
            get {
                return ResourceManager.GetString("MultiRenamingForm_SaveMaskError", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_SequenceAll {
            get {
                return ResourceManager.GetString("MultiRenamingForm_SequenceAll", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_SequenceWorkspace {
            get {
                return ResourceManager.GetString("MultiRenamingForm_SequenceWorkspace", resourceCulture);
            }
        }
        
        public static string MultiRenamingForm_TheSameNameToolTip {
            get {
                return ResourceManager.GetString("MultiRenamingForm_TheSameNameToolTip", resourceCulture);
            }
        }
        
        public static string MultiRenamingResultsForm_Error {
            get {
                return ResourceManager.GetString("MultiRenamingResultsForm_Error", resourceCulture);
            }
        }
        
        public static string MultiRenamingResultsForm_Success {
            get {
                return ResourceManager.GetString("MultiRenamingResultsForm_Success", resourceCulture);
            }
        }
        
        public static string MultiRenamingResultsForm_UndoError {
            get {
                return ResourceManager.GetString("MultiRenamingResultsForm_UndoError", resourceCulture);
            }
        }
        
        public static string MultiRenamingResultsForm_UndoMessage {
            get {
                return ResourceManager.GetString("MultiRenamingResultsForm_UndoMessage", resourceCulture);
            }
        }
        
        public static string MxddInfoDoYouWantToSave {
            get {
                return ResourceManager.GetString("MxddInfoDoYouWantToSave", resourceCulture);
            }
        }
        
        public static string MxdInfo_Caption {
            get {
                return ResourceManager.GetString("MxdInfo_Caption", resourceCulture);
            }
        }
        
        public static string MxdInfo_Message {
            get {
                return ResourceManager.GetString("MxdInfo_Message", resourceCulture);
            }
        }
        
        public static string MxdInfo_Tooltip {
            get {
                return ResourceManager.GetString("MxdInfo_Tooltip", resourceCulture);
            }
        }
        
        public static string MxdInfoAccessErr {
            get {
                return ResourceManager.GetString("MxdInfoAccessErr", resourceCulture);
            }
        }
        
        public static string MxdInfoApplyButton {
            get {
                return ResourceManager.GetString("MxdInfoApplyButton", resourceCulture);
            }
        }
    }
}
