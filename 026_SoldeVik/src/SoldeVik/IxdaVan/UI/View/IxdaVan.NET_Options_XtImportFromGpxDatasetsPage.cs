/*
 * Page with no behaviour of its own; its constructor just builds the content declared in markup
 * via InitializeComponent.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtImportFromGpxDatasetsPage.xaml
    /// </summary>
    public partial class XtImportFromGpxDatasetsPage : UserControl
    {
        public XtImportFromGpxDatasetsPage()
        {
            InitializeComponent();
        }
    }
}
