/*
 * Domain bridge that adds untyped Min and Max bounds.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtRangeDomainBridge : IXtDomainBridge {
        object Min { get; }
        object Max { get; }
    }
}
