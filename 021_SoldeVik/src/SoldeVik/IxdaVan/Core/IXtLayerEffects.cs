/*
 * Layer effect with a settable Transparency held as a short.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtLayerEffects {
        short Transparency { get; set; }
    }
}
