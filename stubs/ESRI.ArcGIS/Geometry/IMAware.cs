// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IMAware): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IMAware
    {
        bool MAware { get; set; }
    }
}
