// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDiskConnection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDiskConnection
    {
    }
}
