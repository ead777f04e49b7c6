/*
 * WPF user control code-behind that loads its markup and names a default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View {
    public partial class XtDensityOptionsPage : UserControl, IXtCustomControl {
        public XtDensityOptionsPage() {
            this.InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement() {
            // A nested IXtCustomControl's non-null default element wins; otherwise the cell-size
            // control itself is returned.
            return this.cellSize as IXtCustomControl != null ? ((this.cellSize as IXtCustomControl).GetDefaultElement() ?? this.cellSize) : this.cellSize;
        }

        #endregion
    }
}
