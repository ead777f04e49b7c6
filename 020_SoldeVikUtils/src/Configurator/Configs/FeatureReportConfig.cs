using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// The settings page of the Feature Report tool: its name, tooltip and message in the configurator.
    /// </summary>
    [ConfigKeyName("Feature Report")]
    public sealed class FeatureReportConfig : TopConfig
    {
        internal FeatureReportConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.FeatureReportConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.FeatureReportConfig_Tooltip; }
        }

        public override string Message
        {
            get { return Resource.FeatureReportConfig_Message; }
        }
    }
}
