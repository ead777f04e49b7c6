/*
 * Code-behind for a plain WPF window that only loads its XAML layout when constructed.
 */
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View.EyeDropper
{
    /// <summary>
    /// Interaction logic for ColorPickerWindow.xaml
    /// </summary>
    public partial class ColorPickerWindow : System.Windows.Window
    {
        public ColorPickerWindow()
        {
            InitializeComponent();
        }
    }
}
