/*
 * WPF user control that passes the default-element request on to its named paramsControl element
 * instead of choosing one of its own.
 */
using System.Windows.Controls;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtGlobeModelParamatersPage.xaml
    /// </summary>
    public partial class XtParametersPage : UserControl, IXtCustomControl
    {
        public XtParametersPage()
        {
            InitializeComponent();
        }

        public System.Windows.UIElement GetDefaultElement()
        {
            // The cast throws InvalidCastException if paramsControl does not implement
            // IXtCustomControl.
            return ((IXtCustomControl)paramsControl).GetDefaultElement();
        }
    }
}
