// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxFilterInfo): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxFilterInfo
    {
        IArray OpenGxObjectFilters { get; }
        IArray SaveGxObjectFilters { get; }
    }
}
