/*
 * A menu window that closes itself when its view model raises RequestClose, when it loses
 * activation after first rendering, or on the close command. The RequestClose subscription follows
 * the DataContext and is removed on Closed. The IsClosing flag, set in OnClosing, stops
 * deactivation from requesting a second close. On load the first TextBox gets keyboard focus, and
 * a mouse press anywhere is handed to DragThumb so the whole window can be dragged.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using UI.ViewModel.Base;
    using MahApps.Metro.Controls;

    public partial class MenuWindow
    {
        #region Private fields

        /// <summary>
        /// Set once closing has begun, so MenuWindow_Deactivated does not call Close again.
        /// </summary>
        private bool IsClosing;
        #endregion

        #region SetFocus

        /// <summary>
        /// User focus toggling - Prevent first click anonying window focus.
        /// In case you are populating the window in Window_Loaded, you will get problem with PInvoke SetFocus.NullReferenceException. You can use Dispatcher to invoke SetFocus after initializing to mitigate the problem.
        /// Uses SetFocus to set focus.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetFocus", SetLastError = true)]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        private void MenuWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred to Input priority so focus is set after loading finishes rather than inside
            // Loaded.
            Dispatcher.BeginInvoke(new Action(
                delegate
                {
                    // Only the first TextBox in the visual tree is focused; with none, focus is
                    // left as it is.
                    var searchBox = global::IxdaVan.WindowLocator.FindVisualChild<TextBox>(this);

                    if (searchBox == null)
                    {
                        return;
                    }

                    searchBox.Focus();
                    Keyboard.Focus(searchBox);
                }), System.Windows.Threading.DispatcherPriority.Input);
        }
        #endregion



        #region Private methods

        private void MenuWindow_Closed(object sender, EventArgs e)
        {
            // Detaching keeps the view model from holding a handler of a closed window.
            if (DataContext as IRequestCloseViewModel != null)
            {
                (DataContext as IRequestCloseViewModel).RequestClose -= MenuWindow_RequestClose;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            IsClosing = true;
        }

        /// <summary>
        /// Implements the required close actions for closing the window.
        /// </summary>
        private void CloseAction()
        {
            Close();
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A command already handled elsewhere does not close the window.
            if (e.Handled)
            {
                return;
            }

            CloseAction();
        }

        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }

        private void MenuWindow_ContentRendered(object sender, EventArgs e)
        {
            // The handlers are attached only after the first render, so losing activation before
            // the window is shown does not close it; the focus and mouse-capture handlers do
            // nothing.
            base.Focus();

            LostFocus += MenuWindow_LostFocus;
            LostMouseCapture += MenuWindow_LostMouseCapture;
            Deactivated += MenuWindow_Deactivated;
        }

        private void MenuWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The subscription moves from the old view model to the new one, so only the current
            // DataContext can close the window.
            if (e.OldValue != null)
            {
                if (e.OldValue as IRequestCloseViewModel != null)
                {
                    (e.OldValue as IRequestCloseViewModel).RequestClose -= MenuWindow_RequestClose;
                }
            }

            if (e.NewValue as IRequestCloseViewModel != null)
            {
                (e.NewValue as IRequestCloseViewModel).RequestClose += MenuWindow_RequestClose;
            }
        }

        private void MenuWindow_RequestClose(object sender, EventArgs e)
        {
            CloseAction();
        }

        private void MenuWindow_Deactivated(object sender, EventArgs e)
        {
            // Losing activation closes the menu like a popup, unless closing is already under way.
            if (IsClosing == false)
            {
                CloseAction();
            }
        }

        private void MenuWindow_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void MenuWindow_LostMouseCapture(object sender, MouseEventArgs e)
        {
        }

        private void MenuWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Re-raised as a left-button press on DragThumb so a press anywhere on the window
            // reaches the thumb and drives DragThumb_DragDelta.
            DragThumb.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent });
        }
        #endregion
    }
}
