// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.RasterThumbnailBuilderClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public class RasterThumbnailBuilderClass : IRasterThumbnailBuilder
    {
        public byte[] BuildThumbnail(object pExtent, IRaster raster) { return default; }
    }
}
