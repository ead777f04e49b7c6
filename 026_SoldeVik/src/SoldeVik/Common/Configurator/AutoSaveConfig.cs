/*
 * Settings entry holding an auto-save switch, a period in minutes and a folder. Each property
 * carries a config value name and localized display metadata, and GetWrappedProperties wraps their
 * descriptors for editing. Any change to the switch is gated by a time-limited license check. When
 * the check fails or throws, LicenseValidationError is raised and the switch keeps its old value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.Utils.Configurator.LicenseValidation;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using IxdaVan;

namespace SoldeVik.Common.Configurator
{
	[ConfigKeyName("Auto Save MXD")]
	public sealed class AutoSaveConfig : TopConfig, IConfig, IAutoSaveConfig
	{
		private bool _enableAutoSave;

		internal AutoSaveConfig(IConfigManager configManager)
			: base(configManager)
		{ }

		public override SoldeVik.Utils.Configurator.ConfigGroup Group
		{
			get { return SoldeVik.Utils.Configurator.ConfigGroup.Library; }
		}

		public override string Name
		{
			get { return Resource.MessageText07; }
		}

		public override string ToolTip
		{
			get { return Resource.MessageText10; }
		}

		public override string Message
		{
			get { return Resource.MessageText06; }
		}

		public override int? GetHelpId()
		{
			return 10073;
		}

		private const string CategoryResourceKey = "AutoSaveConfig_Name";

		[ConfigValueName("AutoSaveEnabled")]
		[DisplayNameLocalizable(typeof(Resource), "AutoSaveConfig_EnableAutoSave_DisplayName")]
		[CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
		[DescriptionLocalizable(typeof(Resource), "AutoSaveConfig_EnableAutoSave_Description")]
		[DefaultValue(false)]
		public bool EnableAutoSave
		{
			get { return _enableAutoSave; }
			set
			{
				// The license is checked only when the value actually changes, in either
				// direction; assigning the current value does nothing.
				if (_enableAutoSave != value)
				{
					try
					{
						if (!TimeLimitedLicense.Check(false, true))
						{
							OnLicenseValidationError("License is not valid.");
							return;
						}
					}
					catch (Exception ex)
					{
						// An exception from the check counts as a failure and is passed along with
						// the event instead of leaving the setter.
						OnLicenseValidationError("License is not valid.", ex);
						return;
					}

					_enableAutoSave = value;
				}
			}
		}

		/// <summary>
		/// DefaultValue only describes a default to designers and serializers; it does not set the
		/// auto-property, which starts at 0 until something assigns it.
		/// </summary>
		[ConfigValueName("Period")]
		[DisplayNameLocalizable(typeof(Resource), "AutoSaveConfig_PeriodInMinutes_DisplayName")]
		[CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
		[DescriptionLocalizable(typeof(Resource), "AutoSaveConfig_PeriodInMinutes_Description")]
		[DefaultValue(10)]
		public int PeriodInMinutes { get; set; }

		[ConfigValueName("Directory")]
		[DisplayNameLocalizable(typeof(Resource), "AutoSaveConfig_Folder_DisplayName")]
		[CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
		[DescriptionLocalizable(typeof(Resource), "AutoSaveConfig_Folder_Description")]
		[DefaultValue("")]
		public string Folder { get; set; }

		public override List<PropertyDescriptor> GetWrappedProperties()
		{
			// Each descriptor is looked up under the name ReflectionUtils.GetName returns for its
			// property and wraps that property's value at the time of the call; the list is
			// ordered switch, period, folder.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this);

			List<PropertyDescriptor> configDescriptors = new List<PropertyDescriptor>();
			configDescriptors.Add(new global::IxdaVan.LicensedBoolProperty(properties[ReflectionUtils.GetName(() => EnableAutoSave)], EnableAutoSave));

			configDescriptors.Add(new IntPropertyDescriptor(properties[ReflectionUtils.GetName(() => PeriodInMinutes)], PeriodInMinutes));
			configDescriptors.Add(new FolderDescriptor(properties[ReflectionUtils.GetName(() => Folder)], Folder));

			return configDescriptors;
		}
		public event EventHandler<LicenceValidationErrorEventArgs> LicenseValidationError;

		private void OnLicenseValidationError(string message, Exception exception = null)
		{
			// Copying the event to a local first means a handler removed on another thread between
			// the null check and the call cannot cause a null reference.
			var licenseValidationError = LicenseValidationError;
			if (licenseValidationError != null)
				licenseValidationError.Invoke(this, new LicenceValidationErrorEventArgs(message, exception));
		}
	}
}
