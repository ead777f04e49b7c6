namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {

        public static string FeatureStatisticsCalculationMethod_EndFeaturePoints_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63595), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_InputTable {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59936), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_InputTable_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57793), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_NewFeatureClass {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57522), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_NewFeatureClass_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59996), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_NewTable {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61273), resourceCulture);
            }
        }

        public static string FeatureStatisticsOutputType_NewTable_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62806), resourceCulture);
            }
        }

        public static string FeatureType_Annotation_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62734), resourceCulture);
            }
        }

        public static string FeatureType_ComplexEdge_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60822), resourceCulture);
            }
        }

        public static string FeatureType_ComplexJunction_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62099), resourceCulture);
            }
        }

        public static string FeatureType_CoverageAnnotation_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57359), resourceCulture);
            }
        }

        public static string FeatureType_Dimension_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57907), resourceCulture);
            }
        }

        public static string FeatureType_RasterCatalog_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60905), resourceCulture);
            }
        }

        public static string FeatureType_Simple_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60040), resourceCulture);
            }
        }

        public static string FeatureType_SimpleEdge_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61749), resourceCulture);
            }
        }

        public static string FeatureType_SimpleJunction_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61363), resourceCulture);
            }
        }

        public static string FieldProperties_ALIAS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63513), resourceCulture);
            }
        }

        public static string FieldProperties_DECIMALS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62749), resourceCulture);
            }
        }

        public static string FieldProperties_DEFAULT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60405), resourceCulture);
            }
        }

        public static string FieldProperties_EDITABLE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59640), resourceCulture);
            }
        }

        public static string FieldProperties_GEOMETRY_TYPE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59776), resourceCulture);
            }
        }

        public static string FieldProperties_HAS_M {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59376), resourceCulture);
            }
        }

        public static string FieldProperties_HAS_Z {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63354), resourceCulture);
            }
        }

        public static string FieldProperties_LENGTH {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63154), resourceCulture);
            }
        }

        public static string FieldProperties_NAME {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61043), resourceCulture);
            }
        }

        public static string FieldProperties_NULLABLE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57655), resourceCulture);
            }
        }

        public static string FieldProperties_REQUIRED {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63413), resourceCulture);
            }
        }

        public static string FieldProperties_SCALE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57751), resourceCulture);
            }
        }

        public static string FieldProperties_SPATIAL_REFERENCE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61480), resourceCulture);
            }
        }

        public static string FieldProperties_TYPE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58929), resourceCulture);
            }
        }

        public static string FieldStatistics_COUNT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60823), resourceCulture);
            }
        }

        public static string FieldStatistics_DUPLICATES {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62596), resourceCulture);
            }
        }

        public static string FieldStatistics_FIRST {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63361), resourceCulture);
            }
        }

        public static string FieldStatistics_LAST {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62040), resourceCulture);
            }
        }

        public static string FieldStatistics_MAX {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58350), resourceCulture);
            }
        }

        public static string FieldStatistics_MEAN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63300), resourceCulture);
            }
        }

        public static string FieldStatistics_MIN {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57960), resourceCulture);
            }
        }

        public static string FieldStatistics_NULLS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59500), resourceCulture);
            }
        }

        public static string FieldStatistics_RANGE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61400), resourceCulture);
            }
        }

        public static string FieldStatistics_STDEV {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61728), resourceCulture);
            }
        }

        public static string FieldStatistics_SUM {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57536), resourceCulture);
            }
        }

        public static string FieldStatistics_VARIANCE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63526), resourceCulture);
            }
        }

        public static string FishnetCellsGenerationOrigin_LOWER_LEFT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62591), resourceCulture);
            }
        }

        public static string FishnetCellsGenerationOrigin_LOWER_RIGHT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57693), resourceCulture);
            }
        }

        public static string FishnetCellsGenerationOrigin_UPPER_LEFT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62238), resourceCulture);
            }
        }

        public static string FishnetCellsGenerationOrigin_UPPER_RIGHT {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59948), resourceCulture);
            }
        }

        public static string FishnetCellShape_HEXAGONAL {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62174), resourceCulture);
            }
        }

        public static string FishnetCellShape_RECTANGULAR {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60067), resourceCulture);
            }
        }

        public static string FishnetGeometryType_POLYGON {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59979), resourceCulture);
            }
        }

        public static string FishnetGeometryType_POLYGON_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61221), resourceCulture);
            }
        }

        public static string FishnetGeometryType_POLYLINE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63598), resourceCulture);
            }
        }

        public static string FishnetGeometryType_POLYLINE_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61424), resourceCulture);
            }
        }

        public static string GeometryAggregationType_CONVEX_HULL {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62921), resourceCulture);
            }
        }

        public static string GeometryAggregationType_CONVEX_HULL_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63292), resourceCulture);
            }
        }

        public static string GeometryAggregationType_MULTIPART {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63144), resourceCulture);
            }
        }

        public static string GeometryAggregationType_MULTIPART_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61563), resourceCulture);
            }
        }
    }
}
