// Stand-in for the host's API (ESRI.ArcGIS.Carto.MapsClass): a plain class written from the suite's calls; no GIS engine. Keeps the maps that are added.
using System.Collections.Generic;

namespace ESRI.ArcGIS.Carto
{
    public class MapsClass : IMaps
    {
        private readonly List<IMap> _maps = new List<IMap>();

        public int Count => _maps.Count;
        public IMap this[int Index] => _maps[Index];
        public void Add(IMap Map) => _maps.Add(Map);
    }
}
