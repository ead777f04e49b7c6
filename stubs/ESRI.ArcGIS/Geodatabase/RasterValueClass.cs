// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.RasterValueClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class RasterValueClass : IRasterValue
    {
        public object Raster { get; set; }
        public IRasterDataset RasterDataset { get; set; }
        public IDatasetName RasterDatasetName { get; set; }
        public IRasterStorageDef RasterStorageDef { get; set; }
    }
}
