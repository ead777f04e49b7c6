using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
    #region Class DataGridColumnBehavior

    internal sealed class DataGridColumnBehavior : BaseElementBehavior<DataGrid>
    {
        #region Protected Methods (Overrides)

        /// <summary>Called after the behavior is attached.</summary>
        /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnCustomAttach()
        {
            // These command bindings sit on the grid itself, so Ctrl+X and Ctrl+V inside it are
            // routed to the Cut/CanCut and Paste/CanPaste handlers below.
            AssociatedObject.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, Cut, CanCut));
            AssociatedObject.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, Paste, CanPaste));
            AssociatedObject.AutoGeneratingColumn += OnAutoGeneratingColumn;
            AssociatedObject.Sorting += OnColumnSorting;
            AssociatedObject.Columns.CollectionChanged += Columns_CollectionChanged;
        }

        /// <summary>Called when the behavior is being detached.</summary>
        /// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
        protected override void OnCustomDetach()
        {
            AssociatedObject.AutoGeneratingColumn -= OnAutoGeneratingColumn;
            AssociatedObject.Columns.CollectionChanged -= Columns_CollectionChanged;
            AssociatedObject.Sorting -= OnColumnSorting;
            // Template columns that are still attached would otherwise keep a reference to this
            // behavior's handler after detach.
            UnwireDataGridTemplateColumnPastingCellClipboardContentEvent(AssociatedObject.Columns.OfType<DataGridTemplateColumn>());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps the paste handler in step with the column list: removed template columns are
        /// unhooked and added ones are hooked, and other column types are ignored.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                UnwireDataGridTemplateColumnPastingCellClipboardContentEvent(e.OldItems.OfType<DataGridTemplateColumn>());
            }
            if (e.NewItems != null)
            {
                WireDataGridTemplateColumnPastingCellClipboardContentEvent(e.NewItems.OfType<DataGridTemplateColumn>());
            }
        }

        private void UnwireDataGridTemplateColumnPastingCellClipboardContentEvent(IEnumerable<DataGridTemplateColumn> columns)
        {
            foreach (var column in columns.OfType<DataGridTemplateColumn>())
            {
                column.PastingCellClipboardContent -= Column_PastingCellClipboardContent;
            }
        }

        private void WireDataGridTemplateColumnPastingCellClipboardContentEvent(IEnumerable<DataGridTemplateColumn> columns)
        {
            foreach (var column in columns.OfType<DataGridTemplateColumn>())
            {
                column.PastingCellClipboardContent += Column_PastingCellClipboardContent;
            }
        }

        #endregion

        #region Protected Methods (EventHandlers)

        /// <summary>
        /// Writes the pasted content unchanged to the item property named by the column's
        /// ClipboardContentBinding path.
        /// </summary>
        protected void Column_PastingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {
            SetValueFromBinding(e.Column.ClipboardContentBinding, e.Item, e.Content);
        }

        protected void CanCut(object sender, CanExecuteRoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            // Cut is only offered when it can fully succeed: the grid must allow row deletion,
            // have a selection, and accept both Copy and DataGrid.DeleteCommand.
            e.CanExecute = dataGrid.IsEnabled &&
                           dataGrid.CanUserDeleteRows &&
                           dataGrid.SelectedItems.Count > 0 &&
                           ApplicationCommands.Copy.CanExecute(null, dataGrid) &&
                           DataGrid.DeleteCommand.CanExecute(null, dataGrid);
            e.Handled = true;
        }

        /// <summary>
        /// Copies first and deletes second, so the clipboard holds the rows before they are
        /// removed; each step runs only if its command can execute.
        /// </summary>
        protected void Cut(object sender, ExecutedRoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            if (ApplicationCommands.Copy.CanExecute(null, dataGrid))
            {
                ApplicationCommands.Copy.Execute(null, dataGrid);
            }
            if (DataGrid.DeleteCommand.CanExecute(null, dataGrid))
            {
                DataGrid.DeleteCommand.Execute(null, dataGrid);
            }
            e.Handled = true;
        }

        protected void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;
            // Paste needs an enabled, editable grid and Unicode text on the clipboard; the same
            // text format is read in Paste.
            e.CanExecute = dataGrid.IsEnabled && (!dataGrid.IsReadOnly) && Clipboard.ContainsText(TextDataFormat.UnicodeText);
            e.Handled = true;
        }


        protected void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            if (!Clipboard.ContainsText(TextDataFormat.UnicodeText))
            {
                return;
            }

            var clipboardData = Clipboard.GetText(TextDataFormat.UnicodeText);
            if (string.IsNullOrWhiteSpace(clipboardData))
            {
                return;
            }

            // Splitting on both newline characters and dropping empty entries removes blank lines
            // too, so "a\tb\r\n\r\nc\td" yields two lines: "a\tb" and "c\td".
            var lines = clipboardData.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0)
            {
                return;
            }

            var itemIndex = -1;
            // The empty branches exist only for the assignments in their conditions: the start row
            // is the selected item, otherwise the current item, otherwise the placeholder row
            // below.
            if (AssociatedObject.SelectedItem != null && (itemIndex = AssociatedObject.Items.IndexOf(AssociatedObject.SelectedItem)) >= 0)
            {
            }
            else if (AssociatedObject.CurrentItem != null && (itemIndex = AssociatedObject.Items.IndexOf(AssociatedObject.CurrentItem)) >= 0)
            {
            }
            else if (AssociatedObject.Items is IEditableCollectionView editableItems)
            {
                // When the view can add items and the new-item placeholder is at the end, pasting
                // starts on that last row, so every line creates a new item.
                if (!((editableItems as IEditableCollectionViewAddNewItem)?.CanAddNewItem == true ||
                      editableItems.CanAddNew))
                {
                }
                else if (editableItems.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtEnd)
                {
                    itemIndex = AssociatedObject.Items.Count - 1;
                }
            }

            // IndexOf returns -1 for an item not in the list, and no selection leaves -1, so both
            // cases fall back to the first row.
            if (itemIndex < 0)
            {
                itemIndex = 0;
            }

            var maxRowIndex = AssociatedObject.Items.Count - 1;
            var rowIndex = itemIndex;
            // In FullRow mode pasting always starts at the first column; otherwise it starts at
            // the current column, and a missing current column (IndexOf -1) is clamped to 0.
            var columnIndex = Math.Max(AssociatedObject.SelectionUnit != DataGridSelectionUnit.FullRow
                ? AssociatedObject.Columns.IndexOf(AssociatedObject.CurrentColumn)
                : 0, 0);
            var maxColumnIndex = AssociatedObject.Columns.Count - 1;
            // Counts lines actually written as rows, not individual cells; the selection code
            // below uses it to size the pasted range.
            var cellCount = 0;
            // Stops at the last clipboard line or the last row, whichever comes first; extra lines
            // beyond the grid are dropped unless new rows are added below.
            for (var lineIndex = 0; lineIndex < lines.Length && rowIndex <= maxRowIndex; lineIndex++, rowIndex++)
            {
                var clipboardCells = lines[lineIndex].Split('\t');
                if (clipboardCells.Length == 0)
                {
                    continue;
                }

                // A line whose cells are all blank is skipped but still advances rowIndex, leaving
                // that grid row unchanged.
                if (clipboardCells.All(string.IsNullOrWhiteSpace))
                {
                    continue;
                }

                var item = AssociatedObject.Items[rowIndex];
                // With CanUserAddRows the last row is the new-item placeholder, so a fresh item is
                // created through the default view instead of editing the placeholder.
                if (AssociatedObject.CanUserAddRows && rowIndex == maxRowIndex)
                {
                    if (CollectionViewSource.GetDefaultView(AssociatedObject.Items) is IEditableCollectionView editableItems)
                    {
                        item = editableItems.AddNew();
                        if (lineIndex + 1 < lines.Length)
                        {
                            // Refreshing the limit from the grown item count lets the loop
                            // continue into new rows while clipboard lines remain; on the final
                            // line it is left alone.
                            maxRowIndex = AssociatedObject.Items.Count - 1;
                        }
                    }
                }
                // BeginEdit and the column paste calls act on the current item, so it is moved to
                // the target row first.
                AssociatedObject.CurrentItem = item;

                try
                {
                    AssociatedObject.BeginEdit();
                }
                catch (XamlParseException e1)
                {
                    // Only a XamlParseException wrapping an InvalidOperationException is retried,
                    // once, after ApplicationExtensions.DoEvents; any other exception, or a second
                    // failure, propagates.
                    if (e1.InnerException is InvalidOperationException)
                    {
                        ApplicationExtensions.DoEvents();
                        AssociatedObject.BeginEdit();
                    }
                    else
                    {
                        throw;
                    }
                }
                // Clipboard cells are matched to columns by display order from the start column,
                // and whichever runs out first ends the row. For example, start 2, four columns
                // and three cells: cells 0 and 1 go to display columns 2 and 3, and cell 2 is
                // dropped.
                for (int currentColumnIndex = columnIndex, cellIndex = 0; currentColumnIndex <= maxColumnIndex && cellIndex < clipboardCells.Length; currentColumnIndex++, cellIndex++)
                {
                    var column = AssociatedObject.ColumnFromDisplayIndex(currentColumnIndex);
                    try
                    {
                        column.OnPastingCellClipboardContent(item, clipboardCells[cellIndex]);
                    }
                    catch (XamlParseException e2)
                    {
                        if (e2.InnerException is InvalidOperationException)
                        {
                            ApplicationExtensions.DoEvents();
                            // Same single retry as for BeginEdit above, applied to one cell.
                            column.OnPastingCellClipboardContent(item, clipboardCells[cellIndex]);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                // Each row is committed before moving on, so a row added through AddNew is
                // finished before the next line is handled.
                AssociatedObject.CommitEdit();
                cellCount++;
            }

            if (cellCount > 0)
            {
                // The current item goes back to the first pasted row so the selection and focus
                // below start there.
                AssociatedObject.CurrentItem = AssociatedObject.Items[itemIndex];
                switch (AssociatedObject.SelectionUnit)
                {
                    case DataGridSelectionUnit.Cell:
                    case DataGridSelectionUnit.CellOrRowHeader:
                        AssociatedObject.SelectedCells.Clear();
                        // A row scrolled out of view may have no container; scrolling it into view
                        // and asking again gives the realized row, or null if none is produced.
                        var row = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemIndex) as DataGridRow;
                        if (row == null)
                        {
                            AssociatedObject.ScrollIntoView(AssociatedObject.CurrentItem);
                            row = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemIndex) as DataGridRow;
                        }
                        var cell = GetCell(row, AssociatedObject.Columns.IndexOf(AssociatedObject.ColumnFromDisplayIndex(columnIndex)));
                        if (AssociatedObject.SelectionMode == DataGridSelectionMode.Extended)
                        {
                            var startRowIndex = itemIndex;
                            // The selected block spans cellCount rows from the start row and every
                            // column from the start column to the last; for instance, 3 rows
                            // pasted at row 5 selects rows 5 to 7.
                            var endRowIndex = itemIndex + cellCount - 1;
                            for (var currentRowIndex = startRowIndex; currentRowIndex <= endRowIndex; currentRowIndex++)
                            {
                                for (var currentColumnIndex = columnIndex; currentColumnIndex <= maxColumnIndex; currentColumnIndex++)
                                {
                                    AssociatedObject.SelectedCells.Add(new DataGridCellInfo(AssociatedObject.Items[currentRowIndex],
                                                                                            AssociatedObject.Columns[currentColumnIndex]));
                                }
                            }
                        }
                        else
                        {
                            // Single-cell selection modes select only the start cell of the pasted
                            // block.
                            AssociatedObject.SelectedCells.Add(new DataGridCellInfo(cell));
                        }
                        if (cell != null)
                        {
                            cell.Focus();
                        }
                        break;
                    case DataGridSelectionUnit.FullRow:
                        AssociatedObject.SelectedItems.Clear();
                        if (AssociatedObject.SelectionMode == DataGridSelectionMode.Extended)
                        {
                            // Selects each pasted row; in Single mode only the last pasted row is
                            // selected instead.
                            for (var i = itemIndex; i <= itemIndex + cellCount - 1; i++)
                            {
                                AssociatedObject.SelectedItems.Add(AssociatedObject.Items[i]);
                            }
                        }
                        else
                        {
                            AssociatedObject.SelectedItem = AssociatedObject.Items[itemIndex + cellCount - 1];
                        }
                        // Focus goes to the start cell of the first pasted row, located the same
                        // way as in the cell branch.
                        var checkrow = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemIndex) as DataGridRow;
                        if (checkrow == null)
                        {
                            AssociatedObject.ScrollIntoView(AssociatedObject.CurrentItem);
                            checkrow = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemIndex) as DataGridRow;
                        }
                        var checkcell = GetCell(checkrow, AssociatedObject.Columns.IndexOf(AssociatedObject.ColumnFromDisplayIndex(columnIndex)));
                        if (checkcell != null)
                        {
                            checkcell.Focus();
                        }
                        break;
                }
            }

            e.Handled = true;
        }

        protected void OnColumnSorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid from applying its own sort, so clicking
            // a header does not reorder items.
            e.Handled = true;
        }

        protected void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var displayName = GetPropertyDisplayName(e.PropertyDescriptor);
            // Falls back to the raw property name when no display name is found or it is empty.
            e.Column.Header = !string.IsNullOrEmpty(displayName) ? displayName : e.PropertyName;
        }

        protected static string GetPropertyDisplayName(object descriptor)
        {
            // check for DisplayNameAttribute
            if (descriptor is PropertyDescriptor pd)
            {
                // The localizable attribute takes priority; the plain DisplayNameAttribute is used
                // only when the localizable one is absent.
                var attr = pd.Attributes[typeof(DisplayNameLocalizableAttribute)] ??
                    pd.Attributes[typeof(DisplayNameAttribute)];

                var displayName = attr as DisplayNameAttribute;
                // The found attribute is used only if it is a DisplayNameAttribute and differs
                // from DisplayNameAttribute.Default; otherwise the descriptor's own DisplayName is
                // returned.
                return displayName != null && displayName != DisplayNameAttribute.Default ? displayName.DisplayName : pd.DisplayName;
            }

            // else, using reflection and check for DisplayNameAttribute
            if (descriptor is PropertyInfo pi)
            {
                // Inherited attributes are included, and the localizable attribute again wins over
                // the plain one; with neither present the result is null and the caller uses the
                // property name.
                var attr = pi.GetCustomAttributes(typeof(DisplayNameLocalizableAttribute), true)
                             .OfType<DisplayNameLocalizableAttribute>()
                             .Where(a => a != null && a != DisplayNameAttribute.Default)
                             .Select(a => a.DisplayName)
                             .FirstOrDefault() ??
                           pi.GetCustomAttributes(typeof(DisplayNameAttribute), true)
                             .OfType<DisplayNameAttribute>()
                             .Where(a => a != null && a != DisplayNameAttribute.Default)
                             .Select(a => a.DisplayName)
                             .FirstOrDefault();

                return attr;
            }

            // Any other descriptor type gives no display name.
            return null;
        }

        /// <summary>
        /// Returns the cell at the given column index of the row, or null when the row is null or
        /// has no cells presenter even after its template is applied.
        /// </summary>
        protected DataGridCell GetCell(DataGridRow row, int columnIndex)
        {
            if (row == null)
            {
                return null;
            }
            var presenter = row.FindChildren<DataGridCellsPresenter>(true).FirstOrDefault();
            if (presenter == null)
            {
                // A row not yet templated has no presenter in its visual tree; applying the
                // template creates it so the search can be repeated.
                row.ApplyTemplate();
                presenter = row.FindChildren<DataGridCellsPresenter>(true).FirstOrDefault();
            }
            if (presenter == null)
            {
                return null;
            }
            var cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
            if (cell == null)
            {
                // A column scrolled out of view may have no cell container, so the grid scrolls to
                // that row and column before looking up the cell again.
                AssociatedObject.ScrollIntoView(row, AssociatedObject.Columns[columnIndex]);
                cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
            }
            return cell;
        }

        #endregion

        #region Private Methods

        private static void SetValueFromBinding(BindingBase binding, object item, object value)
        {
            // The binding path is used as one property name looked up on the item's own runtime
            // type, and the value is set through reflection without going through the binding.
            var propertyName = ((Binding)binding).Path.Path;
            var property = item.GetType().GetProperty(propertyName);
            property.SetValue(item, value, null);
        }

        #endregion
    }

    #endregion
}
