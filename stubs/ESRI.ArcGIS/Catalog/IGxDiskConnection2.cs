// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDiskConnection2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDiskConnection2
    {
        void RefreshStatus();
    }
}
