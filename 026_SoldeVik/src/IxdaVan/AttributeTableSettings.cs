/*
 * Exposes two enum settings for the attribute table, stored through ConfigurationManager under
 * ConfigurationType.OpenAttributeTableConfig. Each getter reads the stored value and passes a
 * fallback default for when none is stored. Each setter validates the value, writes it to the
 * store and then copies it into Configs.Instance.OpenAttributeTable. Only the feature-image setter
 * also raises DrawFeatureImageModeChanged, so subscribers hear about that mode but not about
 * open-table mode changes.
 */
using System;
using System.ComponentModel;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace IxdaVan
{
	internal static class AttributeTableSettings
	{
		internal const string OpenTableSection = "OpenTable";
		private const string DefaultOpenTableModeKey = "DefaultOpenTableMode";
		private const string DrawFeatureImageModeKey = "DrawFeatureImageMode";

		internal static OpenAttributeTableModeStub OpenAttributeTableModeSetting
		{
			get
			{
				// ArcMapAttributeTable is passed as the default value for this lookup.
				return ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.OpenAttributeTableConfig, StringLookup.Decrypt("", 59217), StringLookup.Decrypt("", 58171), OpenAttributeTableModeStub.ArcMapAttributeTable);
			}
			set
			{
				// Enum.IsDefined rejects numeric casts such as (OpenAttributeTableModeStub)99
				// before anything is written, so neither the store nor Configs changes.
				if (!Enum.IsDefined(typeof(OpenAttributeTableModeStub), value))
				{
					throw new InvalidEnumArgumentException(StringLookup.Decrypt("", 58860), (int)value, typeof(OpenAttributeTableModeStub));
				}
				ConfigurationManager.SetEnumConfigPropertyValue(ConfigurationType.OpenAttributeTableConfig, StringLookup.Decrypt("", 59217), StringLookup.Decrypt("", 58171), value);
				Configs.Instance.OpenAttributeTable.OpenAttributeTableMode = value;
			}
		}

		internal static DrawFeatureImageModeStub DrawFeatureImageModeSetting
		{
			get
			{
				return ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.OpenAttributeTableConfig, StringLookup.Decrypt("", 59217), StringLookup.Decrypt("", 62711), DrawFeatureImageModeStub.NoPreview);
			}
			set
			{
				if (!Enum.IsDefined(typeof(DrawFeatureImageModeStub), value))
				{
					throw new InvalidEnumArgumentException(StringLookup.Decrypt("", 58860), (int)value, typeof(DrawFeatureImageModeStub));
				}
				ConfigurationManager.SetEnumConfigPropertyValue(ConfigurationType.OpenAttributeTableConfig, StringLookup.Decrypt("", 59217), StringLookup.Decrypt("", 62711), value);
				// The cast keeps the integer value, so each stub member maps to the
				// DrawFeatureImageMode member with the same number.
				DrawFeatureImageMode drawFeatureImageMode = (DrawFeatureImageMode)value;
				Configs.Instance.OpenAttributeTable.DrawFeatureImageMode = drawFeatureImageMode;
				// The event is raised last, so handlers that read Configs already see the new
				// mode.
				RaiseDrawFeatureImageModeChanged(drawFeatureImageMode);
			}
		}

		internal static event EventHandler<FeatureImageModeEventArgs> DrawFeatureImageModeChanged;

		internal static void RaiseDrawFeatureImageModeChanged(DrawFeatureImageMode mode)
		{
			// Copying the delegate to a local first means a subscriber that unsubscribes after the
			// null check cannot cause a null invoke; the sender is null because the class is
			// static.
			EventHandler<FeatureImageModeEventArgs> eventHandler = DrawFeatureImageModeChanged;
			eventHandler?.Invoke(null, new FeatureImageModeEventArgs(mode));
		}
	}
}
