// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IProximityOperator): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IProximityOperator
    {
        IPoint ReturnNearestPoint(IPoint p, esriSegmentExtension extension);
    }
}
