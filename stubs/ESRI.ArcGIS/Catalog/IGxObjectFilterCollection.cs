// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxObjectFilterCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public interface IGxObjectFilterCollection
    {
        void AddFilter(IGxObjectFilter filter, bool defaultFilter);
        void RemoveAllFilters();
    }
}
