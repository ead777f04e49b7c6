/*
 * A WPF user control page that reports one fixed child, keepZCheckBox, as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtKmlImportOptionsPage.xaml
    /// </summary>
    public partial class XtKmlImportOptionsPage : UserControl, IXtCustomControl
    {
        public XtKmlImportOptionsPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            // The check box is returned whether or not it is enabled or checked.
            return this.keepZCheckBox;
        }
        #endregion
    }
}
