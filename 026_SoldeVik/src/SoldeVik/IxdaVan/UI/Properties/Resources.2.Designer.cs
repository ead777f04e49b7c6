namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {

        public static string GeoRssConnectionProperties_Error_Name_Exists {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Error_Name_Exists", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Error_Name_InvalidChars {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Error_Name_InvalidChars", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_GetName_Tooltip {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_GetName_Tooltip", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Help {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Help", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Incomplete_Message {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Incomplete_Message", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Name {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Name", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Name_Tooltip {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Name_Tooltip", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Name_Watermark {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_Name_Watermark", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_OK {
            get {
                return ResourceManager.GetString("Resources.GeoRssConnectionProperties_OK", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_ProgressRollingBack {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_ProgressRollingBack", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_ProgressTitle {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_ProgressTitle", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_ProgressValidation {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_ProgressValidation", resourceCulture);
            }
        }
        
        public static string GeoRssConnectionProperties_Title {
            get {
                return ResourceManager.GetString("GeoRssConnectionProperties_Title", resourceCulture);
            }
        }
        
        public static string GraphicsLayersPage_Title {
            get {
                return ResourceManager.GetString("GraphicsLayersPage_Title", resourceCulture);
            }
        }
        
        public static string GraphicsLayersPage_Tooltip {
            get {
                return ResourceManager.GetString("GraphicsLayersPage_Tooltip", resourceCulture);
            }
        }
        
        public static string GridSizeLabel {
            get {
                return ResourceManager.GetString("GridSizeLabel", resourceCulture);
            }
        }
        
        public static string Help_DisplayName {
            get {
                return ResourceManager.GetString("Resources.Help_DisplayName", resourceCulture);
            }
        }
        
        public static string Help_Tooltip {
            get {
                return ResourceManager.GetString("Resources.Help_Tooltip", resourceCulture);
            }
        }
        
        public static string ImportFromGpxDatasetsPageViewModel_FieldNameColumnHeader {
            get {
                return ResourceManager.GetString("Resources.ImportFromGpxDatasetsPageViewModel_FieldNameColumnHeader", resourceCulture);
            }
        }
        
        public static string ImportFromGpxDatasetsPageViewModel_ParameterNameColumnHeader {
            get {
                return ResourceManager.GetString("Resources.ImportFromGpxDatasetsPageViewModel_ParameterNameColumnHeader", resourceCulture);
            }
        }
        
        public static string InformationUnits_B {
            get {
                return ResourceManager.GetString("Resources.InformationUnits_B", resourceCulture);
            }
        }
        
        public static string InformationUnits_GB {
            get {
                return ResourceManager.GetString("Resources.InformationUnits_GB", resourceCulture);
            }
        }
        
        public static string InformationUnits_KB {
            get {
                return ResourceManager.GetString("Resources.InformationUnits_KB", resourceCulture);
            }
        }
        
        public static string InformationUnits_MB {
            get {
                return ResourceManager.GetString("Resources.InformationUnits_MB", resourceCulture);
            }
        }
        
        public static string InformationUnits_TB {
            get {
                return ResourceManager.GetString("Resources.InformationUnits_TB", resourceCulture);
            }
        }
        
        public static string InteractiveEditSessionWindow_ActionText {
            get {
                return ResourceManager.GetString("InteractiveEditSessionWindow_ActionText", resourceCulture);
            }
        }
        
        public static string InteractiveEditSessionWindow_DoNotAsk {
            get {
                return ResourceManager.GetString("InteractiveEditSessionWindow_DoNotAsk", resourceCulture);
            }
        }
        
        public static string InteractiveEditSessionWindow_SessionText {
            get {
                return ResourceManager.GetString("InteractiveEditSessionWindow_SessionText", resourceCulture);
            }
        }
        
        public static string InteractiveEditSessionWindow_Title {
            get {
                return ResourceManager.GetString("InteractiveEditSessionWindow_Title", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_DispersePoints_Title {
            get {
                return ResourceManager.GetString("Resources.InteractiveOptions_DispersePoints_Title", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_Simplify_Title {
            get {
                return ResourceManager.GetString("Resources.InteractiveOptions_Simplify_Title", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_Smooth_Title {
            get {
                return ResourceManager.GetString("Resources.InteractiveOptions_Smooth_Title", resourceCulture);
            }
        }
        
        public static string InteractiveOptions_SquareOff_Title {
            get {
                return ResourceManager.GetString("Resources.InteractiveOptions_SquareOff_Title", resourceCulture);
            }
        }
        
        public static string LayerContentType_Annotation {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Annotation", resourceCulture);
            }
        }
        
        public static string LayerContentType_Multipatch {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Multipatch", resourceCulture);
            }
        }
        
        public static string LayerContentType_Multipoint {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Multipoint", resourceCulture);
            }
        }
        
        public static string LayerContentType_Point {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Point", resourceCulture);
            }
        }
        
        public static string LayerContentType_Polygon {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Polygon", resourceCulture);
            }
        }
        
        public static string LayerContentType_Polyline {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Polyline", resourceCulture);
            }
        }
        
        public static string LayerContentType_Raster {
            get {
                return ResourceManager.GetString("Resources.LayerContentType_Raster", resourceCulture);
            }
        }
        
        public static string MapScaleManager_FitGlobalBoundsToScaleRanges_Tooltip {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_FitGlobalBoundsToScaleRanges_Tooltip", resourceCulture);
            }
        }
        
        public static string MapScaleManager_MaxScaleEditor_Label {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_MaxScaleEditor_Label", resourceCulture);
            }
        }
        
        public static string MapScaleManager_MinScaleEditor_Label {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_MinScaleEditor_Label", resourceCulture);
            }
        }
        
        public static string MapScaleManager_NoneScale {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_NoneScale", resourceCulture);
            }
        }
        
        public static string MapScaleManager_ResetGlobalBounds_Tooltip {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_ResetGlobalBounds_Tooltip", resourceCulture);
            }
        }
        
        public static string MapScaleManager_SaveChanges_Message {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_SaveChanges_Message", resourceCulture);
            }
        }
        
        public static string MapScaleManager_ScaleIndicator_Label_Tooltip {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_ScaleIndicator_Label_Tooltip", resourceCulture);
            }
        }
        
        public static string MapScaleManager_ScaleIndicator_Thumb_Tooltip {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_ResetGlobalBounds_Tooltip", resourceCulture);
            }
        }
        
        public static string MapScaleManager_ScaleRangeBoundWayOfEditing {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_ScaleRangeBoundWayOfEditing", resourceCulture);
            }
        }
        
        public static string MapScaleManager_SetBoundKind_Clear_DisplayName {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_SetBoundKind_Clear_DisplayName", resourceCulture);
            }
        }
        
        public static string MapScaleManager_SetBoundKind_Clear_Tooltip {
            get {
                return ResourceManager.GetString("Resources.MapScaleManager_SetBoundKind_Clear_Tooltip", resourceCulture);
            }
        }
    }
}
