/*
 * Items a feature report can insert, from project title and units to page numbers.
 */
namespace  SoldeVik.IxdaVan.Tools.FeatureReport
{
	public enum ScriptItem
	{
		ProjectTitle,
		Author,
		CoordinateSystem,
		MapUnits,
		DisplayUnits,
		DistanceUnits,
		LayerDistinctCount,
		Date,
		Time,
		PageNumber,
		PageCount,
		ShowGeometryInfo
	}
}
