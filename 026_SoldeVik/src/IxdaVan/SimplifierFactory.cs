/*
 * Maps a simplification algorithm to a geometry consumer: Default gives a
 * PolylineDefaultSimplifier, Snapping gives a PolylineSimplifier, and any other value gives null,
 * which callers must check.
 */
namespace IxdaVan
{
	using ESRI.ArcGIS.Carto;
	using SoldeVik.IxdaVan.Core.Enums;

	internal static class SimplifierFactory
	{
		public static IGeometryConsumer CreateSimplifier(SimplificationAlgorithm algorithm, IFeatureLayer featureLayer, double tolerance)
		{
			return algorithm == SimplificationAlgorithm.Default ? new PolylineDefaultSimplifier(featureLayer, tolerance) : algorithm == SimplificationAlgorithm.Snapping ? new PolylineSimplifier(featureLayer, tolerance) : (IGeometryConsumer)null;
		}
	}
}
