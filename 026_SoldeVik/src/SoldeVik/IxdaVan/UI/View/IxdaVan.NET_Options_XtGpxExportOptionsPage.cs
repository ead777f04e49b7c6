/*
 * Page whose constructor only builds the content declared in its markup.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtGpxExportOptionsPage : UserControl
    {
        public XtGpxExportOptionsPage()
        {
            InitializeComponent();
        }
    }
}
