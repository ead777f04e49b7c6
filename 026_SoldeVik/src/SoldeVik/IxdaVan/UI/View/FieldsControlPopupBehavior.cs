using System;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// While the drop-down list for selecting fields is open,
    /// prevent the enclosing ListBoxItem from receiving focus, which would
    /// close the popup due to the loss of focus
    /// </summary>
    /// <remarks>When the popup is closed, the enclosing ListBoxItem is made focusable again</remarks>
    public sealed class FieldsControlPopupBehavior : BaseElementBehavior<XtFieldsControl>
    {
        protected override void OnCustomAttach()
        {
            AssociatedObject.PopupOpened += OnPopupOpened;
            AssociatedObject.PopupClosed += OnPopupClosed;
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.PopupOpened -= OnPopupOpened;
            AssociatedObject.PopupClosed -= OnPopupClosed;
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            if (sender is DependencyObject)
            {
                ListBoxItem item = TreeHelper.TryFindParent<ListBoxItem>(sender as DependencyObject);
                if (item != null)
                    item.Focusable = false;
            }
        }


        private void OnPopupClosed(object sender, EventArgs e)
        {
            if (sender is DependencyObject)
            {
                ListBoxItem item = TreeHelper.TryFindParent<ListBoxItem>(sender as DependencyObject);
                if (item != null)
                    item.Focusable = true;
            }
        }
    }
}
