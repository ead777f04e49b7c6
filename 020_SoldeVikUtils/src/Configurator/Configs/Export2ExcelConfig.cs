/*
 * Holds the settings for exporting a table to Excel as a TopConfig: fixed overrides give its
 * Components group, a resource-based name, tooltip and message, and a help id, and two boolean
 * settings cover domain descriptions and field aliases.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Export Table to MS Excel")]
    public sealed class Export2ExcelConfig : TopConfig
    {
        #region Constants

        /// <summary>
        /// Resource key used as the category of both settings; it matches the key name behind Name.
        /// </summary>
        private const string configName = "Export2ExcelConfig_Name";

        #endregion

        #region Private fields

        private bool _exportDomainDescriptions;
        private bool _exportFieldAliases;

        #endregion

        #region Constructors

        /// <summary>
        /// Internal constructor; the config manager is passed straight to TopConfig.
        /// </summary>
        internal Export2ExcelConfig(IConfigManager configMgr)
            : base(configMgr)
        {
        }

        #endregion

        #region Public properties
        
        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }
        
        public override string Name
        {
            get { return Resource.Export2ExcelConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.Export2ExcelConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.Export2ExcelConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10040;
        }

        /// <summary>
        /// Both flags declare false and also start false, because a bool field defaults to false;
        /// the attribute assigns nothing itself. Export2HtmlConfig uses the same ConfigValueName
        /// strings for its matching flags.
        /// </summary>
        [ConfigValueName("DomainDescriptions"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2ExcelConfig_ExportDomainDescriptions_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2ExcelConfig_ExportDomainDescriptions_DisplayName"),
        DefaultValue(false)]
        public bool ExportDomainDescriptions
        {
            get { return _exportDomainDescriptions; }
            set { _exportDomainDescriptions = value; }
        }

        [ConfigValueName("ExportFieldAliases"),
        CategoryLocalizable(typeof (Resource), configName),
        DescriptionLocalizable(typeof (Resource), "Export2ExcelConfig_ExportFieldAliases_Description"),
        DisplayNameLocalizable(typeof (Resource), "Export2ExcelConfig_ExportFieldAliases_DisplayName"),
        DefaultValue(false)]
        public bool ExportFieldAliases
        {
            get { return _exportFieldAliases; }
            set { _exportFieldAliases = value; }
        }

        #endregion
    }
}
