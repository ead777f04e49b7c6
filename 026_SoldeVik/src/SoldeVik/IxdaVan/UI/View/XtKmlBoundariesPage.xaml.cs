/*
 * A WPF user control page that reports one fixed child, noBoundariesOption, as its default
 * element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtKmlBoundariesPage.xaml
    /// </summary>
    public partial class XtKmlBoundariesPage : UserControl, IXtCustomControl
    {
        public XtKmlBoundariesPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            // This is returned unconditionally, with no check of whether it is enabled.
            return this.noBoundariesOption;
        }
        #endregion
    }
}
