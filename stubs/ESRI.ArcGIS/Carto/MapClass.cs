// Stand-in for the host's API (ESRI.ArcGIS.Carto.MapClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.: keeps the layers that are added.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Carto
{
    public class MapClass : IMap
    {
        private readonly List<ILayer> _layers = new List<ILayer>();

        public int LayerCount => _layers.Count;
        public string Name { get; set; } = "Layers";
        public void AddLayer(ILayer layer) => _layers.Insert(0, layer);
        public ILayer get_Layer(int index) => _layers[index];
    }
}
