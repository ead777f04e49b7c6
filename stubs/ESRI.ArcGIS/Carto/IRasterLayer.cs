// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRasterLayer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IRasterLayer : ILayer
    {
        int BandCount { get; }
        string FilePath { get; }
        IRaster Raster { get; }

        void CreateFromDataset(IRasterDataset rasterDataset);
    }
}
