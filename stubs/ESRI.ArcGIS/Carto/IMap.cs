// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMap): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IMap
    {
        int LayerCount { get; }
        string Name { get; set; }
        void AddLayer(ILayer layer);
        ILayer get_Layer(int index);
    }
}
