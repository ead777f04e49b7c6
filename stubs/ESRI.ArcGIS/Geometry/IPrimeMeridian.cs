// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IPrimeMeridian): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IPrimeMeridian : ISpatialReferenceInfo
    {
        double Longitude { get; }
    }
}
