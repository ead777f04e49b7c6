// Stand-in for the host's API (ESRI.ArcGIS.Carto.EnumLayerClass): a plain class written from the suite's calls; no GIS engine. Keeps the layers it is given and hands them out in turn.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Carto
{
    public class EnumLayerClass : IEnumLayer
    {
        private readonly List<ILayer> _layers;
        private int _next;

        public EnumLayerClass(IEnumerable<ILayer> layers)
        {
            _layers = new List<ILayer>(layers);
        }

        public ILayer Next() => _next < _layers.Count ? _layers[_next++] : null;
        public void Reset() => _next = 0;
    }
}
