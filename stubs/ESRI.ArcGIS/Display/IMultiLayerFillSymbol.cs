// Stand-in for the host's API (ESRI.ArcGIS.Display.IMultiLayerFillSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IMultiLayerFillSymbol : IFillSymbol
    {
        int LayerCount { get; }
        IFillSymbol get_Layer(int Index);
        void AddLayer(IFillSymbol Layer);
    }
}
