/*
 * Adapts an ArcGIS ICurve to the IXtCurveBridge interface by forwarding each member to the wrapped
 * curve. Getters convert ArcGIS enums through XtGeometryUtils and wrap any geometry ArcGIS returns
 * in a fresh EsriGeometryBridge. Query methods take caller-made Xt objects, cast their underlying
 * geometry to the ArcGIS type, and let ArcGIS fill that geometry in place. Mutating calls such as
 * Project or ReverseOrientation change the wrapped curve directly.
 */
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan {
	internal sealed class CurveBridge : IXtCurveBridge {
		/// <summary>
		/// Held by reference, so changes made through this bridge are visible to any other holder
		/// of the same ICurve.
		/// </summary>
		private ICurve curve;

		public CurveBridge(ICurve curve) {
			this.curve = curve;
		}

		public XtGeometryDimension Dimension => XtGeometryUtils.ToXtGeometryDimension(curve.Dimension);
		/// <summary>
		/// Each read builds new wrappers, so two reads give distinct XtEnvelope objects.
		/// </summary>
		public XtEnvelope Envelope => new XtEnvelope(new EsriGeometryBridge(curve.Envelope));
		public XtPoint FromPoint => new XtPoint(new EsriGeometryBridge(curve.FromPoint));
		public XtGeometryType GeometryType => XtGeometryUtils.ToXtGeometryType(curve.GeometryType);
		public bool IsClosed => curve.IsClosed;
		public double Length => curve.Length;
		public XtPoint ToPoint => new XtPoint(new EsriGeometryBridge(curve.ToPoint));

		public void GeoNormalize() {
			curve.GeoNormalize();
		}

		public void GeoNormalizeFromLongitude(double Longitude) {
			curve.GeoNormalizeFromLongitude(Longitude);
		}
		public void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out IXtCurve outSubcurve) {
			ICurve outSubcurveBridge;
			curve.GetSubcurve(fromDistance, toDistance, asRatio, out outSubcurveBridge);
			// The factory result is cast with "as", so outSubcurve is null if the created geometry
			// is not an IXtCurve.
			outSubcurve = (XtGeometry.CreateXtGeometry(new EsriGeometryBridge(outSubcurveBridge)) as IXtCurve);
		}

		public void Project(IXtSpatialReference newReferenceSystem) {
			// The reference's OriginalObject must be an ISpatialReference, or the cast throws
			// InvalidCastException.
			curve.Project((ISpatialReference)newReferenceSystem.OriginalObject);
		}

		/// <summary>
		/// outEnvelope must already wrap an IEnvelope; it is filled in place and nothing new is
		/// returned.
		/// </summary>
		public void QueryEnvelope(XtEnvelope outEnvelope) {
			curve.QueryEnvelope((IEnvelope)outEnvelope.Bridge.Geometry);
		}
		public void QueryFromPoint(XtPoint from) {
			curve.QueryFromPoint((IPoint)from.Bridge.Geometry);
		}

		public void QueryNormal(XtSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, XtLine normal) {
			curve.QueryNormal(XtGeometryUtils.ToEsriSegmentExtension(extension), distanceAlongCurve, asRatio, Length, (ILine)normal.Bridge.Geometry);
		}

		public void QueryPoint(XtSegmentExtension extension, double distanceAlongCurve, bool asRatio, XtPoint outPoint) {
			curve.QueryPoint(XtGeometryUtils.ToEsriSegmentExtension(extension), distanceAlongCurve, asRatio, (IPoint)outPoint.Bridge.Geometry);
		}

		/// <summary>
		/// The three ref values are overwritten by ArcGIS with the results.
		/// </summary>
		public void QueryPointAndDistance(XtSegmentExtension extension, XtPoint inPoint, bool asRatio, XtPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide) {
			curve.QueryPointAndDistance(XtGeometryUtils.ToEsriSegmentExtension(extension), (IPoint)inPoint.Bridge.Geometry, asRatio, (IPoint)outPoint.Bridge.Geometry, ref distanceAlongCurve, ref distanceFromCurve, ref bRightSide);
		}

		public void QueryTangent(XtSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, XtLine tangent) {
			curve.QueryTangent(XtGeometryUtils.ToEsriSegmentExtension(extension), distanceAlongCurve, asRatio, Length, (ILine)tangent.Bridge.Geometry);
		}

		public void QueryToPoint(XtPoint to) {
			curve.QueryToPoint((IPoint)to.Bridge.Geometry);
		}

		public void ReverseOrientation() {
			curve.ReverseOrientation();
		}
		public void SetEmpty() {
			curve.SetEmpty();
		}

		public void SnapToSpatialReference() {
			curve.SnapToSpatialReference();
		}
	}
}
