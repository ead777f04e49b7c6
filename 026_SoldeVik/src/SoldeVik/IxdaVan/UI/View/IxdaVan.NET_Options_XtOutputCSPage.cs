/*
 * Page with no code beyond building its markup-declared content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtOutputCSPage : UserControl
    {
        public XtOutputCSPage()
        {
            InitializeComponent();
        }
    }
}
