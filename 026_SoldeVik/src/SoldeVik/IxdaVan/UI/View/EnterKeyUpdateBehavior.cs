/*
 * Reacts to the Return key on any UIElement. When MoveFocus is true, keyboard focus advances to
 * the next element in tab order; otherwise keyboard focus is cleared entirely. The KeyDown handler
 * is subscribed only when an associated element exists and is removed on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// On Enter key, clear focus from the tagged control,
    /// or move focus to the next element when <see cref="MoveFocus" /> is set.
    /// </summary>
    public class EnterKeyUpdateBehavior : Behavior<UIElement>
    {
        public bool MoveFocus { get; set; }

        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();

                AssociatedObject.KeyDown += AssociatedObject_KeyDown;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
                base.OnDetaching();
            }
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // e.Handled is never set, so other KeyDown handlers still see the Return key after
            // focus has moved or been cleared.
            if(sender is UIElement element)
            {
               if(e.Key == Key.Return)
                {
                   if (MoveFocus)
                   {
                       element.MoveFocus(new TraversalRequest((FocusNavigationDirection.Next)));
                   }
                   else
                   {
                       Keyboard.ClearFocus();
                   }
               }
            }
        }
    }
}
