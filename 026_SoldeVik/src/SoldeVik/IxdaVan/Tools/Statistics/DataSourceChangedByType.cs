/*
 * Internal record of how a data source was chosen, such as catalog or keyboard.
 */
namespace SoldeVik.IxdaVan.Tools.Statistics
{
	// ReSharper disable once InconsistentNaming
	internal enum DataSourceChangedByType
	{
		Catalog,
		DocumentLocation,
		HomeGDB,
		DefaultPath,
		History,
		Favorites,
		Keyboard,
		MapContent,
		Selection
	}
}
