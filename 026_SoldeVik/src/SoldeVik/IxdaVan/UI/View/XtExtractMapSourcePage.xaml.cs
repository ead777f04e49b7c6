/*
 * Code-behind for a WPF page that reports allLayersOption from GetDefaultElement, the element it
 * gives callers of the IXtCustomControl interface.
 */
using System.Windows.Controls;
using System.Windows;


namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtExtractMapSourcePage : UserControl, IXtCustomControl
    {
        public XtExtractMapSourcePage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl implementation control

        public UIElement GetDefaultElement()
        {
            return allLayersOption;
        }
        #endregion IXtCustomControl implementation control
    }
}
