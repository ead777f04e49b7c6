/*
 * Selects all of a TextBox's text on a left-button triple click. It uses the preview event, so the
 * selection happens before the TextBox's own mouse handling. The handler is subscribed in
 * OnAttached and removed in OnCustomDetach.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Automatically select  all the text in the textbox upon triple click (ClickCount 3)
    /// </summary>
    internal sealed class SelectAllTextOnTripleClickBehavior : BaseElementBehavior<TextBox>
    {
        public string BoundPropertyName { get; set; }

        protected override void OnCustomAttach()
        {
        }

        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount counts rapid clicks in a row. Single and double clicks, counts 1 and 2,
            // pass through untouched.
            if (e.ClickCount == 3)
            {
                var textbox = sender as TextBox;
                if (textbox == null)
                    return;
                // e.Handled stays false, so the TextBox still receives the press after the
                // selection is made.
                textbox.SelectAll();
            }
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
        }
    }
}
