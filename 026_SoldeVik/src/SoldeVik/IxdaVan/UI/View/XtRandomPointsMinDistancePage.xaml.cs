/*
 * A WPF user control page that reports one fixed child, constantOption, as its default element.
 */
using System.Windows.Controls;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtRandomPointsMinDistancePage.xaml
    /// </summary>
    public partial class XtRandomPointsMinDistancePage : UserControl, IXtCustomControl
    {
        public XtRandomPointsMinDistancePage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            // This is returned unconditionally, with no check of whether the option is enabled.
            return this.constantOption;
        }
        #endregion
    }
}
