/*
 * A WPF DataGrid that turns a left click, a double click or F2 into editing of a cell, then moves
 * keyboard focus into the first visible, focusable control inside that cell and selects its text.
 * Clicks and key presses reach these handlers even after the base grid has marked them handled, so
 * the grid's own selection logic runs first. A click on column 0 is redirected to the cell at
 * column index 1 of the same row. Editing starts only when the row's DocumentInfoNode reports an
 * editable value, or when the cell has no such node. TryToFindGridCell maps a cell info to its
 * realized cell, and GetFirstVisibleControl finds the editor to focus.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SoldeVik.IxdaVan.Tools.MxdInfo;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class PropertyDataGrid : DataGrid, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public PropertyDataGrid()
        {
            // The final true registers for routed events already marked handled, so the base
            // grid's selection handling does not stop this handler.
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(DataGrid_MouseLeftButtonDown), true);
            AddHandler(KeyDownEvent, new KeyEventHandler(DataGrid_KeyDown), true);
            // A double click runs the same select-and-edit path as a single click.
            AddHandler(MouseDoubleClickEvent, new MouseButtonEventHandler(DataGrid_MouseLeftButtonDown), true);
        }

        private void DataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Point clickPosition = e.GetPosition(this);
                DataGridCell cell = GetDataGridItem<DataGridCell>(this, clickPosition);
                DataGridRow dataGridRow = GetDataGridItem<DataGridRow>(this, clickPosition);
                // Returning here leaves e.Handled unset, so a click outside any row routes on
                // normally.
                if ((dataGridRow == null))
                    return; // #143 Clicking on the grid white space takes focus from elsewhere

                // A click on the first column is moved to the cell at index 1 of the same row, so
                // clicking the left column edits the cell beside it.
                if ((Columns.IndexOf(cell.Column) == 0))
                {
                    DataGridCellsPresenter presenter = VisualTreeUtils.GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                    if (presenter != null)
                    {
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(1) as DataGridCell;
                        // If that cell is already editing, the click cancels the edit and returns
                        // without marking the event handled.
                        if (cell.IsEditing == true)
                        {
                            CancelEdit();
                            return;
                        }

                        if (cell != null)
                        {
                            cell.IsSelected = true;
                        }
                        // Making the redirected cell current lets a later F2, which looks up
                        // CurrentCell, find this same cell.
                        CurrentCell = new DataGridCellInfo(cell);

                    }
                }

                // Only a selected cell that is not already editing is acted on, so a click inside
                // an active editor does not restart the edit.
                if (cell != null && cell.IsSelected && !cell.IsEditing)
                {
                    DocumentInfoNode docInfo = cell.DataContext as DocumentInfoNode;
                    // A cell whose DataContext is not a DocumentInfoNode always enters edit mode;
                    // a node enters it only when Value.IsEditable is true.
                    if (docInfo == null || docInfo.Value.IsEditable) BeginEdit();

                    // Focus is still moved when BeginEdit was skipped, so a read-only value can
                    // receive focus and have its text selected.
                    Control control = GetFirstVisibleControl(cell);
                    if (control != null) control.Focus();
                    if (control is TextBoxBase)
                    {
                        ((TextBoxBase)control).SelectAll();
                    }

                    else
                    {
                        if (control is ComboBox)
                        {
                            // An editable ComboBox holds its text in the template part
                            // PART_EditableTextBox, and focusing that part is what allows the text
                            // to be selected; if the template has no such part, nothing is
                            // selected.
                            TextBox textBox = control.Template.FindName("PART_EditableTextBox", control) as TextBox;
                            if (textBox != null)
                            {
                                textBox.Focus();
                                textBox.SelectAll();
                            }
                        }
                    }
                }
                // Marking the click handled stops further routing once the edit has been set up.
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Repeats the click path for F2 on the current cell, but with no column-0 redirect and no
        /// IsEditable check.
        /// </summary>
        private void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 for edit mode only
            if (e.Key == Key.F2)
            {
                try
                {
                    DataGridCell cell = TryToFindGridCell(CurrentCell);
                    if (cell != null)
                    {
                        if (cell.IsSelected == true)
                        {
                            if (cell.IsEditing == false)
                            {
                                // The sender is this grid, because the handler is registered on
                                // itself.
                                DataGrid dataGrid = (DataGrid)sender;
                                // Ensure dataGrid is in edit mode
                                dataGrid.BeginEdit(e);
                            }
                            // Set Focus
                            Control control = GetFirstVisibleControl(cell);
                            if (control != null)
                                control.Focus();

                            if (control is TextBoxBase)
                            {
                                ((TextBoxBase)control).SelectAll();
                            }
                            else
                            {
                                if (control is ComboBox)
                                {
                                    TextBox textBox = control.Template.FindName("PART_EditableTextBox", control) as TextBox;
                                    if (textBox != null)
                                    {
                                        textBox.Focus();
                                        textBox.SelectAll();
                                    }
                                }
                            }

                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds the cell of the given cell info, in the row at cellIndex or else in the row of its item
        /// </summary>
        public DataGridCell TryToFindGridCell(DataGridCellInfo cellInfo, int cellIndex = -1)
        {
            DataGridRow row;
            // A non-negative cellIndex is used as a row index into the items, while the default of
            // -1 looks the row up by cellInfo.Item.
            if (cellIndex >= 0)
                row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(cellIndex);
            else
                row = (DataGridRow)ItemContainerGenerator.ContainerFromItem(cellInfo.Item);
            // A row that virtualization has not realized has no container, so no cell can be
            // found.
            if (row == null) return null;

            DataGridCell cell = null;
            int columnIndex = Columns.IndexOf(cellInfo.Column);
            // IndexOf gives -1 when the column is not in Columns, as with an empty cell info, and
            // the method then returns null.
            if (columnIndex > -1)
            {
                DataGridCellsPresenter presenter = VisualTreeUtils.GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter != null)
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
            }
            return cell;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private DataGridRow GetRow(int index)
        {
            DataGridRow row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                this.UpdateLayout();
                // UpdateLayout brings pending layout up to date before ScrollIntoView realizes the
                // row, and the index must lie within Items.
                ScrollIntoView(this.Items[index]);
                row = (DataGridRow)ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// Recursively search for the first visible, focusable control
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        static Control GetFirstVisibleControl(DependencyObject obj)
        {
            if (obj == null) return null;

            // Direct children are checked first, so a focusable child wins over deeper ones; for
            // example, a Border holding a TextBox is not a Control, so the TextBox is found in the
            // recursive pass.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    Control grandChild = child as Control;
                    if (grandChild != null && grandChild.Visibility == System.Windows.Visibility.Visible)
                        if (grandChild.Focusable)
                            return grandChild;
                }
            }

            // Only when no direct child qualifies does the method recurse depth-first into each
            // child in order.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    Control grandChild = GetFirstVisibleControl(child);
                    if (grandChild != null && grandChild.Visibility == System.Windows.Visibility.Visible)
                        if (grandChild.Focusable)
                            return grandChild;
                }
            }
            // Null means the subtree holds no visible, focusable control, and callers then skip
            // focusing.
            return null;
        }
    }
}
