/*
 * A WPF user control page, built from its XAML markup, that answers requests for its default
 * element by passing them to its embedded tolerance control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SoldeVik.IxdaVan.UI.View.InteractiveOptions
{
    /// <summary>
    /// Interaction logic for XtDispersePointsPage.xaml
    /// </summary>
    public partial class XtDispersePointsPage : UserControl, IComponentConnector, IXtCustomControl
    {
        public XtDispersePointsPage()
        {
            // Loads the markup and assigns named fields such as toleranceControl, which
            // GetDefaultElement depends on.
            InitializeComponent();
        }

        public UIElement GetDefaultElement()
        {
            return this.toleranceControl.GetDefaultElement();
        }
    }
}
