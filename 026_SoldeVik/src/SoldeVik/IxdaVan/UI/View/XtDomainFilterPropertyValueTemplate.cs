using System.Windows;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// An object that represents data template resource for a filter for links to domain property instances.
	/// </summary>
	public sealed class XtDomainFilterPropertyValueTemplate
	{
		/// <summary>
		/// Gets or sets the property type to which the template applies.
		/// </summary>
		public SoldeVik.IxdaVan.UI.ViewModel.XtDomainFilterPropertyType PropertyType { get; set; }

		/// <summary>
		/// Gets or sets the data template used to style the values.
		/// </summary>
		public DataTemplate DataTemplate { get; set; }
	}
}
