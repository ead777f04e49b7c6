/*
 * Supplies the polyline steps for the spline smoother: it simplifies and densifies the polyline,
 * then collects the new paths in a new polyline.
 */
using System;
using ESRI.ArcGIS.Geometry;
namespace IxdaVan
{
	internal class PolylineSmoother : AbstractGeometrySmoother
	{
		public PolylineSmoother(double levelOfDetail) : base(levelOfDetail)
		{
		}
		protected override void SimplifyAndDensify(IGeometry geometry)
		{
			IPolyline polyline = geometry as IPolyline;
			if (polyline == null)
			{
				return;
			}
			ITopologicalOperator2 topologicalOperator = geometry as ITopologicalOperator2;
			if (null != topologicalOperator)
			{
				topologicalOperator.IsKnownSimple = false;
			}
			global::SoldeVik.Common.Converters.FeatureRestructurer.FeatureRestructurerOper.TrySimplifyGeometry(topologicalOperator);
			// Densifying first means the vertices read later as control points approximate any
			// curved segments with straight ones.
			polyline.Densify(-1.0, -1.0);
		}
		protected override IGeometryCollection CreateGeometryCollection()
		{
			return new PolylineClass();
		}
		protected override IGeometry CreatePart()
		{
			return new PathClass();
		}
		protected override bool IsPartClosed(IGeometry part)
		{
			return (part as IPath).IsClosed;
		}
		protected override void AddPart(IGeometryCollection geometryCollection, IGeometry part)
		{
			// Unlike rings, paths are not closed here, so an open input path stays open after
			// smoothing.
			geometryCollection.AddGeometry(part, Type.Missing, Type.Missing);
		}
	}
}
