// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxFileFilter): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxFileFilter
    {
    }
}
