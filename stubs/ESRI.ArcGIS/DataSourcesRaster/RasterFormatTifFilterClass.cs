// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterFormatTifFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterFormatTifFilterClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
