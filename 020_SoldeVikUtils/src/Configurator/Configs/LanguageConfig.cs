/*
 * Holds the user-interface language setting and records whether it differs from the language in
 * effect at start-up. A static constructor reads one instance through a RegistryConfigManager and
 * keeps it as StartLanguage. It then takes the UICulture property's name by reflection into
 * UiLanguagePropertyName. Later instances compare each new culture against StartLanguage to set
 * LanguageWasChanged.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading;

using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Attributes;


namespace SoldeVik.Utils.Configurator.Configs
{
	[ConfigKeyName("Language")]
	public sealed class LanguageConfig : TopConfig, ILanguageConfig
	{
		const string COMPONENT_NAME = "LanguageConfig_Name";

		/// <summary>
		/// Name of the UICulture property, taken from a lambda so that it follows a rename of that
		/// property.
		/// </summary>
		public static readonly string UiLanguagePropertyName;

		private CultureInfo _uiCulture;

		private static ILanguageConfig _startLanguage;

		private bool languageWasChanged;

		/// <summary>
		/// Initializes static members of the <see cref="LanguageConfig"/> class.
		/// </summary>
		static LanguageConfig()
		{
			var sample = new LanguageConfig(new global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager());
			sample.LoadPropertes();
			// StartLanguage is assigned only after loading, so a UICulture set during
			// LoadPropertes sees it as null and leaves LanguageWasChanged false.
			StartLanguage = sample;

			UiLanguagePropertyName = ReflectionUtils.GetProperty(sample, (LanguageConfig x) => x.UICulture).Name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageConfig"/> class.
		/// </summary>
		/// <param name="configManager">
		/// The config manager.
		/// </param>
		public LanguageConfig(IConfigManager configManager)
			: base(configManager)
		{
		}

		/// <summary>
		/// Gets StartLanguage.
		/// </summary>
		public static ILanguageConfig StartLanguage
		{
			get
			{
				return _startLanguage;
			}

			private set
			{
				_startLanguage = value;
			}
		}

		public override ConfigGroup Group
		{
			get
			{
				return ConfigGroup.General;
			}
		}

		public override string Name
		{
			get
			{
				return Resource.LanguageConfig_Name;
			}
		}

		/// <summary>
		/// Gets or sets UiLanguage.
		/// </summary>
		[
		DisplayNameLocalizable(typeof(Resource), "LanguageConfig_UiLanguage_DisplayName"),
		DescriptionLocalizable(typeof(Resource), "LanguageConfig_UiLanguage_Description"),
		CategoryLocalizable(typeof(Resource), COMPONENT_NAME),
		DefaultValue(typeof(CultureInfo), "en-US"),
		ConfigValueName("ActiveLanguage")
		]
		public CultureInfo UICulture
		{
			get
			{
				// With no stored culture this falls back to the thread's current UI culture. The
				// result is cached as a read-only wrapper, so the first read fixes that culture
				// for this instance.
				var culture = _uiCulture == null ? Thread.CurrentThread.CurrentUICulture : _uiCulture;
				_uiCulture = culture.IsReadOnly ? culture : CultureInfo.ReadOnly(culture);
				return _uiCulture;
			}

			set
			{
				if (object.Equals(_uiCulture, value))
				{
					return;
				}

				// A neutral culture is replaced by a specific one, for example "en" by "en-US". A
				// null value throws here unless the field is also null, in which case the check
				// above has already returned.
				_uiCulture = !value.IsNeutralCulture ? value : CultureInfo.CreateSpecificCulture(value.Name);
				// True only when a start language exists and its culture differs from the value
				// passed in.
				LanguageWasChanged = _uiCulture != null && StartLanguage != null && !object.Equals(StartLanguage.UICulture, value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether LanguageWasChanged.
		/// </summary>
		[ConfigValueName("LanguageChanging")]
		[Browsable(false)]
		public bool LanguageWasChanged
		{
			get
			{
				return languageWasChanged;
			}

			private set
			{
				languageWasChanged = value;
			}
		}

		public override int? GetHelpId()
		{
			return 10086;
		}
	}
}
