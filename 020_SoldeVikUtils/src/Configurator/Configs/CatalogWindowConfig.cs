using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Catalog Window tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Catalog Window")]
    public sealed class CatalogWindowConfig : TopConfig
    {
        internal CatalogWindowConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.CatalogWindowConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.CatalogWindowConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.CatalogWindowConfig_Message; }
        }
    }
}
