/*
 * Puts a focused data grid into edit mode and moves keyboard focus to the first visible control
 * inside the focused cell, found by walking the cell's visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for DataFramesView.xaml
    /// </summary>
    public partial class DataFramesView : UserControl
    {
        public DataFramesView()
        {
            InitializeComponent();
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Null when focus came from an element other than a cell; the search below then
            // returns null and nothing is focused.
            var cell = e.OriginalSource as DataGridCell;
            (sender as DataGrid).BeginEdit(e);
            var control = GetFirstVisibleControl(cell);
            if (control == null)
                return;
            else
                control.Focus();
        }
        
        private static Control GetFirstVisibleControl(DependencyObject obj)
        {
            if (obj == null)
                return null;

            // A child Control that is not Visible is skipped with its whole subtree, while
            // non-Control children such as a Border are searched recursively.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var control = child as Control;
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
