/*
 * Bridge-side field list with a count, an indexer, lookups by name or alias, Clone and a
 * single-field Add. Unlike IXtFields, it is not enumerable.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldsBridge {
        int Count { get; }
        int Find(string name);
        int FindByAliasName(string name);
        IXtFieldBridge this[int index] { get; }

        IXtFieldsBridge Clone();
        void Add(IXtFieldBridge field);

        object OriginalObject { get; }
    }
}
