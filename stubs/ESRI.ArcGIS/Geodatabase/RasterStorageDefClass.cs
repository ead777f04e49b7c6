// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.RasterStorageDefClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public class RasterStorageDefClass : IRasterStorageDef
    {
        public int CompressionQuality { get; set; }
        public esriRasterCompressionType CompressionType { get; set; }
    }
}
