/*
 * Code-behind for a WPF page that reports copyDataOption from GetDefaultElement, the element it
 * gives callers of the IXtCustomControl interface.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtExtractMapBoundariesPage : UserControl, IXtCustomControl
    {
        public XtExtractMapBoundariesPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl implementation control

        public UIElement GetDefaultElement()
        {
            return copyDataOption;
        }
        #endregion IXtCustomControl implementation control
    }
}
