namespace SoldeVik.IxdaVan.Core.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class EnumRes {

        public static global::System.String OutputRecordsOption_ALL {
            get {
                return ResourceManager.GetString("OutputRecordsOption_ALL", resourceCulture);
            }
        }
        
        public static global::System.String OutputRecordsOption_DUPLICATES {
            get {
                return ResourceManager.GetString("OutputRecordsOption_DUPLICATES", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_ALL {
            get {
                return ResourceManager.GetString("PointCategory_ALL", resourceCulture);
            }
        }

        public static global::System.String PointCategory_ALL_Description {
            get {
                return ResourceManager.GetString("PointCategory_ALL_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_BOTH_ENDS {
            get {
                return ResourceManager.GetString("PointCategory_BOTH_ENDS", resourceCulture);
            }
        }

        public static global::System.String PointCategory_BOTH_ENDS_Description {
            get {
                return ResourceManager.GetString("PointCategory_BOTH_ENDS_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_CENTER {
            get {
                return ResourceManager.GetString("PointCategory_CENTER", resourceCulture);
            }
        }

        public static global::System.String PointCategory_CENTER_Description {
            get {
                return ResourceManager.GetString("PointCategory_CENTER_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_END {
            get {
                return ResourceManager.GetString("PointCategory_END", resourceCulture);
            }
        }

        public static global::System.String PointCategory_END_Description {
            get {
                return ResourceManager.GetString("PointCategory_END_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_EQUIDISTANT_INTERVAL {
            get {
                return ResourceManager.GetString("PointCategory_EQUIDISTANT_INTERVAL", resourceCulture);
            }
        }

        public static global::System.String PointCategory_EQUIDISTANT_INTERVAL_Description {
            get {
                return ResourceManager.GetString("PointCategory_EQUIDISTANT_INTERVAL_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_EQUIDISTANT_NUMBER {
            get {
                return ResourceManager.GetString("PointCategory_EQUIDISTANT_NUMBER", resourceCulture);
            }
        }

        public static global::System.String PointCategory_EQUIDISTANT_NUMBER_Description {
            get {
                return ResourceManager.GetString("PointCategory_EQUIDISTANT_NUMBER_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_INTERSECTION {
            get {
                return ResourceManager.GetString("PointCategory_INTERSECTION", resourceCulture);
            }
        }

        public static global::System.String PointCategory_INTERSECTION_Description {
            get {
                return ResourceManager.GetString("PointCategory_INTERSECTION_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_LABEL {
            get {
                return ResourceManager.GetString("PointCategory_LABEL", resourceCulture);
            }
        }

        public static global::System.String PointCategory_LABEL_Description {
            get {
                return ResourceManager.GetString("PointCategory_LABEL_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointCategory_START {
            get {
                return ResourceManager.GetString("PointCategory_START", resourceCulture);
            }
        }

        public static global::System.String PointCategory_START_Description {
            get {
                return ResourceManager.GetString("PointCategory_START_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointDirection_END_TO_START {
            get {
                return ResourceManager.GetString("PointDirection_END_TO_START", resourceCulture);
            }
        }

        public static global::System.String PointDirection_END_TO_START_Description {
            get {
                return ResourceManager.GetString("PointDirection_END_TO_START_Description", resourceCulture);
            }
        }
        
        public static global::System.String PointDirection_START_TO_END {
            get {
                return ResourceManager.GetString("PointDirection_START_TO_END", resourceCulture);
            }
        }

        public static global::System.String PointDirection_START_TO_END_Description {
            get {
                return ResourceManager.GetString("PointDirection_START_TO_END_Description", resourceCulture);
            }
        }
        
        public static global::System.String PolygonBuildingAlgorithm_ADVANCED {
            get {
                return ResourceManager.GetString("PolygonBuildingAlgorithm_ADVANCED", resourceCulture);
            }
        }

        public static global::System.String PolygonBuildingAlgorithm_ADVANCED_Description {
            get {
                return ResourceManager.GetString("PolygonBuildingAlgorithm_ADVANCED_Description", resourceCulture);
            }
        }
        
        public static global::System.String PolygonBuildingAlgorithm_SIMPLE {
            get {
                return ResourceManager.GetString("PolygonBuildingAlgorithm_SIMPLE", resourceCulture);
            }
        }

        public static global::System.String PolygonBuildingAlgorithm_SIMPLE_Description {
            get {
                return ResourceManager.GetString("PolygonBuildingAlgorithm_SIMPLE_Description", resourceCulture);
            }
        }
        
        public static global::System.String RandomInputType_EXTENT {
            get {
                return ResourceManager.GetString("RandomInputType_EXTENT", resourceCulture);
            }
        }

        public static global::System.String RandomInputType_EXTENT_Description {
            get {
                return ResourceManager.GetString("RandomInputType_EXTENT_Description", resourceCulture);
            }
        }
        
        public static global::System.String RandomInputType_FEATURES {
            get {
                return ResourceManager.GetString("RandomInputType_FEATURES", resourceCulture);
            }
        }

        public static global::System.String RandomInputType_FEATURES_Description {
            get {
                return ResourceManager.GetString("RandomInputType_FEATURES_Description", resourceCulture);
            }
        }
        
        public static global::System.String RandomizationType_QUASI_RANDOM {
            get {
                return ResourceManager.GetString("RandomizationType_QUASI_RANDOM", resourceCulture);
            }
        }

        public static global::System.String RandomizationType_QUASI_RANDOM_Description {
            get {
                return ResourceManager.GetString("RandomizationType_QUASI_RANDOM_Description", resourceCulture);
            }
        }
        
        public static global::System.String RandomizationType_RANDOM {
            get {
                return ResourceManager.GetString("RandomizationType_RANDOM", resourceCulture);
            }
        }

        public static global::System.String RandomizationType_RANDOM_Description {
            get {
                return ResourceManager.GetString("RandomizationType_RANDOM_Description", resourceCulture);
            }
        }
        
        public static global::System.String RandomPointsNumberSource_CONSTANT {
            get {
                return ResourceManager.GetString("RandomPointsNumberSource_CONSTANT", resourceCulture);
            }
        }

        public static global::System.String RandomPointsNumberSource_FIELD {
            get {
                return ResourceManager.GetString("RandomPointsNumberSource_FIELD", resourceCulture);
            }
        }
        
        public static global::System.String RandomPointsNumberType_PER_FEATURE {
            get {
                return ResourceManager.GetString("RandomPointsNumberType_PER_FEATURE", resourceCulture);
            }
        }

        public static global::System.String RandomPointsNumberType_PERCENTAGE {
            get {
                return ResourceManager.GetString("RandomPointsNumberType_PERCENTAGE", resourceCulture);
            }
        }
        
        public static global::System.String RandomPointsNumberType_TOTAL {
            get {
                return ResourceManager.GetString("RandomPointsNumberType_TOTAL", resourceCulture);
            }
        }
        
        public static global::System.String RasterStatisticsOutputType_InputTable {
            get {
                return ResourceManager.GetString("RasterStatisticsOutputType_InputTable", resourceCulture);
            }
        }

        public static global::System.String RasterStatisticsOutputType_NewTable {
            get {
                return ResourceManager.GetString("RasterStatisticsOutputType_NewTable", resourceCulture);
            }
        }
        
        public static global::System.String RectangleSideParameter_COUNT {
            get {
                return ResourceManager.GetString("RectangleSideParameter_COUNT", resourceCulture);
            }
        }

        public static global::System.String RectangleSideParameter_SIZE {
            get {
                return ResourceManager.GetString("RectangleSideParameter_SIZE", resourceCulture);
            }
        }
        
        public static global::System.String RegressionMethod_CRLT {
            get {
                return ResourceManager.GetString("RegressionMethod_CRLT", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_CRLT_Description {
            get {
                return ResourceManager.GetString("RegressionMethod_CRLT_Description", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_LRCT 
        {
            get {
                return ResourceManager.GetString("RegressionMethod_LRCT", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_LRCT_Description 
        {
            get {
                return ResourceManager.GetString("RegressionMethod_LRCT_Description", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_LRLT {
            get {
                return ResourceManager.GetString("RegressionMethod_LRLT", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_LRLT_Description {
            get {
                return ResourceManager.GetString("RegressionMethod_LRLT_Description", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_MLPD {
            get {
                return ResourceManager.GetString("RegressionMethod_MLPD", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_MLPD_Description {
            get {
                return ResourceManager.GetString("RegressionMethod_MLPD_Description", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_QRLT {
            get {
                return ResourceManager.GetString("RegressionMethod_QRLT", resourceCulture);
            }
        }

        public static global::System.String RegressionMethod_QRLT_Description {
            get {
                return ResourceManager.GetString("RegressionMethod_QRLT_Description", resourceCulture);
            }
        }

        public static global::System.String RemoveDuplicatesType_KEEP_DUPLICATES {
            get {
                return ResourceManager.GetString("RemoveDuplicatesType_KEEP_DUPLICATES", resourceCulture);
            }
        }
        
        public static global::System.String RemoveDuplicatesType_REMOVE_DUPLICATES {
            get {
                return ResourceManager.GetString("RemoveDuplicatesType_REMOVE_DUPLICATES", resourceCulture);
            }
        }
    }
}
