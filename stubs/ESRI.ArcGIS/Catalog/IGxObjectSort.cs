// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectSort): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectSort
    {
        bool SortEnabled { get; set; }
    }
}
