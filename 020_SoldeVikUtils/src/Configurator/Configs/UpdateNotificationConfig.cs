/*
 * Settings for the new-version check: whether it is enabled and its check period, each stored
 * under its own ConfigValueName key, with validation requiring a period of at least 1.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Update Notification")]
    public class UpdateNotificationConfig : TopConfig
    {
        private const string NAME = "UpdateNotificationConfig_Name";
        private bool _EnableNewVersionCheck;
        private int _Period;
        /// <summary>
        /// The internal constructor limits creation to this assembly.
        /// </summary>
        internal UpdateNotificationConfig(IConfigManager configManager)
            : base(configManager)
        { }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.UpdateNotificationConfig_Name; }
        }

        public override int? GetHelpId()
        {
            return 10085;
        }

        /// <summary>
        /// The stored key differs from the property name, so renaming the property does not change
        /// what is saved; the base reflection walk picks this property up through ConfigValueName.
        /// </summary>
        [ConfigValueName("CheckNewVersionEnabled")]
        [DisplayNameLocalizable(typeof(Resource), "UpdateNotificationConfig_EnableNewVersionCheck_DisplayName")]
        [DefaultValue(true)]
        [DescriptionLocalizable(typeof(Resource), "UpdateNotificationConfig_EnableNewVersionCheck_Description")]
        [CategoryLocalizable(typeof(Resource), "UpdateNotificationConfig_Name")]
        public bool EnableNewVersionCheck
        {
            get { return _EnableNewVersionCheck; }
            set { _EnableNewVersionCheck = value; }
        }

        /// <summary>
        /// DefaultValue is metadata only; the backing field starts at 0 until something assigns it,
        /// for example a load.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "UpdateNotificationConfig_CheckPeriod_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "UpdateNotificationConfig_CheckPeriod_Description")]
        [CategoryLocalizable(typeof(Resource), "UpdateNotificationConfig_Name")]
        [ConfigValueName("Period")]
        [DefaultValue(14)]
        public int CheckPeriod
        {
            get { return _Period; }
            set { _Period = value; }
        }

        public override string Validate()
        {
            // A CheckPeriod of 0 or below returns the localized short-period message; 1 and the
            // default 14 pass and give an empty string.
            if (CheckPeriod < 1)
            {
                return Resource.UpdateNotificationConfig_ValidationError_ShortPeriod;
            }

            return string.Empty;
        }
    }
}
