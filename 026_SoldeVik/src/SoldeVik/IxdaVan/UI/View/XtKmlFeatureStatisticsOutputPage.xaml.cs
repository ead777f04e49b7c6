/*
 * A WPF user control page, declared as XtFeatureStatisticsOutputPage, that reports one fixed
 * child, inputTableOption, as its default element.
 */
using System.Windows.Controls;
using System.Windows;


namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtFeatureStatisticsOutputPage.xaml
    /// </summary>
    public partial class XtFeatureStatisticsOutputPage : UserControl, IXtCustomControl
    {
        public XtFeatureStatisticsOutputPage()
        {
            InitializeComponent();
        }

        #region IXtCustomControl Implementation
        public UIElement GetDefaultElement()
        {
            // This is returned unconditionally, with no check of its enabled state.
            return this.inputTableOption;
        }
        #endregion
    }
}
