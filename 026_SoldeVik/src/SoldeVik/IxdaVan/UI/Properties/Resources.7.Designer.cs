namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {

        public static string ThemeEditorConditionContains {
            get {
                return ResourceManager.GetString("ThemeEditor_ConditionContains", resourceCulture);
            }
        }
        
        public static string ThemeEditorConditionEndWith {
            get {
                return ResourceManager.GetString("ThemeEditor_ConditionEndWith", resourceCulture);
            }
        }
        
        public static string ThemeEditorConditionEqual {
            get {
                return ResourceManager.GetString("ThemeEditor_ConditionEqual", resourceCulture);
            }
        }
        
        public static string ThemeEditorConditionRegEx {
            get {
                return ResourceManager.GetString("ThemeEditor_ConditionRegEx", resourceCulture);
            }
        }
        
        public static string ThemeEditorConditionStartWith {
            get {
                return ResourceManager.GetString("ThemeEditor_ConditionStartWith", resourceCulture);
            }
        }
        
        public static string ThemeEditorCopy {
            get {
                return ResourceManager.GetString("ThemeEditor_Copy", resourceCulture);
            }
        }
        
        public static string ThemeEditorDelete {
            get {
                return ResourceManager.GetString("ThemeEditor_Delete", resourceCulture);
            }
        }
        
        public static string ThemeEditorDeleteFields {
            get {
                return ResourceManager.GetString("ThemeEditor_DeleteFields", resourceCulture);
            }
        }
        
        public static string ThemeEditorDeleteItems {
            get {
                return ResourceManager.GetString("ThemeEditor_DeleteItems", resourceCulture);
            }
        }
        
        public static string ThemeEditorFCAlias {
            get {
                return ResourceManager.GetString("ThemeEditor_FCAlias", resourceCulture);
            }
        }
        
        public static string ThemeEditorFCName {
            get {
                return ResourceManager.GetString("ThemeEditor_FCName", resourceCulture);
            }
        }
        
        public static string ThemeEditorFieldName {
            get {
                return ResourceManager.GetString("ThemeEditor_FieldName", resourceCulture);
            }
        }
        
        public static string ThemeEditorFields {
            get {
                return ResourceManager.GetString("ThemeEditor_Fields", resourceCulture);
            }
        }
        
        public static string ThemeEditorFieldType {
            get {
                return ResourceManager.GetString("ThemeEditor_FieldType", resourceCulture);
            }
        }
        
        public static string ThemeEditorGeneral {
            get {
                return ResourceManager.GetString("ThemeEditor_General", resourceCulture);
            }
        }
        
        public static string ThemeEditorGeometryType {
            get {
                return ResourceManager.GetString("ThemeEditor_GeometryType", resourceCulture);
            }
        }
        
        public static string ThemeEditorLabeling {
            get {
                return ResourceManager.GetString("ThemeEditor_Labeling", resourceCulture);
            }
        }
        
        public static string ThemeEditorMoveDown {
            get {
                return ResourceManager.GetString("ThemeEditor_MoveDown", resourceCulture);
            }
        }
        
        public static string ThemeEditorMoveDownToolTip {
            get {
                return ResourceManager.GetString("ThemeEditor_MoveDownToolTip", resourceCulture);
            }
        }
        
        public static string ThemeEditorMoveUp {
            get {
                return ResourceManager.GetString("ThemeEditor_MoveUp", resourceCulture);
            }
        }
        
        public static string ThemeEditorMoveUpToolTip {
            get {
                return ResourceManager.GetString("ThemeEditor_MoveUpToolTip", resourceCulture);
            }
        }
        
        public static string ThemeEditorPaste {
            get {
                return ResourceManager.GetString("ThemeEditor_Paste", resourceCulture);
            }
        }
        
        public static string ThemeEditorRules {
            get {
                return ResourceManager.GetString("ThemeEditor_Rules", resourceCulture);
            }
        }
        
        public static string ThemeEditorSymbology {
            get {
                return ResourceManager.GetString("ThemeEditor_Symbology", resourceCulture);
            }
        }
        
        public static string ThemeEditorTitle {
            get {
                return ResourceManager.GetString("ThemeEditor_Title", resourceCulture);
            }
        }
        
        public static string ThemeManager {
            get {
                return ResourceManager.GetString("ThemeManager", resourceCulture);
            }
        }
        
        public static string ThemeManagerAdd {
            get {
                return ResourceManager.GetString("ThemeManager_Add", resourceCulture);
            }
        }
        
        public static string ThemeManagerAddLabelClass {
            get {
                return ResourceManager.GetString("ThemeManager_AddLabelClass", resourceCulture);
            }
        }
        
        public static string ThemeManagerAddThemeTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_AddThemeTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeCanceled {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeCanceled", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeFailed {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeFailed", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeSuccess {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeSuccess", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeToCurrentMap {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeToCurrentMap", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeToMapTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeToMapTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerApplyThemeToNewMap {
            get {
                return ResourceManager.GetString("ThemeManager_ApplyThemeToNewMap", resourceCulture);
            }
        }
        
        public static string ThemeManagerBySimpleSymbol {
            get {
                return ResourceManager.GetString("ThemeManager_BySimpleSymbol", resourceCulture);
            }
        }
        
        public static string ThemeManagerCreateSymbology {
            get {
                return ResourceManager.GetString("ThemeManager_CreateSymbology", resourceCulture);
            }
        }
        
        public static string ThemeManagerCreateThemeFromMap {
            get {
                return ResourceManager.GetString("ThemeManager_CreateThemeFromMap", resourceCulture);
            }
        }
        
        public static string ThemeManagerCreateThemeFromMapTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_CreateThemeFromMapTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerDefinitionQuery {
            get {
                return ResourceManager.GetString("ThemeManager_DefinitionQuery", resourceCulture);
            }
        }
        
        public static string ThemeManagerDelete {
            get {
                return ResourceManager.GetString("ThemeManager_Delete", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteFieldsMsg {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteFieldsMsg", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteItems {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteItems", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteLabelClass {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteLabelClass", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteLabelClasses {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteLabelClasses", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteReadOnly {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteReadOnly", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteThemes {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteThemes", resourceCulture);
            }
        }
        
        public static string ThemeManagerDeleteThemeTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_DeleteThemeTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerDescriptionText {
            get {
                return ResourceManager.GetString("ThemeManager_DescriptionText", resourceCulture);
            }
        }
        
        public static string ThemeManagerDisplayAnnotation {
            get {
                return ResourceManager.GetString("ThemeManager_DisplayAnnotation", resourceCulture);
            }
        }
        
        public static string ThemeManagerDuplicate {
            get {
                return ResourceManager.GetString("ThemeManager_Duplicate", resourceCulture);
            }
        }
        
        public static string ThemeManagerDuplicateTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_DuplicateTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerEdit {
            get {
                return ResourceManager.GetString("ThemeManagerEdit", resourceCulture);
            }
        }
        
        public static string ThemeManagerEditClassSymbol {
            get {
                return ResourceManager.GetString("ThemeManager_EditClassSymbol", resourceCulture);
            }
        }
        
        public static string ThemeManagerEditThemeTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_EditThemeTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerExport {
            get {
                return ResourceManager.GetString("ThemeManager_Export", resourceCulture);
            }
        }
        
        public static string ThemeManagerExportThemeTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_ExportThemeTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerExpressionIsEmpty {
            get {
                return ResourceManager.GetString("ThemeManager_ExpressionIsEmpty", resourceCulture);
            }
        }
        
        public static string ThemeManagerGroupNameEmpty {
            get {
                return ResourceManager.GetString("ThemeManager_GroupNameEmpty", resourceCulture);
            }
        }
        
        public static string ThemeManagerGroupText {
            get {
                return ResourceManager.GetString("ThemeManager_GroupText", resourceCulture);
            }
        }
        
        public static string ThemeManagerImport {
            get {
                return ResourceManager.GetString("ThemeManager_Import", resourceCulture);
            }
        }
        
        public static string ThemeManagerImportLabeling {
            get {
                return ResourceManager.GetString("ThemeManager_ImportLabeling", resourceCulture);
            }
        }
        
        public static string ThemeManagerImportLabelingFromMap {
            get {
                return ResourceManager.GetString("ThemeManager_ImportLabelingFromMap", resourceCulture);
            }
        }
        
        public static string ThemeManagerImportLabelsFromLyrFile {
            get {
                return ResourceManager.GetString("ThemeManager_ImportLabelsFromLyrFile", resourceCulture);
            }
        }
        
        public static string ThemeManagerImportSymbology {
            get {
                return ResourceManager.GetString("ThemeManager_ImportSymbology", resourceCulture);
            }
        }
        
        public static string ThemeManagerImportThemeTooltip {
            get {
                return ResourceManager.GetString("ThemeManager_ImportThemeTooltip", resourceCulture);
            }
        }
    }
}
