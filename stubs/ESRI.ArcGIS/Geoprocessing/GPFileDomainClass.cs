// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPFileDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFileDomainClass : IGPFileDomain
    {
        private readonly List<string> _types = new List<string>();

        public int Count => _types.Count;
        public IndexedProperty<int, string> Type => new IndexedProperty<int, string>(get_Type);
        public void AddType(string type) => _types.Add(type);
        public void DeleteType(string type) => _types.Remove(type);
        public string get_Type(int index) => _types[index];

        /// <summary>
        /// No dataset is opened here to check a value against the types: every value is taken.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value) => null;
    }
}
