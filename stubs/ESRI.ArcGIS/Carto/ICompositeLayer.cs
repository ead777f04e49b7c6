// Stand-in for the host's API (ESRI.ArcGIS.Carto.ICompositeLayer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ICompositeLayer
    {
        int Count { get; }
        IndexedProperty<int, ILayer> Layer { get; }
        ILayer get_Layer(int Index);
    }
}
