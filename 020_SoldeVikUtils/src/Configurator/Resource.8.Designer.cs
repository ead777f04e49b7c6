namespace SoldeVik.Utils.Configurator {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resource {
  
        public static string FeatureReportConfig_Name {
            get {
                return ResourceManager.GetString("FeatureReportConfig.Name", resourceCulture);
            }
        }
        
        public static string FeatureReportConfig_Tooltip {
            get {
                return ResourceManager.GetString("FeatureReportConfig.Tooltip", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsCalculationMethod_AverageSegmentDirection_Description {
            get {
                return ResourceManager.GetString("FeatureStatisticsCalculationMethod.AverageSegmentDirection.Description", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsCalculationMethod_EndFeaturePoints_Description {
            get {
                return ResourceManager.GetString("FeatureStatisticsCalculationMethod.EndFeaturePoints.Description", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_DirectionCalculationMethod_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.DirectionCalculationMethod.DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_Message {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.Message", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_Name {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.Name", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_NewFeatureClass_Description {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.NewFeatureClass.Description", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_NewFeatureClass_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.NewFeatureClass.DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_NewTable_Description {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.NewTable.Description", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_NewTable_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.NewTable.DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_OutputType_Description {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.OutputType.Description", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_OutputType_DisplayName {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.OutputType.DisplayName", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsConfig_Tooltip {
            get {
                return ResourceManager.GetString("FeatureStatisticsConfig.Tooltip", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsOutputType_AsInputDataset {
            get {
                return ResourceManager.GetString("FeatureStatisticsOutputType.AsInputDataset", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsOutputType_NewFeatureClass {
            get {
                return ResourceManager.GetString("FeatureStatisticsOutputType.NewFeatureClass", resourceCulture);
            }
        }
        
        public static string FeatureStatisticsOutputType_NewTable {
            get {
                return ResourceManager.GetString("FeatureStatisticsOutputType.NewTable", resourceCulture);
            }
        }
        
        public static string FindDuplicatesConfig_IndexFieldName_Description {
            get {
                return ResourceManager.GetString("FindDuplicatesConfig.IndexFieldName.Description", resourceCulture);
            }
        }
        
        public static string FindDuplicatesConfig_IndexFieldName_DisplayName {
            get {
                return ResourceManager.GetString("FindDuplicatesConfig.IndexFieldName.DisplayName", resourceCulture);
            }
        }
        
        public static string FindDuplicatesConfig_Message {
            get {
                return ResourceManager.GetString("FindDuplicatesConfig.Message", resourceCulture);
            }
        }
        
        public static string FindDuplicatesConfig_Name {
            get {
                return ResourceManager.GetString("FindDuplicatesConfig.Name", resourceCulture);
            }
        }
        
        public static string FindDuplicatesConfig_Tooltip {
            get {
                return ResourceManager.GetString("FindDuplicatesConfig.Tooltip", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_AddFrequencyField_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.AddFrequencyField.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_AddFrequencyField_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.AddFrequencyField.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_Aggregation_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.Aggregation.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_Aggregation_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.Aggregation.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_DateAggregation_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.DateAggregation.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_DateAggregation_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.DateAggregation.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_FrequencyFieldName_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.FrequencyFieldName.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_FrequencyFieldName_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.FrequencyFieldName.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_Message {
            get {
                return ResourceManager.GetString("FrequencyConfig.Message", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_Name {
            get {
                return ResourceManager.GetString("FrequencyConfig.Name", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_NumberAggregation_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.NumberAggregation.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_NumberAggregation_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.NumberAggregation.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_TextAggregation_Description {
            get {
                return ResourceManager.GetString("FrequencyConfig.TextAggregation.Description", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_TextAggregation_DisplayName {
            get {
                return ResourceManager.GetString("FrequencyConfig.TextAggregation.DisplayName", resourceCulture);
            }
        }
        
        public static string FrequencyConfig_ToolTip {
            get {
                return ResourceManager.GetString("FrequencyConfig.ToolTip", resourceCulture);
            }
        }
        
        public static string GxTableType_GxPGDBTableType {
            get {
                return ResourceManager.GetString("GxTableType.GxPGDBTableType", resourceCulture);
            }
        }
        
        public static string GxTableType_GxSDETableType {
            get {
                return ResourceManager.GetString("GxTableType.GxSDETableType", resourceCulture);
            }
        }
        
        public static string GxTableType_GxShapefileTableType {
            get {
                return ResourceManager.GetString("GxTableType.GxShapefileTableType", resourceCulture);
            }
        }
        
        public static string IdentifyProConfig_Message {
            get {
                return ResourceManager.GetString("IdentifyProConfig.Message", resourceCulture);
            }
        }
        
        public static string IdentifyProConfig_Name {
            get {
                return ResourceManager.GetString("IdentifyProConfig.Name", resourceCulture);
            }
        }
        
        public static string IdentifyProConfig_ShowHiddenFields_Description {
            get {
                return ResourceManager.GetString("IdentifyProConfig.ShowHiddenFields.Description", resourceCulture);
            }
        }
        
        public static string IdentifyProConfig_ShowHiddenFields_DisplayName {
            get {
                return ResourceManager.GetString("IdentifyProConfig.ShowHiddenFields.DisplayName", resourceCulture);
            }
        }
        
        public static string IdentifyProConfig_Tooltip {
            get {
                return ResourceManager.GetString("IdentifyProConfig.Tooltip", resourceCulture);
            }
        }
        
        public static string IdentityConfig_Message {
            get {
                return ResourceManager.GetString("IdentityConfig.Message", resourceCulture);
            }
        }
        
        public static string IdentityConfig_Name {
            get {
                return ResourceManager.GetString("IdentityConfig.Name", resourceCulture);
            }
        }
        
        public static string IdentityConfig_OverlayIdField_AddField_Description {
            get {
                return ResourceManager.GetString("IdentityConfig.OverlayIdField.AddField.Description", resourceCulture);
            }
        }
        
        public static string IdentityConfig_OverlayIdField_AddField_DisplayName {
            get {
                return ResourceManager.GetString("IdentityConfig.OverlayIdField.AddField.DisplayName", resourceCulture);
            }
        }
        
        public static string IdentityConfig_OverlayIdField_Description {
            get {
                return ResourceManager.GetString("IdentityConfig.OverlayIdField.Description", resourceCulture);
            }
        }
    }
}
