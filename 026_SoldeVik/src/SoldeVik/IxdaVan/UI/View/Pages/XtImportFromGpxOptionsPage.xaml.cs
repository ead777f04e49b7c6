/*
 * Code-behind for a WPF options page that only loads its XAML layout through the generated
 * InitializeComponent call.
 */
using System.Windows.Controls;
using SoldeVik.Utils;
using SoldeVik.Utils.Resources;
using SoldeVik.IxdaVan.Configuration;

namespace SoldeVik.IxdaVan.UI.View.Pages
{
    /// <summary>
    /// Interaction logic for XtImportFromGpxOptionsPage.xaml
    /// </summary>
    public partial class XtImportFromGpxOptionsPage : UserControl
    {
        public XtImportFromGpxOptionsPage()
        {
            // Creates the page's markup-defined controls; no other setup happens here.
            InitializeComponent();
        }
    }
}
