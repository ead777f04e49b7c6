/*
 * Page with no logic of its own; the constructor only builds the content declared in markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    ///   <para>Interaction logic for XtGpxExportAttributesPage.xaml</para>
    /// </summary>
    public partial class XtGpxExportAttributesPage : UserControl
    {
        public XtGpxExportAttributesPage()
        {
            InitializeComponent();
        }
    }
}
