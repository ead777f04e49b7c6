/*
 * Same shape as IXtMaps; Add still takes an IXtMap.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtMapsBridge {
        void Add(IXtMap map);
        int Count { get; }
    }
}
