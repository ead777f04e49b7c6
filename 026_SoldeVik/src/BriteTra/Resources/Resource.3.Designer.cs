namespace BriteTra.Resources {
    public partial class Resource {
        
        public static string CopyLayerProperties_RasterRenderer {
            get {
                return ResourceManager.GetString("CopyLayerProperties_RasterRenderer", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_ResamplingType {
            get {
                return ResourceManager.GetString("CopyLayerProperties_ResamplingType", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_ScaleRange {
            get {
                return ResourceManager.GetString("CopyLayerProperties_ScaleRange", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_ScaleSymbols {
            get {
                return ResourceManager.GetString("CopyLayerProperties_ScaleSymbols", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Selectable {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Selectable", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_ShowMapTips {
            get {
                return ResourceManager.GetString("CopyLayerProperties_ShowMapTips", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_ShowResolution {
            get {
                return ResourceManager.GetString("CopyLayerProperties_ShowResolution", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Symbology {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Symbology", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Time {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Time", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Transparent {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Transparent", resourceCulture);
            }
        }
        
        public static string CopyLayerProperties_Visibility {
            get {
                return ResourceManager.GetString("CopyLayerProperties_Visibility", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesCmd_Caption {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesCmd_Caption", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesCmd_Message {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesCmd_Message", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesCmd_ToolTip {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesCmd_ToolTip", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesPaletteCmd_Caption {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesPaletteCmd_Caption", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesPaletteCmd_Message {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesPaletteCmd_Message", resourceCulture);
            }
        }
        
        public static string CopyLayerPropertiesPaletteCmd_ToolTip {
            get {
                return ResourceManager.GetString("CopyLayerPropertiesPaletteCmd_ToolTip", resourceCulture);
            }
        }
        
        public static string CopyLayerSymbologyCmd_Caption {
            get {
                return ResourceManager.GetString("CopyLayerSymbologyCmd_Caption", resourceCulture);
            }
        }
        
        public static string CopyLayerSymbologyCmd_Message {
            get {
                return ResourceManager.GetString("CopyLayerSymbologyCmd_Message", resourceCulture);
            }
        }
        
        public static string CopyLayerSymbologyCmd_ToolTip {
            get {
                return ResourceManager.GetString("CopyLayerSymbologyCmd_ToolTip", resourceCulture);
            }
        }
        
        public static string CreateContourInvalidOutputTableName {
            get {
                return ResourceManager.GetString("CreateContourInvalidOutputTableName", resourceCulture);
            }
        }
        
        public static string CreateFGDBCmd_Caption {
            get {
                return ResourceManager.GetString("CreateFGDBCmd_Caption", resourceCulture);
            }
        }
        
        public static string CreateFGDBCmd_Message {
            get {
                return ResourceManager.GetString("CreateFGDBCmd_Message", resourceCulture);
            }
        }
        
        public static string CreateFGDBCmd_Tooltip {
            get {
                return ResourceManager.GetString("CreateFGDBCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string CreateFGDBDialogTitle {
            get {
                return ResourceManager.GetString("CreateFGDBDialogTitle", resourceCulture);
            }
        }
        
        public static string CreateGdbDialogButtonCaption {
            get {
                return ResourceManager.GetString("CreateGdbDialogButtonCaption", resourceCulture);
            }
        }
        
        public static string CreateGridCmd_InvalideGridSize {
            get {
                return ResourceManager.GetString("CreateGridCmd_InvalideGridSize", resourceCulture);
            }
        }
        
        public static string CreateGridCmd_NoActualMasks {
            get {
                return ResourceManager.GetString("CreateGridCmd_NoActualMasks", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_BuildingTriangulation {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_BuildingTriangulation", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_CalculatingRasterExtent {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_CalculatingRasterExtent", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_CreatingRasterDataset {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_CreatingRasterDataset", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InputLayer {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InputLayer", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InterpolatingRaster {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InterpolatingRaster", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InvalidBufferSize {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InvalidBufferSize", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InvalidCellSize {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InvalidCellSize", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InvalidMaskLayer {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InvalidMaskLayer", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_InvalidValueField {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_InvalidValueField", resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursExecutor_ValidatingParameters {
            get {
                return ResourceManager.GetString("CreateGridFromContoursExecutor_ValidatingParameters", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPointsExecutor_CreatingOutputFeatureClass {
            get {
                return ResourceManager.GetString("CreateIntersectionPointsExecutor_CreatingOutputFeatureClass", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPointsExecutor_CreatingSpatialIndex {
            get {
                return ResourceManager.GetString("CreateIntersectionPointsExecutor_CreatingSpatialIndex", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPointsExecutor_IntersectingFeatures {
            get {
                return ResourceManager.GetString("CreateIntersectionPointsExecutor_IntersectingFeatures", resourceCulture);
            }
        }
        
        public static string CreateIntersectionPointsExecutor_IntersectingFeatures_1 {
            get {
                return ResourceManager.GetString("CreateIntersectionPointsExecutor_IntersectingFeatures_1", resourceCulture);
            }
        }
        
        public static string CreatePGDBCmd_Caption {
            get {
                return ResourceManager.GetString("CreatePGDBCmd_Caption", resourceCulture);
            }
        }
        
        public static string CreatePGDBCmd_Message {
            get {
                return ResourceManager.GetString("CreatePGDBCmd_Message", resourceCulture);
            }
        }
        
        public static string CreatePGDBCmd_Tooltip {
            get {
                return ResourceManager.GetString("CreatePGDBCmd_Tooltip", resourceCulture);
            }
        }
        
        public static string CreatePGDBDialogTitle {
            get {
                return ResourceManager.GetString("CreatePGDBDialogTitle", resourceCulture);
            }
        }
        
        public static string CreateRandomSamplingPointsExecutor_AddingOutputFeatureClassToMap {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPointsExecutor_AddingOutputFeatureClassToMap", resourceCulture);
            }
        }
        
        public static string CreateRandomSamplingPointsExecutor_CreatingOutputFeatureClass {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPointsExecutor_CreatingOutputFeatureClass", resourceCulture);
            }
        }
        
        public static string CreateRandomSamplingPointsExecutor_GeneratingRandomPoints {
            get {
                return ResourceManager.GetString("CreateRandomSamplingPointsExecutor_GeneratingRandomPoints", resourceCulture);
            }
        }
        
        public static string CreateSpatialIndex {
            get {
                return ResourceManager.GetString("CreateSpatialIndex", resourceCulture);
            }
        }
    }
}
