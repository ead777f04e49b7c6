// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.NamesEnumeratorClass): a plain class written from the suite's calls; no GIS engine. Holds the names that are added and hands them out in turn.
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class NamesEnumeratorClass : IEnumName, IEnumNameEdit
    {
        private readonly List<IName> _names = new List<IName>();
        private int _next;

        public void Add(IName Name) => _names.Add(Name);
        public IName Next() => _next < _names.Count ? _names[_next++] : null;
        public void Reset() => _next = 0;
    }
}
