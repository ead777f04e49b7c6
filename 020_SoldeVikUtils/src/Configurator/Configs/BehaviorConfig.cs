using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// General behavior of the suite's tools: which the tools read when they fill their inputs and outputs.
    /// </summary>
    [ConfigKeyName("Behavior")]
    public sealed class BehaviorConfig : TopConfig
    {
        internal BehaviorConfig(IConfigManager cfgManager) : base(cfgManager)
        {
            Statistics = new StatisticsConfig();
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.General; }
        }

        public override string Name
        {
            get { return Resource.BehaviorConfig_Name; }
        }

        [DefaultValue(true)]
        [ConfigValueName("addSoldeVikCommands")]
        public bool AddSoldeVikCommands { get; set; }

        [DefaultValue(true)]
        [ConfigValueName("fillInputWithSelectedLayersFromToc")]
        public bool FillInputWithSelectedLayersFromToc { get; set; }

        [DefaultValue(true)]
        [ConfigValueName("generateDefaultOutputValue")]
        public bool GenerateDefaultOutputValue { get; set; }

        [DisplayNameLocalizable(typeof(Resource), "BehaviorConfig_Statistics_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "BehaviorConfig_Statistics_Description")]
        public StatisticsConfig Statistics { get; private set; }

        public class StatisticsConfig : InnerConfig
        {
            [DefaultValue(false)]
            [ConfigValueName("participateInQualityImprovementProgram")]
            public bool ParticipateInQualityImprovementProgram { get; set; }
        }
    }
}
