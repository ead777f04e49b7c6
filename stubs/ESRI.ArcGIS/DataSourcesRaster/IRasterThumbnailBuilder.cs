// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterThumbnailBuilder): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterThumbnailBuilder
    {
        byte[] BuildThumbnail(object pExtent, IRaster raster);
    }
}
