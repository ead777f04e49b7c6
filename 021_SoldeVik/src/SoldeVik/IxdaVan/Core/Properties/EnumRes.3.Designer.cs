namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {

        public static string ExtractMapBoundariesType_LAST_SAVED_EXTENT_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57989), resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_SELECTED_FEATURES {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62300), resourceCulture);
            }
        }
        
        public static string ExtractMapBoundariesType_SELECTED_FEATURES_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59965), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_COPY_DATA {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57457), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_COPY_DATA_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61969), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_EXTENT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62034), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_EXTENT_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62266), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_FEATURES {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58453), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_FEATURES_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59371), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_SELECTED_GRAPHICS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61036), resourceCulture);
            }
        }

        public static string ExtractMapExtractionBoundaries_SELECTED_GRAPHICS_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60900), resourceCulture);
            }
        }
        
        public static string ExtractMapInputFeaturesType_ALL_LAYERS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57501), resourceCulture);
            }
        }

        public static string ExtractMapInputFeaturesType_ALL_LAYERS_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62428), resourceCulture);
            }
        }
        
        public static string ExtractMapInputFeaturesType_SELECTED_LAYERS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59448), resourceCulture);
            }
        }

        public static string ExtractMapInputFeaturesType_SELECTED_LAYERS_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63058), resourceCulture);
            }
        }

        public static string ExtractMapInputFeaturesType_VISIBLE_LAYERS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62320), resourceCulture);
            }
        }

        public static string ExtractMapInputFeaturesType_VISIBLE_LAYERS_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58896), resourceCulture);
            }
        }
        
        public static string FeatureStatistics_AREA {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58551), resourceCulture);
            }
        }

        public static string FeatureStatistics_AZIMUTH {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61702), resourceCulture);
            }
        }

        public static string FeatureStatistics_CENTER_X {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62059), resourceCulture);
            }
        }

        public static string FeatureStatistics_CENTER_Y {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61665), resourceCulture);
            }
        }

        public static string FeatureStatistics_DIR_ANGLE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57811), resourceCulture);
            }
        }

        public static string FeatureStatistics_EXT_RING_COUNT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59647), resourceCulture);
            }
        }

        public static string FeatureStatistics_EXTENT_X_MAX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62434), resourceCulture);
            }
        }

        public static string FeatureStatistics_EXTENT_X_MIN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58393), resourceCulture);
            }
        }

        public static string FeatureStatistics_EXTENT_Y_MAX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62978), resourceCulture);
            }
        }

        public static string FeatureStatistics_EXTENT_Y_MIN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58556), resourceCulture);
            }
        }

        public static string FeatureStatistics_FID {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57511), resourceCulture);
            }
        }

        public static string FeatureStatistics_FROM_X {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58438), resourceCulture);
            }
        }

        public static string FeatureStatistics_FROM_Y {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58808), resourceCulture);
            }
        }

        public static string FeatureStatistics_INT_RING_COUNT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57475), resourceCulture);
            }
        }

        public static string FeatureStatistics_LABEL_X {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58203), resourceCulture);
            }
        }

        public static string FeatureStatistics_LABEL_Y {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59494), resourceCulture);
            }
        }

        public static string FeatureStatistics_LENGTH {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58409), resourceCulture);
            }
        }

        public static string FeatureStatistics_M {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59678), resourceCulture);
            }
        }

        public static string FeatureStatistics_M_AVG {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57653), resourceCulture);
            }
        }

        public static string FeatureStatistics_M_MAX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59258), resourceCulture);
            }
        }

        public static string FeatureStatistics_M_MIN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62999), resourceCulture);
            }
        }

        public static string FeatureStatistics_NEAREST_TO_CENTER_X {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62518), resourceCulture);
            }
        }

        public static string FeatureStatistics_NEAREST_TO_CENTER_Y {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59670), resourceCulture);
            }
        }

        public static string FeatureStatistics_PARTS_COUNT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62448), resourceCulture);
            }
        }

        public static string FeatureStatistics_RHUMB {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62254), resourceCulture);
            }
        }

        public static string FeatureStatistics_TO_X {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60511), resourceCulture);
            }
        }

        public static string FeatureStatistics_TO_Y {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59336), resourceCulture);
            }
        }

        public static string FeatureStatistics_VERTICES_COUNT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62764), resourceCulture);
            }
        }

        public static string FeatureStatistics_Z {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57986), resourceCulture);
            }
        }

        public static string FeatureStatistics_Z_AVG {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58841), resourceCulture);
            }
        }

        public static string FeatureStatistics_Z_MAX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63369), resourceCulture);
            }
        }

        public static string FeatureStatistics_Z_MIN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60431), resourceCulture);
            }
        }
        
        public static string FeatureStatisticsCalculationMethod_AverageSegmentDirection {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59584), resourceCulture);
            }
        }

        public static string FeatureStatisticsCalculationMethod_AverageSegmentDirection_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59189), resourceCulture);
            }
        }

        public static string FeatureStatisticsCalculationMethod_EndFeaturePoints {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59178), resourceCulture);
            }
        }
    }
}
