// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterFormatPNGFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterFormatPNGFilterClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
