/*
 * Holds one settable layer and does not extend IXtParameter.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtLayerParameter {
        IXtLayer Layer { get; set; }
    }
}
