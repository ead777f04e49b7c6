// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterFormatJPGFilterClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterFormatJPGFilterClass : IGxObjectFilter
    {
        public string Name { get; set; }
    }
}
