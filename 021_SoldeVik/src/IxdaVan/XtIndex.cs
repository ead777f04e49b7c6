/*
 * Wraps ArcObjects index objects for the Xt core through two layers, where adapters implement the
 * IXt interfaces and forward each call to a bridge, and bridges forward to the ArcObjects IIndex
 * or IIndexes. Nothing is cached, so every property read goes live to the underlying object.
 * Indexing a collection builds a fresh bridge and adapter each time, so two reads of the same
 * position return different wrapper instances that share one underlying index.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan {
    /// <summary>
    /// Holds one ArcObjects IIndex, and each property reads it afresh on every get.
    /// </summary>
    internal sealed class ArcIndexBridge : IXtIndexBridge {
        private readonly IIndex _ao;
        public ArcIndexBridge(IIndex ao) {
            _ao = ao;
        }

        // internal property to retrieve AO object
        public object Index {
            get { return _ao; }
        }

        // --------- IXtIndexBridge implementation ---------

        public IXtFields Fields {
            // The factory builds a new fields wrapper on each read, so callers should keep the
            // result rather than re-read it in loops.
            get { return XtAoFactory.Instance.ConstructXtFields(_ao.Fields); }
        }
        public bool IsAscending {
            get { return _ao.IsAscending; }
        }
        public bool IsUnique {
            get { return _ao.IsUnique; }
        }
        public string Name {
            get { return _ao.Name; }
        }
    }

    internal sealed class ArcIndexesBridge : IXtIndexesBridge {
        private readonly IIndexes _ao;
        public ArcIndexesBridge(IIndexes ao) {
            _ao = ao;
        }

        // --------- IXtIndexesBridge implementation ---------

        public int IndexCount {
            get { return _ao.IndexCount; }
        }
        public int FindIndex(string name) {
            int pos;
            // The ArcObjects call reports the position through an out parameter, and it is passed
            // back unchanged, so a not-found result is whatever IIndexes reports.
            _ao.FindIndex(name, out pos);
            return pos;
        }
        public IXtIndex this[int pos] {
            // Comparing two reads by reference gives false even for the same position.
            get { return new IndexAdapter(new ArcIndexBridge(_ao.get_Index(pos))); }
        }
    }

    /// <summary>
    /// Managed wrapper around an index bridge.
    /// </summary>
    internal sealed class IndexAdapter : IXtIndex {
        private readonly IXtIndexBridge _bridge;

        public IndexAdapter(IXtIndexBridge bridge) {
            _bridge = bridge;
        }

        /// <summary>
        /// Bridges a call between the managed and unmanaged space.
        /// </summary>
        public IXtIndexBridge Bridge {
            get { return _bridge; }
        }

        // --------- IXtIndex implementation ---------

        public IXtFields Fields {
            get { return _bridge.Fields; }
        }
        public bool IsAscending {
            get { return _bridge.IsAscending; }
        }
        public bool IsUnique {
            get { return _bridge.IsUnique; }
        }
        public string Name {
            get { return _bridge.Name; }
        }
    }
    /// <summary>
    /// Pure pass-through; the wrapper returned by the indexer comes from the bridge.
    /// </summary>
    internal sealed class IndexesAdapter : IXtIndexes {
        private readonly IXtIndexesBridge _bridge;

        public IndexesAdapter(IXtIndexesBridge bridge) {
            _bridge = bridge;
        }

        // --------- IXtIndexes implementation ---------

        public int IndexCount {
            get { return _bridge.IndexCount; }
        }
        public int FindIndex(string name) {
            return _bridge.FindIndex(name);
        }
        public IXtIndex this[int pos] {
            get { return _bridge[pos]; }
        }
    }
}
