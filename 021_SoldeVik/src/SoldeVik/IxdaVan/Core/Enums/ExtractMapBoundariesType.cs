using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Enumeration defining the extent of the raster export of the Export Basemap tool.
	/// </summary>
	[Serializable]
	public enum ExtractMapBoundariesType
	{
		/// <summary>
		/// Use the saved boundaries of the Copy Graphics tool.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_COPY_DATA")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_COPY_DATA_Description")]
		COPY_DATA = 0,
		/// <summary>
		/// Use the last saved extent of the ArcGIS extent tools.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_LAST_SAVED_EXTENT")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_LAST_SAVED_EXTENT_Description")]
		LAST_SAVED_EXTENT = 1,
		/// <summary>
		/// Use the current map output extent.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_EXTENT")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_EXTENT_Description")]
		EXTENT = 2,
		/// <summary>
		/// Use the extent of selected features on any visible layer.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_SELECTED_FEATURES")]
		[DescriptionLocalizable(typeof(EnumRes), "ExtractMapBoundariesType_SELECTED_FEATURES_Description")]
		SELECTED_FEATURES = 3,
	}
}
