/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtSplitLayerByAttributesOutputPage : UserControl
    {
        public XtSplitLayerByAttributesOutputPage()
        {
            InitializeComponent();
        }
    }
}
