/*
 * Smooths polycurves with the ArcObjects polycurve smoothing, using a maximum allowable offset of
 * 0.0, and returns without change for any other geometry.
 */
using ESRI.ArcGIS.Geometry;
namespace IxdaVan
{
	internal class BezierSmoother : IGeometrySmoother
	{
		protected readonly bool densifyAfterSmooth;
		public BezierSmoother(bool densify)
		{
			densifyAfterSmooth = densify;
		}
		public void Smooth(IGeometry geometry)
		{
			IPolycurve polycurve = geometry as IPolycurve;
			if (null == polycurve)
			{
				return;
			}
			polycurve.Smooth(0.0);
			while (!densifyAfterSmooth)
			{
				polycurve.Densify(-1.0, -1.0);
				break;
			}
		}
	}
}
