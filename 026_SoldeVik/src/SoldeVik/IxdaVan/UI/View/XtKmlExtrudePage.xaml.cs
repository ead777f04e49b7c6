/*
 * A WPF user control page that reports one fixed child, dontExtrudeOption, as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtKmlExtrudePage.xaml
    /// </summary>
    public partial class XtKmlExtrudePage : UserControl, IXtCustomControl
    {
        public XtKmlExtrudePage()
        {
            // This builds the page's child elements, so it must run before GetDefaultElement can
            // return them.
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            return this.dontExtrudeOption;
        }
        #endregion
    }
}
