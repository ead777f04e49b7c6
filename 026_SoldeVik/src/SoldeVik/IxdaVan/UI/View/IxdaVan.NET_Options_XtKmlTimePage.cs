/*
 * Options page that builds its markup content and, as an IXtCustomControl, names layerOption as
 * its default element.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtKmlTimePage : UserControl, IXtCustomControl
    {
        public XtKmlTimePage()
        {
            InitializeComponent();
        }

        public UIElement GetDefaultElement()
        {
            return layerOption;
        }
    }
}
