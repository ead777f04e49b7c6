/*
 * A Metro window for update notifications that formats with the current culture and closes itself
 * through a close command that is always enabled.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaktionslogik für UpdateNotificationWindow.xaml
    /// </summary>
    public partial class XtUpdateNotificationWindow : MetroWindow
    {
        #region Construction

        public XtUpdateNotificationWindow()
        {
            // Set before InitializeComponent so XAML content is formatted with the current
            // culture.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();
        }

        #endregion

        #region Event Handling

        private void CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Marks the command handled, then closes through SystemCommands.
            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        #endregion Event Handling
    }
}
