using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Catalog Preview tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Catalog Preview")]
    public sealed class CatalogPreviewConfig : TopConfig
    {
        internal CatalogPreviewConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.CatalogPreviewConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.CatalogPreviewConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.CatalogPreviewConfig_Message; }
        }
    }
}
