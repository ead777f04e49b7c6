/*
 * On the Return key, moves keyboard focus from the attached TextBox to the next element in tab
 * order. Other keys are ignored, and the event is never marked handled. The handler is subscribed
 * only when an associated TextBox exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// On Enter key moves focus to the next element.
    /// </summary>
    public class TextBoxEnterKeyUpdateBehavior : Behavior<TextBox>
    {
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
            if (sender is TextBox textBox)
            {
                switch (e.Key)
                {
                    case Key.Return:
                        // Leaving the TextBox raises its focus-loss events. This is the moment a
                        // Text binding with the default LostFocus trigger writes its value back to
                        // the source.
                        textBox.MoveFocus(new TraversalRequest((FocusNavigationDirection.Next)));
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
