using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// An object that produces a data template dynamically for a specified XtDomainFilterViewModel item.
	/// </summary>
	public sealed class XtDomainFilterPropertyValueTemplateSelector
		: DataTemplateSelector
	{
		/// <summary>
		/// Gets or sets the collection of templates that are used for cells.
		/// </summary>
		public XtDomainFilterPropertyValueTemplatesCollection CellTemplates { get; set; }

		/// <summary>
		/// When overridden in a derived class, returns a System.Windows.DataTemplate based on custom logic.
		/// </summary>
		/// <param name="item">The data object for which to select the template.</param>
		/// <param name="container">The data-bound object.</param>
		/// <returns>
		/// Returns a System.Windows.DataTemplate or null. The default value is null.
		/// </returns>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var xtDomainFilterViewModel = item as SoldeVik.IxdaVan.UI.ViewModel.XtDomainFilterViewModel;

			if(xtDomainFilterViewModel == null == false)
			{
				var templates = CellTemplates;

				if(templates == null == false)
				{
					// The first template whose PropertyType matches wins, so duplicate entries for
					// a type are shadowed by the earlier one.
					var template = templates.FirstOrDefault(a => a.PropertyType == xtDomainFilterViewModel.PropertyType);

					// A match with no DataTemplate falls through to the base selector, just like
					// no match at all.
					if(template == null == false && template.DataTemplate == null == false)
						return template.DataTemplate;
				}
			}

			// Reached for non-view-model items, a null CellTemplates collection or an unmatched
			// type; the base selector normally yields null.
			return base.SelectTemplate(item, container);
		}
	}
}
