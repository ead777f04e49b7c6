/*
 * Code-behind for the report settings view; it only loads the view's XAML.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View.FeatureReport
{
    /// <summary>
    /// Interaction logic for FeatureReportSettingsView.xaml
    /// </summary>
    public partial class FeatureReportSettingsView : UserControl
    {
        public FeatureReportSettingsView()
        {
            InitializeComponent();
        }
    }
}
