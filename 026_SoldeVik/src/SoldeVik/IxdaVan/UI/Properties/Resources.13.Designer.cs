namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtDefinitionQueryManager_Tag_Options_ResetAllQueries_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60128), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_ResetAllQueries_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60706), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58570), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_UnassignFromAllQueries_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63269), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_UnassignFromAllQueries_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58712), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Zoom_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58755), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_Options_Zoom_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61780), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Tag_UnassignFromQuery_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60983), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_TagsPanel_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60185), resourceCulture);
            }
        }
        
        public static string XtDefinitionQueryManager_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60744), resourceCulture);
            }
        }
        
        public static string XtDelimiterPage_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58292), resourceCulture);
            }
        }
        
        public static string XtDensityOptionsPage_UseKernelFunction {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61850), resourceCulture);
            }
        }
        
        public static string XtDispersePointsMethodPage_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57880), resourceCulture);
            }
        }
        
        public static string XtDistanceControl_OtherUnits_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58461), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_Contains_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58170), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_DoesNotContain_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62109), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_DoesNotEndWith_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61451), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_DoesNotStartWith_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61258), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_EndsWith_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59179), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_Equal_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60578), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_NotEqual_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63471), resourceCulture);
            }
        }
        
        public static string XtDomainFilterOperatorType_StartsWith_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58486), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_Description_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57601), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_FieldType_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63589), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_MergePolicy_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57908), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_Name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61049), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_Owner_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60336), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_SplitPolicy_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60105), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_Type_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60566), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_Value_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61021), resourceCulture);
            }
        }
        
        public static string XtDomainFilterPropertyType_ValueDescription_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57721), resourceCulture);
            }
        }
        
        public static string XtDomainManager_AddCodedValue_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58237), resourceCulture);
            }
        }
        
        public static string XtDomainManager_AddCodedValue_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60643), resourceCulture);
            }
        }
        
        public static string XtDomainManager_AddDomain_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60436), resourceCulture);
            }
        }
        
        public static string XtDomainManager_AddDomain_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58524), resourceCulture);
            }
        }
        
        public static string XtDomainManager_CloseConfirmation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58592), resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValues_CodeDescription_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58215), resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValues_DateCode_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60669), resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValues_NumericCode_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63055), resourceCulture);
            }
        }
        
        public static string XtDomainManager_CodedValues_TextCode_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59426), resourceCulture);
            }
        }
    }
}
