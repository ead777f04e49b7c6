/*
 * A WPF user control page that reports one fixed child, dontLabelOption, as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtKmlLabelByPage.xaml
    /// </summary>
    public partial class XtKmlLabelByPage : UserControl, IXtCustomControl
    {
        public XtKmlLabelByPage()
        {
            // This creates the child elements that GetDefaultElement returns, so it runs first.
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            return this.dontLabelOption;
        }
        #endregion
    }
}
