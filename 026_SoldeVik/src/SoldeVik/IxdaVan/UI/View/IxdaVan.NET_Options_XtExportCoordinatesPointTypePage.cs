/*
 * Options page that builds its content from markup and, through IXtCustomControl, names
 * firstOption as its default element.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtExportCoordinatesPointTypePage : UserControl, IXtCustomControl
    {
        public XtExportCoordinatesPointTypePage()
        {
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            return firstOption;
        }
    }
}
