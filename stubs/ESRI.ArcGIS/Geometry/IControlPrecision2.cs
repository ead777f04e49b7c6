// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IControlPrecision2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IControlPrecision2
    {
        bool IsHighPrecision { get; set; }
    }
}
