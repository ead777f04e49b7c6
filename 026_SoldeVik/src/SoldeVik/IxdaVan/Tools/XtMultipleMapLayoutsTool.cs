/*
 * Exposes two multiple-map-layout settings as customizable tool properties that are kept out of
 * the registry. The static constructor fetches the shared config once as a TopConfig and loads its
 * properties. Each getter reloads the properties before reading, and each setter writes the value
 * and then calls ApplyChanges, so every change is committed through that config object as soon as
 * it is set.
 */
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "Multiple layouts")]
    sealed class XtMultipleMapLayoutsTool : XtBaseSimpleTool
    {
        public XtMultipleMapLayoutsTool()
            : base(StringLookup.Decrypt("", 62838))
        {
        }

        /// <summary>
        /// Shared by all instances and assigned only in the static constructor.
        /// </summary>
        static private TopConfig _config;

        static XtMultipleMapLayoutsTool()
        {
            _config = Configs.Instance.MultipleMapLayouts as TopConfig;
            if (_config != null)
                _config.LoadPropertes();
        }

        [XtCustomizableProperty(true, DontSaveToRegistry = true)]
        public bool EnabledExtensionValue
        {
            get
            {
                // Reloading first makes the returned value reflect the config's current stored
                // state rather than an earlier read.
                _config.LoadPropertes();
                return Configs.Instance.MultipleMapLayouts.EnabledExtensionValue;
            }
            set
            {
                Configs.Instance.MultipleMapLayouts.EnabledExtensionValue = value;
                // Each assignment is committed on its own, right after the value is written.
                _config.ApplyChanges();
            }
        }


        [XtCustomizableProperty(true, DontSaveToRegistry = true)]
        public bool ShowMessageAboutMapLogic
        {
            get
            {
                // Reloads first, as EnabledExtensionValue does, before reading the shared setting.
                _config.LoadPropertes();
                return Configs.Instance.MultipleMapLayouts.ShowMessageAboutMapLogic;
            }
            set
            {
                Configs.Instance.MultipleMapLayouts.ShowMessageAboutMapLogic = value;
                _config.ApplyChanges();
            }
        }
    }
}
