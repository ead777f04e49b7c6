using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Feature Statistics tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Feature Statistics")]
    public sealed class FeatureStatisticsConfig : TopConfig
    {
        internal FeatureStatisticsConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.FeatureStatisticsConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.FeatureStatisticsConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.FeatureStatisticsConfig_Message; }
        }
    }
}
