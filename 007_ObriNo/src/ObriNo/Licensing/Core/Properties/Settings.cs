/*
 * Generated application settings class that exposes the activator URL setting through a shared
 * instance.
 */
namespace ObriNo.Licensing.Core.Properties {

    

    

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]

    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        

        private static Settings defaultInstance;

        public static Settings Instance {
            get;
        }

        

        /// <summary>
        /// Application-scoped, so this value cannot be changed at runtime. The attribute's default
        /// is used when the configuration file gives no value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("http://lic2.activation.example/")]

        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        public string ActivatorURL {
            get;
        }

    }

}
