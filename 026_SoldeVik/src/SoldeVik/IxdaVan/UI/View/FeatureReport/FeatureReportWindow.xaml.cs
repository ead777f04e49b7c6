/*
 * Code-behind for the feature report MetroWindow. It takes its XAML language from the current
 * culture and closes on the routed Close command, and it reads its view model by casting
 * DataContext.
 */
using ESRI.ArcGIS.Geometry;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using SoldeVik.IxdaVan.Module.FeatureReport;
using SoldeVik.IxdaVan.UI.ViewModel.FeatureReport;
using Microsoft.Win32;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using GongSolutions.Wpf.DragDrop;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.UI.View.FeatureReport
{
    /// <summary>
    /// Interaction logic for FeatureReportWindow.xaml
    /// </summary>
    public partial class FeatureReportWindow : MetroWindow
    {
        public FeatureReportWindow()
        {
            // This is set before InitializeComponent so the XAML's bindings format numbers and
            // dates for the user's culture rather than the WPF default.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();
        }

        private FeatureReportViewModel ViewModel { get { return (FeatureReportViewModel)this.DataContext; } }

        private void OnCloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Marking the query handled stops it from routing any further.
            e.Handled = true;
        }

        private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            SystemCommands.CloseWindow(this);
        }

    }
}
