// Stand-in for the host's API (ESRI.ArcGIS.Carto.GroupLayerClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Carto
{
    public class GroupLayerClass : IGroupLayer, ICompositeLayer
    {
        public bool Expanded { get; set; }
        public void Add(ILayer Layer) { }
        public void Delete(ILayer Layer) { }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }
        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }
        public int Count { get; set; }
        public IndexedProperty<int, ILayer> Layer => null;
        public ILayer get_Layer(int Index) { return default(ILayer); }
    }
}
