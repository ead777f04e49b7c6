// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IRasterDataset): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IRasterDataset
    {
        IRaster CreateDefaultRaster();
        string CompleteName { get; }
    }
}
