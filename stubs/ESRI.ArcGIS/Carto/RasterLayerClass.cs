// Stand-in for the host's API (ESRI.ArcGIS.Carto.RasterLayerClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Carto
{
    public class RasterLayerClass : IRasterLayer, RasterLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }
        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }

        public int BandCount { get; set; }
        public string FilePath { get; set; }
        public IRaster Raster { get; set; }
        public IRasterRenderer Renderer { get; set; }

        public void CreateFromDataset(IRasterDataset rasterDataset) { }
        public void Draw(esriDrawPhase DrawPhase, IDisplay Display, ITrackCancel TrackCancel) { }
    }
}
