namespace SoldeVik.Utils.Configurator {
    public partial class Resource {

        public static string CreateFishnetConfig_TransparentPolygons_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58123), resourceCulture);
            }
        }
        
        public static string CreateFishnetConfig_TransparentPolygons_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62532), resourceCulture);
            }
        }
        
        public static string CreateGridConfig_MinGridSize_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58223), resourceCulture);
            }
        }
        
        public static string CreateGridConfig_MinGridSize_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61633), resourceCulture);
            }
        }
        
        public static string CreateGridConfig_RasterType_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60585), resourceCulture);
            }
        }
        
        public static string CreateGridConfig_RasterType_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61751), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_MaskBufferSize_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63675), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_MaskBufferSize_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59047), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_MaskBufferSize_OutOfRangeError {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60900), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62441), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57890), resourceCulture);
            }
        }
        
        public static string CreateGridFromContoursConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58014), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_InterpolationMethod_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62817), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_InterpolationMethod_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60991), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59367), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60016), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_OutlierProbability_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61755), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_OutlierProbability_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62706), resourceCulture);
            }
        }
        
        public static string CreateGridFromPointsConfig_ToolTip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61677), resourceCulture);
            }
        }
        
        public static string CreateSpatialIndexType_AlwaysCreate {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60635), resourceCulture);
            }
        }
        
        public static string CreateSpatialIndexType_CreateIfSourceExists {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60534), resourceCulture);
            }
        }
        
        public static string CreateSpatialIndexType_DoNotCreate {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62341), resourceCulture);
            }
        }
        
        public static string DisperseMethod_ByClusters {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58412), resourceCulture);
            }
        }
        
        public static string DisperseMethod_Randomly {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57641), resourceCulture);
            }
        }
        
        public static string DispersePattern_Expanded {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57798), resourceCulture);
            }
        }
        
        public static string DispersePattern_Random {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57975), resourceCulture);
            }
        }
        
        public static string DispersePattern_Ring {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58159), resourceCulture);
            }
        }
        
        public static string DispersePointsConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62308), resourceCulture);
            }
        }
        
        public static string DispersePointsConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60900), resourceCulture);
            }
        }
        
        public static string DispersePointsConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61126), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_DisperseMethod_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60563), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_DisperseMethod_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57557), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_DispersePattern_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60271), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_DispersePattern_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61777), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_GenerateSpiderLines_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61087), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_GenerateSpiderLines_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63686), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_MeasureUnits_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60882), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_MeasureUnits_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61469), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_Radius_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58466), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_Radius_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59410), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_Tolerance_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59264), resourceCulture);
            }
        }
        
        public static string DispersePointsConfigs_Tolerance_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61697), resourceCulture);
            }
        }
        
        public static string DrawFeatureImageMode_ColoredSymbol {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59236), resourceCulture);
            }
        }
        
        public static string DrawFeatureImageMode_NoPreview {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62310), resourceCulture);
            }
        }
        
        public static string DrawFeatureImageMode_ShapePicture {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62796), resourceCulture);
            }
        }
        
        public static string EraseFeaturesConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61824), resourceCulture);
            }
        }
        
        public static string EraseFeaturesConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58648), resourceCulture);
            }
        }
        
        public static string EraseFeaturesConfig_ToolTip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61002), resourceCulture);
            }
        }
        
        public static string EsriSimpleMarkerStyle_Circle {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62143), resourceCulture);
            }
        }
    }
}
