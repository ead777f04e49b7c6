// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeometryBridge): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryBridge
    {
        void AddGeometries(IGeometryCollection pGeometryCollection, ref IGeometry[] newGeometries);
    }
}
