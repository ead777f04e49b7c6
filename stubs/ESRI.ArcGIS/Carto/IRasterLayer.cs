// Stand-in for the host's API (ESRI.ArcGIS.Carto.IRasterLayer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IRasterLayer : ILayer
    {
        int BandCount { get; }
        string FilePath { get; }
        IRaster Raster { get; }
        IRasterRenderer Renderer { get; set; }

        void Draw(ESRI.ArcGIS.Display.esriDrawPhase drawPhase, ESRI.ArcGIS.Display.IDisplay display, ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel);

        void CreateFromDataset(IRasterDataset rasterDataset);
    }
}
