namespace SoldeVik.Utils.Configurator {
    public partial class Resource {
        
        public static string TableStatisticsConfig_StatisticsConfig_HideUnselected_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62951), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_Infos_First_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63131), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_Infos_First_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60328), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_StatisticConfig_Add_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61699), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_StatisticConfig_Add_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60591), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_StatisticConfig_Name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63189), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_StatisticsConfig_StatisticConfig_Name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57543), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_SummaryDetailed_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62086), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_SummaryDetailed_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62634), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57675), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_ValidationError_DuplicateFieldName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 59238), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_ValidationError_NoFieldName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61507), resourceCulture);
            }
        }
        
        public static string TableStatisticsConfig_ValidationError_NoResult {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57672), resourceCulture);
            }
        }
        
        public static string TextEncoding_UTF16 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62400), resourceCulture);
            }
        }
        
        public static string TextEncoding_UTF8 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61459), resourceCulture);
            }
        }
        
        public static string TextEncoding_WindowsAnsi {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61047), resourceCulture);
            }
        }
        
        public static string TextFieldConfig_AddField_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57633), resourceCulture);
            }
        }
        
        public static string TextFieldConfig_AddField_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62768), resourceCulture);
            }
        }
        
        public static string TextFieldConfig_FieldName_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63238), resourceCulture);
            }
        }
        
        public static string TextFieldConfig_FieldName_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63295), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_CheckPeriod_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61152), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_CheckPeriod_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58635), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_EnableNewVersionCheck_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57844), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_EnableNewVersionCheck_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60523), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63194), resourceCulture);
            }
        }
        
        public static string UpdateNotificationConfig_ValidationError_ShortPeriod {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57501), resourceCulture);
            }
        }
        
        public static string UpdatePolygonLayerConfig_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58055), resourceCulture);
            }
        }
        
        public static string UpdatePolygonLayerConfig_Name {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 63625), resourceCulture);
            }
        }
        
        public static string UpdatePolygonLayerConfig_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 60378), resourceCulture);
            }
        }
        
        public static string XyConvertMode_DDM {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 58645), resourceCulture);
            }
        }
        
        public static string XyConvertMode_DDM_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 62225), resourceCulture);
            }
        }
        
        public static string XyConvertMode_DMS {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61889), resourceCulture);
            }
        }
        
        public static string XyConvertMode_DMS_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61575), resourceCulture);
            }
        }
        
        public static string XyConvertMode_NONE {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 57922), resourceCulture);
            }
        }
        
        public static string XyConvertMode_NONE_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.blr("", 61586), resourceCulture);
            }
        }
    }
}
