using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Cool Callout tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Cool Callout")]
    public sealed class CoolCalloutConfig : TopConfig
    {
        internal CoolCalloutConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.CoolCalloutConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.CoolCalloutConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.CoolCalloutConfig_Message; }
        }
    }
}
