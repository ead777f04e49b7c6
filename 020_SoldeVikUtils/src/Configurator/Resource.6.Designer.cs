namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        public static string EsriSimpleMarkerStyle_Cross {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57470), resourceCulture);
            }
        }
        
        public static string EsriSimpleMarkerStyle_Diamond {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61525), resourceCulture);
            }
        }
        
        public static string EsriSimpleMarkerStyle_Square {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 62640), resourceCulture);
            }
        }
        
        public static string EsriSimpleMarkerStyle_X {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58048), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_ExportDomainDescriptions_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59526), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_ExportDomainDescriptions_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57894), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_ExportFieldAliases_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59524), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_ExportFieldAliases_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61463), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_Message {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57925), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_Name {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61178), resourceCulture);
            }
        }
        
        public static string Export2ExcelConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59953), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_ExportDomainDescriptions_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 60935), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_ExportDomainDescriptions_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58710), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_ExportFieldAliases_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61889), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_ExportFieldAliases_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63517), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_Message {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59221), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_Name {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57676), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_OpenFileAfterCreation_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61486), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_OpenFileAfterCreation_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58383), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_TemplateIndex_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63646), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_TemplateIndex_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59424), resourceCulture);
            }
        }
        
        public static string Export2HtmlConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 62877), resourceCulture);
            }
        }
        
        public static string ExportBound_Extent {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57630), resourceCulture);
            }
        }
        
        public static string ExportBound_Features {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61584), resourceCulture);
            }
        }
        
        public static string ExportBound_Graphics {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59611), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_AltitudeMode_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58714), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_AltitudeMode_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 62579), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_AltitudeUnits_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 60449), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_AltitudeUnits_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59844), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_CreateFolders_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58588), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_CreateFolders_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59717), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_DefaultAltitudeValue_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63069), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_DefaultAltitudeValue_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 60900), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_DefaultBoundaries_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57509), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_DefaultBoundaries_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 60774), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Extrude_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63343), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Extrude_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61665), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_GetAltitudeFromField_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63252), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_GetAltitudeFromField_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58088), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_KmlImageFormat_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 61226), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_KmlImageFormat_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 58907), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Message {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 59566), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Name {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 60300), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_ShowLabels_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57634), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_ShowLabels_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 62255), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 62217), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Use3DView_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 57897), resourceCulture);
            }
        }
        
        public static string ExportData2KMLConfig_Use3DView_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.blr("", 63551), resourceCulture);
            }
        }
    }
}
