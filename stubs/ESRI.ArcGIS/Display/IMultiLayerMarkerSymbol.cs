// Stand-in for the host's API (ESRI.ArcGIS.Display.IMultiLayerMarkerSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IMultiLayerMarkerSymbol : IMarkerSymbol
    {
        int LayerCount { get; }
        IMarkerSymbol get_Layer(int Index);
        void AddLayer(IMarkerSymbol Layer);
    }
}
