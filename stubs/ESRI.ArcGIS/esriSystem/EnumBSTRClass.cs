// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.EnumBSTRClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class EnumBSTRClass : IEnumBSTR
    {
        private readonly List<string> _items = new List<string>();
        private int _next;

        public void Add(string item) => _items.Add(item);
        public string Next() => _next < _items.Count ? _items[_next++] : null;
        public void Reset() => _next = 0;
    }
}
