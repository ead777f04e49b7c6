// Stand-in for the host's API (ESRI.ArcGIS.Carto.IAnnotateLayerPropertiesCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IAnnotateLayerPropertiesCollection
    {
        int Count { get; }
        void QueryItem(int Index, out IAnnotateLayerProperties item, out IElementCollection placedElements, out IElementCollection unplacedElements);
    }
}
