namespace MetadataEditor.Toolbar {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления элемента измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(global::Configuration.ResourceLoader.GetCachedString(34836), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LocalizedTextMj {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(34939), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMk {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(34896), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMl {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(34991), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMm {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(34948), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMn {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35044), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMo {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35012), resourceCulture);
            }
        }
        
        internal static string CommandCategory {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35108), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMq {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35123), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMr {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35083), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMs {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35171), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMt {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35195), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BitmapMu {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35237), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LocalizedTextMv {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35256), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BitmapMw {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35217), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LocalizedTextMx {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35301), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMy {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35272), resourceCulture);
            }
        }
        
        internal static string LocalizedTextMz {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35379), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNa {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35350), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNb {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35449), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNc {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35420), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LargeBitmap {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35459), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SmallBitmap {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35478), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ErrorTitle {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35556), resourceCulture);
            }
        }
        
        internal static string ErrorMessageFormat {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35571), resourceCulture);
            }
        }
        
        internal static string GenericErrorMessage {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35530), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNi {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35624), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNj {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35593), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNk {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35690), resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BitmapNl {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35659), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BitmapNm {
            get {
                object obj = ResourceManager.GetObject(global::Configuration.ResourceLoader.GetCachedString(35672), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CommandCaption {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35752), resourceCulture);
            }
        }
        
        internal static string CommandMessage {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35712), resourceCulture);
            }
        }
        
        internal static string CommandToolTip {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35736), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNq {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35824), resourceCulture);
            }
        }
        
        internal static string LocalizedTextNr {
            get {
                return ResourceManager.GetString(global::Configuration.ResourceLoader.GetCachedString(35832), resourceCulture);
            }
        }
    }
}
