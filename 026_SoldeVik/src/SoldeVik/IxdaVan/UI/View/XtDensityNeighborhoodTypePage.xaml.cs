/*
 * WPF user control that loads its markup and reports circleOption as its default element.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtDensityNeighborhoodTypePage.xaml
    /// </summary>
    public partial class XtDensityNeighborhoodTypePage : UserControl, IXtCustomControl
    {
        public XtDensityNeighborhoodTypePage()
        {
            // Fills named fields such as circleOption from the XAML, which GetDefaultElement
            // relies on.
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            return circleOption;
        }
    }
}
