namespace SoldeVik.Utils.Configurator {
    using System.Diagnostics;
    using SoldeVik.Utils;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode()]
    public partial class Resource {
        
        private static global::System.Resources.ResourceManager cachedResourceManager;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(cachedResourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.Utils.Configurator.Resource", typeof(Resource).Assembly);
                    cachedResourceManager = temp;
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
        
        public static string AddXyzConfig_ConvertMode_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_ConvertMode_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ConvertMode_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_ConvertMode_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_Coordinate_AddCoordinate_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_Coordinate_AddCoordinate_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_Coordinate_FieldName_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_Coordinate_FieldName_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_Coordinate_FieldsNotUnique {
            get {
                return ResourceManager.GetString("AddXyzConfig_Coordinate_FieldsNotUnique", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_Message {
            get {
                return ResourceManager.GetString("AddXyzConfig_Message", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_Name {
            get {
                return ResourceManager.GetString("AddXyzConfig_Name", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_MultipointPoint_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_MultipointPoint_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_MultipointPoint_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_MultipointPoint_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_PolygonPoint_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_PolygonPoint_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_PolygonPoint_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_PolygonPoint_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_PolylinePoint_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_PolylinePoint_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_PointLocations_PolylinePoint_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_PointLocations_PolylinePoint_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ToolTip {
            get {
                return ResourceManager.GetString("AddXyzConfig_ToolTip", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_WarningIfFieldExists_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_WarningIfFieldExists_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_WarningIfFieldExists_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_WarningIfFieldExists_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_XCoordinate_AddCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_XCoordinate_AddCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_XCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_XCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_XCoordinate_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_XCoordinate_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_XCoordinate_FieldName_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_XCoordinate_FieldName_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_YCoordinate_AddCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_YCoordinate_AddCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_YCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_YCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_YCoordinate_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_YCoordinate_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_YCoordinate_FieldName_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_YCoordinate_FieldName_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ZCoordinate_AddCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_ZCoordinate_AddCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ZCoordinate_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_ZCoordinate_Description", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ZCoordinate_DisplayName {
            get {
                return ResourceManager.GetString("AddXyzConfig_ZCoordinate_DisplayName", resourceCulture);
            }
        }
        
        public static string AddXyzConfig_ZCoordinate_FieldName_Description {
            get {
                return ResourceManager.GetString("AddXyzConfig_ZCoordinate_FieldName_Description", resourceCulture);
            }
        }
        
        public static string AggregateConfig_Message {
            get {
                return ResourceManager.GetString("AggregateConfig_Message", resourceCulture);
            }
        }
        
        public static string AggregateConfig_Name {
            get {
                return ResourceManager.GetString("AggregateConfig_Name", resourceCulture);
            }
        }
        
        public static string AggregateConfig_ShowResult_Description {
            get {
                return ResourceManager.GetString("AggregateConfig_ShowResult_Description", resourceCulture);
            }
        }
        
        public static string AggregateConfig_ShowResult_DisplayName {
            get {
                return ResourceManager.GetString("AggregateConfig_ShowResult_DisplayName", resourceCulture);
            }
        }
        
        public static string AggregateConfig_Tooltip {
            get {
                return ResourceManager.GetString("AggregateConfig_Tooltip", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Avg {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Avg", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Count {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Count", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Deviation {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Deviation", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_First {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_First", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Last {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Last", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Max {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Max", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Min {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Min", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Range {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Range", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Sum {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Sum", resourceCulture);
            }
        }
        
        public static string AggregationType_DisplayString_Variance {
            get {
                return ResourceManager.GetString("AggregationType_DisplayString_Variance", resourceCulture);
            }
        }
        
        public static string BehaviorConfig_Name {
            get {
                return ResourceManager.GetString("BehaviorConfig_Name", resourceCulture);
            }
        }
        
        public static string BehaviorConfig_ShowSmartAddDataDialog_Description {
            get {
                return ResourceManager.GetString("BehaviorConfig_ShowSmartAddDataDialog_Description", resourceCulture);
            }
        }
    }
}
