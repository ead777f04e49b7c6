/*
 * Map collection that can only be added to and counted.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtMaps {
        void Add(IXtMap map);
        int Count { get; }
    }
}
