namespace SoldeVik.Utils.Configurator {
    public partial class Resource {

        /// <summary>
        ///   Looks up a localized string similar to Show SmartAddDataDialog.
        /// </summary>
        public static string BehaviorConfig_ShowSmartAddDataDialog_DisplayName {
            get {
                return ResourceManager.GetString("BehaviorConfig_ShowSmartAddDataDialog_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It is recommended that you turn off statistics when there are times when you need maximum performance..
        /// </summary>
        public static string BehaviorConfig_Statistics_Description {
            get {
                return ResourceManager.GetString("BehaviorConfig_Statistics_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record Map Widget Statistics.
        /// </summary>
        public static string BehaviorConfig_Statistics_DisplayName {
            get {
                return ResourceManager.GetString("BehaviorConfig_Statistics_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When true the &apos;My Data Is Editable&apos; display button will reflect the current data editability states..
        /// </summary>
        public static string BehaviorConfig_TrackDataEditability_Description {
            get {
                return ResourceManager.GetString("BehaviorConfig_TrackDataEditability_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track Data Editability.
        /// </summary>
        public static string BehaviorConfig_TrackDataEditability_DisplayName {
            get {
                return ResourceManager.GetString("BehaviorConfig_TrackDataEditability_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can now tell the user that they are existing Thiessen Polygons Mode!\\nObviously this can be used for other things too..&quot;.
        /// </summary>
        public static string BuildThiessenPolygonsConfig_Message {
            get {
                return ResourceManager.GetString("BuildThiessenPolygonsConfig_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Build Thiessen Polygons.
        /// </summary>
        public static string BuildThiessenPolygonsConfig_Name {
            get {
                return ResourceManager.GetString("BuildThiessenPolygonsConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is another example.. oo yea, tell the user the same message&quot;);.
        /// </summary>
        public static string BuildThiessenPolygonsConfig_ToolTip {
            get {
                return ResourceManager.GetString("BuildThiessenPolygonsConfig_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically calculates the &apos;Acres&apos; field on features as they are created and/or modified.
        /// </summary>
        public static string CalculateToolConfig_AcresCalculation_Calculate_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AcresCalculation_Calculate_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Calculate Acres.
        /// </summary>
        public static string CalculateToolConfig_AcresCalculation_Calculate_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AcresCalculation_Calculate_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the field in which to calculate the &apos;Acres&apos; for each feature..
        /// </summary>
        public static string CalculateToolConfig_AcresCalculation_FieldName_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AcresCalculation_FieldName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If checked, the &apos;Acres&apos; will be calculated using the US Survey Acre.
        /// </summary>
        public static string CalculateToolConfig_AcresCalculation_UseUSServeyAcre_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AcresCalculation_UseUSServeyAcre_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the US Survey Acre for &apos;Acres&apos; calculations.
        /// </summary>
        public static string CalculateToolConfig_AcresCalculation_UseUSServeyAcre_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AcresCalculation_UseUSServeyAcre_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically calculates the &apos;Area&apos; field on features as they are created and/or modified.
        /// </summary>
        public static string CalculateToolConfig_AreaCalculation_Calculate_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AreaCalculation_Calculate_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Calculate Area.
        /// </summary>
        public static string CalculateToolConfig_AreaCalculation_Calculate_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AreaCalculation_Calculate_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the field in which to calculate the &apos;Area&apos; for each feature..
        /// </summary>
        public static string CalculateToolConfig_AreaCalculation_FieldName_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_AreaCalculation_FieldName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the &apos;Area&apos; field in each polygon feature class that should be calculated automatically..
        /// </summary>
        public static string CalculateToolConfig_Calculation_FieldName_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_Calculation_FieldName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation field name.
        /// </summary>
        public static string CalculateToolConfig_Calculation_FieldName_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_Calculation_FieldName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a unit to use as the default for all area and perimeter calculations..
        /// </summary>
        public static string CalculateToolConfig_DefaultOutputUnits_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_DefaultOutputUnits_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default output units.
        /// </summary>
        public static string CalculateToolConfig_DefaultOutputUnits_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_DefaultOutputUnits_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Centimeters.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Centimeters {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Centimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimeters.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Decimeters {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Decimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Degrees.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Degrees {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Degrees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feet.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Feet {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Feet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inches.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Inches {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Inches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kilometers.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Kilometers {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Kilometers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meters.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Meters {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Meters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Miles.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Miles {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Miles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Millimeters.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Millimeters {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Millimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NauticalMiles.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_NauticalMiles {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_NauticalMiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Points {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Points", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown units.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_UnknownUnits {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_UnknownUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yards.
        /// </summary>
        public static string CalculateToolConfig_EsriUnits_Yards {
            get {
                return ResourceManager.GetString("CalculateToolConfig_EsriUnits_Yards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically calculates the &apos;Hectares&apos; field on features as they are created and/or modified.
        /// </summary>
        public static string CalculateToolConfig_HectaresCalculation_Calculate_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_HectaresCalculation_Calculate_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Calculate Hectares.
        /// </summary>
        public static string CalculateToolConfig_HectaresCalculation_Calculate_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_HectaresCalculation_Calculate_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the field in which to calculate the &apos;Hectares&apos; for each feature..
        /// </summary>
        public static string CalculateToolConfig_HectaresCalculation_FieldName_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_HectaresCalculation_FieldName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can now tell the user that they are &quot;Determining Holes!&quot;.
        /// </summary>
        public static string CalculateToolConfig_Message {
            get {
                return ResourceManager.GetString("CalculateToolConfig_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determine Holes.
        /// </summary>
        public static string CalculateToolConfig_Name {
            get {
                return ResourceManager.GetString("CalculateToolConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically calculates the &apos;Perimeter&apos; field on features as they are created and/or modified.
        /// </summary>
        public static string CalculateToolConfig_PerimeterCalculation_Calculate_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_PerimeterCalculation_Calculate_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Calculate Perimeter.
        /// </summary>
        public static string CalculateToolConfig_PerimeterCalculation_Calculate_DisplayName {
            get {
                return ResourceManager.GetString("CalculateToolConfig_PerimeterCalculation_Calculate_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the field in which to calculate the &apos;Perimeter&apos; for each feature..
        /// </summary>
        public static string CalculateToolConfig_PerimeterCalculation_FieldName_Description {
            get {
                return ResourceManager.GetString("CalculateToolConfig_PerimeterCalculation_FieldName_Description", resourceCulture);
            }
        }
    }
}
