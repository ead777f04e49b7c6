/*
 * WPF user control that loads its markup and reports firstOption as its default element.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtDim2LengthConversion1Page.xaml
    /// </summary>
    public partial class XtSplitPolylineMethodPage : UserControl, IXtCustomControl
    {
        public XtSplitPolylineMethodPage()
        {
            // Must run first, since it assigns firstOption, the field GetDefaultElement returns.
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            return firstOption;
        }
    }
}
