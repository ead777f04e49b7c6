// Stand-in for the host's API (ESRI.ArcGIS.Carto.MosaicLayerClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

using ESRI.ArcGIS.DataSourcesRaster;

namespace ESRI.ArcGIS.Carto
{
    public class MosaicLayerClass : IMosaicLayer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }
        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }

        public void CreateFromMosaicDataset(IMosaicDataset mosaicDataset) { }
    }
}
