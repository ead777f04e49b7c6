/*
 * A WPF user control page whose GetDefaultElement picks the first enabled text box among its
 * children as the default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtIdentityFieldsPage.xaml
    /// </summary>
    public partial class XtIdentityFieldsPage : UserControl, IXtCustomControl
    {
        public XtIdentityFieldsPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation

        public UIElement GetDefaultElement()
        {
            // The checks run in order: idTextBox if enabled, else overlayTextBox if enabled, else
            // addIdCheckBox, even when that is disabled; e.g. idTextBox disabled and
            // overlayTextBox enabled returns overlayTextBox.
            return this.idTextBox.IsEnabled ? (UIElement)idTextBox : this.overlayTextBox.IsEnabled ? (UIElement)overlayTextBox : (UIElement)addIdCheckBox;
        }

        #endregion
    }
}
