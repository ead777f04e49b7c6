/*
 * Simplifies geometries in place using the bend operator of a PolygonSimplifyConverter set to the
 * snapping algorithm, and then drops parts smaller than the layer's XY resolution. The constructor
 * captures the tolerance, the resolution and the configured operator, and Consume applies them to
 * each geometry it receives.
 */
namespace IxdaVan
{
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.Geodatabase;
	using SoldeVik.Common.Converters;
	using SoldeVik.IxdaVan.Core.Enums;

	internal class PolygonBendSimplifier : IGeometryConsumer
	{
		private readonly double _tolerance;

		private readonly double _resolution;

		private readonly PolygonSimplifyConverter.PolygonBendSimplifyConverterOper _operator;

		public PolygonBendSimplifier(IFeatureLayer layer, double tol)
		{
			_tolerance = tol;
			var sr = (layer as IGeoDataset).SpatialReference;
			// The XY resolution of the layer's spatial reference is the size threshold later
			// passed to RemoveSmallParts.
			_resolution = (sr as ISpatialReferenceResolution).get_XYResolution(true);
			var converter = new PolygonSimplifyConverter(layer as IAttributeTable, true, null)
			{
				Algorithm = SimplificationAlgorithm.Snapping,
				HandlingErrors = HandlingTopologicalErrors.IncreaseTolerance,
				Tolerance = tol
			};

			_operator = new PolygonSimplifyConverter.PolygonBendSimplifyConverterOper(converter);
		}

		public void Consume(IGeometry geo)
		{
			_operator.SimplifyPolyline(geo, _tolerance, 0);
			FeatureSimplifier.RemoveSmallParts(geo, _resolution);
		}
	}
}
