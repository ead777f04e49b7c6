/*
 * Provides an attached property that resets the content of a ContentPresenter each time the
 * property's value changes. The presenter is either the target itself or, for a ContentControl,
 * the first presenter TreeHelper finds under it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View{
    public class TemplateHelper
    {
        // Public Static Member Functions:
        public static void OnUpdateTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // If the target is neither a presenter nor a ContentControl with one inside, the
            // change is ignored.
            var presenter = d as ContentPresenter ?? (d is ContentControl ? TreeHelper.FindChildren<ContentPresenter>(d as ContentControl, true)?.FirstOrDefault() : null);
            if (presenter == null)
                return;

            var content = presenter.Content;

            // Force template binding update, so that any bindings used in the new template get refreshed with the datacontext
            presenter.Content = null;

            // The same content object is put back, so only the template and its bindings are
            // rebuilt and the data stays as it was.
            presenter.Content = content;
        }

        public static readonly DependencyProperty UpdateTriggerProperty = DependencyProperty.RegisterAttached("UpdateTrigger", typeof(object), typeof(TemplateHelper), new FrameworkPropertyMetadata(OnUpdateTriggerChanged));

        public static object GetUpdateTrigger(DependencyObject obj)
        {
            return obj.GetValue(UpdateTriggerProperty);
        }

        public static void SetUpdateTrigger(DependencyObject obj, object value)
        {
            obj.SetValue(UpdateTriggerProperty, value);
        }
    }
}
