/*
 * Index collection with a count, a positional indexer and lookup by name.
 */
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtIndexes {
        int IndexCount { get; }
        int FindIndex(string name);
        IXtIndex this[int pos] { get; }
    }
}
