/*
 * WPF user control code-behind that loads its markup and names a default element, deferring to a
 * nested control.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtConvertGridToContoursDefinitionPage : UserControl, IXtCustomControl
    {
        public XtConvertGridToContoursDefinitionPage()
        {
            this.InitializeComponent();
        }

        #region IXtCustomControl Members

        public UIElement GetDefaultElement()
        {
            // A nested IXtCustomControl's answer wins; a null answer, or no interface, yields the
            // interval control itself.
            return this.contourIntervalDistanceControl as IXtCustomControl != null ? ((this.contourIntervalDistanceControl as IXtCustomControl).GetDefaultElement() ?? this.contourIntervalDistanceControl) : this.contourIntervalDistanceControl;
        }

        #endregion
    }
}
