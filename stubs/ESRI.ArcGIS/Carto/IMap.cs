// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMap): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.Carto
{
    public interface IMap
    {
        int LayerCount { get; }
        string Name { get; set; }
        ISelection FeatureSelection { get; set; }
        void AddLayer(ILayer layer);
        void DeleteLayer(ILayer layer);
        ILayer get_Layer(int index);
        ICompositeGraphicsLayer BasicGraphicsLayer { get; }
        IndexedProperty<UID, bool, IEnumLayer> Layers { get; }
        IEnumLayer get_Layers(UID uid, bool recursive);
        string Description { get; set; }
        esriUnits DistanceUnits { get; set; }
        double MapScale { get; set; }
        esriUnits MapUnits { get; }
        ISpatialReference SpatialReference { get; set; }
        int SelectionCount { get; }
        int MapSurroundCount { get; }
        IMapSurround get_MapSurround(int Index);
    }
}
