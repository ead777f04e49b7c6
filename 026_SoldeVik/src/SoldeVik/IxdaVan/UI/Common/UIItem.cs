/*
 * Describes a displayable item whose string Value sits beside a typed RealValue.
 */
namespace SoldeVik.IxdaVan.UI.Common
{
    public interface UIItem<T>
	{
		string DisplayName { get; set; }
		string Description { get; set; }
		string Value { get; set; }
		T RealValue { get; set; }
		bool HasIcon { get; }
	}
}
