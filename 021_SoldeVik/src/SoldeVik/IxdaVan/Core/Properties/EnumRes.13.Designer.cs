namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class EnumRes {
        
        public static string XtSqlAttributeOperator_IsBetween_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58958), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsBetween_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57556), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNotBetween_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 63677), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNotBetween_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62811), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNotNull_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57784), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNotNull_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 57547), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNull_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61262), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_IsNull_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61358), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_LessOrEqual_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62363), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_LessOrEqual_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58286), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_LessThan_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60435), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_LessThan_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 62047), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_NotEqual_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 61850), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_NotEqual_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 58504), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_StartsWith_Description {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 60751), resourceCulture);
            }
        }
        
        public static string XtSqlAttributeOperator_StartsWith_DisplayName {
            get {
                return ResourceManager.GetString(global::StringLookup.GetMessage("", 59574), resourceCulture);
            }
        }
    }
}
