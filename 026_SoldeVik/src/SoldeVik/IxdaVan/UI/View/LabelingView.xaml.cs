/*
 * Code-behind for a WPF view whose label-class grid guards its expression column and filters
 * double-clicks. A preview double-click is let through to the grid only when it lands on an Image
 * or an element inside one; any other double-click is marked handled. BeginningEdit stores the
 * expression cell's text in _initialExpression, and CellEditEnding puts that text back into the
 * editor when a blank expression is committed, so BeginningEdit must run before CellEditEnding for
 * the same cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

// ReSharper disable once CheckNamespace
namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    ///     Interaction logic for LabelingView.xaml
    /// </summary>
    public partial class LabelingView
    {
        /// <summary>
        /// Shared by the two edit handlers and kept between edits, so a restore uses the text from
        /// the most recent capture.
        /// </summary>
        private string _initialExpression = String.Empty;

        public LabelingView()
        {
            InitializeComponent();

            XtUIManager.ApplyStyle(this);
        }

        private void LabelClassesDataGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            var point = e.GetPosition(dataGrid);
            // The hit test returns the innermost element under the pointer, which is then walked
            // upward to look for an Image ancestor.
            var element = (dataGrid.InputHitTest(point) as UIElement);
            // When nothing is hit, the method returns without setting Handled, so the grid still
            // receives the double-click.
            if (element == null) return;
            while (!(element is Image))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                // Reaching the visual tree's root without finding an Image marks the event
                // handled, so the grid ignores it.
                if (element == null)
                {
                    e.Handled = true;
                    return;
                }
            }
            e.Handled = false;
        }

        private void LabelClassesDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // specifically check that we are dealing with the expression column
            if (e == null || e.Column == null || e.Column.Header == null || e.EditAction != DataGridEditAction.Commit ||
                !e.Column.Header.ToString().Equals(
                Resources.ThemeManagerLabelClassExpression, StringComparison.InvariantCulture)) return;
            var box = e.EditingElement as TextBox;
            // Non-blank text is committed unchanged; only empty or whitespace-only text triggers
            // the message and the restore.
            if (box == null || !String.IsNullOrWhiteSpace(box.Text)) return;
            MessageBox.Show(Resources.ThemeManagerExpressionIsEmpty);
            // expression can't be empty, reinitialize to the proper value
            box.Text = _initialExpression;
        }

        private void LabelClassesDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // specifically check that we are dealing with the expression column
            if (e == null || e.Column == null || e.Column.Header == null ||
                !e.Column.Header.ToString().Equals(
                Resources.ThemeManagerLabelClassExpression, StringComparison.InvariantCulture)) return;

            // The text is captured only when the edit was started from a TextBlock; otherwise the
            // value from an earlier edit stays.
            var box = e.EditingEventArgs.Source as TextBlock;
            if (box != null) _initialExpression = box.Text;
        }
    }
}
