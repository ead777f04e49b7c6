// Stand-in for the host's API (ESRI.ArcGIS.Carto.CompositeGraphicsLayerClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public class CompositeGraphicsLayerClass : ICompositeGraphicsLayer, ILayer, IGraphicsContainer
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public bool Valid { get; set; }
        public IElement Next() { return default; }
        public void Reset() { }
        public void DeleteElement(IElement Element) { }

        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }

        public IGraphicsLayer FindLayer(string Name) { return default(IGraphicsLayer); }
        public void AddElement(IElement Element, int zorder) { }
        public void DeleteAllElements() { }
        public IFrameElement FindFrame(object frameObject) { return default; }
    }
}
