/*
 * Layer that can also take in and remove child layers.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtGroupLayer : IXtLayer {
        void Add(IXtLayer layer);
        void RemoveLayer(IXtLayer layer);
    }
}
