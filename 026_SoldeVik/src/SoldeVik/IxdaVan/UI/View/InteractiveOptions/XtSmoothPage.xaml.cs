/*
 * A WPF user control page that passes requests for its default element to its embedded
 * level-of-detail control rather than picking one itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace SoldeVik.IxdaVan.UI.View.InteractiveOptions
{
    /// <summary>
    /// Interaction logic for XtSmoothPage.xaml
    /// </summary>
    public partial class XtSmoothPage : UserControl, IComponentConnector, IXtCustomControl
    {
        public XtSmoothPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The levelOfDetailControl field is assigned only when InitializeComponent runs in the
        /// constructor.
        /// </summary>
        public UIElement GetDefaultElement()
        {
            return this.levelOfDetailControl.GetDefaultElement();
        }
    }
}
