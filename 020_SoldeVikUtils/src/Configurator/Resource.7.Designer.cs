namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        public static string ExportData2KMLConfig_UseBoundaries_Description {
            get {
                return ResourceManager.GetString("ExportData2KMLConfig_UseBoundaries_Description", resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_UseBoundaries_DisplayName {
            get {
                return ResourceManager.GetString("ExportData2KMLConfig_UseBoundaries_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_ExportDomainDescriptions_Description {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_ExportDomainDescriptions_Description", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_ExportDomainDescriptions_DisplayName {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_ExportDomainDescriptions_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_ExportFieldAliases_Description {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_ExportFieldAliases_Description", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_ExportFieldAliases_DisplayName {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_ExportFieldAliases_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_Message {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_Message", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_Name {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_Name", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_OpenFileAfterCreation_Description {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_OpenFileAfterCreation_Description", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_OpenFileAfterCreation_DisplayName {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_OpenFileAfterCreation_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_TextEncoding_Description {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_TextEncoding_Description", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_TextEncoding_DisplayName {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_TextEncoding_DisplayName", resourceCulture);
            }
        }
        
        public static string ExportTable2TextConfig_Tooltip {
            get {
                return ResourceManager.GetString("ExportTable2TextConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtentSource_Current {
            get {
                return ResourceManager.GetString("ExtentSource_Current", resourceCulture);
            }
        }
        
        public static string ExtentSource_Custom {
            get {
                return ResourceManager.GetString("ExtentSource_Custom", resourceCulture);
            }
        }
        
        public static string ExtentSource_Layer {
            get {
                return ResourceManager.GetString("ExtentSource_Layer", resourceCulture);
            }
        }
        
        public static string ExtentSource_SelectedFeatures {
            get {
                return ResourceManager.GetString("ExtentSource_SelectedFeatures", resourceCulture);
            }
        }
        
        public static string ExtentSource_SelectedGraphics {
            get {
                return ResourceManager.GetString("ExtentSource_SelectedGraphics", resourceCulture);
            }
        }
        
        public static string ExtractionArea_CurrentExtent {
            get {
                return ResourceManager.GetString("ExtractionArea_CurrentExtent", resourceCulture);
            }
        }
        
        public static string ExtractionArea_SelectedFeatures {
            get {
                return ResourceManager.GetString("ExtractionArea_SelectedFeatures", resourceCulture);
            }
        }
        
        public static string ExtractionArea_SelectedGraphics {
            get {
                return ResourceManager.GetString("ExtractionArea_SelectedGraphics", resourceCulture);
            }
        }
        
        public static string ExtractionArea_WholeMap {
            get {
                return ResourceManager.GetString("ExtractionArea_WholeMap", resourceCulture);
            }
        }
        
        public static string ExtractionSource_AllLayers {
            get {
                return ResourceManager.GetString("ExtractionSource_AllLayers", resourceCulture);
            }
        }
        
        public static string ExtractionSource_ChosenLayer {
            get {
                return ResourceManager.GetString("ExtractionSource_ChosenLayer", resourceCulture);
            }
        }
        
        public static string ExtractionSource_SelectedLayers {
            get {
                return ResourceManager.GetString("ExtractionSource_SelectedLayers", resourceCulture);
            }
        }
        
        public static string ExtractionSource_VisibleLayers {
            get {
                return ResourceManager.GetString("ExtractionSource_VisibleLayers", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ClipFeatures_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ClipFeatures_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ClipFeatures_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ClipFeatures_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_CreateSpatialIndexType_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_CreateSpatialIndexType_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_CreateSpatialIndexType_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_CreateSpatialIndexType_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_DropEmptyLayers_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_DropEmptyLayers_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_DropEmptyLayers_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_DropEmptyLayers_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ExtractionArea_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ExtractionArea_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ExtractionArea_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ExtractionArea_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ExtractionSource_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ExtractionSource_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ExtractionSource_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ExtractionSource_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_Message {
            get {
                return ResourceManager.GetString("ExtractMapConfig_Message", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_Name {
            get {
                return ResourceManager.GetString("ExtractMapConfig_Name", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ProjectOutputData_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ProjectOutputData_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_ProjectOutputData_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_ProjectOutputData_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_SilentExtraction_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_SilentExtraction_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_SilentExtraction_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_SilentExtraction_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_Tooltip {
            get {
                return ResourceManager.GetString("ExtractMapConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_WriteDomainDescription_Description {
            get {
                return ResourceManager.GetString("ExtractMapConfig_WriteDomainDescription_Description", resourceCulture);
            }
        }
        
        public static string ExtractMapConfig_WriteDomainDescription_DisplayName {
            get {
                return ResourceManager.GetString("ExtractMapConfig_WriteDomainDescription_DisplayName", resourceCulture);
            }
        }
        
        public static string ExtrudeAltMode_Absolute {
            get {
                return ResourceManager.GetString("ExtrudeAltMode_Absolute", resourceCulture);
            }
        }
        
        public static string ExtrudeAltMode_ClampToGround {
            get {
                return ResourceManager.GetString("ExtrudeAltMode_ClampToGround", resourceCulture);
            }
        }
        
        public static string ExtrudeAltMode_RelativeToGround {
            get {
                return ResourceManager.GetString("ExtrudeAltMode_RelativeToGround", resourceCulture);
            }
        }
        
        public static string ExtrudeAltUnits_Feet {
            get {
                return ResourceManager.GetString("ExtrudeAltUnits_Feet", resourceCulture);
            }
        }
        
        public static string ExtrudeAltUnits_Meters {
            get {
                return ResourceManager.GetString("ExtrudeAltUnits_Meters", resourceCulture);
            }
        }
        
        public static string FeatureReportConfig_Message {
            get {
                return ResourceManager.GetString("FeatureReportConfig_Message", resourceCulture);
            }
        }
    }
}
