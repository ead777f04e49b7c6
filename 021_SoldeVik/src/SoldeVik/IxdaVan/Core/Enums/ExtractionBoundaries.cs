using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Enumeration defining the extent of the feature for features extractions of the Extract Map Features tool.
	/// </summary>
	public enum ExtractionBoundaries
	{
		/// <summary>
		/// Use the saved boundaries of the Copy Graphics tool.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_COPY_DATA")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_COPY_DATA_Description")]
		COPY_DATA = 0,
		/// <summary>
		/// Use the current map output extent.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_EXTENT")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_EXTENT_Description")]
		EXTENT = 1,
		/// <summary>
		/// Use the selected graphics of the Draw toolbar.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_SELECTED_GRAPHICS")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_SELECTED_GRAPHICS_Description")]
		SELECTED_GRAPHICS = 2,
		/// <summary>
		/// Use selected features of each layer and dataset.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_FEATURES")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapExtractionBoundaries_FEATURES_Description")]
		FEATURES = 3,
	}
}
