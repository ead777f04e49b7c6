// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.TableSortClass): a plain class written from the suite's calls; no GIS engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Orders the ids of a selection set by the values of the fields named (comma-separated), each ascending unless set otherwise.</summary>
    public class TableSortClass : ITableSort
    {
        private static readonly IComparer<object> Order = Comparer<object>.Create((a, b) => Comparer.Default.Compare(a, b));
        private readonly Dictionary<string, bool> _ascending = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public string Fields { get; set; }
        public IEnumIDs IDs { get; set; }
        public ISelectionSet SelectionSet { get; set; }
        public void set_Ascending(string Field, bool value) { _ascending[Field] = value; }

        public void Sort(ESRI.ArcGIS.esriSystem.ITrackCancel TrackCancel)
        {
            var table = SelectionSet.Target;
            var ids = new List<int>();
            var source = SelectionSet.IDs;
            source.Reset();
            for (int id = source.Next(); id > -1; id = source.Next()) ids.Add(id);
            var fields = (Fields ?? "").Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
            var sorted = ids.OrderBy(id => 0);
            foreach (var field in fields)
            {
                int index = table.FindField(field);
                bool ascending;
                Func<int, object> key = id => table.GetRow(id).get_Value(index);
                sorted = !_ascending.TryGetValue(field, out ascending) || ascending ? sorted.ThenBy(key, Order) : sorted.ThenByDescending(key, Order);
            }
            IDs = new Ids(sorted.ToList());
        }

        private sealed class Ids : IEnumIDs
        {
            private readonly List<int> _ids;
            private int _next;
            public Ids(List<int> ids) { _ids = ids; }
            public int Next() => _next < _ids.Count ? _ids[_next++] : -1;
            public void Reset() => _next = 0;
        }
    }
}
