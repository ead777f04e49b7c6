/*
 * Holds the single setting of the Start Editing Selected Layer component, a flag named
 * SelectedLayerIsOnlySelectable, together with fixed Resource strings, the Components group and a
 * constant help id.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Start Editing Selected Layer")]
    public sealed class StartEditingSelectedLayerConfig : TopConfig
    {
        private const string ConfigKeyName = "StartEditingSelectedLayerConfig_Name";
        private bool _setSelectableOnlyLayer;

        /// <summary>
        /// Internal, so only this assembly creates the config; nothing is set, so the flag starts
        /// false.
        /// </summary>
        internal StartEditingSelectedLayerConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.StartEditingSelectedLayerConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.StartEditingSelectedLayerConfig_ToolTip; }
        }

        public override string Message
        {
            get { return Resource.StartEditingSelectedLayerConfig_Message; }
        }

        /// <summary>
        /// Fixed help topic number for this component.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10049;
        }

        /// <summary>
        /// The property name differs from both its field and the value name setSelectableOnlyLayer,
        /// and only the attribute string carries the value name. The field starts false even though
        /// the declared default is true.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "StartEditingSelectedLayerConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_DisplayName")]
        [DefaultValue(true)]
        [DescriptionLocalizable(typeof (Resource), "StartEditingSelectedLayerConfig_SelectedLayerIsOnlySelectable_Description")]
        [ConfigValueName("setSelectableOnlyLayer")]
        public bool SelectedLayerIsOnlySelectable
        {
            get { return _setSelectableOnlyLayer; }
            set { _setSelectableOnlyLayer = value; }
        }
    }
}
