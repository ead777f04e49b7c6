/*
 * A user control that pairs a filter text box with a list box and a resize thumb. While the panel
 * has focus, letter, digit and Backspace keys move keyboard focus to the filter box. Up and Down
 * pressed in the filter box are re-raised on the list box, so the selection moves while typing
 * continues. Dragging the thumb grows or shrinks the panel itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using SoldeVik.IxdaVan.UI.Model;
using System.Windows.Threading;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for SoldeVikMenuPanel.xaml
    /// </summary>
    public partial class SoldeVikMenuPanel : UserControl
    {
        #region Constructor
        public SoldeVikMenuPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region Initialized
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            UI.Common.XtUIManager.ApplyStyle(this);

            // Preview handlers run while the key event tunnels down, before the focused element
            // handles it, so the panel can redirect input first.
            FilterTextBox.PreviewKeyDown += new KeyEventHandler(FilterTextBox_PreviewKeyDown);

            this.PreviewKeyDown += new KeyEventHandler(this_PreviewKeyDown);

            this.KeyDown += new KeyEventHandler(this_KeyDown);
        }
        #endregion

        #region Event Handlers

        void this_KeyDown(object sender, KeyEventArgs e)
        {
            var keyEventArgs = new KeyEventArgs(e.KeyboardDevice, PresentationSource.FromVisual(FilterTextBox), 0, e.Key)
            {
                RoutedEvent = Keyboard.KeyDownEvent,
                Source = this
            };
        }

        void this_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This covers A to Z, the top-row digits, the numpad digits and Backspace; keys such
            // as arrows or Enter leave focus where it is.
            if ((e.Key >= System.Windows.Input.Key.A && e.Key <= System.Windows.Input.Key.Z) ||
                (e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||
                (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||
                e.Key == System.Windows.Input.Key.Back)
            {
                Keyboard.Focus(FilterTextBox);
            }
        }


        private void FilterTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                var newEventArgs = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key)
                {
                    RoutedEvent = Keyboard.KeyDownEvent
                };
                // Marking the original handled keeps the text box from acting on the arrow; the
                // copy is raised as a KeyDown on the list box so the list's own navigation moves
                // the selection.
                e.Handled = true;
                ListBox.RaiseEvent(newEventArgs);
            }
            else if (e.Key == Key.Up)
            {
                var newEventArgs = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key)
                {
                    RoutedEvent = Keyboard.KeyDownEvent
                };
                e.Handled = true;
                ListBox.RaiseEvent(newEventArgs);
            }
        }


        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {

        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // For example, at 200 x 150 a drag of (+10, -20) gives 210 x 130; if either result
            // would be negative, neither dimension changes.
            double yadjust = this.Height + e.VerticalChange;
            double xadjust = this.Width + e.HorizontalChange;
            if (xadjust >= 0 && yadjust >= 0)
            {
                this.Width = xadjust;
                this.Height = yadjust;
            }


        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {

        }

        #endregion

    }
}
