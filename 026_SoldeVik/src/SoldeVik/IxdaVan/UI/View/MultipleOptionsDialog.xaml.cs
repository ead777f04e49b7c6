/*
 * Code-behind for a modal Metro window driven by a BaseMultipleOptionsViewModel. It answers the
 * help and close commands and lets outside code close the dialog with a result. The _isClosed
 * flag, set in OnClosed, makes CloseWindow do nothing once the window has gone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxdaVan;
using System.Windows.Markup;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using System.Globalization;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for MultipleOptionsDialog.xaml
    /// </summary>
    public partial class MultipleOptionsDialog : MetroWindow
    {
        /// <summary>
        /// Becomes true once in OnClosed and is never reset.
        /// </summary>
        private bool _isClosed = false;

        public MultipleOptionsDialog()
        {
            // Set before InitializeComponent so that bindings created from XAML format values with
            // the user's current culture.
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();
        }
        void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Help does nothing unless the DataContext is a BaseMultipleOptionsViewModel that has
            // a HelpId.
            BaseMultipleOptionsViewModel dataContext = this.DataContext as BaseMultipleOptionsViewModel;
            if (dataContext == null)
                return;

            int? helpId = dataContext.HelpId;
            if (!helpId.HasValue)
                return;

            // Passes null as the first argument and the view model's id as the topic.
            HelpService.Instance.ShowHelpTopicById(null, helpId.Value);
        }

        protected override void OnClosed(EventArgs e)
        {
            _isClosed = true;
            base.OnClosed(e);
        }

        private void CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Ignored before the window has loaded or after it has closed, so late or repeated calls
        /// do not set DialogResult on a dead window.
        /// </summary>
        public void CloseWindow(bool withOkDlgResult)
        {
            if (this.IsLoaded && !_isClosed)
            {
                this.DialogResult = withOkDlgResult;
                this.Close();
            }
        }
    }
}
