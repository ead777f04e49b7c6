namespace SoldeVik.IxdaVan.Core.Properties {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder-Klasse
    // über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class EnumRes {
        
        private static global::System.Resources.ResourceManager resourceManager;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EnumRes() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.IxdaVan.Core.Properties.EnumRes", typeof(EnumRes).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccentType_Amber {
            get {
                return ResourceManager.GetString("AccentType_Amber", resourceCulture);
            }
        }
        
        public static string AccentType_Blue {
            get {
                return ResourceManager.GetString("AccentType_Blue", resourceCulture);
            }
        }
        
        public static string AccentType_Brown {
            get {
                return ResourceManager.GetString("AccentType_Brown", resourceCulture);
            }
        }
        
        public static string AccentType_Cobalt {
            get {
                return ResourceManager.GetString("AccentType_Cobalt", resourceCulture);
            }
        }
        
        public static string AccentType_Crimson {
            get {
                return ResourceManager.GetString("AccentType_Crimson", resourceCulture);
            }
        }
        
        public static string AccentType_Cyan {
            get {
                return ResourceManager.GetString("AccentType_Cyan", resourceCulture);
            }
        }
        
        public static string AccentType_Emerald {
            get {
                return ResourceManager.GetString("AccentType_Emerald", resourceCulture);
            }
        }
        
        public static string AccentType_Green {
            get {
                return ResourceManager.GetString("AccentType_Green", resourceCulture);
            }
        }
        
        public static string AccentType_Indigo {
            get {
                return ResourceManager.GetString("AccentType_Indigo", resourceCulture);
            }
        }
        
        public static string AccentType_Lime {
            get {
                return ResourceManager.GetString("AccentType_Lime", resourceCulture);
            }
        }
        
        public static string AccentType_Magenta {
            get {
                return ResourceManager.GetString("AccentType_Magenta", resourceCulture);
            }
        }
        
        public static string AccentType_Mauve {
            get {
                return ResourceManager.GetString("AccentType_Mauve", resourceCulture);
            }
        }
        
        public static string AccentType_Olive {
            get {
                return ResourceManager.GetString("AccentType_Olive", resourceCulture);
            }
        }
        
        public static string AccentType_Orange {
            get {
                return ResourceManager.GetString("AccentType_Orange", resourceCulture);
            }
        }
        
        public static string AccentType_Pink {
            get {
                return ResourceManager.GetString("AccentType_Pink", resourceCulture);
            }
        }
        
        public static string AccentType_Purple {
            get {
                return ResourceManager.GetString("AccentType_Purple", resourceCulture);
            }
        }
        
        public static string AccentType_Red {
            get {
                return ResourceManager.GetString("AccentType_Red", resourceCulture);
            }
        }
        
        public static string AccentType_Sienna {
            get {
                return ResourceManager.GetString("AccentType_Sienna", resourceCulture);
            }
        }
        
        public static string AccentType_Steel {
            get {
                return ResourceManager.GetString("AccentType_Steel", resourceCulture);
            }
        }
        
        public static string AccentType_Taupe {
            get {
                return ResourceManager.GetString("AccentType_Taupe", resourceCulture);
            }
        }
        
        public static string AccentType_Teal {
            get {
                return ResourceManager.GetString("AccentType_Teal", resourceCulture);
            }
        }
        
        public static string AccentType_Violet {
            get {
                return ResourceManager.GetString("AccentType_Violet", resourceCulture);
            }
        }
        
        public static string AccentType_Yellow {
            get {
                return ResourceManager.GetString("AccentType_Yellow", resourceCulture);
            }
        }
        
        public static string AggregationType_AVG {
            get {
                return ResourceManager.GetString("AggregationType_AVG", resourceCulture);
            }
        }
        
        public static string AggregationType_AVG_Description {
            get {
                return ResourceManager.GetString("AggregationType_AVG_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_COUNT {
            get {
                return ResourceManager.GetString("AggregationType_COUNT", resourceCulture);
            }
        }
        
        public static string AggregationType_COUNT_Description {
            get {
                return ResourceManager.GetString("AggregationType_COUNT_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_FIRST {
            get {
                return ResourceManager.GetString("AggregationType_FIRST", resourceCulture);
            }
        }
        
        public static string AggregationType_FIRST_Description {
            get {
                return ResourceManager.GetString("AggregationType_FIRST_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_LAST {
            get {
                return ResourceManager.GetString("AggregationType_LAST", resourceCulture);
            }
        }
        
        public static string AggregationType_LAST_Description {
            get {
                return ResourceManager.GetString("AggregationType_LAST_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_MAX {
            get {
                return ResourceManager.GetString("AggregationType_MAX", resourceCulture);
            }
        }
        
        public static string AggregationType_MAX_Description {
            get {
                return ResourceManager.GetString("AggregationType_MAX_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_MIN {
            get {
                return ResourceManager.GetString("AggregationType_MIN", resourceCulture);
            }
        }
        
        public static string AggregationType_MIN_Description {
            get {
                return ResourceManager.GetString("AggregationType_MIN_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_STDEV {
            get {
                return ResourceManager.GetString("AggregationType_STDEV", resourceCulture);
            }
        }
        
        public static string AggregationType_STDEV_Description {
            get {
                return ResourceManager.GetString("AggregationType_STDEV_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_SUM {
            get {
                return ResourceManager.GetString("AggregationType_SUM", resourceCulture);
            }
        }
        
        public static string AggregationType_SUM_Description {
            get {
                return ResourceManager.GetString("AggregationType_SUM_Description", resourceCulture);
            }
        }
        
        public static string AggregationType_VAR {
            get {
                return ResourceManager.GetString("AggregationType_VAR", resourceCulture);
            }
        }
        
        public static string AggregationType_VAR_Description {
            get {
                return ResourceManager.GetString("AggregationType_VAR_Description", resourceCulture);
            }
        }
        
        public static string AlgorithmType_APPROX {
            get {
                return ResourceManager.GetString("AlgorithmType_APPROX", resourceCulture);
            }
        }
        
        public static string AlgorithmType_APPROX_Description {
            get {
                return ResourceManager.GetString("AlgorithmType_APPROX_Description", resourceCulture);
            }
        }
        
        public static string AlgorithmType_INTER {
            get {
                return ResourceManager.GetString("AlgorithmType_INTER", resourceCulture);
            }
        }
        
        public static string AlgorithmType_INTER_Description {
            get {
                return ResourceManager.GetString("AlgorithmType_INTER_Description", resourceCulture);
            }
        }
        
        public static string AppThemeType_BaseDark {
            get {
                return ResourceManager.GetString("AppThemeType_BaseDark", resourceCulture);
            }
        }
        
        public static string AppThemeType_BaseLight {
            get {
                return ResourceManager.GetString("AppThemeType_BaseLight", resourceCulture);
            }
        }
        
        public static string AreaUnits_ACRES {
            get {
                return ResourceManager.GetString("AreaUnits_ACRES", resourceCulture);
            }
        }
        
        public static string AreaUnits_HECTARES {
            get {
                return ResourceManager.GetString("AreaUnits_HECTARES", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_CENTIMETERS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_CENTIMETERS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_DECIMETERS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_DECIMETERS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_FEET {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_FEET", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_INCHES {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_INCHES", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_KILOMETERS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_KILOMETERS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_MAP_UNITS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_MAP_UNITS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_METERS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_METERS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_MILES {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_MILES", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_MILLIMETERS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_MILLIMETERS", resourceCulture);
            }
        }
        
        public static string AreaUnits_SQUARE_YARDS {
            get {
                return ResourceManager.GetString("AreaUnits_SQUARE_YARDS", resourceCulture);
            }
        }
        
        public static string BaselineCrossingOption_ATTRACT {
            get {
                return ResourceManager.GetString("BaselineCrossingOption_ATTRACT", resourceCulture);
            }
        }
        
        public static string BaselineCrossingOption_ATTRACT_Description {
            get {
                return ResourceManager.GetString("BaselineCrossingOption_ATTRACT_Description", resourceCulture);
            }
        }
        
        public static string BaselineCrossingOption_SKIP {
            get {
                return ResourceManager.GetString("BaselineCrossingOption_SKIP", resourceCulture);
            }
        }
        
        public static string BaselineCrossingOption_SKIP_Description {
            get {
                return ResourceManager.GetString("BaselineCrossingOption_SKIP_Description", resourceCulture);
            }
        }
        
        public static string BufferType_CONSTANT {
            get {
                return ResourceManager.GetString("BufferType_CONSTANT", resourceCulture);
            }
        }
        
        public static string BufferType_FIELD {
            get {
                return ResourceManager.GetString("BufferType_FIELD", resourceCulture);
            }
        }
        
        public static string BufferType_NO_BUFFER {
            get {
                return ResourceManager.GetString("BufferType_NO_BUFFER", resourceCulture);
            }
        }
        
        public static string CaseType_ALL_LOWERCASE {
            get {
                return ResourceManager.GetString("CaseType_ALL_LOWERCASE", resourceCulture);
            }
        }
        
        public static string CaseType_ALL_LOWERCASE_Description {
            get {
                return ResourceManager.GetString("CaseType_ALL_LOWERCASE_Description", resourceCulture);
            }
        }
        
        public static string CaseType_ALL_UPPERCASE {
            get {
                return ResourceManager.GetString("CaseType_ALL_UPPERCASE", resourceCulture);
            }
        }
        
        public static string CaseType_ALL_UPPERCASE_Description {
            get {
                return ResourceManager.GetString("CaseType_ALL_UPPERCASE_Description", resourceCulture);
            }
        }
    }
}
