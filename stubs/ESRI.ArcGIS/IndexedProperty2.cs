// Stand-in helper for the host API's indexed properties with two indices (such as IMap.Layers[uid, recursive]):
// reads through the function that its owner gives.
using System;

namespace ESRI.ArcGIS
{
    public sealed class IndexedProperty<TIndex1, TIndex2, TValue>
    {
        private readonly Func<TIndex1, TIndex2, TValue> _get;

        public IndexedProperty(Func<TIndex1, TIndex2, TValue> get)
        {
            _get = get;
        }

        public TValue this[TIndex1 index1, TIndex2 index2]
        {
            get { return _get(index1, index2); }
        }
    }
}
