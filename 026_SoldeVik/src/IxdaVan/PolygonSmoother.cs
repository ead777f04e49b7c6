/*
 * Supplies the polygon steps for the spline smoother: it simplifies and densifies the polygon,
 * builds new rings in a new polygon and closes each ring as it is added.
 */
using System;
using ESRI.ArcGIS.Geometry;
namespace IxdaVan
{
	internal class PolygonSmoother : AbstractGeometrySmoother
	{
		public PolygonSmoother(double levelOfDetail) : base(levelOfDetail)
		{
		}
		protected override void SimplifyAndDensify(IGeometry geometry)
		{
			IPolygon polygon = geometry as IPolygon;
			if (null == polygon)
			{
				return;
			}
			ITopologicalOperator2 topologicalOperator =  geometry as ITopologicalOperator2;
			if (null != topologicalOperator)
			{
				// Clearing IsKnownSimple stops a cached simple flag from letting the simplify step
				// skip the polygon.
				topologicalOperator.IsKnownSimple = false;
			}
			global::SoldeVik.Common.Converters.FeatureRestructurer.FeatureRestructurerOper.TrySimplifyGeometry(topologicalOperator);
			polygon.Densify(-1.0, -1.0);
		}
		protected override IGeometryCollection CreateGeometryCollection()
		{
			return new PolygonClass();
		}
		protected override IGeometry CreatePart()
		{
			return new RingClass();
		}
		protected override bool IsPartClosed(IGeometry some_geometry)
		{
			return (some_geometry as IRing).IsClosed;
		}
		protected override void AddPart(IGeometryCollection gCollection, IGeometry some_geometry)
		{
			(some_geometry as IRing).Close();
			gCollection.AddGeometry(some_geometry, Type.Missing, Type.Missing);
		}
	}
}
