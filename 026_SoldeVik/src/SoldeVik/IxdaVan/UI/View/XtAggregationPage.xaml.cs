/*
 * Supplies this page's default element by delegating to its aggregationControl child: a child
 * implementing IXtCustomControl picks its own default, and otherwise the child itself is used.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XtAggregationPage.xaml
    /// </summary>
    public partial class XtAggregationPage : UserControl, IXtCustomControl
    {
        public XtAggregationPage()
        {
            // Assigns aggregationControl from the page markup; GetDefaultElement depends on this
            // having run.
            this.InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            if (this.aggregationControl is IXtCustomControl)
            {
                UIElement element = ((IXtCustomControl)this.aggregationControl).GetDefaultElement();
                // If the child reports no default, control drops to returning aggregationControl
                // itself as the fallback.
                if (element != null) return element;
            }
            return this.aggregationControl;
        }

        #endregion
    }
}
