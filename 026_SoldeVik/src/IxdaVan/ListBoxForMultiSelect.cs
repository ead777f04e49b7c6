/*
 * ItemListBox creates ToggleListBoxItem containers, so a left press on an item that is already
 * selected deselects it. The press finds its item by walking up the visual tree from the element
 * that was hit.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Data.SqlTypes;

namespace IxdaVan
{
    class ItemListBox : ListBox
    {

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToggleListBoxItem();
        }
    }




    class ToggleListBoxItem : ListBoxItem
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            // The hit element may be a part inside the item's template, so the walk stops at the
            // nearest ListBoxItem ancestor. If it finds none, the method returns without calling
            // base.
            while ((dep != null) && !(dep is ListBoxItem))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;

            ListBoxItem lbItem = (ListBoxItem)dep;
            if (lbItem.IsSelected == true)
            {
                // The event is marked handled and the item deselected, but base handling still
                // runs afterwards.
                e.Handled = true;
                lbItem.IsSelected = !lbItem.IsSelected;
            }

            base.OnMouseLeftButtonDown(e);


        }
    }
}
