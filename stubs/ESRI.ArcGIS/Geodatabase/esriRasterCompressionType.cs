// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriRasterCompressionType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriRasterCompressionType
    {
        esriRasterCompressionUnknown = 0,
        esriRasterCompressionLZ77 = 1,
        esriRasterCompressionJPEG = 2,
        esriRasterCompressionPackBits = 4,
        esriRasterCompressionUncompressed = 5,
    }
}
