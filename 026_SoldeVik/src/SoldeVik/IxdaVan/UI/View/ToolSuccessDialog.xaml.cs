/*
 * A Metro dialog showing a message and an OK button, plus an optional open-output-folder choice.
 * The choice's text, visibility (collapsed by default) and checked state are dependency
 * properties. WaitForButtonPressAsync attaches handlers to the OK button and the dialog. It
 * returns a task that completes with Affirmative for an OK click or Return, and with Negative for
 * Escape or Alt+F4. Every completing handler first detaches all three handlers, so only the first
 * input decides the result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using IxdaVan;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;
using System.Threading.Tasks;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// A class thatrepresents a message dialog.
    /// </summary>
    public partial class ToolSuccessDialog : BaseMetroDialog
    {

        /// <summary>
        /// Property names are produced by StringLookup.Decrypt; the CLR wrappers below read and
        /// write through these fields.
        /// </summary>
        public static readonly DependencyProperty MessageProperty
            = DependencyProperty.Register(StringLookup.Decrypt("", 62330), typeof(string), typeof(ToolSuccessDialog), new PropertyMetadata(default(string)));

        /// <summary>
        /// Defaults to the localized Resources.XtWizard_OpenOutputFolder text.
        /// </summary>
        public static readonly DependencyProperty OpenOutputFolderTextProperty
            = DependencyProperty.Register(StringLookup.Decrypt("", 61218), typeof(string), typeof(ToolSuccessDialog), new PropertyMetadata(Resources.XtWizard_OpenOutputFolder));

        /// <summary>
        /// Collapsed by default, so the open-folder option stays hidden unless a caller sets it to
        /// Visible.
        /// </summary>
        public static readonly DependencyProperty OpenOutputFolderVisibilityProperty
            = DependencyProperty.Register(StringLookup.Decrypt("", 62193), typeof(Visibility), typeof(ToolSuccessDialog), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Unchecked by default.
        /// </summary>
        public static readonly DependencyProperty OpenOutputFolderProperty
            = DependencyProperty.Register(StringLookup.Decrypt("", 58158), typeof(Boolean), typeof(ToolSuccessDialog), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to the localized Resources.OK text.
        /// </summary>
        public static readonly DependencyProperty OkButtonTextProperty =
            DependencyProperty.Register(StringLookup.Decrypt("", 61388), typeof(string), typeof(MessageDialog), new PropertyMetadata(Resources.OK));

        internal ToolSuccessDialog(MetroWindow parentWindow, MetroDialogSettings settings)
            : base(parentWindow, settings)
        {
            InitializeComponent();

            // Fixing the height to the settings' MaximumBodyHeight makes a long message scroll
            // instead of growing the dialog.
            this.PART_MessageScrollViewer.Height = this.DialogSettings.MaximumBodyHeight;
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string OpenOutputFolderText
        {
            get { return (string)GetValue(OpenOutputFolderTextProperty);  }
            set { SetValue(OpenOutputFolderTextProperty, value); }
        }

        public Visibility OpenOutputFolderVisibility
        {
            get { return (Visibility)GetValue(OpenOutputFolderVisibilityProperty); }
            set { SetValue(OpenOutputFolderVisibilityProperty, value); }
        }

        public bool OpenOutputFolder
        {
            get { return (bool)GetValue(OpenOutputFolderProperty); }
            set { SetValue(OpenOutputFolderProperty, value); }
        }

        public string OkButtonText
        {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value);  }
        }

        internal Task<MessageDialogResult> WaitForButtonPressAsync()
        {
            // Declared as null first so the lambdas below can refer to each other when detaching.
            RoutedEventHandler okHandler = null;
            KeyEventHandler keyHandler = null;

            KeyEventHandler closeHandler = null;

            // Results are set with TrySetResult, so a second completion attempt is ignored instead
            // of throwing.
            var tcs = new TaskCompletionSource<MessageDialogResult>();

            // Despite its name, every completing path calls this, not just Escape; it removes all
            // three handlers.
            Action handleEsc = () =>
            {
                this.PART_OkButton.Click -= okHandler;
                this.PART_OkButton.KeyDown -= keyHandler;
                this.KeyDown -= closeHandler;
            };

            okHandler = (sender, e) =>
            {
                handleEsc();
                tcs.TrySetResult(MessageDialogResult.Affirmative);
                e.Handled = true;
            };

            // Handles only Return pressed on the button itself; any other key is left to bubble.
            // If the same Return also reaches closeHandler, TrySetResult keeps the first result.
            keyHandler = (sender, e) =>
            {
                switch (e.Key)
                {
                    case Key.Return:
                        handleEsc();
                        tcs.TrySetResult(MessageDialogResult.Affirmative);
                        break;
                }
            };

            closeHandler = (sender, e) =>
            {
                switch (e.Key)
                {
                    // Key.System with SystemKey F4 means Alt+F4; other Alt combinations return
                    // without completing.
                    case Key.System:
                        if (e.SystemKey != Key.F4)
                            return;
                        handleEsc();
                        tcs.TrySetResult(MessageDialogResult.Negative);
                        break;
                    case Key.Escape:
                        handleEsc();
                        tcs.TrySetResult(MessageDialogResult.Negative);
                        break;
                    case Key.Return:
                        handleEsc();
                        tcs.TrySetResult(MessageDialogResult.Affirmative);
                        break;
                    default:
                        return;
                }
            };

            // MetroDialog is not visible yet and button not available in visual tree, we need to post it and wait for idle.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Focuses the dialog and then the button, so keyboard input reaches the handlers
                // attached below.
                this.Focus();
                this.PART_OkButton.Focus();
            }));

            // Attached synchronously, while the queued focus call runs later on the dispatcher.
            PART_OkButton.Click += okHandler;
            PART_OkButton.KeyDown += keyHandler;
            this.KeyDown += closeHandler;

            // No timeout or cancellation is applied, so the task stays pending until one of the
            // inputs above arrives.
            return tcs.Task;
        }
    }
}
