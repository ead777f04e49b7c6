/*
 * WPF user-control code-behind whose only logic is reporting inputTableOption as its default
 * element through IXtCustomControl.
 */
using SoldeVik.IxdaVan.Core.Services;
using IxdaVan.Core;
using SoldeVik.IxdaVan.Core;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>
    /// Interaction logic for XtRasterStatisticsOutputTypePage.xaml
    /// </summary>
    public partial class XtRasterStatisticsOutputTypePage : UserControl, IXtCustomControl {
        public XtRasterStatisticsOutputTypePage() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the same control every time, whatever its enabled or visible state.
        /// </summary>
        public UIElement GetDefaultElement() {
            return inputTableOption;
        }
    }
}
