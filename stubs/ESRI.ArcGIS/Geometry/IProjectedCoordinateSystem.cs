// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        ILinearUnit CoordinateUnit { get; }
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }

        double FalseEasting { get; set; }
        double FalseNorthing { get; set; }
        IProjection Projection { get; }
        double StandardParallel1 { get; set; }
        double get_CentralMeridian(bool inDegrees);
    }
}
