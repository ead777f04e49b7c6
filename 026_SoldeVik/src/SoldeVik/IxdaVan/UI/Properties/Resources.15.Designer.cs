namespace SoldeVik.IxdaVan.UI.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string XtDomainManager_FilterEditor_EmptyDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63085), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_EmptyName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58622), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_EmptyOwner {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57780), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_EmptyValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63473), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_EmptyValueDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63281), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_FilterErrors {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61886), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63234), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidFieldType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61707), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidMergePolicy {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58992), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61008), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidOperator {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60278), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidOwner {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57837), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidSplitPolicy {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62098), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidType {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59801), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63094), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_InvalidValueDescription {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59504), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_OK_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59825), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_OperatorColumn_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57842), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_PropertyColumn_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58501), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_SelectAll_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57769), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_SelectAll_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62406), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60176), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FilterEditor_ValueColumn_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63605), resourceCulture);
            }
        }
        
        public static string XtDomainManager_FixErrorsMessage {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61582), resourceCulture);
            }
        }
        
        public static string XtDomainManager_General {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61888), resourceCulture);
            }
        }
        
        public static string XtDomainManager_ImportCodedValues_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61763), resourceCulture);
            }
        }
        
        public static string XtDomainManager_ImportDomain_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59273), resourceCulture);
            }
        }
        
        public static string XtDomainManager_ImportDomain_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58284), resourceCulture);
            }
        }
        
        public static string XtDomainManager_InvalidDomainName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59108), resourceCulture);
            }
        }
        
        public static string XtDomainManager_MergePolicy_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57626), resourceCulture);
            }
        }
        
        public static string XtDomainManager_MoveDownCodedValues_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59603), resourceCulture);
            }
        }
        
        public static string XtDomainManager_MoveUpCodedValues_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63391), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Name_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58858), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Name_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58675), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Name_Watermark {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61024), resourceCulture);
            }
        }
        
        public static string XtDomainManager_NoDomains {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62520), resourceCulture);
            }
        }
        
        public static string XtDomainManager_NoNameDomain {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58114), resourceCulture);
            }
        }
        
        public static string XtDomainManager_OK_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61455), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Open {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57743), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Open_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58777), resourceCulture);
            }
        }
        
        public static string XtDomainManager_OpenLogFile_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61746), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Owner_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60161), resourceCulture);
            }
        }
        
        public static string XtDomainManager_PasteCodedValues_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60297), resourceCulture);
            }
        }
        
        public static string XtDomainManager_Policy {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59831), resourceCulture);
            }
        }
        
        public static string XtDomainManager_ProgressMessage {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59433), resourceCulture);
            }
        }
        
        public static string XtDomainManager_RangeMaxValue_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62066), resourceCulture);
            }
        }
    }
}
