// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.TablePropertiesClass): a plain class written from the suite's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Display;

namespace ESRI.ArcGIS.ArcMapUI
{
    /// <summary>The document's table properties: the document-wide table look, and the per-table entries added.</summary>
    public class TablePropertiesClass : TableCharacteristicsBase, ITableProperties, IDefaultTableProperty
    {
        public readonly List<ITableProperty> Entries = new List<ITableProperty>();
        public IEnumTableProperties IEnumTableProperties => new Enumerator(Entries);
        public IColor SelectionColor { get; set; }

        private sealed class Enumerator : IEnumTableProperties
        {
            private readonly List<ITableProperty> _entries;
            private int _next;
            public Enumerator(List<ITableProperty> entries) { _entries = entries; }
            public void Reset() => _next = 0;
            public ITableProperty Next() => _next < _entries.Count ? _entries[_next++] : null;
        }
    }
}
