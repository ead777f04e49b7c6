// Stand-in for the host's API (ESRI.ArcGIS.Display.ILayerVisible): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public interface ILayerVisible
    {
        IndexedProperty<int, bool> LayerVisible { get; }
    }
}
