/*
 * Code-behind for a WPF page that answers GetDefaultElement by asking its distanceControl child
 * for that child's own default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtConvexHullLodPage : UserControl, IXtCustomControl
    {
        public XtConvexHullLodPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl implementation control

        public UIElement GetDefaultElement()
        {
            IXtCustomControl customControl = distanceControl;
            UIElement defaultElement = customControl != null ? customControl.GetDefaultElement() : null;
            // A non-null nested element wins; when the child returns null, distanceControl itself
            // is returned, so null comes back only if the field is null.
            return defaultElement ?? distanceControl;
        }
        #endregion IXtCustomControl implementation control
    }
}
