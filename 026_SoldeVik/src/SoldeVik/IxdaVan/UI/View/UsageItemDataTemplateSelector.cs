using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.ViewModel;


namespace SoldeVik.IxdaVan.UI.View {

    internal sealed class UsageItemDataTemplateSelector : DataTemplateSelector {

        public DataTemplate UsageFieldDataTemplate { get; set; }

        public DataTemplate UsageSubtypeRootDataTemplate { get; set; }

        //
        // Summary:
        //     When overridden in a derived class, returns a Overload:System.Windows.DataTemplate
        //      based on custom logic.
        //
        // Parameters:
        //   item:
        //     The data object for which to select the template.
        //
        //   container:
        //     The data-bound object.
        //
        // Returns:
        //     Returns a System.Windows.DataTemplate or null. The default value is null.
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            if (container is FrameworkElement && item != null && item is XtDomainUsageFieldViewModel) {
                return UsageFieldDataTemplate;
            }

            if (container is FrameworkElement && item != null && item is XtDomainUsageSubtypeRootViewModel) {
                return UsageSubtypeRootDataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
