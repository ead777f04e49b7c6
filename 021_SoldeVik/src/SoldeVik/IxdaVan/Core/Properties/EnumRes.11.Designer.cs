namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        public static string SplitPolylineMethod_AT_ALL_VERTICES {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_AT_ALL_VERTICES", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_AT_INTERSECTIONS {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_AT_INTERSECTIONS", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_AT_SLOPE_CHANGE_POINTS {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_AT_SLOPE_CHANGE_POINTS", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_BY_ANOTHER_LAYER {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_BY_ANOTHER_LAYER", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_INTO_EQUAL_SEGMENTS {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_INTO_EQUAL_SEGMENTS", resourceCulture);
            }
        }
        
        public static string SplitPolylineMethod_INTO_SPECIFIED_SEGMENTS {
            get {
                return ResourceManager.GetString("SplitPolylineMethod_INTO_SPECIFIED_SEGMENTS", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_ContinueWithCurrent {
            get {
                return ResourceManager.GetString("StartEditSessionType_ContinueWithCurrent", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_ContinueWithCurrent_Description {
            get {
                return ResourceManager.GetString("StartEditSessionType_ContinueWithCurrent_Description", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_DoNothing {
            get {
                return ResourceManager.GetString("StartEditSessionType_DoNothing", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_DoNothing_Description {
            get {
                return ResourceManager.GetString("StartEditSessionType_DoNothing_Description", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_OpenAll {
            get {
                return ResourceManager.GetString("StartEditSessionType_OpenAll", resourceCulture);
            }
        }
        
        public static string StartEditSessionType_OpenAll_Description {
            get {
                return ResourceManager.GetString("StartEditSessionType_OpenAll_Description", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_COUNT {
            get {
                return ResourceManager.GetString("StatisticsParameters_COUNT", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_MAX {
            get {
                return ResourceManager.GetString("StatisticsParameters_MAX", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_MEAN {
            get {
                return ResourceManager.GetString("StatisticsParameters_MEAN", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_MIN {
            get {
                return ResourceManager.GetString("StatisticsParameters_MIN", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_RANGE {
            get {
                return ResourceManager.GetString("StatisticsParameters_RANGE", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_STDEV {
            get {
                return ResourceManager.GetString("StatisticsParameters_STDEV", resourceCulture);
            }
        }
        
        public static string StatisticsParameters_SUM {
            get {
                return ResourceManager.GetString("StatisticsParameters_SUM", resourceCulture);
            }
        }
        
        public static string ToleranceSource_CONSTANT {
            get {
                return ResourceManager.GetString("ToleranceSource_CONSTANT", resourceCulture);
            }
        }
        
        public static string ToleranceSource_FIELD {
            get {
                return ResourceManager.GetString("ToleranceSource_FIELD", resourceCulture);
            }
        }
        
        public static string UseGeometryOrderType_DONT_USE_ORDER {
            get {
                return ResourceManager.GetString("UseGeometryOrderType_DONT_USE_ORDER", resourceCulture);
            }
        }
        
        public static string UseGeometryOrderType_DONT_USE_ORDER_Description {
            get {
                return ResourceManager.GetString("UseGeometryOrderType_DONT_USE_ORDER_Description", resourceCulture);
            }
        }
        
        public static string UseGeometryOrderType_USE_ORDER {
            get {
                return ResourceManager.GetString("UseGeometryOrderType_USE_ORDER", resourceCulture);
            }
        }
        
        public static string UseGeometryOrderType_USE_ORDER_Description {
            get {
                return ResourceManager.GetString("UseGeometryOrderType_USE_ORDER_Description", resourceCulture);
            }
        }
        
        public static string VectorDataSourceType_GRAPHICS {
            get {
                return ResourceManager.GetString("VectorDataSourceType_GRAPHICS", resourceCulture);
            }
        }
        
        public static string VectorDataSourceType_LAYER {
            get {
                return ResourceManager.GetString("VectorDataSourceType_LAYER", resourceCulture);
            }
        }
        
        public static string VerticalSpacesSizeType_Compact {
            get {
                return ResourceManager.GetString("VerticalSpacesSizeType_Compact", resourceCulture);
            }
        }
        
        public static string VerticalSpacesSizeType_Standard {
            get {
                return ResourceManager.GetString("VerticalSpacesSizeType_Standard", resourceCulture);
            }
        }
        
        public static string XtDomainMergePolicy_AreaWeighted_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainMergePolicy_AreaWeighted_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainMergePolicy_DefaultValue_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainMergePolicy_DefaultValue_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainMergePolicy_SumValues_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainMergePolicy_SumValues_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainSplitPolicy_DefaultValue_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainSplitPolicy_DefaultValue_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainSplitPolicy_Duplicate_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainSplitPolicy_Duplicate_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainSplitPolicy_GeometryRatio_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainSplitPolicy_GeometryRatio_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainType_CodedValue_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainType_CodedValue_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainType_Range_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainType_Range_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainUpdateOption_APPEND_Description {
            get {
                return ResourceManager.GetString("XtDomainUpdateOption_APPEND_Description", resourceCulture);
            }
        }
        
        public static string XtDomainUpdateOption_APPEND_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainUpdateOption_APPEND_DisplayName", resourceCulture);
            }
        }
        
        public static string XtDomainUpdateOption_REPLACE_Description {
            get {
                return ResourceManager.GetString("XtDomainUpdateOption_REPLACE_Description", resourceCulture);
            }
        }
        
        public static string XtDomainUpdateOption_REPLACE_DisplayName {
            get {
                return ResourceManager.GetString("XtDomainUpdateOption_REPLACE_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionOperationType_And_Description {
            get {
                return ResourceManager.GetString("XtExpressionOperationType_And_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionOperationType_And_DisplayName {
            get {
                return ResourceManager.GetString("XtExpressionOperationType_And_DisplayName", resourceCulture);
            }
        }
        
        public static string XtExpressionOperationType_Or_Description {
            get {
                return ResourceManager.GetString("XtExpressionOperationType_Or_Description", resourceCulture);
            }
        }
        
        public static string XtExpressionOperationType_Or_DisplayName {
            get {
                return ResourceManager.GetString("XtExpressionOperationType_Or_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_AddToCurrentSelection_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_AddToCurrentSelection_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_AddToCurrentSelection_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_AddToCurrentSelection_DisplayName", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_CreateNewFeatureClass_Description {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_CreateNewFeatureClass_Description", resourceCulture);
            }
        }
        
        public static string XtFindFeaturesOutputType_CreateNewFeatureClass_DisplayName {
            get {
                return ResourceManager.GetString("XtFindFeaturesOutputType_CreateNewFeatureClass_DisplayName", resourceCulture);
            }
        }
    }
}
