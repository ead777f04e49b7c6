// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IProjectedCoordinateSystem2 : IProjectedCoordinateSystem
    {
    }
}
