namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        public static string HandlingTopologicalErrors_NO_CHECK {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_NO_CHECK", resourceCulture);
            }
        }
        
        public static string HandlingTopologicalErrors_NO_CHECK_Description {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_NO_CHECK_Description", resourceCulture);
            }
        }
        
        public static string HandlingTopologicalErrors_RESOLVE_ERRORS {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_RESOLVE_ERRORS", resourceCulture);
            }
        }
        
        public static string HandlingTopologicalErrors_RESOLVE_ERRORS_Description {
            get {
                return ResourceManager.GetString("HandlingTopologicalErrors_RESOLVE_ERRORS_Description", resourceCulture);
            }
        }
        
        public static string HeaderFontSizeType_Compact {
            get {
                return ResourceManager.GetString("HeaderFontSizeType_Compact", resourceCulture);
            }
        }
        
        public static string HeaderFontSizeType_Standard {
            get {
                return ResourceManager.GetString("HeaderFontSizeType_Standard", resourceCulture);
            }
        }
        
        public static string HexagonParameter_AREA {
            get {
                return ResourceManager.GetString("HexagonParameter_AREA", resourceCulture);
            }
        }
        
        public static string HexagonParameter_EDGE_LENGTH {
            get {
                return ResourceManager.GetString("HexagonParameter_EDGE_LENGTH", resourceCulture);
            }
        }
        
        public static string HexagonParameter_INSCRIBED_CIRCLE_RADIUS {
            get {
                return ResourceManager.GetString("HexagonParameter_INSCRIBED_CIRCLE_RADIUS", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_LINEAR_APPROXIMATE {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_LINEAR_APPROXIMATE", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_LINEAR_APPROXIMATE_Description {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_LINEAR_APPROXIMATE_Description", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_LINEAR_INTERPOLATE {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_LINEAR_INTERPOLATE", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_LINEAR_INTERPOLATE_Description {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_LINEAR_INTERPOLATE_Description", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_SIMPLE {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_SIMPLE", resourceCulture);
            }
        }
        
        public static string IDWAlgorithmType_SIMPLE_Description {
            get {
                return ResourceManager.GetString("IDWAlgorithmType_SIMPLE_Description", resourceCulture);
            }
        }
        
        public static string IndexType_ASCENDING_LETTER_BASED {
            get {
                return ResourceManager.GetString("IndexType_ASCENDING_LETTER_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_ASCENDING_ONE_BASED {
            get {
                return ResourceManager.GetString("IndexType_ASCENDING_ONE_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_ASCENDING_ZERO_BASED {
            get {
                return ResourceManager.GetString("IndexType_ASCENDING_ZERO_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_DESCENDING_LETTER_BASED {
            get {
                return ResourceManager.GetString("IndexType_DESCENDING_LETTER_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_DESCENDING_ONE_BASED {
            get {
                return ResourceManager.GetString("IndexType_DESCENDING_ONE_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_DESCENDING_ZERO_BASED {
            get {
                return ResourceManager.GetString("IndexType_DESCENDING_ZERO_BASED", resourceCulture);
            }
        }
        
        public static string IndexType_NO_INDEX {
            get {
                return ResourceManager.GetString("IndexType_NO_INDEX", resourceCulture);
            }
        }
        
        public static string KeepPointsOption_DROP {
            get {
                return ResourceManager.GetString("KeepPointsOption_DROP", resourceCulture);
            }
        }
        
        public static string KeepPointsOption_DROP_Description {
            get {
                return ResourceManager.GetString("KeepPointsOption_DROP_Description", resourceCulture);
            }
        }
        
        public static string KeepPointsOption_KEEP {
            get {
                return ResourceManager.GetString("KeepPointsOption_KEEP", resourceCulture);
            }
        }
        
        public static string KeepPointsOption_KEEP_Description {
            get {
                return ResourceManager.GetString("KeepPointsOption_KEEP_Description", resourceCulture);
            }
        }
        
        public static string KeepZType_DONT_KEEP_Z {
            get {
                return ResourceManager.GetString("KeepZType_DONT_KEEP_Z", resourceCulture);
            }
        }
        
        public static string KeepZType_DONT_KEEP_Z_Description {
            get {
                return ResourceManager.GetString("KeepZType_DONT_KEEP_Z_Description", resourceCulture);
            }
        }
        
        public static string KeepZType_KEEP_Z {
            get {
                return ResourceManager.GetString("KeepZType_KEEP_Z", resourceCulture);
            }
        }
        
        public static string KeepZType_KEEP_Z_Description {
            get {
                return ResourceManager.GetString("KeepZType_KEEP_Z_Description", resourceCulture);
            }
        }
        
        public static string KernelFunctionType_NONE {
            get {
                return ResourceManager.GetString("KernelFunctionType_NONE", resourceCulture);
            }
        }
        
        public static string KernelFunctionType_NONE_Description {
            get {
                return ResourceManager.GetString("KernelFunctionType_NONE_Description", resourceCulture);
            }
        }
        
        public static string KernelFunctionType_QUARTIC {
            get {
                return ResourceManager.GetString("KernelFunctionType_QUARTIC", resourceCulture);
            }
        }
        
        public static string KernelFunctionType_QUARTIC_Description {
            get {
                return ResourceManager.GetString("KernelFunctionType_QUARTIC_Description", resourceCulture);
            }
        }
        
        public static string KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES {
            get {
                return ResourceManager.GetString("KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES", resourceCulture);
            }
        }
        
        public static string KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES_Description {
            get {
                return ResourceManager.GetString("KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES_Description", resourceCulture);
            }
        }
        
        public static string KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES {
            get {
                return ResourceManager.GetString("KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES", resourceCulture);
            }
        }
        
        public static string KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES_Description {
            get {
                return ResourceManager.GetString("KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_ABSOLUTE {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_ABSOLUTE", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_ABSOLUTE_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_ABSOLUTE_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_CLAMPED_TO_GROUND {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_CLAMPED_TO_GROUND", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_CLAMPED_TO_GROUND_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_CLAMPED_TO_GROUND_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_RELATIVE_TO_GROUND {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_RELATIVE_TO_GROUND", resourceCulture);
            }
        }
        
        public static string KmlAltitudeModeType_RELATIVE_TO_GROUND_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeModeType_RELATIVE_TO_GROUND_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_FIELD {
            get {
                return ResourceManager.GetString("KmlAltitudeType_FIELD", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_FIELD_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeType_FIELD_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_NO_ALTITUDE {
            get {
                return ResourceManager.GetString("KmlAltitudeType_NO_ALTITUDE", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_NO_ALTITUDE_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeType_NO_ALTITUDE_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_VALUE {
            get {
                return ResourceManager.GetString("KmlAltitudeType_VALUE", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_VALUE_Description {
            get {
                return ResourceManager.GetString("KmlAltitudeType_VALUE_Description", resourceCulture);
            }
        }
        
        public static string KmlAltitudeType_Z_COORDINATE {
            get {
                return ResourceManager.GetString("KmlAltitudeType_Z_COORDINATE", resourceCulture);
            }
        }
    }
}
