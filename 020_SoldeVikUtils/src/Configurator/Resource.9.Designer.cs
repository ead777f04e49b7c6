namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        public static string IdentityConfig_OverlayIdField_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63225), resourceCulture);
            }
        }
        
        public static string IdentityConfig_OverlayIdField_FieldName_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61745), resourceCulture);
            }
        }
        
        public static string IdentityConfig_OverlayIdField_FieldName_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62139), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_AddField_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57750), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_AddField_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63145), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61150), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61948), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_FieldName_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59339), resourceCulture);
            }
        }
        
        public static string IdentityConfig_SourceIdField_FieldName_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57361), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_ImportWithinDataframe_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61218), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_ImportWithinDataframe_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62187), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_IncludeZCoordinate_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61889), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_IncludeZCoordinate_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63614), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_KeepDescription_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59062), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_KeepDescription_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 60507), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_KeepName_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 60951), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_KeepName_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63201), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 60074), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61371), resourceCulture);
            }
        }
        
        public static string ImportDataFromKMLConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59432), resourceCulture);
            }
        }
        
        public static string IndexStyle_CapitalLetter {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62272), resourceCulture);
            }
        }
        
        public static string IndexStyle_NumberStartingWithOne {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59694), resourceCulture);
            }
        }
        
        public static string IndexStyle_NumberStartingWithZero {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62786), resourceCulture);
            }
        }
        
        public static string IntPropertyIsNegativeError {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59272), resourceCulture);
            }
        }
        
        public static string IntPropertyRangeError {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62329), resourceCulture);
            }
        }
        
        public static string LanguageConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 58071), resourceCulture);
            }
        }
        
        public static string LanguageConfig_UiLanguage_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59211), resourceCulture);
            }
        }
        
        public static string LanguageConfig_UiLanguage_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63191), resourceCulture);
            }
        }
        
        public static string LayerPropertiesConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 60115), resourceCulture);
            }
        }
        
        public static string LayerPropertiesConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 58395), resourceCulture);
            }
        }
        
        public static string LayerPropertiesConfig_ToolTip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63606), resourceCulture);
            }
        }
        
        public static string LengthMeasurementType_Geodesic {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62893), resourceCulture);
            }
        }
        
        public static string LengthMeasurementType_GreatElliptic {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63464), resourceCulture);
            }
        }
        
        public static string LengthMeasurementType_Loxodrome {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 60872), resourceCulture);
            }
        }
        
        public static string LengthMeasurementType_Planar {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59249), resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPointsConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61592), resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPointsConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 58200), resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPolylinesConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62294), resourceCulture);
            }
        }
        
        public static string MakePolygonsFromPolylinesConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59109), resourceCulture);
            }
        }
        
        public static string MakePolylinesFromPointsConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57636), resourceCulture);
            }
        }
        
        public static string MakePolylinesFromPointsConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 58092), resourceCulture);
            }
        }
        
        public static string NearConfig_Angle_Add_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 63212), resourceCulture);
            }
        }
        
        public static string NearConfig_Angle_Add_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57661), resourceCulture);
            }
        }
        
        public static string NearConfig_Angle_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 58912), resourceCulture);
            }
        }
        
        public static string NearConfig_Angle_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 59177), resourceCulture);
            }
        }
        
        public static string NearConfig_Angle_FieldName_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57425), resourceCulture);
            }
        }
        
        public static string NearConfig_DatasetPath_Add_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 62569), resourceCulture);
            }
        }
        
        public static string NearConfig_DatasetPath_Add_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 57978), resourceCulture);
            }
        }
        
        public static string NearConfig_DatasetPath_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61364), resourceCulture);
            }
        }
        
        public static string NearConfig_DatasetPath_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Lookup("", 61118), resourceCulture);
            }
        }
    }
}
