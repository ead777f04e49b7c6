/*
 * WPF user control code-behind that loads its markup in the constructor and reports the
 * remove-duplicates check box as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtCreateIntersectionPointsOptionsPage : UserControl, IXtCustomControl
    {
        public XtCreateIntersectionPointsOptionsPage()
        {
            this.InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            return removeDuplicatesCheckBox;
        }

        #endregion
    }
}
