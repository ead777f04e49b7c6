/*
 * WPF user control code-behind that loads its markup in the constructor and reports the z-field
 * text box as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtConvertGridToContoursOptionsPage : UserControl, IXtCustomControl
    {
        public XtConvertGridToContoursOptionsPage()
        {
            this.InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            return zFieldTextBox;
        }

        #endregion
    }
}
