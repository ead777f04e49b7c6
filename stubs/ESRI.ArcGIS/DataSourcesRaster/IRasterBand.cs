// Stand-in for the host's API (ESRI.ArcGIS.DataSourcesRaster.IRasterBand): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesRaster
{
    public interface IRasterBand
    {
        IRasterDataset RasterDataset { get; }
    }
}
