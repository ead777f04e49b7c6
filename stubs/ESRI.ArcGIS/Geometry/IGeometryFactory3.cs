// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeometryFactory3): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometryFactory3 : IGeometryFactory
    {
    }
}
