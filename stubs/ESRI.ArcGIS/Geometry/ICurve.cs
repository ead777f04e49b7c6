// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ICurve): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ICurve : IGeometry
    {
        IPoint FromPoint { get; set; }
        IPoint ToPoint { get; set; }
        void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint);
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
        bool IsClosed { get; }
        double Length { get; }
        void GeoNormalize();
        void GeoNormalizeFromLongitude(double Longitude);
        void GetSubcurve(double fromDistance, double toDistance, bool asRatio, out ICurve outSubcurve);
        void QueryEnvelope(IEnvelope outEnvelope);
        void QueryFromPoint(IPoint from);
        void QueryNormal(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, ILine normal);
        void QueryTangent(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, double Length, ILine tangent);
        void QueryToPoint(IPoint to);
        void ReverseOrientation();
        void SnapToSpatialReference();
    }
}
