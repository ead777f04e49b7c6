using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// A collection of <see cref="XtDomainFilterPropertyValueTemplate"/> values.
	/// </summary>
	public class XtDomainFilterPropertyValueTemplatesCollection
		: List<XtDomainFilterPropertyValueTemplate>
	{ }
}
