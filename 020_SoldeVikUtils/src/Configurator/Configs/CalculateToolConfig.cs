using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Calculate tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Calculate Area, Perimeter, Length, Acres and Hectares")]
    public sealed class CalculateToolConfig : TopConfig
    {
        internal CalculateToolConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.CalculateToolConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.CalculateToolConfig_ToolTip; }
        }

        public override string Message
        {
            get { return Resource.CalculateToolConfig_Message; }
        }
    }
}
