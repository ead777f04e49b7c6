/*
 * Code-behind for a user control whose constructor only loads its XAML content, with no further
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View.Controls
{
    /// <summary>
    /// Interaction logic for XtEnumSimpleControl.xaml
    /// </summary>
    public partial class XtEnumSimpleControl : UserControl
    {
        public XtEnumSimpleControl()
        {
            InitializeComponent();
        }
    }
}
