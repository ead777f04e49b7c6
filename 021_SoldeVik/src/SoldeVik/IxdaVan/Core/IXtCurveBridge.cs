/*
 * Repeats the IXtCurve member set as a standalone interface that does not inherit IXtGeometry.
 * Because of that, it declares Project and SetEmpty itself, and Project takes an
 * IXtSpatialReference. As on the curve contract, the Query methods fill objects supplied by the
 * caller. GetSubcurve returns its result through an out parameter, which any implementation must
 * assign before it returns.
 */
using System.Linq;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtCurveBridge {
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
        void Project(IXtSpatialReference newReferenceSystem);
        void QueryEnvelope(XtEnvelope outEnvelope);
        void QueryFromPoint(XtPoint from);
        void QueryNormal(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, double Length, XtLine normal);
        void QueryPoint(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, XtPoint outPoint);
        void QueryPointAndDistance(XtSegmentExtension extension, XtPoint inPoint, bool asRatio, XtPoint outPoint, ref double DistanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
        void QueryTangent(XtSegmentExtension extension, double DistanceAlongCurve, bool asRatio, double Length, XtLine tangent);
        void QueryToPoint(XtPoint to);
        void ReverseOrientation();
        void SetEmpty();
        void SnapToSpatialReference();
    }
}
