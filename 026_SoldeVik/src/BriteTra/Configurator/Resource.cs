namespace BriteTra.Configurator {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteTra.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Move cursor left.
        /// </summary>
        internal static string FirstText {
            get {
                return Manager.GetString("CursorToolMoveCursorLeft_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Move cursor right.
        /// </summary>
        internal static string SecondText {
            get {
                return Manager.GetString("CursorToolMoveCursorRight_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Please, migrate your custom configurations from Configurator.exe.xml to Configurator.exe.xml.config to be able to use them.
        /// </summary>
        internal static string ThirdText {
            get {
                return Manager.GetString("OnStart_ConfigurationsMigrationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на &auto&.
        /// </summary>
        internal static string FourthText {
            get {
                return Manager.GetString("RegistrationConfig_CategoryResourceKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на The company name in which you purchased IxdaVan..
        /// </summary>
        internal static string FifthText {
            get {
                return Manager.GetString("RegistrationConfig_CompanyName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Company.
        /// </summary>
        internal static string SixthText {
            get {
                return Manager.GetString("RegistrationConfig_CompanyName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Registration.
        /// </summary>
        internal static string RegistrationConfigName {
            get {
                return Manager.GetString("RegistrationConfig_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на The name under which you purchased IxdaVan..
        /// </summary>
        internal static string SeventhText {
            get {
                return Manager.GetString("RegistrationConfig_RegistrationName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на User name.
        /// </summary>
        internal static string EighthText {
            get {
                return Manager.GetString("RegistrationConfig_RegistrationName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Unregistered.
        /// </summary>
        internal static string NinthText {
            get {
                return Manager.GetString("RegistrationConfig_RegistrationName_Unregistered", resourceCulture);
            }
        }
    }
}
