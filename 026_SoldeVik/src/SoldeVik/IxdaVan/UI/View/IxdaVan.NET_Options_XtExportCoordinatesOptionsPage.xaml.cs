/*
 * Options page whose default element is delegated: it asks spatialReferenceControl for its own
 * default element when that control implements IXtCustomControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtExportCoordinatesOptionsPage : UserControl, IXtCustomControl
    {
        public XtExportCoordinatesOptionsPage()
        {
            InitializeComponent();
        }

        public UIElement GetDefaultElement()
        {
            IXtCustomControl customControl = spatialReferenceControl as IXtCustomControl;
            UIElement element = customControl != null ? customControl.GetDefaultElement() : null;
            // If the nested control gives null or lacks the interface, spatialReferenceControl
            // itself is returned.
            return element ?? spatialReferenceControl;
        }
    }
}
