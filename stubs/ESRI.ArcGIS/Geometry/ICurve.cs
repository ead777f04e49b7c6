// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ICurve): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ICurve : IGeometry
    {
        IPoint FromPoint { get; set; }
        IPoint ToPoint { get; set; }
        void QueryPoint(esriSegmentExtension extension, double distanceAlongCurve, bool asRatio, IPoint outPoint);
        void QueryPointAndDistance(esriSegmentExtension extension, IPoint inPoint, bool asRatio, IPoint outPoint, ref double distanceAlongCurve, ref double distanceFromCurve, ref bool bRightSide);
    }
}
