using System;
using System.Linq;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Enumeration defining input feature types to be used in the Extract Map Features tool.
	/// </summary>
	[Serializable]
	public enum ExtractionSourceType
	{
		/// <summary>
		/// Use all layers of source map.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_ALL_LAYERS")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_ALL_LAYERS_Description")]
		ALL_LAYERS = 0,
		/// <summary>
		/// Use visible layers from source map.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_VISIBLE_LAYERS")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_VISIBLE_LAYERS_Description")]
		VISIBLE_LAYERS = 1,
		/// <summary>
		/// Use selected layers from source map and selected graphics from ArcGIS Draw toolbar.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_SELECTED_LAYERS")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapInputFeaturesType_SELECTED_LAYERS_Description")]
		SELECTED_LAYERS = 2,
	}
}
