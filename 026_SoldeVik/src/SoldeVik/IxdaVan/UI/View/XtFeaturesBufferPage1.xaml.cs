/*
 * WPF user control that loads its markup and reports firstOption as its default element.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtFeaturesBufferPage1.xaml
    /// </summary>
    public partial class XtBufferSelectionPage : UserControl, IXtCustomControl
    {
        public XtBufferSelectionPage()
        {
            // Creates the markup's elements and sets firstOption, which GetDefaultElement hands
            // back.
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            return firstOption;
        }
    }
}
