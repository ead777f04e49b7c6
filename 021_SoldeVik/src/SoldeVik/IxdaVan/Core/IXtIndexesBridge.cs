/*
 * Bridge-side index collection, identical to IXtIndexes; its indexer still returns IXtIndex.
 */
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtIndexesBridge {
        int IndexCount { get; }
        int FindIndex(string name);
        IXtIndex this[int pos] { get; }
    }
}
