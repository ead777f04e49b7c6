// Stand-in for the host's API (ESRI.ArcGIS.Catalog.GxFilterRasterDatasetsClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Catalog
{
    public class GxFilterRasterDatasetsClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
