/*
 * A settings-only tool that exposes the user interface culture as a hidden, persisted option,
 * limited to English (US) or Russian, which takes effect after ArcMap restarts.
 */
using System.Globalization;
using System.Resources;

using ESRI.ArcGIS.Framework;

using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.General, RegistryKey = XtLanguageTool.TOOL_NAME)]
    internal sealed class XtLanguageTool: XtGeneralPseudoTool
    {
        #region Vars
        
        public const string TOOL_NAME = "Language";
        /// <summary>
        /// A single static config object is shared by every instance of this tool, so all instances
        /// read and write the same culture setting.
        /// </summary>
        private static readonly LanguageConfig _languageConfig = new LanguageConfig(Configs.Instance.ConfigManager);

        #endregion

        #region Constructor

        public XtLanguageTool()
            : base(TOOL_NAME) { }

        #endregion

        #region Internals

        [XtCustomizableProperty("en-US", RegistryKey = "ActiveLanguage", 
            Values = new object[] { "en-US", "ru-RU" }, 
            IsHidden = true, ApplyOn = XtCustomizablePropertyApplyOnType.ArcMapRestart)]
        public CultureInfo UICulture
        {
            get => _languageConfig.UICulture;
            set
            {
                // The value is written and applied immediately, although the attribute marks the
                // change as taking effect only after restart.
                _languageConfig.UICulture = value;
                _languageConfig.ApplyChanges();
            }
        }

        #endregion
    }
}
