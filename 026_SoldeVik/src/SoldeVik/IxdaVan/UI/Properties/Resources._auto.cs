using System.Resources;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace SoldeVik.IxdaVan.UI.Properties
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    
    public partial class Resources {
        private static global::System.Resources.ResourceManager cachedResourceManager;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((cachedResourceManager == null)) {
                    cachedResourceManager = new global::System.Resources.ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 57867), typeof(Resources).Assembly);
                }
                return cachedResourceManager;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About_Btn_Feedback {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62047), resourceCulture);
            }
        }
        
        public static string About_Btn_GetMoreInformation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59034), resourceCulture);
            }
        }
        
        public static string About_Btn_MySoldeVik {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61881), resourceCulture);
            }
        }
        
        public static string About_Btn_Registered {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60907), resourceCulture);
            }
        }
        
        public static string About_Btn_RegisterFree {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58132), resourceCulture);
            }
        }
        
        public static string About_Btn_ShowWhatsNew {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63127), resourceCulture);
            }
        }
        
        public static string About_Btn_UninstallCurrentLicense {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59976), resourceCulture);
            }
        }
        
        public static string About_Caption {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63468), resourceCulture);
            }
        }
        
        public static string About_Company {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62447), resourceCulture);
            }
        }
        
        public static string About_Copyright {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59573), resourceCulture);
            }
        }
        
        public static string About_Days1Left {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57349), resourceCulture);
            }
        }

        public static string About_Days24Left {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59906), resourceCulture);
            }
        }
        
        public static string About_DaysLeft {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59502), resourceCulture);
            }
        }

        public static string About_LicenseInfo {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59410), resourceCulture);
            }
        }
        
        public static string About_MaintenanceExpiredFormat1 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58184), resourceCulture);
            }
        }
        
        public static string About_MaintenanceExpiresFormat1 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57933), resourceCulture);
            }
        }
        
        public static string About_NoCompanyName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57932), resourceCulture);
            }
        }
        
        public static string About_NoUserName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58113), resourceCulture);
            }
        }
        
        public static string About_RegisteredTo {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62006), resourceCulture);
            }
        }

        public static string About_SubscriptionExpiredFormat1 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63241), resourceCulture);
            }
        }
        
        public static string About_SubscriptionExpiresFormat1 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62819), resourceCulture);
            }
        }
        
        public static string About_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62599), resourceCulture);
            }
        }
        
        public static string About_UninstallLicenseConfirmation {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61641), resourceCulture);
            }
        }
        
        public static string About_Version {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59762), resourceCulture);
            }
        }

        public static string About_IxdaVanLink {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61045), resourceCulture);
            }
        }
        
        public static string AutoCompleteBox_RemoveItemCommandName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58593), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_DontFix_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59707), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_DontFix_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62671), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_FixNow_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61285), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_FixNow_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60811), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_StoreAnswer {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62285), resourceCulture);
            }
        }
        
        public static string AutoFixDataSourceWindow_Warning {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59364), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Cancel_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61632), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_ChooseAnAction {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58342), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Customize_DefaultPath {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60169), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_LastBackupCopy {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58766), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_NewFileName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58823), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Replace_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62716), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Replace_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61436), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Restore_Description {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59432), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Restore_DisplayName {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62874), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_ThisDocument {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63661), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Title {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62772), resourceCulture);
            }
        }
        
        public static string AutoSaveRestoreWindow_Warning {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58003), resourceCulture);
            }
        }
        
        public static string CalculatePolygonWidth_OptionsPageTitle {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57841), resourceCulture);
            }
        }
        
        public static string CalculatePolygonWidth_part_id_field_name_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58865), resourceCulture);
            }
        }
        
        public static string CalculatePolygonWidth_polygon_id_field_name_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58743), resourceCulture);
            }
        }
        
        public static string CalculatePolygonWidth_width_field_name_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62958), resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58651), resourceCulture);
            }
        }
        
        public static string ConvertGridToContours_ContourDefinition {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59363), resourceCulture);
            }
        }
        
        public static string ConvertGridToContours_Options {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63093), resourceCulture);
            }
        }
        
        public static string DatasetInfo_Tooltip {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58715), resourceCulture);
            }
        }
        
        public static string DomainManager_DocumentLocationsLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59621), resourceCulture);
            }
        }
        
        public static string DomainManager_Filter_Label {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58035), resourceCulture);
            }
        }
        
        public static string DomainManager_RangeMinValueIsGreaterThanMaxValue {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59495), resourceCulture);
            }
        }
        
        public static string EditInExcelRunWithUIDialog_OptionCanBeChangedLater {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58791), resourceCulture);
            }
        }
    }
}
