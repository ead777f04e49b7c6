// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterValue): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterValue
    {
        IRasterDataset RasterDataset { get; set; }
        IDatasetName RasterDatasetName { get; set; }
        IRasterStorageDef RasterStorageDef { get; set; }
        object Raster { get; }
    }
}
