/*
 * WPF user control that loads its markup and reports defaultControl as its default element.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtDim2LengthConversion3Page.xaml
    /// </summary>
    public partial class XtTable2FileOptionsPage : UserControl, IXtCustomControl
    {
        public XtTable2FileOptionsPage()
        {
            // Assigns defaultControl from the XAML before any GetDefaultElement call can read it.
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            return defaultControl;
        }
    }
}
