/*
 * Describes the settings page for the component keyed "Identify Pro". It sits in the Components
 * group, takes its name, tooltip and message from Resource and links to help id 10043. It holds
 * one boolean, ShowHiddenFields, which its attributes store under "showHiddenFields" and show
 * under the category whose key is PRO_NAME.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;

using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs 
{
    [ConfigKeyName( "Identify Pro" )]
    public sealed class IdentifyProConfig: TopConfig
    {
        /// <summary>
        /// Resource key of the component name, reused as the category key, so the setting is listed
        /// under this component's title.
        /// </summary>
        const string PRO_NAME = "IdentifyProConfig_Name";
        
        internal IdentifyProConfig( IConfigManager configManager):
            base( configManager )
        {
        }

        public override ConfigGroup Group
        {
            get
            {
                return ConfigGroup.Components;
            }
        }
        public override string Name
        {
            get
            {
                return Resource.IdentifyProConfig_Name;
            }
        }
        public override string  ToolTip
        {
            get
            {
                return Resource.IdentifyProConfig_Tooltip;
            }
        }
		public override string Message
		{
			get
			{
				return Resource.IdentifyProConfig_Message;
			}
		}

        public override int? GetHelpId() { return 10043; }

		/// <summary>
		/// Starts false, which matches the DefaultValue given below.
		/// </summary>
		bool _showHiddenFields = false;
		[CategoryLocalizable(typeof(Resource), PRO_NAME)]
		[DisplayNameLocalizable(typeof(Resource), "IdentifyProConfig_ShowHiddenFields_DisplayName")]
		[DescriptionLocalizable(typeof(Resource), "IdentifyProConfig_ShowHiddenFields_Description")]
		[DefaultValue(false)]
		[ConfigValueName("showHiddenFields")]
		public bool ShowHiddenFields
		{
			get
			{
				return _showHiddenFields;
			}
			set
			{
				_showHiddenFields = value;
			}
		}
	}
}
