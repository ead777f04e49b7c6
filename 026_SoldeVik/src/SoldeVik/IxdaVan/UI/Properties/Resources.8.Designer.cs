namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string ThemeManagerInputDefQuery {
            get {
                return ResourceManager.GetString("ThemeManagerInputDefQuery", resourceCulture);
            }
        }
        
        public static string ThemeManagerInputGroupName {
            get {
                return ResourceManager.GetString("ThemeManagerInputGroupName", resourceCulture);
            }
        }
        
        public static string ThemeManagerInputLayerName {
            get {
                return ResourceManager.GetString("ThemeManagerInputLayerName", resourceCulture);
            }
        }
        
        public static string ThemeManagerInputThemeDescription {
            get {
                return ResourceManager.GetString("ThemeManagerInputThemeDescription", resourceCulture);
            }
        }
        
        public static string ThemeManagerInputThemeName {
            get {
                return ResourceManager.GetString("ThemeManagerInputThemeName", resourceCulture);
            }
        }
        
        public static string ThemeManagerLabelClasses {
            get {
                return ResourceManager.GetString("ThemeManagerLabelClasses", resourceCulture);
            }
        }
        
        public static string ThemeManagerLabelClassExpression {
            get {
                return ResourceManager.GetString("ThemeManagerLabelClassExpression", resourceCulture);
            }
        }
        
        public static string ThemeManagerLabelClassName {
            get {
                return ResourceManager.GetString("ThemeManagerLabelClassName", resourceCulture);
            }
        }
        
        public static string ThemeManagerLabelfeaturesInClass {
            get {
                return ResourceManager.GetString("ThemeManagerLabelfeaturesInClass", resourceCulture);
            }
        }
        
        public static string ThemeManagerLayerName {
            get {
                return ResourceManager.GetString("ThemeManagerLayerName", resourceCulture);
            }
        }
        
        public static string ThemeManagerLayerNameEmpty {
            get {
                return ResourceManager.GetString("ThemeManagerLayerNameEmpty", resourceCulture);
            }
        }
        
        public static string ThemeManagerLayerShapeTypeInvalid {
            get {
                return ResourceManager.GetString("ThemeManagerLayerShapeTypeInvalid", resourceCulture);
            }
        }
        
        public static string ThemeManagerMapSpatialReference {
            get {
                return ResourceManager.GetString("ThemeManagerMapSpatialReference", resourceCulture);
            }
        }
        
        public static string ThemeManagerMaxScaleText {
            get {
                return ResourceManager.GetString("ThemeManagerMaxScaleText", resourceCulture);
            }
        }
        
        public static string ThemeManagerMinScaleText {
            get {
                return ResourceManager.GetString("ThemeManagerMinScaleText", resourceCulture);
            }
        }
        
        public static string ThemeManagerNameText {
            get {
                return ResourceManager.GetString("ThemeManagerNameText", resourceCulture);
            }
        }
        
        public static string ThemeManagerReadOnly {
            get {
                return ResourceManager.GetString("ThemeManagerReadOnly", resourceCulture);
            }
        }
        
        public static string ThemeManagerSaveReadonly {
            get {
                return ResourceManager.GetString("ThemeManagerSaveReadonly", resourceCulture);
            }
        }
        
        public static string ThemeManagerSaveThemeChanges {
            get {
                return ResourceManager.GetString("ThemeManagerSaveThemeChanges", resourceCulture);
            }
        }
        
        public static string ThemeManagerSetAsDefault {
            get {
                return ResourceManager.GetString("ThemeManagerSetAsDefault", resourceCulture);
            }
        }
        
        public static string ThemeManagerSetThemeAsDefaultTooltip {
            get {
                return ResourceManager.GetString("ThemeManagerSetThemeAsDefaultTooltip", resourceCulture);
            }
        }
        
        public static string ThemeManagerShowAllScalesText {
            get {
                return ResourceManager.GetString("ThemeManagerShowAllScalesText", resourceCulture);
            }
        }
        
        public static string ThemeManagerSkippedLayers {
            get {
                return ResourceManager.GetString("ThemeManagerSkippedLayers", resourceCulture);
            }
        }
        
        public static string ThemeManagerSpatialRefEmpty {
            get {
                return ResourceManager.GetString("ThemeManagerSpatialRefEmpty", resourceCulture);
            }
        }
        
        public static string ThemeManagerSpatialReference {
            get {
                return ResourceManager.GetString("ThemeManagerSpatialReference", resourceCulture);
            }
        }
        
        public static string ThemeManagerSuccessLayersApplied {
            get {
                return ResourceManager.GetString("ThemeManagerSuccessLayersApplied", resourceCulture);
            }
        }
        
        public static string ThemeManagerSymbologyFromFile {
            get {
                return ResourceManager.GetString("ThemeManagerSymbologyFromFile", resourceCulture);
            }
        }
        
        public static string ThemeManagerTheme {
            get {
                return ResourceManager.GetString("ThemeManagerTheme", resourceCulture);
            }
        }
        
        public static string ThemeManagerThemeDescriptionText {
            get {
                return ResourceManager.GetString("ThemeManagerThemeDescriptionText", resourceCulture);
            }
        }
        
        public static string ThemeManagerThemeFileIsBad {
            get {
                return ResourceManager.GetString("ThemeManagerThemeFileIsBad", resourceCulture);
            }
        }
        
        public static string ThemeManagerThemeNameEmpty {
            get {
                return ResourceManager.GetString("ThemeManagerThemeNameEmpty", resourceCulture);
            }
        }
        
        public static string ThemeManagerThemeNameText {
            get {
                return ResourceManager.GetString("ThemeManagerThemeNameText", resourceCulture);
            }
        }
        
        public static string ThemeManagerTransparencyText {
            get {
                return ResourceManager.GetString("ThemeManagerTransparencyText", resourceCulture);
            }
        }
        
        public static string ThemeManagerUnsuccessfullyApplyied {
            get {
                return ResourceManager.GetString("ThemeManagerUnsuccessfullyApplyied", resourceCulture);
            }
        }
        
        public static string ThemeManagerVisibleText {
            get {
                return ResourceManager.GetString("ThemeManagerVisibleText", resourceCulture);
            }
        }
        
        public static string ThemeManagerWarningText {
            get {
                return ResourceManager.GetString("ThemeManagerWarningText", resourceCulture);
            }
        }
        
        public static string ThemesManagerWindowHeader {
            get {
                return ResourceManager.GetString("ThemeManagerWindowHeader", resourceCulture);
            }
        }
        
        public static string ThemesManagerWindowTitle {
            get {
                return ResourceManager.GetString("ThemesManagerWindowTitle", resourceCulture);
            }
        }
        
        public static string UIThreadBlockingNotificationWindow_Text {
            get {
                return ResourceManager.GetString("UIThreadBlockingNotificationWindow_Text", resourceCulture);
            }
        }
        
        public static string UnknownSpatialReference_Confirmation {
            get {
                return ResourceManager.GetString("UnknownSpatialReference_Confirmation", resourceCulture);
            }
        }
        
        public static string Warning_AreaWithGeoCs {
            get {
                return ResourceManager.GetString("Warning_AreaWithGeoCs", resourceCulture);
            }
        }
        
        public static string Warning_LinearUnitsWithGeoCs {
            get {
                return ResourceManager.GetString("Warning_LinearUnitsWithGeoCs", resourceCulture);
            }
        }
        
        public static string XtAddXYZOptionsPage_DisplayName {
            get {
                return ResourceManager.GetString("XtAddXYZOptionsPage_DisplayName", resourceCulture);
            }
        }
        
        public static string XtAggregate_GroupByFields_Description {
            get {
                return ResourceManager.GetString("XtAggregate_GroupByFields_Description", resourceCulture);
            }
        }
        
        public static string XtAggregate_GroupByFields_Watermark {
            get {
                return ResourceManager.GetString("XtAggregate_GroupByFields_Watermark", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_AVG {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_AVG", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_COUNT {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_COUNT", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_FIRST {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_FIRST", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_LAST {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_LAST", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_MAX {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_MAX", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_MIN {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_MIN", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_STDEV {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_STDEV", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_SUM {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_SUM", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnHeaderTooltip_VAR {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnHeaderTooltip_VAR", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_ColumnsFiltersLabel {
            get {
                return ResourceManager.GetString("XtAggregationControl_ColumnsFiltersLabel", resourceCulture);
            }
        }
        
        public static string XtAggregationControl_FieldsControl_Label {
            get {
                return ResourceManager.GetString("XtAggregationControl_FieldsControl_Label", resourceCulture);
            }
        }
    }
}
