namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        public static string Configs_OutputStorageType_DisplayName {
            get {
                return ResourceManager.GetString("Configs_OutputStorageType_DisplayName", resourceCulture);
            }
        }
        
        public static string Configs_RasterLayer_ExtentCategory_Description {
            get {
                return ResourceManager.GetString("Configs_RasterLayer_ExtentCategory_Description", resourceCulture);
            }
        }
        
        public static string Configs_RasterLayer_ExtentCategory_DisplayName {
            get {
                return ResourceManager.GetString("Configs_RasterLayer_ExtentCategory_DisplayName", resourceCulture);
            }
        }
        
        public static string Configs_ShowSummaryPage_Description {
            get {
                return ResourceManager.GetString("Configs_ShowSummaryPage_Description", resourceCulture);
            }
        }
        
        public static string Configs_ShowSummaryPage_DisplayName {
            get {
                return ResourceManager.GetString("Configs_ShowSummaryPage_DisplayName", resourceCulture);
            }
        }
        
        public static string Configs_UseInputOrder_Description {
            get {
                return ResourceManager.GetString("Configs_UseInputOrder_Description", resourceCulture);
            }
        }

        public static string Configs_UseInputOrder_DisplayName {
            get {
                return ResourceManager.GetString("Configs_UseInputOrder_DisplayName", resourceCulture);
            }
        }

        public static string Configs_XFieldName_Description {
            get {
                return ResourceManager.GetString("Configs_XFieldName_Description", resourceCulture);
            }
        }
        
        public static string Configs_XFieldName_DisplayName {
            get {
                return ResourceManager.GetString("Configs_XFieldName_DisplayName", resourceCulture);
            }
        }
        
        public static string Configs_YFieldName_Description {
            get {
                return ResourceManager.GetString("Configs_YFieldName_Description", resourceCulture);
            }
        }

        public static string Configs_YFieldName_DisplayName {
            get {
                return ResourceManager.GetString("Configs_YFieldName_DisplayName", resourceCulture);
            }
        }

        public static string Converter_Boolean_False {
            get {
                return ResourceManager.GetString("Converter_Boolean_False", resourceCulture);
            }
        }
        
        public static string Converter_Boolean_True {
            get {
                return ResourceManager.GetString("Converter_Boolean_True", resourceCulture);
            }
        }
        
        public static string EnumConverterTypeMustBeEnum {
            get {
                return ResourceManager.GetString("EnumConverterTypeMustBeEnum", resourceCulture);
            }
        }
        
        public static string Converter_ConvertFromError {
            get {
                return ResourceManager.GetString("Converter_ConvertFromError", resourceCulture);
            }
        }
        
        public static string Converter_CultureInfo_English {
            get {
                return ResourceManager.GetString("Converter_CultureInfo_English", resourceCulture);
            }
        }
        
        public static string Converter_CultureInfo_Russian {
            get {
                return ResourceManager.GetString("Converter_CultureInfo_Russian", resourceCulture);
            }
        }

        public static string ConvertFeature2PointsConfig_EquidistantPointsNumber_Description {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_EquidistantPointsNumber_Description", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_EquidistantPointsNumber_DisplayName {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_EquidistantPointsNumber_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_ExtractFirstPoint_Description {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_ExtractFirstPoint_Description", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_ExtractFirstPoint_DisplayName {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_ExtractFirstPoint_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_ExtractLastPoint_Description {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_ExtractLastPoint_Description", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_ExtractLastPoint_DisplayName {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_ExtractLastPoint_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_Message {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_Message", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_Name {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_Name", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_PointCategory_Description {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_PointCategory_Description", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_PointCategory_DisplayName {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_PointCategory_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertFeature2PointsConfig_Tooltip {
            get {
                return ResourceManager.GetString("ConvertFeature2PointsConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_IdField_Description {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_IdField_Description", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_IdField_DisplayName {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_IdField_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_Message {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_Message", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_Name {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_Name", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_TextField_Description {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_TextField_Description", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_TextField_DisplayName {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_TextField_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertGraphics2ShapesConfig_Tooltip {
            get {
                return ResourceManager.GetString("ConvertGraphics2ShapesConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_DropBoundingContours_Description {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_DropBoundingContours_Description", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_DropBoundingContours_DisplayName {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_DropBoundingContours_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_Message {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_Message", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_Name {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_Name", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_ToolTip {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_ToolTip", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_TotalContourValues_Description {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_TotalContourValues_Description", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_TotalContourValues_DisplayName {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_TotalContourValues_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_ZFieldName_Description {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_ZFieldName_Description", resourceCulture);
            }
        }
        
        public static string ConvertGrid2ContourConfig_ZFieldName_DisplayName {
            get {
                return ResourceManager.GetString("ConvertGrid2ContourConfig_ZFieldName_DisplayName", resourceCulture);
            }
        }
        
        public static string ConvertMultipart2SinglePartsConfig_Message {
            get {
                return ResourceManager.GetString("ConvertMultipart2SinglePartsConfig_Message", resourceCulture);
            }
        }
        
        public static string ConvertMultipart2SinglePartsConfig_Name {
            get {
                return ResourceManager.GetString("ConvertMultipart2SinglePartsConfig_Name", resourceCulture);
            }
        }
        
        public static string ConvertMultipart2SinglePartsConfig_Tooltip {
            get {
                return ResourceManager.GetString("ConvertMultipart2SinglePartsConfig_Tooltip", resourceCulture);
            }
        }
    }
}
