// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ArrayClass): a plain class written from the suite's calls; no GIS engine. Holds the elements that are added.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class ArrayClass : IArray
    {
        private readonly List<object> _elements = new List<object>();

        public int Count => _elements.Count;
        public IndexedProperty<int, object> Element => new IndexedProperty<int, object>(get_Element, (i, v) => _elements[i] = v);
        public object get_Element(int index) => _elements[index];
        public void Add(object unk) => _elements.Add(unk);
        public void Insert(int index, object unk) => _elements.Insert(index, unk);
        public void Remove(int index) => _elements.RemoveAt(index);
        public void RemoveAll() => _elements.Clear();
    }
}
