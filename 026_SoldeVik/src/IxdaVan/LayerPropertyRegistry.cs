/*
 * Copies ArcGIS layer properties to the Windows clipboard and reads them back as a set of property
 * handlers that can be pasted onto layers. The copy methods ask one or more LayerPropertiesTool
 * handlers to read a layer into IPropertySet objects, gather these into an IPropertySetArray, and
 * SaveToClipboard stores it as bytes under a custom clipboard format. LoadFromClipboard reverses
 * this and matches each stored set to a new handler by its identifier. ShowLayersInTable then
 * applies those handlers to layers as one undoable operation. The four copy methods and
 * ShowLayersInTable first run the same license check, which throws before any argument is
 * validated.
 */
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
	/// <summary>
	/// Holds no instance state, so one lazily created instance serves every caller and the static
	/// members do all the work.
	/// </summary>
	internal sealed class LayerPropertyRegistry
	{
		/// <summary>
		/// Clipboard format name under which the serialized property array is stored. The clipboard
		/// calls below write the same text inline, so a rename has to change all of them together.
		/// </summary>
		private const string clipboardFormat = "IxdaVan_LayerProperties";
		/// <summary>
		/// Created on the first read of Instance and kept for the life of the process.
		/// </summary>
		private static LayerPropertyRegistry instance;
		/// <summary>
		/// The handler types that CopyAllLayerProperties reads, in this order, and that
		/// LoadFromClipboard can rebuild. Each type needs a public parameterless constructor and
		/// must derive from LayerPropertiesTool. Otherwise the `as` cast yields null, and that null
		/// fails later when Read or Name is called on it. The list has 24 entries, and the 0 passed
		/// to List is only an initial capacity.
		/// </summary>
		private static readonly ReadOnlyCollection<Type> layerPropertyTypes = new ReadOnlyCollection<Type>(new List<Type>(0)
		{
			typeof(DefinitionQueryHandler),
			typeof(LabelPropertiesCopier),
			typeof(RasterRendererHandler),
			typeof(ScaleRangePage),
			typeof(ScaleSymbolsPage),
			typeof(SelectablePage),
			typeof(SymbologyCopyHandler),
			typeof(ShowResolutionSetting),
			typeof(ShowMapTipsSetting),
			typeof(ContrastPropertyCopier),
			typeof(BrightnessLayerEffect),
			typeof(InteractiveEffectsHandler),
			typeof(RasterDisplayQualityPage),
			typeof(ResamplingTypeSetting),
			typeof(TransparencyCopyHandler),
			typeof(LayerVisibilityItem),
			typeof(FieldVisibilityPage),
			typeof(FieldOrderCopier),
			typeof(FieldAliasesPage),
			typeof(FieldNumberFormatPage),
			typeof(LayerNameHandler),
			typeof(DescriptionPropertyCopier),
			typeof(CreditsPropertyCopier),
			typeof(TimePropertiesPage)
		});

		/// <summary>
		/// Private so that instances come only through Instance.
		/// </summary>
		private LayerPropertyRegistry()
		{
		}

		public static LayerPropertyRegistry Instance
		{
			get
			{
				// The null-coalescing creates the object once. Every later call assigns the
				// existing instance back to itself.
				return instance = (instance ?? new LayerPropertyRegistry());
			}
		}

		/// <summary>
		/// The query is deferred, so each enumeration calls Activator.CreateInstance again and
		/// returns new handler objects. State that Read leaves in one enumeration's handlers is
		/// never seen by another.
		/// </summary>
		public static IEnumerable<LayerPropertiesTool> LayerProperties
		{
			get
			{
				return from layerPropertyType in layerPropertyTypes
						select Activator.CreateInstance(layerPropertyType) as LayerPropertiesTool;
			}
		}

		/// <summary>
		/// Clipboard access can throw when the clipboard is unavailable. The exception is logged
		/// and the property reports false instead of propagating.
		/// </summary>
		public bool HasClipboardData
		{
			get
			{
				try
				{
					return System.Windows.Clipboard.ContainsData("IxdaVan_LayerProperties");
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Failed to check clipboard content");
				}
				return false;
			}
		}

		/// <summary>
		/// Each read deserializes the clipboard again and returns a new HandlerCollection. It
		/// returns null when there is no data or loading fails.
		/// </summary>
		public HandlerCollection ClipboardContent
		{
			get
			{
				return LoadFromClipboard();
			}
		}

		/// <summary>
		/// Copies one kind of property from a single layer. SymbologyCopyHandler is tried first and
		/// RasterRendererHandler only if it cannot read the object. If neither can read it,
		/// ArgumentNullException is thrown as well, even though the argument is not null.
		/// </summary>
		public void CopyLayerProperty(object properties)
		{
			// When the license is bound to a machine, its HostID must be present and equal
			// MachineIdentity.MachineCode. A missing HostID fails in the same way as a mismatch.
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new LicenseMissingHostException();
				}
			}
			// Perpetual and Trial licenses are checked against a date window, and Subscription
			// against remaining days. None and any other value throw, so only these three types
			// reach the copy.
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				// Without a protection date the window starts at 1/1/0001, which equals
				// DateTime.MinValue, so the next comparison leaves validFrom unchanged.
				DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
				DateTime validFrom = DateTime.MinValue;
				DateTime validTo = DateTime.MaxValue;
				// validFrom becomes the latest of the protection, creation and activation dates.
				// validTo becomes the earliest of these limits: activation plus ActivationLimit
				// days, the expiration date when UseExpirationDate is set, and protection plus
				// DayLimit days. For example, activation on day A with a limit of 30, and
				// protection on day P = A with a DayLimit of 10, gives validTo = A + 10.
				if (validFrom < protectionDate)
				{
					validFrom = protectionDate;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
				{
					validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
				{
					if (validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					// Limits of zero or less, like missing ones, impose no end date.
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && validTo > protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
				{
					validTo = protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
				}
				// The one-day TimeSpan lets the window start up to a day in the future. A
				// validFrom 12 hours ahead of now passes, but one 25 hours ahead throws.
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				// DateTime comparisons use ticks and ignore Kind, so the license dates are in
				// effect compared as UTC values.
				DateTime now = DateTime.Now.ToUniversalTime();
				if (validFrom > now + timeSpan || now > validTo)
				{
					throw new LicenseActivationException();
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new MemberAccessException();
				}
				break;
			}
			// A subscription fails only if DaysLeftByUsageType has a value of zero or less and no
			// positive ExtraDaysLeftByUsageType remains. A null DaysLeftByUsageType passes.
			case LicenseUsageType.Subscription:
			{
				TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
				if (daysLeft.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
				{
					TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
					if (!extraDaysLeft.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						throw new InvalidOperationException();
					}
				}
				break;
			}
			case LicenseUsageType.None:
				throw new NotSupportedException();
			default:
				throw new MemberAccessException();
			}
			// Checked only after the license, so an unlicensed call with null still gets the
			// license exception.
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			IPropertySet propertySet = null;
			SymbologyCopyHandler symbologyHandler = new SymbologyCopyHandler();
			if (symbologyHandler.CanRead(properties))
			{
				propertySet = symbologyHandler.Read(properties);
			}
			else
			{
				RasterRendererHandler rasterRendererHandler = new RasterRendererHandler();
				if (rasterRendererHandler.CanRead(properties))
				{
					propertySet = rasterRendererHandler.Read(properties);
				}
			}
			if (propertySet == null)
			{
				throw new ArgumentNullException("properties");
			}
			// A single set is still wrapped in an array, so the clipboard always holds the same
			// shape, whatever the copy method.
			PropertySetArrayClass propertySetArray = new PropertySetArrayClass();
			((IPropertySetArray)propertySetArray).Add(propertySet);
			SaveToClipboard((IPropertySetArray)propertySetArray);
		}

		/// <summary>
		/// Runs the same license check, then copies only label properties through
		/// LabelPropertiesCopier. Unlike CopyLayerProperty, it calls Read without a CanRead test.
		/// </summary>
		public void CopyStoredLayerProperty(object properties)
		{
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new NullReferenceException();
				}
			}
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
				DateTime validFrom = DateTime.MinValue;
				DateTime validTo = DateTime.MaxValue;
				if (validFrom < protectionDate)
				{
					validFrom = protectionDate;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
				{
					validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
				{
					if (validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && validTo > protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
				{
					validTo = protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
				}
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				DateTime now = DateTime.Now.ToUniversalTime();
				if (validFrom > now + timeSpan || now > validTo)
				{
					throw new LicenseExpiredException2();
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new SystemException();
				}
				break;
			}
			case LicenseUsageType.Subscription:
			{
				TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
				if (daysLeft.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
				{
					TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
					if (!extraDaysLeft.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						throw new LicenseDayLimitException();
					}
				}
				break;
			}
			case LicenseUsageType.None:
				throw new SystemException();
			default:
				throw new SystemException();
			}
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			LabelPropertiesCopier labelPropertiesCopier = new LabelPropertiesCopier();
			IPropertySet propertySet = labelPropertiesCopier.Read(properties);
			PropertySetArrayClass propertySetArray = new PropertySetArrayClass();
			((IPropertySetArray)propertySetArray).Add(propertySet);
			SaveToClipboard((IPropertySetArray)propertySetArray);
		}

		/// <summary>
		/// Runs the same license check, then lets every registered handler read the layer and keeps
		/// the non-null results. If every handler returns null, an empty array is still saved and
		/// replaces the clipboard contents. Pasting that yields an empty HandlerCollection.
		/// </summary>
		public void CopyAllLayerProperties(object properties)
		{
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new MemberAccessException();
				}
			}
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
				DateTime validFrom = DateTime.MinValue;
				DateTime validTo = DateTime.MaxValue;
				if (validFrom < protectionDate)
				{
					validFrom = protectionDate;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
				{
					validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
				{
					if (validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && validTo > protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
				{
					validTo = protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
				}
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				DateTime now = DateTime.Now.ToUniversalTime();
				if (validFrom > now + timeSpan || now > validTo)
				{
					throw new LicenseWindowException();
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new OutOfMemoryException();
				}
				break;
			}
			case LicenseUsageType.Subscription:
			{
				TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
				if (daysLeft.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
				{
					TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
					if (!extraDaysLeft.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						throw new SubscriptionExpiredException2();
					}
				}
				break;
			}
			case LicenseUsageType.None:
				throw new UnlicensedUsageException2();
			default:
				throw new UnknownUsageException();
			}
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			// The handlers come from LayerProperties, so they are new instances and the clipboard
			// holds only data, not handler objects.
			IPropertySetArray propertySetArray = new PropertySetArrayClass();
			foreach (LayerPropertiesTool item in LayerProperties)
			{
				IPropertySet propertySet = item.Read(properties);
				if (propertySet != null)
				{
					propertySetArray.Add(propertySet);
				}
			}
			SaveToClipboard(propertySetArray);
		}

		/// <summary>
		/// Runs the same license check, then copies the properties chosen by the caller's handlers,
		/// in the caller's order.
		/// </summary>
		public void CopyLayerPropertyList(IEnumerable<LayerPropertiesTool> layerPropertyCollection, object properties)
		{
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new HostIdMismatchException();
				}
			}
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
				DateTime validFrom = DateTime.MinValue;
				DateTime validTo = DateTime.MaxValue;
				if (validFrom < protectionDate)
				{
					validFrom = protectionDate;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
				{
					validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
				{
					if (validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && validTo > protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
				{
					validTo = protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
				}
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				DateTime now = DateTime.Now.ToUniversalTime();
				if (validFrom > now + timeSpan || now > validTo)
				{
					throw new LicenseValidityException();
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new InvalidOperationException();
				}
				break;
			}
			case LicenseUsageType.Subscription:
			{
				TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
				if (daysLeft.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
				{
					TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
					if (!extraDaysLeft.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						throw new SubscriptionLimitException();
					}
				}
				break;
			}
			case LicenseUsageType.None:
				throw new NullReferenceException();
			default:
				throw new UnknownLicenseTypeException();
			}
			if (layerPropertyCollection == null)
			{
				throw new ArgumentNullException("layerPropertyCollection");
			}
			if (properties == null)
			{
				throw new ArgumentNullException("properties");
			}
			// The array is created only when the first element arrives. An empty collection
			// therefore saves nothing and leaves the clipboard untouched.
			IPropertySetArray propertySetArray = null;
			foreach (LayerPropertiesTool item in layerPropertyCollection)
			{
				if (propertySetArray == null)
				{
					propertySetArray = new PropertySetArrayClass();
				}
				// Null handlers are skipped, but a null result from Read is added to the array,
				// unlike in CopyAllLayerProperties.
				if (item != null)
				{
					IPropertySet propertySet = item.Read(properties);
					propertySetArray.Add(propertySet);
				}
			}
			if (propertySetArray != null)
			{
				SaveToClipboard(propertySetArray);
			}
		}

		/// <summary>
		/// Clears every clipboard format, not only the layer properties format. Failures are logged
		/// and swallowed.
		/// </summary>
		public void ClearClipboard()
		{
			try
			{
				System.Windows.Clipboard.Clear();
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to clear clipboard contents");
			}
		}

		/// <summary>
		/// Pastes the given handlers onto each layer through PasteLayerPropertiesOperation. It runs
		/// the operation on the document's operation stack so the change can be undone, then
		/// refreshes an open attribute table. All three arguments are checked for null after the
		/// license check.
		/// </summary>
		public void ShowLayersInTable(ESRI.ArcGIS.Framework.IApplication application, IEnumerable<object> layersWithProperties, HandlerCollection layerPropertyCollection)
		{
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new HostIdRequiredException();
				}
			}
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				DateTime protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue ? SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
				DateTime validFrom = DateTime.MinValue;
				DateTime validTo = DateTime.MaxValue;
				if (validFrom < protectionDate)
				{
					validFrom = protectionDate;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
				{
					validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
				{
					if (validFrom < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						validFrom = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate && validTo > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					validTo = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && validTo > protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
				{
					validTo = protectionDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
				}
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				DateTime now = DateTime.Now.ToUniversalTime();
				if (validFrom > now + timeSpan || now > validTo)
				{
					throw new NullReferenceException();
				}
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new LicenseUsageException();
				}
				break;
			}
			case LicenseUsageType.Subscription:
			{
				TimeSpan? daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
				if (daysLeft.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0.0)
				{
					TimeSpan? extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
					if (!extraDaysLeft.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						throw new SubscriptionDaysException();
					}
				}
				break;
			}
			case LicenseUsageType.None:
				throw new Exception();
			default:
				throw new MemberAccessException();
			}
			if ((object)application == null)
			{
				throw new ArgumentNullException("application");
			}
			if (layersWithProperties == null)
			{
				throw new ArgumentNullException("layersWithProperties");
			}
			if (layerPropertyCollection == null)
			{
				throw new ArgumentNullException("layerPropertyCollection");
			}
			// This TableWindowClass serves only as a finder for an existing table window of a
			// feature layer.
			ITableWindow tableWindows = new TableWindowClass();
			ITableWindow tableWindow = null;
			PasteLayerPropertiesOperation operation = new PasteLayerPropertiesOperation(application, layerPropertyCollection);
			foreach (object item in layersWithProperties)
			{
				operation.Add(item);
				// Only the first feature layer that has a table window found is tracked, so at
				// most one table is refreshed.
				if (tableWindow == null && item is IFeatureLayer)
				{
					tableWindow = tableWindows.FindViaFeatureLayer(item as IFeatureLayer, true);
				}
			}
			((IMxDocument)(object)application.Document).OperationStack.Do((ESRI.ArcGIS.SystemUI.IOperation)operation);
			// The refresh comes after Do so that the table shows the pasted values.
			if (tableWindow != null)
			{
				tableWindow.Refresh();
			}
		}

		/// <summary>
		/// Serializes the array through an ArcObjects object stream into a memory blob. A marker is
		/// written ahead of the object, and LoadFromClipboard rejects data whose marker is not
		/// positive. The resulting bytes are placed on the clipboard as a MemoryStream. Any
		/// failure, including a variant that is not a byte array, is only logged, so the copy
		/// methods return normally even when nothing was stored.
		/// </summary>
		private static void SaveToClipboard(IPropertySetArray properties)
		{
			try
			{
				IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
				ObjectStreamClass objectStream = new ObjectStreamClass();
				((IObjectStream)objectStream).Stream = (IStream)memoryBlobStream;
				byte marker = 1;
				uint written;
				((IObjectStream)objectStream).RemoteWrite(ref marker, 4u, out written);
				((IObjectStream)objectStream).SaveObject(properties);
				object variant;
				((IMemoryBlobStreamVariant)memoryBlobStream).ExportToVariant(out variant);
				byte[] array = variant as byte[];
				MemoryStream memoryStream = new MemoryStream();
				memoryStream.Write(array, 0, array.Length);
				// Clearing first and then setting a new DataObject replaces every existing format,
				// so only the layer properties remain.
				System.Windows.Clipboard.Clear();
				System.Windows.DataObject dataObject = new System.Windows.DataObject();
				dataObject.SetData("IxdaVan_LayerProperties", (object)memoryStream);
				System.Windows.Clipboard.SetDataObject((object)dataObject);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to save layer properties to clipboard");
			}
		}

		/// <summary>
		/// Returns null when the format is absent, the data is not a MemoryStream, the marker is
		/// not positive, the object is not an IPropertySetArray, or any step throws. Otherwise it
		/// returns the handlers whose identifiers are recognised.
		/// </summary>
		private static HandlerCollection LoadFromClipboard()
		{
			try
			{
				if (!System.Windows.Clipboard.ContainsData("IxdaVan_LayerProperties"))
				{
					return null;
				}
				MemoryStream memoryStream = System.Windows.Clipboard.GetData("IxdaVan_LayerProperties") as MemoryStream;
				if (memoryStream == null)
				{
					return null;
				}
				byte[] array = memoryStream.ToArray();
				IMemoryBlobStreamVariant memoryBlobStream = new MemoryBlobStreamClass();
				memoryBlobStream.ImportFromVariant((object)array);
				IObjectStream objectStream = new ObjectStreamClass();
				objectStream.Stream = (object)memoryBlobStream as IStream;
				byte marker;
				uint read;
				// Reads back the marker that SaveToClipboard writes before the object. It must be
				// read before LoadObject so that the stream is positioned at the serialized array.
				objectStream.RemoteRead(out marker, 4u, out read);
				if (Convert.ToInt32(marker) <= 0)
				{
					return null;
				}
				Guid iID = typeof(IPropertySetArray).GUID;
				IPropertySetArray propertySetArray = objectStream.LoadObject(ref iID, null) as IPropertySetArray;
				if (propertySetArray == null)
				{
					return null;
				}
				// New handlers are keyed by Name, and each set's identifier property must equal
				// one of these names. If two registered handlers share a Name, ToDictionary
				// throws, and the catch below returns null.
				Dictionary<string, LayerPropertiesTool> dictionary = LayerProperties.ToDictionary((LayerPropertiesTool x) => x.Name);
				HandlerCollection handlerCollection = new HandlerCollection();
				int count = propertySetArray.Count;
				for (int index = 0; index < count; index++)
				{
					IPropertySet propertySet = propertySetArray.get_Element(index);
					string identifier = propertySet.GetProperty("SymbologyLayerProperty.Identifier") as string;
					LayerPropertiesTool value;
					// Sets with a missing or unknown identifier are dropped silently. If the same
					// identifier appears twice, the same dictionary instance is read twice and
					// added twice, so the second read overwrites the first.
					if (identifier != null && dictionary.TryGetValue(identifier, out value))
					{
						value.Read(propertySet);
						handlerCollection.Add(value);
					}
				}
				return handlerCollection;
			}
			catch (Exception ex)
			{
				// Swallowing the error means callers cannot tell a failed load from an empty
				// clipboard, since both give null.
				Logger.Error(ex, "Failed to load layer properties from clipboard");
				return null;
			}
		}
	}
}
