// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.LongArrayClass): a list of integers.
using System.Collections.Generic;

namespace ESRI.ArcGIS.esriSystem
{
    public class LongArrayClass : ILongArray
    {
        private readonly List<int> items = new List<int>();
        public int Count => items.Count;
        public int get_Element(int index) => items[index];
        public void Add(int value) => items.Add(value);
    }
}
