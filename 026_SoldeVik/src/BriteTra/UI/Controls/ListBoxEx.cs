/*
 * ListBoxEx creates ListBoxItemEx containers, which delay a single click on an already selected
 * item from button-down to button-up. The selection therefore stays as it is until the button is
 * released over that item, and leaving the item first drops the delayed press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteTra.UI.Controls
{
    public class ListBoxEx : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItemEx();
        }
    }



    public class ListBoxItemEx : ListBoxItem
    {
        /// <summary>
        /// Set when a single-click press on an already selected item was held back, then cleared by
        /// the next button-up or by the mouse leaving.
        /// </summary>
        private bool _hasSelected;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            int clickCount = e.ClickCount;
            const int singleClick = 1;

            // Double-clicks and presses on unselected items go straight to the base handling.
            if (clickCount == singleClick)
            {
                if (IsSelected)
                {
                    _hasSelected = true;
                    return;
                }
            }
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_hasSelected == true)
            {
                try
                {
                    // Replays the held-back press through the base down handler, using the up
                    // event's arguments, before the normal up handling runs; finally clears the
                    // flag even if that call throws.
                    base.OnMouseLeftButtonDown(e);
                }
                finally
                {
                    _hasSelected = false;

                }
            }
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            _hasSelected = false;
            base.OnMouseLeave(e);
        }
    }
}
