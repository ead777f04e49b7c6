namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class Resources {
        
        public static string Expression_ExpressionType_Date {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62614), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ExpressionType_Geometry {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59591), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ExpressionType_Guid {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62641), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ExpressionType_Numeric {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58027), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ExpressionType_String {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58200), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ExpressionType_Unknown {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60147), Resources.resourceCulture);
            }
        }
        
        public static string Expression_FloorFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59949), Resources.resourceCulture);
            }
        }
        
        public static string Expression_IncompatibleTypes {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60786), Resources.resourceCulture);
            }
        }
        
        public static string Expression_InvalidArgumentType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57420), Resources.resourceCulture);
            }
        }
        
        public static string Expression_InvalidNumberOfArguments {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61709), Resources.resourceCulture);
            }
        }
        
        public static string Expression_JS_MonthFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61707), Resources.resourceCulture);
            }
        }
        
        public static string Expression_LCaseFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62027), Resources.resourceCulture);
            }
        }
        
        public static string Expression_LeftFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59503), Resources.resourceCulture);
            }
        }
        
        public static string Expression_LenFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59095), Resources.resourceCulture);
            }
        }
        
        public static string Expression_LogFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57814), Resources.resourceCulture);
            }
        }
        
        public static string Expression_LTrimFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60217), Resources.resourceCulture);
            }
        }
        
        public static string Expression_MidFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58911), Resources.resourceCulture);
            }
        }
        
        public static string Expression_MonthFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58555), Resources.resourceCulture);
            }
        }
        
        public static string Expression_NoFeatures {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57523), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_CentroidFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62416), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_ConvexHullFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63251), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_ExtentFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57453), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_FirstPointFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58866), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_LabelPointFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57467), Resources.resourceCulture);
            }
        }
        
        public static string Expression_PY_LastPointFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63014), Resources.resourceCulture);
            }
        }
        
        public static string Expression_RightFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58856), Resources.resourceCulture);
            }
        }
        
        public static string Expression_RTrimFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62123), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ShapeAreaFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63096), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ShapeLengthFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60954), Resources.resourceCulture);
            }
        }
        
        public static string Expression_SinFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61829), Resources.resourceCulture);
            }
        }
        
        public static string Expression_SqrtFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59623), Resources.resourceCulture);
            }
        }
        
        public static string Expression_String2NumberFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60203), Resources.resourceCulture);
            }
        }
        
        public static string Expression_SubstringFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62800), Resources.resourceCulture);
            }
        }
        
        public static string Expression_SyntaxError {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62147), Resources.resourceCulture);
            }
        }
        
        public static string Expression_TanFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59773), Resources.resourceCulture);
            }
        }
        
        public static string Expression_TodayFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58897), Resources.resourceCulture);
            }
        }
        
        public static string Expression_ToStringFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58007), Resources.resourceCulture);
            }
        }
        
        public static string Expression_TrimFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62131), Resources.resourceCulture);
            }
        }
        
        public static string Expression_UCaseFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63710), Resources.resourceCulture);
            }
        }
        
        public static string Expression_UnknownField {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59941), Resources.resourceCulture);
            }
        }
        
        public static string Expression_UnknownFunction {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59334), Resources.resourceCulture);
            }
        }
        
        public static string Expression_UnsupportedFieldType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60739), Resources.resourceCulture);
            }
        }
        
        public static string Expression_VB_CDateFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60828), Resources.resourceCulture);
            }
        }
        
        public static string Expression_VB_SpaceFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59324), Resources.resourceCulture);
            }
        }
        
        public static string Expression_YearFunctionDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58465), Resources.resourceCulture);
            }
        }
        
        public static string extent_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57944), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_add_domain_descr_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59287), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_add_domain_descr_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59935), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_add_domain_descr_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59171), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_boundaries_type_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 63021), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_boundaries_type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58507), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_boundaries_type_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57629), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_checkout_replica_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61151), Resources.resourceCulture);
            }
        }
        
        public static string ExtractMap_checkout_replica_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60864), Resources.resourceCulture);
            }
        }
    }
}
