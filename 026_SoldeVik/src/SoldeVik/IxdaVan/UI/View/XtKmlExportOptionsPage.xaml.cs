/*
 * Code-behind for a WPF page that answers GetDefaultElement through its enumValueControl child,
 * preferring that child's own default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtKmlExportOptionsPage : UserControl, IXtCustomControl
    {
        public XtKmlExportOptionsPage()
        {
            InitializeComponent();
        }

        #region IXTCustomControl implementation control

        public UIElement GetDefaultElement()
        {
            // The as cast gives null when enumValueControl does not implement IXtCustomControl, so
            // the method then falls back to enumValueControl itself.
            IXtCustomControl customControl = enumValueControl as IXtCustomControl;
            UIElement defaultElement = customControl != null ? customControl.GetDefaultElement() : null;
            return defaultElement ?? enumValueControl;
        }
        #endregion IXTCustomControl implementation control
    }
}
