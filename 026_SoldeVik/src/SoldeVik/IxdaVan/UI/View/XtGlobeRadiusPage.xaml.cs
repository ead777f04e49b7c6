/*
 * WPF user control that passes the default-element request on to its named distanceControl
 * element, so the element returned comes from that control.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtGlobeRadiusPage.xaml
    /// </summary>
    public partial class XtDistancePage : UserControl, IXtCustomControl
    {
        public XtDistancePage()
        {
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            // The cast throws InvalidCastException if distanceControl's type lacks
            // IXtCustomControl.
            return ((IXtCustomControl)distanceControl).GetDefaultElement();
        }
    }
}
