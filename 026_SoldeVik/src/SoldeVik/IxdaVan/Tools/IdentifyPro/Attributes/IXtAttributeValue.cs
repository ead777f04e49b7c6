using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Binding;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
using SoldeVik.IxdaVan.Resources;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
	/// <summary>
	/// Wraps a value for binding.
	/// </summary>
	public interface IXtAttributeValue
	{
		object Value { get; }
	}
}
