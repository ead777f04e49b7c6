// Stand-in for the host's API (ESRI.ArcGIS.Display.IMultiLayerLineSymbol): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface IMultiLayerLineSymbol : ILineSymbol
    {
        int LayerCount { get; }
        ILineSymbol get_Layer(int Index);
        void AddLayer(ILineSymbol Layer);
    }
}
