/*
 * Shows a progress dialog on top of BaseMetroDialog, with its message, button captions, progress
 * bar brush and button visibility held in dependency properties the XAML can bind to. The static
 * constructor registers each property, and the IsCancelable and IsBackgroundable change callbacks
 * switch the named negative and background buttons between Visible and Hidden. The instance
 * constructor loads the XAML and then sets the progress brush to white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtProgressDialog.xaml
    /// </summary>
    public partial class XtProgressDialog : BaseMetroDialog
    {
        public static readonly DependencyProperty ProgressBarForegroundProperty;
        public static readonly DependencyProperty MessageProperty;
        public static readonly DependencyProperty IsCancelableProperty;
        public static readonly DependencyProperty IsBackgroundableProperty;
        public static readonly DependencyProperty NegativeButtonTextProperty;
        public static readonly DependencyProperty BackgroundButtonTextProperty;

        internal XtProgressDialog(MetroWindow parentWindow, MetroDialogSettings settings)
            : base(parentWindow, settings)
        {
            // Loads the XAML and assigns the PART_ button fields that the IsCancelable and
            // IsBackgroundable callbacks dereference, so those flags should only change after this
            // call.
            this.InitializeComponent();
            // This local value overrides the null default registered for the property, so a new
            // dialog draws its progress bar in white.
            this.ProgressBarForeground = Brushes.White;
        }

        /// <summary>
        /// Passes null as the settings to the main constructor.
        /// </summary>
        internal XtProgressDialog(MetroWindow parentWindow)
            : this(parentWindow, null)
        {
        }

        public string Message
        {
            get { return (string)this.GetValue(MessageProperty); }
            set { this.SetValue(MessageProperty, value); }
        }

        public bool IsCancelable
        {
            get { return (bool)this.GetValue(IsCancelableProperty); }
            set { this.SetValue(IsCancelableProperty, value); }
        }

        public bool IsBackgroundable
        {
            get { return (bool)this.GetValue(IsBackgroundableProperty); }
            set { this.SetValue(IsBackgroundableProperty, value); }
        }

        public string NegativeButtonText
        {
            get { return (string)this.GetValue(NegativeButtonTextProperty); }
            set { this.SetValue(NegativeButtonTextProperty, value); }
        }

        public string BackgroundButtonText
        {
            get { return (string)this.GetValue(BackgroundButtonTextProperty); }
            set { this.SetValue(BackgroundButtonTextProperty, value); }
        }

        public Brush ProgressBarForeground
        {
            get { return (Brush)this.GetValue(ProgressBarForegroundProperty); }
            set { this.SetValue(ProgressBarForegroundProperty, value); }
        }

        static XtProgressDialog()
        {
            ProgressBarForegroundProperty = DependencyProperty.Register("ProgressBarForeground", typeof(Brush), typeof(XtProgressDialog), new PropertyMetadata(null));
            MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(XtProgressDialog), new PropertyMetadata(null));
            // The callback fires only when the value changes, so while the flag stays at its false
            // default the button keeps whatever visibility the XAML gives it; Hidden keeps the
            // button's layout space, unlike Collapsed.
            IsCancelableProperty = DependencyProperty.Register("IsCancelable", typeof(bool), typeof(XtProgressDialog), new PropertyMetadata((bool)false, (s, e) =>
            {
                ((XtProgressDialog)s).PART_NegativeButton.Visibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Hidden;
            }));
            IsBackgroundableProperty = DependencyProperty.Register("IsBackgroundable", typeof(bool), typeof(XtProgressDialog), new PropertyMetadata((bool)false, (s, e) =>
            {
                ((XtProgressDialog)s).PART_BackgroundButton.Visibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Hidden;
            }));
            // The default caption is read from resources once, when the type is first initialized,
            // so a later culture change does not alter the default for new dialogs.
            NegativeButtonTextProperty = DependencyProperty.Register("NegativeButtonText", typeof(string), typeof(XtProgressDialog),
                new PropertyMetadata(Resources.XtWizard_CancelButton_Caption));
            BackgroundButtonTextProperty = DependencyProperty.Register("BackgroundButtonText", typeof(string), typeof(XtProgressDialog),
                new PropertyMetadata(Resources.XtWizard_BackgroundButton_Caption));
        }
    }
}
