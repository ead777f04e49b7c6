// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        ILinearUnit CoordinateUnit { get; }
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
    }
}
