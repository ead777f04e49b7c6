/*
 * A WPF user control page whose default element is whatever its embedded tolerance control reports
 * as default, so the choice is left to that control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SoldeVik.IxdaVan.UI.View.InteractiveOptions
{
    /// <summary>
    /// Interaction logic for XtSimplifyPage.xaml
    /// </summary>
    public partial class XtSimplifyPage : UserControl, IComponentConnector, IXtCustomControl
    {
        public XtSimplifyPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Relies on the constructor having run InitializeComponent, which fills in
        /// toleranceControl.
        /// </summary>
        public UIElement GetDefaultElement()
        {
            return this.toleranceControl.GetDefaultElement();
        }
    }
}
