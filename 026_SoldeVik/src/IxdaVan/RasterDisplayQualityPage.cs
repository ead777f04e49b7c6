/*
 * Copies the display resolution factor of raster layers to other raster layers. WriteProperties
 * reads the factor from a source raster layer into displayQuality and a property set, or
 * ReadProperties loads it back from such a set. SetOnline saves each target's own factor in
 * savedDisplayQualities before applying displayQuality, and RestoreLayerState writes the saved
 * value back. ResetState clears both.
 */
using System;
using System.Collections.Generic;

using log4net;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
	class RasterDisplayQualityPage : LayerPropertiesTool
	{
		public const string DisplayQualityKey = "DISPLAY_QUALITY";
		protected const string ValueKey = "VALUE";

		public RasterDisplayQualityPage()
			: base("DISPLAY_QUALITY")
		{
		}

		public override string Caption
		{
			get
			{
				return BriteTra.Resources.Resource.CopyLayerProperties_DisplayQuality;
			}
		}

		public override bool CanRead(object layer)
		{
			return base.CanRead(layer) && layer is IRasterLayer;
		}

		public override bool IsLayerSupported(object layer)
		{
			return base.IsLayerSupported(layer) && layer is IRasterLayer;
		}
		public override bool CanRestore(object layer)
		{
			return base.CanRestore(layer) && layer is IRasterLayer;
		}
		protected override bool SetOnline(object layer)
		{
			if (layer is IRasterLayer rasterLayer)
			{
				// Saved before overwriting so that the raster can be returned to its own factor.
				savedDisplayQualities[layer] = rasterLayer.DisplayResolutionFactor;
				rasterLayer.DisplayResolutionFactor = displayQuality;
				return true;
			}
			return false;
		}

		protected override void RestoreLayerState(object layer)
		{
			if (layer is IRasterLayer rasterLayer)
			{
				// Reads the value that SetOnline saved for this same layer object.
				rasterLayer.DisplayResolutionFactor = savedDisplayQualities[layer];
			}
		}

		protected override bool WriteProperties(object layer, IPropertySet properties)
		{
			if (layer is IRasterLayer rasterLayer)
			{
				displayQuality = rasterLayer.DisplayResolutionFactor;
				properties.SetProperty("DISPLAY_QUALITY\\VALUE", displayQuality);
				return true;
			}
			return false;
		}

		protected override bool ReadProperties(IPropertySet properties)
		{
			try
			{
				// The stored value is unboxed as int, and a missing or differently typed value
				// throws, is logged below and makes the method return false.
				displayQuality = (int)properties.GetProperty("DISPLAY_QUALITY\\VALUE");
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "UNABLE TO COPY THE DISPLAY QUALITIES OF THE LAYERS");
			}

			return false;
		}

		protected override void ResetState()
		{
			displayQuality = DefaultValue<int>();
			savedDisplayQualities.Clear();
			base.ResetState();
		}
		/// <summary>
		/// Factor applied to targets, set by WriteProperties or ReadProperties.
		/// </summary>
		private int displayQuality;
		private readonly System.Collections.Generic.Dictionary<object, int> savedDisplayQualities = new System.Collections.Generic.Dictionary<object, int>();
	}
}
