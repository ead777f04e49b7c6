// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeographicCoordinateSystem): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeographicCoordinateSystem : ISpatialReference
    {
        IAngularUnit CoordinateUnit { get; }
        IDatum Datum { get; }

        IPrimeMeridian PrimeMeridian { get; }
    }
}
