/*
 * Page whose constructor only builds the content declared in its markup.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtNearOutputTypePage : UserControl
    {
        public XtNearOutputTypePage()
        {
            InitializeComponent();
        }
    }
}
