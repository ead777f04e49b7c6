/*
 * Keeps parts of the query editor in view and links a list item's selection to its popup: a chosen
 * expression is scrolled into view, the add button reveals the new-levels area, and a
 * PopupButton's list item is deselected while its popup is open and selected again on close.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.ViewModel.FindFeatures;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtQueryControl.xaml
    /// </summary>
    public partial class XtQueryControl : UserControl
    {
        public XtQueryControl()
        {
            InitializeComponent();
        }

        private void OnExpressionsListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added XtExpression is scrolled to, and selections that add no
            // XtExpression are ignored.
            if ((e.AddedItems == null) || (e.AddedItems.OfType<XtExpression>().FirstOrDefault() == null))
                return;

            var senderList = sender as ListBox;
            if (senderList == null)
                return;

            senderList.ScrollIntoView(e.AddedItems.OfType<XtExpression>().FirstOrDefault());
        }

        private void OnAddNewExpressionButtonClick(object sender, RoutedEventArgs e)
        {
            newLevelsItemsControl.BringIntoView();
        }

        private void OnTocItemSelectorPopupOpened(object sender, EventArgs e)
        {
            ListBoxItem listBoxItem = FindListBoxItem(sender as PopupButton);
            if (listBoxItem != null)
            {
                listBoxItem.IsSelected = false;
            }
        }

        private void OnTocItemSelectorPopupClosed(object sender, EventArgs e)
        {
            ListBoxItem listBoxItem = FindListBoxItem(sender as PopupButton);
            if (listBoxItem != null)
            {
                // The item ends up selected on close, whatever its selection was before the popup
                // opened.
                listBoxItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Returns null when the sender is not a PopupButton, so both popup handlers do nothing for
        /// other senders.
        /// </summary>
        private static ListBoxItem FindListBoxItem(PopupButton popupButton)
        {
            if (popupButton == null)
                return null;

            return TreeHelper.TryFindParent<ListBoxItem>(popupButton);
        }
    }
}
