/*
 * Same focus handling as DataFramesView: a focused data grid enters edit mode and focus moves to
 * the first visible control found in the focused cell's visual tree.
 */
using System.Windows;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for GeneralView.xaml
    /// </summary>
    public partial class GeneralView
    {
        public GeneralView()
        {
            InitializeComponent();
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            var cell = e.OriginalSource as System.Windows.Controls.DataGridCell;
            (sender as System.Windows.Controls.DataGrid).BeginEdit(e);
            var control = GetFirstVisibleControl(cell);
            if (control == null)
                return;
            else
                control.Focus();

        }

        /// <summary>
        /// Returns the first Visible Control in depth-first order, or null for a null argument or
        /// when none exists.
        /// </summary>
        private static System.Windows.Controls.Control GetFirstVisibleControl(DependencyObject obj)
        {
            if (obj == null)
                return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var control = child as System.Windows.Controls.Control;
                // For example, a TextBox under a non-Control Border is reached through this
                // recursive call, but an invisible Control child is never descended into.
                if (control == null)
                    control = GetFirstVisibleControl(child);
                if (control == null)
                    continue;
                if (control.Visibility == Visibility.Visible)
                    return control;
            }

            return null;
        }
    }
}
