using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Add XYZ Coordinates tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Add XYZ Coordinates")]
    public sealed class AddXyzConfig : TopConfig
    {
        internal AddXyzConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.AddXyzConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.AddXyzConfig_ToolTip; }
        }

        public override string Message
        {
            get { return Resource.AddXyzConfig_Message; }
        }
    }
}
