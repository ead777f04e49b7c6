/*
 * Maps a smoothing algorithm to a smoother: Default gives a BezierSmoother that uses only
 * preserve, while Snapping uses only variance, giving a PolylineSmoother for polylines and a
 * PolygonSmoother for any other shape type. Any other value gives null.
 */
namespace IxdaVan
{
	using SoldeVik.IxdaVan.Core.Enums;
	using ESRI.ArcGIS.Geometry;

	internal static class SmootherFactory
	{
		public static IGeometrySmoother CreateSmoother(SmoothingAlgorithm algorithm, esriGeometryType shapeType, bool preserve, double variance)
		{
			return algorithm == SmoothingAlgorithm.Default ? new BezierSmoother(preserve) : algorithm == SmoothingAlgorithm.Snapping
				? (shapeType == esriGeometryType.esriGeometryPolyline ? (IGeometrySmoother)new PolylineSmoother(variance) : new PolygonSmoother(variance))
				: null;
		}
	}
}
