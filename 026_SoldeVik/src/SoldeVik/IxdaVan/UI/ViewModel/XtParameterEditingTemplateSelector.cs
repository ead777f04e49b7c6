/*
 * Picks an editing template for a variable. It takes the XtVariable from the item or, failing
 * that, from the data context of the enclosing DataGrid cell. It then returns the first entry in
 * Templates whose editing type equals the variable description's EditingTypes, and otherwise falls
 * back to the base selector.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    internal sealed class XtParameterEditingTemplateSelector : DataTemplateSelector
    {
        public XtParameterEditingTemplatesCollection Templates { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var parameter = item as XtVariable;

            if (parameter == null)
            {
                // These casts require the container to be a ContentPresenter whose templated
                // parent is a ContentPresenter sitting directly inside a DataGridCell; any other
                // arrangement throws InvalidCastException.
                var presenter = (ContentPresenter)container;
                var cell = (DataGridCell)((ContentPresenter)presenter.TemplatedParent).Parent;
                
                parameter = cell.DataContext as XtVariable;
            }

            if (parameter == null || Templates == null)
                return base.SelectTemplate(item, container);

            var template =
                Templates.FirstOrDefault(
                    t => t.EditingType == parameter.Description.EditingTypes);

            // An entry that matches but has no DataTemplate still falls back.
            if (template != null && template.DataTemplate != null)
                return template.DataTemplate;

            return base.SelectTemplate(item, container);
        }

        
    }
}
