namespace SoldeVik.IxdaVan.UI.ViewModel.EyeDropper {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class EyeDropperResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EyeDropperResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.IxdaVan.UI.ViewModel.EyeDropper.EyeDropperResources", typeof(EyeDropperResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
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
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color Picker ähnelt.
        /// </summary>
        public static string EyeDropper_Caption {
            get {
                return ResourceManager.GetString("EyeDropper_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit similiar to (Name: {0}) ähnelt.
        /// </summary>
        public static string EyeDropper_Edit_Caption {
            get {
                return ResourceManager.GetString("EyeDropper_Edit_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit color in project ähnelt.
        /// </summary>
        public static string EyeDropper_Edit_Tooltip {
            get {
                return ResourceManager.GetString("EyeDropper_Edit_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pick new ähnelt.
        /// </summary>
        public static string EyeDropper_PickNew_Caption {
            get {
                return ResourceManager.GetString("EyeDropper_PickNew_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pick a new color from the screen ähnelt.
        /// </summary>
        public static string EyeDropper_PickNew_Tooltip {
            get {
                return ResourceManager.GetString("EyeDropper_PickNew_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save similiar to (RGB(r,g,b)) ähnelt.
        /// </summary>
        public static string EyeDropper_Save_Caption {
            get {
                return ResourceManager.GetString("EyeDropper_Save_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add custom color to library ähnelt.
        /// </summary>
        public static string EyeDropper_Save_Tooltip {
            get {
                return ResourceManager.GetString("EyeDropper_Save_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cancel ähnelt.
        /// </summary>
        public static string SaveColorAs_Cancel {
            get {
                return ResourceManager.GetString("SaveColorAs_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save color as ähnelt.
        /// </summary>
        public static string SaveColorAs_Caption {
            get {
                return ResourceManager.GetString("SaveColorAs_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Category ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Category_Caption {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Category_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Category ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Category_Tooltip {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Category_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die e.g. Office etc. (optional) ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Category_Watermark {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Category_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Name_Caption {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Name_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name of the color ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Name_Tooltip {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Name_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die e.g. Blue ähnelt.
        /// </summary>
        public static string SaveColorAs_Property_Name_Watermark {
            get {
                return ResourceManager.GetString("SaveColorAs_Property_Name_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save ähnelt.
        /// </summary>
        public static string SaveColorAs_Save {
            get {
                return ResourceManager.GetString("SaveColorAs_Save", resourceCulture);
            }
        }
    }
}
