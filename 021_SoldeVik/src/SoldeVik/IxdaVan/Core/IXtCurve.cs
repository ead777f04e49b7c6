/*
 * Declares the curve contract on top of IXtGeometry. It covers read-only endpoints, length,
 * closure, envelope and geometry type, plus queries for points, tangents and normals along the
 * curve. The Query methods return void and take their target object from the caller, so any result
 * reaches the caller only through that argument. GetSubcurve hands its curve back through an out
 * parameter.
 */
using System.Linq;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtCurve : IXtGeometry {
        XtGeometryDimension Dimension { get; }
        XtEnvelope Envelope { get; }
        XtPoint FromPoint { get; }
        XtGeometryType GeometryType { get; }
        bool IsClosed { get; }
        double Length { get; }
        XtPoint ToPoint { get; }

        void GeoNormalize();
        void GeoNormalizeFromLongitude(double Longitude);
        void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out IXtCurve outSubcurve);
        void QueryEnvelope(XtEnvelope outEnvelope);
        void QueryFromPoint(XtPoint from);
        void QueryNormal(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, double Length, XtLine normal);
        void QueryPoint(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, XtPoint outPoint);
        /// <summary>
        /// C# requires the three ref arguments to be definitely assigned before the call. The
        /// implementation can overwrite them, and the caller sees any new values afterwards.
        /// </summary>
        void QueryPointAndDistance(XtSegmentExtension extension, XtPoint inPoint, bool asRatio, XtPoint outPoint, ref double DistanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
        void QueryTangent(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, double Length, XtLine tangent);
        void QueryToPoint(XtPoint to);
        void ReverseOrientation();
        void SnapToSpatialReference();
    }
}
