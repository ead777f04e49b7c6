/*
 * Parameter whose value is a single settable field, SelectedField.
 */
namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldParameter : IXtParameter {
        IXtField SelectedField { get; set; }
    }
}
