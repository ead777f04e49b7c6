namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        public static string XtLicenseNotificationWindow_CurrentLicenseText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_CurrentLicenseText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_Days {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_Days", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_Days1 {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_Days1", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_Days24 {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_Days24", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_FreeButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_FreeButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_FreeHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_FreeHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_FreeText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_FreeText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_GoToSite_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_GoToSite_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_Header {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_Header", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_IntroHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_IntroHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_IntroText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_IntroText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_MaintenanceExpiredHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_MaintenanceExpiredHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_MaintenanceExpiredText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_MaintenanceExpiredText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_MaintenanceHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_MaintenanceHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_MaintenanceText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_MaintenanceText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_MySoldeVikButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_MySoldeVikButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_PurchaseButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_PurchaseButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_RegisterButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_RegisterButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_RenewButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_RenewButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_SubscriptionExpiredHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_SubscriptionExpiredHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_SubscriptionExpiredText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_SubscriptionExpiredText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_SubscriptionExtraDaysText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_SubscriptionExtraDaysText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_SubscriptionHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_SubscriptionHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_SubscriptionText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_SubscriptionText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_Title {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_Title", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialButtonText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialButtonText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialExpiredHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialExpiredHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialExpiredText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialExpiredText", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialHeader {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialHeader", resourceCulture);
            }
        }
        
        public static string XtLicenseNotificationWindow_TrialText {
            get {
                return ResourceManager.GetString("XtLicenseNotificationWindow_TrialText", resourceCulture);
            }
        }
        
        public static string XtLoadFieldSchemaForm_CancelButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLoadFieldSchemaForm_CancelButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLoadFieldSchemaForm_DisplayName {
            get {
                return ResourceManager.GetString("XtLoadFieldSchemaForm_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLoadFieldSchemaForm_RunButton_DisplayName {
            get {
                return ResourceManager.GetString("XtLoadFieldSchemaForm_RunButton_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLoadFieldSchemaForm_SchemaTable_DisplayName {
            get {
                return ResourceManager.GetString("XtLoadFieldSchemaForm_SchemaTable_DisplayName", resourceCulture);
            }
        }
        
        public static string XtLoadFieldSchemaForm_SchemaTable_Watermark {
            get {
                return ResourceManager.GetString("XtLoadFieldSchemaForm_SchemaTable_Watermark", resourceCulture);
            }
        }

        public static string XtLocationItemType_Dataset {
            get {
                return ResourceManager.GetString("XtLocationItemType_Dataset", resourceCulture);
            }
        }
        
        public static string XtLocationItemType_Document {
            get {
                return ResourceManager.GetString("XtLocationItemType_Document", resourceCulture);
            }
        }
        
        public static string XtMultipleDataSourceSelector_AddNewPath_Tooltip {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_AddNewPath_Tooltip", resourceCulture);
            }
        }
        
        public static string XtMultipleDataSourceSelector_Delete_Tooltip {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_Delete_Tooltip", resourceCulture);
            }
        }
        
        public static string XtMultipleDataSourceSelector_QuickLinks_Label_Input {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_QuickLinks_Label_Input", resourceCulture);
            }
        }
        
        public static string XtMultipleDataSourceSelector_QuickLinks_MapContent {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_QuickLinks_MapContent", resourceCulture);
            }
        }
        
        public static string XtMultipleDataSourceSelector_SelectedFeaturesContent {
            get {
                return ResourceManager.GetString("XtMultipleDataSourceSelector_SelectedFeaturesContent", resourceCulture);
            }
        }
    }
}
