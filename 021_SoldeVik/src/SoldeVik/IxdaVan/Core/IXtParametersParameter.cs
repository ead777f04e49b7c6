/*
 * Non-generic hook for handing a field list to a parameter.
 */
namespace SoldeVik.IxdaVan.Core {
	public interface IXtParametersParameter {
		void SetAvailableFields(IXtFields fields);
	}
}
