// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterStorageDef): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterStorageDef
    {
        esriRasterCompressionType CompressionType { get; set; }
        int CompressionQuality { get; set; }
    }
}
