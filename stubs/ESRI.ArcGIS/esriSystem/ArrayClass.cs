// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ArrayClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class ArrayClass : IArray
    {
        private readonly List<object> _items = new List<object>();

        public int Count => _items.Count;
        public IndexedProperty<int, object> Element => new IndexedProperty<int, object>(i => _items[i], (i, v) => _items[i] = v);
        public object get_Element(int index) => _items[index];
        public void Add(object unk) => _items.Add(unk);
        public void Insert(int index, object unk) => _items.Insert(index, unk);
        public void Remove(int index) => _items.RemoveAt(index);
        public void RemoveAll() => _items.Clear();
    }
}
