/*
 * A MahApps Metro dialog that shows an error message with an OK button and an optional report
 * button. The report button starts hidden and is shown only when a non-null ReportCommand is
 * assigned through its property setter. The parent window passed to the constructor is kept so
 * that OK can hide this dialog from that window.
 */
using System.Windows;
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Common.Command;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaktionslogik für ErrorDialogTool.xaml
    /// </summary>
    public partial class XtErrorDialogTool : BaseMetroDialog
    {
        /// <summary>
        /// The window this dialog is shown on, which Ok_Button_Click needs to hide the dialog.
        /// </summary>
        private MetroWindow _parent;

        /// <summary>
        /// Defaults to Hidden, so the report button stays invisible until a command is assigned.
        /// </summary>
        public static readonly DependencyProperty ReportButtonVisibilityProperty =
            DependencyProperty.Register(
                "ReportButtonVisibility",
                typeof(Visibility),
                typeof(XtErrorDialogTool),
                new PropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty ReportCommandProperty =
            DependencyProperty.Register(
                "ReportCommand",
                typeof(ICommand),
                typeof(XtErrorDialogTool),
                new PropertyMetadata(null));

        /// <summary>
        /// The button captions default to localized resource strings, so callers only set them to
        /// override.
        /// </summary>
        public static readonly DependencyProperty ReportButtonTextProperty =
            DependencyProperty.Register("ReportButtonText", typeof(string), typeof(XtErrorDialogTool),
                new PropertyMetadata(Properties.Resources.XtWizard_Extras_Report_Caption));

        public static readonly DependencyProperty OkButtonTextProperty =
            DependencyProperty.Register("OkButtonText", typeof(string), typeof(XtErrorDialogTool),
                new PropertyMetadata(Properties.Resources.OK));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(XtErrorDialogTool),
                new PropertyMetadata(null));

        public XtErrorDialogTool(MetroWindow parent, MetroDialogSettings settings)
            : base(parent, settings)
        {
            _parent = parent;
            InitializeComponent();
        }

        public Visibility ReportButtonVisibility
        {
            get { return (Visibility)GetValue(ReportButtonVisibilityProperty); }
            set { SetValue(ReportButtonVisibilityProperty, value); }
        }

        public ICommand ReportCommand
        {
            get { return (ICommand)GetValue(ReportCommandProperty); }
            // The visibility switch runs only through this wrapper; a value set by a XAML binding
            // goes straight to SetValue and leaves ReportButtonVisibility unchanged.
            set
            {
                SetValue(ReportCommandProperty, (value != null) ? (value) : (null));
                if (value != null) ReportButtonVisibility = Visibility.Visible;
                else ReportButtonVisibility = Visibility.Hidden;
            }
        }

        public string ReportButtonText
        {
            get { return (string)GetValue(ReportButtonTextProperty); }
            set { SetValue(ReportButtonTextProperty, value); }
        }

        public string OkButtonText
        {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// A plain property without change notification that takes precedence over Message in
        /// ErrorMessage.
        /// </summary>
        public string ExceptionString { get; set; }

        private void Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            // Starts hiding the dialog from the parent window without waiting for the returned
            // task.
            DialogManager.HideMetroDialogAsync(_parent, this);
        }

        public string ErrorMessage
        {
            // An ExceptionString of null or "" falls back to Message, so for example
            // ExceptionString "" with Message "Failed" yields "Failed".
            get { return !string.IsNullOrEmpty(ExceptionString) ? ExceptionString : Message; }
        }
    }
}
