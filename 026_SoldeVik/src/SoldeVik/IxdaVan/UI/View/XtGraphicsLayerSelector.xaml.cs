/*
 * Code-behind for a XAML user control whose constructor only loads its markup via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtGraphicsLayerSelector : UserControl 
    {
        public XtGraphicsLayerSelector()
        {
            InitializeComponent();
        }
    }
}
