/*
 * A WPF user control for the summary page whose constructor builds its content from the paired
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik;
using IxdaVan;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Summary page.
    /// </summary>
    public partial class XtSummaryPage : UserControl
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public XtSummaryPage()
        {
            // Loads the XAML-defined elements, so it must run before any named control on the page
            // is used.
            this.InitializeComponent();
        }

        #endregion
    }
}
