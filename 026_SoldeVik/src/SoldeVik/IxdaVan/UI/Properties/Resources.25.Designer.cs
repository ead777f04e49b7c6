#pragma warning disable 1591

namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        
        public static string XtWizard_RunButton_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60830), resourceCulture);
            }
        }
        
        public static string XtWizard_RunTool_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63293), resourceCulture);
            }
        }
        
        public static string XtWizard_StartToolError_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57861), resourceCulture);
            }
        }
        
        public static string XtWizard_StartToolError_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58483), resourceCulture);
            }
        }
        
        public static string XtWizard_SummaryPage_NameColumn {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59694), resourceCulture);
            }
        }
        
        public static string XtWizard_SummaryPage_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57514), resourceCulture);
            }
        }
        
        public static string XtWizard_SummaryPage_ValueColumn {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59131), resourceCulture);
            }
        }
        
        public static string XtWizard_ToolCancelled_Message {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60324), resourceCulture);
            }
        }
        
        public static string XtWizard_ToolCancelled_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57800), resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60315), resourceCulture);
            }
        }
    }
}
