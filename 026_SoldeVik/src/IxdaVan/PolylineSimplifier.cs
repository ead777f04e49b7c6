/*
 * Simplifies geometries in place with a FeatureSimplifier set to the snapping algorithm and run
 * through its pass-through operator. It then removes parts smaller than the layer's XY resolution.
 * SimplifierFactory creates it for SimplificationAlgorithm.Snapping.
 */
namespace IxdaVan
{
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.Geodatabase;
	using SoldeVik.IxdaVan.Core.Enums;

	internal class PolylineSimplifier : IGeometryConsumer
	{
		private readonly double _tolerance;

		private readonly double _resolution;

		private readonly FeatureSimplifier.DefaultSimplificationOperator _operator;

		public PolylineSimplifier(IFeatureLayer layer, double tol)
		{
			_tolerance = tol;
			var sr = (layer as IGeoDataset).SpatialReference;
			_resolution = (sr as ISpatialReferenceResolution).get_XYResolution(true);
			var converter = new FeatureSimplifier(layer as IAttributeTable, true, null)
			{
				Algorithm = SimplificationAlgorithm.Snapping,
				HandlingErrors = HandlingTopologicalErrors.IncreaseTolerance,
				Tolerance = tol
			};

			// The stored operator is a PassThroughSimplificationOperator, held through the
			// DefaultSimplificationOperator field type.
			_operator = new FeatureSimplifier.PassThroughSimplificationOperator(converter);
		}

		public void Consume(IGeometry geo)
		{
			_operator.SimplifyPolyline(geo, _tolerance, 0);
			FeatureSimplifier.RemoveSmallParts(geo, _resolution);
		}
	}
}
