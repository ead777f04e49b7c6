/*
 * Reports the default element for this page through its unknownSpatialRefDistanceControl child. A
 * child implementing IXtCustomControl is asked for its own default first, and the child itself is
 * returned if it has none or lacks the interface.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>Interaction logic for XtCalculateGeometryOptionsPage.xaml</summary>
    public partial class XtCalculateGeometryOptionsPage : UserControl, IXtCustomControl
    {
        public XtCalculateGeometryOptionsPage()
        {
            // Assigns unknownSpatialRefDistanceControl from the markup before any call to
            // GetDefaultElement can use it.
            InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            if (this.unknownSpatialRefDistanceControl is IXtCustomControl)
            {
                UIElement element = ((IXtCustomControl)this.unknownSpatialRefDistanceControl).GetDefaultElement();
                // Only a non-null answer from the child is used; null falls back to the child
                // control.
                if (element != null) return element;
            }
            return this.unknownSpatialRefDistanceControl;
        }

        #endregion
    }
}
