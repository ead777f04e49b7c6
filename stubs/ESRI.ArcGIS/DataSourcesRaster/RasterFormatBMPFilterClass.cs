// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterFormatBMPFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterFormatBMPFilterClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
