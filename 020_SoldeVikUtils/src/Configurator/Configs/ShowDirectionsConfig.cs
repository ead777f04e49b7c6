/*
 * Holds the settings for the component keyed "Show Directions" in the Components group: the arrow
 * symbol size, the interval between arrows and the arrow colour. Each setting is a plain field
 * behind a property whose attributes give its localized texts from Resource, its default and its
 * stored name. PRO_NAME is the category for all three.
 */
using System.ComponentModel;
using System.Drawing.Design;


using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs 
{
    [ConfigKeyName( "Show Directions" )]
    public sealed class ShowDirectionsConfig: TopConfig
    {
		const string PRO_NAME = "ShowDirectionsConfig_Name";

		internal ShowDirectionsConfig(IConfigManager configManager)
			: base(configManager)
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
				return Resource.ShowDirectionsConfig_Name;
			}
		}

		public override string Message
		{
			get
			{
				return Resource.ShowDirectionsConfig_Message;
			}
		}

		public override string ToolTip
		{
			get
			{
				return Resource.ShowDirectionsConfig_ToolTip;
			}
		}

		public override int? GetHelpId() { return 10051; }
		
        /// <summary>
        /// The d suffix makes the default a double, matching the property type; an int default of 4
        /// would not compare equal to a double 4.
        /// </summary>
        private double _arrowSymbolSize;
		[CategoryLocalizable(typeof(Resource), PRO_NAME)]
		[DisplayNameLocalizable(typeof(Resource), "ShowDirectionsConfig_ArrowSymbolSize_DisplayName")]
		[DescriptionLocalizable(typeof(Resource), "ShowDirectionsConfig_ArrowSymbolSize_Description")]
		[DefaultValue(4d)]
		[ConfigValueName("arrowSymbolSize")]
		public double ArrowSymbolSize
		{
			get
			{
				return _arrowSymbolSize;
			}
			set
			{
				this._arrowSymbolSize = value;
			}
		}

		/// <summary>
		/// The property is called Interval but is stored as "arrowScreenInterval", so its stored
		/// name does not follow the property name.
		/// </summary>
		private double _arrowScreenInterval;
		[CategoryLocalizable(typeof(Resource), PRO_NAME)]
		[DisplayNameLocalizable(typeof(Resource), "ShowDirectionsConfig_Interval_DisplayName")]
		[DescriptionLocalizable(typeof(Resource), "ShowDirectionsConfig_Interval_Description")]
		[DefaultValue(20d)]
		[ConfigValueName("arrowScreenInterval")]
		public double Interval
		{
			get
			{
				return _arrowScreenInterval;
			}
			set
			{
				this._arrowScreenInterval = value;
			}
		}

		/// <summary>
		/// The default is given as a string. DefaultValueAttribute with a type turns it into a
		/// Color through that type's converter when the attribute is built.
		/// </summary>
		private System.Drawing.Color _arrowSymbolColor;
		[CategoryLocalizable(typeof(Resource), PRO_NAME)]
		[DisplayNameLocalizable(typeof(Resource), "ShowDirectionsConfig_ArrowColor_DisplayName")]
		[DescriptionLocalizable(typeof(Resource), "ShowDirectionsConfig_ArrowColor_Description")]
		[DefaultValue(typeof(System.Drawing.Color), "0xfa0000")]
		[ConfigValueName("arrowSymbolColor")]
		public System.Drawing.Color ArrowColor
		{
			get
			{
				return _arrowSymbolColor;
			}
			set
			{
				this._arrowSymbolColor = value;
			}
		}
	}
}
