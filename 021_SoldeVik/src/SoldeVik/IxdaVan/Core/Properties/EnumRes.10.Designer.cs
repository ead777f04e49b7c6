namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        public static string RestructureOutputDatasetType_FEATURECLASS {
            get {
                return ResourceManager.GetString("RestructureOutputDatasetType_FEATURECLASS", resourceCulture);
            }
        }
        
        public static string RestructureOutputDatasetType_FEATURECLASS_Description {
            get {
                return ResourceManager.GetString("RestructureOutputDatasetType_FEATURECLASS_Description", resourceCulture);
            }
        }
        
        public static string RestructureOutputDatasetType_TABLE {
            get {
                return ResourceManager.GetString("RestructureOutputDatasetType_TABLE", resourceCulture);
            }
        }
        
        public static string RestructureOutputDatasetType_TABLE_Description {
            get {
                return ResourceManager.GetString("RestructureOutputDatasetType_TABLE_Description", resourceCulture);
            }
        }
        
        public static string RotationStyle_ARITHMETIC {
            get {
                return ResourceManager.GetString("RotationStyle_ARITHMETIC", resourceCulture);
            }
        }
        
        public static string RotationStyle_ARITHMETIC_Description {
            get {
                return ResourceManager.GetString("RotationStyle_ARITHMETIC_Description", resourceCulture);
            }
        }
        
        public static string RotationStyle_GEOGRAPHIC {
            get {
                return ResourceManager.GetString("RotationStyle_GEOGRAPHIC", resourceCulture);
            }
        }
        
        public static string RotationStyle_GEOGRAPHIC_Description {
            get {
                return ResourceManager.GetString("RotationStyle_GEOGRAPHIC_Description", resourceCulture);
            }
        }
        
        public static string SequenceType_ALL {
            get {
                return ResourceManager.GetString("SequenceType_ALL", resourceCulture);
            }
        }
        
        public static string SequenceType_ALL_Description {
            get {
                return ResourceManager.GetString("SequenceType_ALL_Description", resourceCulture);
            }
        }
        
        public static string SequenceType_WORKSPACE {
            get {
                return ResourceManager.GetString("SequenceType_WORKSPACE", resourceCulture);
            }
        }
        
        public static string SequenceType_WORKSPACE_Description {
            get {
                return ResourceManager.GetString("SequenceType_WORKSPACE_Description", resourceCulture);
            }
        }
        
        public static string ShapeFactorType_CIRCULARITY {
            get {
                return ResourceManager.GetString("ShapeFactorType_CIRCULARITY", resourceCulture);
            }
        }
        
        public static string ShapeFactorType_CIRCULARITY_Description {
            get {
                return ResourceManager.GetString("ShapeFactorType_CIRCULARITY_Description", resourceCulture);
            }
        }
        
        public static string ShapeFactorType_THINNESS {
            get {
                return ResourceManager.GetString("ShapeFactorType_THINNESS", resourceCulture);
            }
        }
        
        public static string ShapeFactorType_THINNESS_Description {
            get {
                return ResourceManager.GetString("ShapeFactorType_THINNESS_Description", resourceCulture);
            }
        }
        
        public static string SimplificationAlgorithm_BEND_SIMPLIFY {
            get {
                return ResourceManager.GetString("SimplificationAlgorithm_BEND_SIMPLIFY", resourceCulture);
            }
        }
        
        public static string SimplificationAlgorithm_BEND_SIMPLIFY_Description {
            get {
                return ResourceManager.GetString("SimplificationAlgorithm_BEND_SIMPLIFY_Description", resourceCulture);
            }
        }
        
        public static string SimplificationAlgorithm_POINT_REMOVE {
            get {
                return ResourceManager.GetString("SimplificationAlgorithm_POINT_REMOVE", resourceCulture);
            }
        }
        
        public static string SimplificationAlgorithm_POINT_REMOVE_Description {
            get {
                return ResourceManager.GetString("SimplificationAlgorithm_POINT_REMOVE_Description", resourceCulture);
            }
        }
        
        public static string SliverModificationType_DELETE {
            get {
                return ResourceManager.GetString("SliverModificationType_DELETE", resourceCulture);
            }
        }
        
        public static string SliverModificationType_LABEL {
            get {
                return ResourceManager.GetString("SliverModificationType_LABEL", resourceCulture);
            }
        }
        
        public static string SliverModificationType_MERGE_BY_AREA {
            get {
                return ResourceManager.GetString("SliverModificationType_MERGE_BY_AREA", resourceCulture);
            }
        }
        
        public static string SliverModificationType_MERGE_BY_LENGTH {
            get {
                return ResourceManager.GetString("SliverModificationType_MERGE_BY_LENGTH", resourceCulture);
            }
        }
        
        public static string SmoothingAlgorithm_BEZIER {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_BEZIER", resourceCulture);
            }
        }
        
        public static string SmoothingAlgorithm_BEZIER_Description {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_BEZIER_Description", resourceCulture);
            }
        }
        
        public static string SmoothingAlgorithm_BSPLINES {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_BSPLINES", resourceCulture);
            }
        }
        
        public static string SmoothingAlgorithm_BSPLINES_Description {
            get {
                return ResourceManager.GetString("SmoothingAlgorithm_BSPLINES_Description", resourceCulture);
            }
        }
        
        public static string SpatialReferenceSource_ActiveMap {
            get {
                return ResourceManager.GetString("SpatialReferenceSource_ActiveMap", resourceCulture);
            }
        }
        
        public static string SpatialReferenceSource_Custom {
            get {
                return ResourceManager.GetString("SpatialReferenceSource_Custom", resourceCulture);
            }
        }
        
        public static string SpatialReferenceSource_Layer {
            get {
                return ResourceManager.GetString("SpatialReferenceSource_Layer", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_CREATE_ONE {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_CREATE_ONE", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_CREATE_ONE_Description {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_CREATE_ONE_Description", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_CREATE_TWO {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_CREATE_TWO", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_CREATE_TWO_Description {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_CREATE_TWO_Description", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_NONE {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_NONE", resourceCulture);
            }
        }
        
        public static string SplitAdjacentPolylinesMethod_NONE_Description {
            get {
                return ResourceManager.GetString("SplitAdjacentPolylinesMethod_NONE_Description", resourceCulture);
            }
        }
        
        public static string SplitByAttributesOutputType_FEATURE_CLASSES {
            get {
                return ResourceManager.GetString("SplitByAttributesOutputType_FEATURE_CLASSES", resourceCulture);
            }
        }
        
        public static string SplitByAttributesOutputType_FEATURE_CLASSES_Description {
            get {
                return ResourceManager.GetString("SplitByAttributesOutputType_FEATURE_CLASSES_Description", resourceCulture);
            }
        }
        
        public static string SplitByAttributesOutputType_FEATURE_LAYERS {
            get {
                return ResourceManager.GetString("SplitByAttributesOutputType_FEATURE_LAYERS", resourceCulture);
            }
        }
        
        public static string SplitByAttributesOutputType_FEATURE_LAYERS_Description {
            get {
                return ResourceManager.GetString("SplitByAttributesOutputType_FEATURE_LAYERS_Description", resourceCulture);
            }
        }
        
        public static string SplitGeometry_DONT_SPLIT {
            get {
                return ResourceManager.GetString("SplitGeometry_DONT_SPLIT", resourceCulture);
            }
        }
        
        public static string SplitGeometry_SPLIT_INTO_COMPONENTS {
            get {
                return ResourceManager.GetString("SplitGeometry_SPLIT_INTO_COMPONENTS", resourceCulture);
            }
        }
        
        public static string SplitGeometry_SPLIT_INTO_PARTS {
            get {
                return ResourceManager.GetString("SplitGeometry_SPLIT_INTO_PARTS", resourceCulture);
            }
        }
        
        public static string SplitMultipartMethod_SPLIT_INTO_COMPONENTS {
            get {
                return ResourceManager.GetString("SplitMultipartMethod_SPLIT_INTO_COMPONENTS", resourceCulture);
            }
        }
        
        public static string SplitMultipartMethod_SPLIT_INTO_PARTS {
            get {
                return ResourceManager.GetString("SplitMultipartMethod_SPLIT_INTO_PARTS", resourceCulture);
            }
        }
        
        public static string SplitPolygonsMethod_BY_FEATURE_LAYER {
            get {
                return ResourceManager.GetString("SplitPolygonsMethod_BY_FEATURE_LAYER", resourceCulture);
            }
        }
        
        public static string SplitPolygonsMethod_BY_GRAPHICS_LAYER {
            get {
                return ResourceManager.GetString("SplitPolygonsMethod_BY_GRAPHICS_LAYER", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_AT_ALL_DIRECTIONS_CHANGE_POINTS {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_AT_ALL_DIRECTIONS_CHANGE_POINTS", resourceCulture);
            }
        }
    }
}
