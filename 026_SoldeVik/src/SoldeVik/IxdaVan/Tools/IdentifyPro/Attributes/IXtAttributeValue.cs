/*
 * Exposes an attribute value as an untyped, read-only object.
 */
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
	public interface IXtAttributeValue
	{
		object Value { get; }
	}
}
