// Stand-in helper for the host API's indexed properties with one index (such as IFields.Field[i]): reads and writes
// through the functions that its owner gives.
using System;

namespace ESRI.ArcGIS
{
    public sealed class IndexedProperty<TIndex, TValue>
    {
        private readonly Func<TIndex, TValue> _get;
        private readonly Action<TIndex, TValue> _set;

        public IndexedProperty(Func<TIndex, TValue> get, Action<TIndex, TValue> set = null)
        {
            _get = get;
            _set = set;
        }

        public TValue this[TIndex index]
        {
            get { return _get(index); }
            set { _set(index, value); }
        }
    }
}
