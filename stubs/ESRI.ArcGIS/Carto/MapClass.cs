// Stand-in for the host's API (ESRI.ArcGIS.Carto.MapClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.: keeps the layers that are added and lists them by type.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;

using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public class MapClass : IMap, IRelationshipClassCollection
    {
        private readonly List<ILayer> _layers = new List<ILayer>();

        public int LayerCount => _layers.Count;
        public string Name { get; set; } = "Layers";
        public ISelection FeatureSelection { get; set; }
        public void AddLayer(ILayer layer) => _layers.Insert(0, layer);
        public void DeleteLayer(ILayer layer) => _layers.Remove(layer);
        public ILayer get_Layer(int index) => _layers[index];
        public ICompositeGraphicsLayer BasicGraphicsLayer { get; } = new CompositeGraphicsLayerClass();
        public IndexedProperty<UID, bool, IEnumLayer> Layers => new IndexedProperty<UID, bool, IEnumLayer>(get_Layers);

        /// <summary>The layers of the map; with <paramref name="uid"/>, only those whose type's Guid it names.</summary>
        public IEnumLayer get_Layers(UID uid, bool recursive)
        {
            var guid = uid?.Value?.ToString();
            return new EnumLayerClass(_layers.Where(l => guid == null || l.GetType().GetInterfaces().Any(i => string.Equals(i.GUID.ToString("B"), guid, StringComparison.OrdinalIgnoreCase))));
        }

        public string Description { get; set; }
        public esriUnits DistanceUnits { get; set; }
        public double MapScale { get; set; }
        public esriUnits MapUnits { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public int SelectionCount { get; set; }

        public ESRI.ArcGIS.Geodatabase.IEnumRelationshipClass RelationshipClasses => null;
        public int MapSurroundCount => 0;
        public IMapSurround get_MapSurround(int Index) { throw new System.ArgumentOutOfRangeException(nameof(Index)); }
    }
}
