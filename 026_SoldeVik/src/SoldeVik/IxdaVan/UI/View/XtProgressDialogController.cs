using System;
using System.Threading.Tasks;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Controls a progress dialog programmatically.
    /// </summary>
    public class XtProgressDialogController
    {
        /// <summary>
        /// Gets the window.
        /// </summary>
        private XtProgressDialog _window { get; }

        /// <summary>
        /// Gets the callback to be invoked when this controller is being closed.
        /// </summary>
        private Func<Task> _onClosing { get; }

        /// <summary>
        /// Gets a value indicating whether this controller is open.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the user has presses cancel.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the user has pressed request to close the window.
        /// </summary>
        public bool IsRequestedToCloseWindow { get; private set; }

        internal XtProgressDialogController(XtProgressDialog window, Func<Task> onClosing)
        {
            this._window = window;
            this._onClosing = onClosing;

            this.IsOpen = window.IsVisible;

            this._window.PART_NegativeButton.Dispatcher.Invoke(this.__HookButtons);
        }

        /// <summary>
        /// Subscribes to the cancel and background buttons.
        /// </summary>
        private void __HookButtons()
        {
            this._window.PART_NegativeButton.Click += this.__PART_NegativeButton_Click;
            this._window.PART_BackgroundButton.Click += this.__PART_BackgroundButton_Click;
        }

        /// <summary>
        /// Unsubscribes from the cancel and background buttons.
        /// </summary>
        private void __UnhookButtons()
        {
            if (!this.IsOpen) throw new InvalidOperationException();

            this._window.Dispatcher.VerifyAccess();

            this._window.PART_NegativeButton.Click -= this.__PART_NegativeButton_Click;
            this._window.PART_BackgroundButton.Click -= this.__PART_BackgroundButton_Click;
        }

        /// <summary>
        /// Event when the user requests to cancel via cancel button.
        /// </summary>
        private void __PART_NegativeButton_Click(object sender, RoutedEventArgs e)
        {
            if (this._window.Dispatcher.CheckAccess())
                this.__SetCanceled();

            this._window.Dispatcher.Invoke(this.__SetCanceled);
        }

        /// <summary>
        /// Event when the user requests to background the dialog via background button.
        /// </summary>
        private void __PART_BackgroundButton_Click(object sender, RoutedEventArgs e)
        {
            if (this._window.Dispatcher.CheckAccess())
                this.__SetRequestedToCloseWindow();

            this._window.Dispatcher.Invoke(this.__SetRequestedToCloseWindow);
        }

        private void __SetCanceled()
        {
            this.IsCanceled = true;
            this._window.PART_NegativeButton.IsEnabled = false;
        }

        private void __SetRequestedToCloseWindow()
        {
            this.IsRequestedToCloseWindow = true;
            this._window.PART_BackgroundButton.IsEnabled = false;
        }

        /// <summary>
        /// Sets this progress to a indeterminate state, and subsequent calls to <see cref="SetProgress(double)">SetProgress(double)</see> will set this to a determinate state.
        /// </summary>
        public void SetIndeterminate()
        {
            if (!this._window.Dispatcher.CheckAccess())
            {
                this._window.Dispatcher.Invoke(this.SetIndeterminate);
                return;
            }

            this._window.PART_ProgressBar.IsIndeterminate = true;
        }

        /// <summary>
        /// Sets if this dialog may be cancelable.
        /// </summary>
        /// <param name="value"></param>
        public void SetCancelable(bool value)
        {
            if (!this._window.Dispatcher.CheckAccess())
            {
                this._window.Dispatcher.Invoke(() => this._window.IsCancelable = value);
                return;
            }

            this._window.IsCancelable = value;
        }

        /// <summary>
        /// Sets if this dialog may be backgroundable
        /// </summary>
        public void SetBackgroundable(bool value)
        {
            if (!this._window.Dispatcher.CheckAccess())
            {
                this._window.Dispatcher.Invoke(() => this._window.IsBackgroundable = value);
                return;
            }

            this._window.IsBackgroundable = value;
        }

        /// <summary>
        /// Sets the progress to be between 0.0 and 1.0, the progress bar will no longer be a indeterminate state.
        /// </summary>
        public void SetProgress(double value)
        {
            if (value < 0.0)
                throw new ArgumentOutOfRangeException(nameof(value));

            if (value > 1.0)
                throw new ArgumentOutOfRangeException(nameof(value));

            Action setProgressAction = () =>
            {
                this._window.PART_ProgressBar.IsIndeterminate = false;
                this._window.PART_ProgressBar.Value = value;
                this._window.PART_ProgressBar.Maximum = 1.0;
                this._window.PART_ProgressBar.ApplyTemplate();
            };

            if (!this._window.Dispatcher.CheckAccess())
                this._window.Dispatcher.Invoke(setProgressAction);
            else
                setProgressAction();
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        public void SetMessage(string message)
        {
            if (!this._window.Dispatcher.CheckAccess())
            {
                this._window.Dispatcher.Invoke(() => this._window.Message = message);
                return;
            }

            this._window.Message = message;
        }

        /// <summary>
        /// Sets the title of this dialog.
        /// </summary>
        public void SetTitle(string title)
        {
            if (!this._window.Dispatcher.CheckAccess())
            {
                this._window.Dispatcher.Invoke(() => this._window.Title = title);
                return;
            }

            this._window.Title = title;
        }

        /// <summary>
        /// Releases the buttons and closes the dialog through the closing callback.
        /// </summary>
        /// <returns>A task representing the process.</returns>
        public Task CloseAsync()
        {
            Action unhookAction = this.__UnhookButtons;

            if (!this._window.Dispatcher.CheckAccess())
                this._window.Dispatcher.Invoke(unhookAction);
            else
                unhookAction();

            return this._onClosing().ContinueWith(this._closeVeryFirst);
        }

        private void _closeVeryFirst(Task task /* unused */)
        {
            this._window.Dispatcher.Invoke(() => this.IsOpen = false);
        }
    }
}
