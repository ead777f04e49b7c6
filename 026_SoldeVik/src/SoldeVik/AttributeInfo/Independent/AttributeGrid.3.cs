/*
 * Builds and refreshes a virtual-mode DataGridView from the state held in alij. Its fields become
 * typed columns, its count sets the row count, its appearance sets fonts and colors, and its
 * selected indexes and sort options are copied onto rows and header glyphs. UpdateLayout marshals
 * onto the UI thread, suspends layout and calls RefreshSelection, which on its first call also
 * wires grid events and subscribes to alij's events. Most multi-step updates run inside a
 * BusyUpdating scope from alij.UpdateState that is disposed when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Interfaces;
using IxdaVan;

namespace SoldeVik.AttributeInfo.Independent
{
    internal partial class AttributeGrid : UserControl
    {
        /// <summary>
        /// Called from a non-UI thread, this re-runs itself through the synchronous Invoke and
        /// returns, so the body always runs on the control's thread. Layout stays suspended while
        /// columns and rows are rebuilt, and ResumeLayout(true) performs the pending layout once at
        /// the end.
        /// </summary>
        private void UpdateLayout()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateLayout));
                return;
            }

            SuspendLayout();

            alij.SetGrid(false, this);

            // Update the UI
            RefreshSelection(false);

            ResumeLayout(true);
        }

        /// <summary>
        /// Passing true attaches the grid, presenter and control handlers, so it must happen only
        /// once; a second call with true would attach every handler again and each event would be
        /// handled twice. With false, the grid is repainted after the busy scope has been disposed.
        /// </summary>
        private void RefreshSelection(bool firstTime)
        {
            using (var reason = alij.UpdateState.BusyUpdating(ActionType.ChangeSelectedRows, Initiator.ArcMap))
            {
                ConfigureGrid(firstTime);
                if (firstTime)
                {
                    SubscribePresenterEvents();
                    BindControlEvents();
                }
                UpdateSelectionFromPresenter();
                RebuildJoinsMenu();
            }

            if (!firstTime)
            {
                grid.Refresh();
            }
        }

        /// <summary>
        /// VirtualMode means cell values are not stored in the grid but supplied on demand, so
        /// RowCount alone decides how many rows exist.
        /// </summary>
        private void ConfigureGrid(bool firstTime)
        {
            // Setup the data source and grid characteristics
            grid.VirtualMode = true;
            grid.AllowUserToResizeColumns = true;

            // Hook-up event handlers
            if (firstTime)
            {
                // Attached only on the first call, matching the once-only subscription in
                // RefreshSelection.
                grid.CurrentRowChanged += OnGridCurrentRowChanged;
                grid.RowDeleted += ApplyItemSelectedState;
                grid.RowDeleting += OpenUpdateGate;
            }

            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            grid.RowHeadersWidth = 23;
            grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            alio = RowHeight;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            ApplyCellStyles();

            if (alij == null)
            {
                throw new ApplicationException(StringLookup.Decrypt("", 59087));
            }
            ReadOnly = alij.IsReadOnly;
            editClearMenuItem.Checked = alij.ShowAdvancedColumns;

            // Columns are rebuilt before the row count is set because a DataGridView refuses a
            // nonzero RowCount while it has no columns.
            RebuildColumns();
            UpdateRowCount();

            // Post-UI change logic
            grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.ColumnHeader);
            UpdateToolbarState();
        }

        #region UI Decorating

        /// <summary>
        /// With no appearance, fixed colors are used: HighlightEvenOdd picks yellow selection on
        /// cyan, otherwise cyan selection on white. Either way DefaultCellStyle is set, so the
        /// chosen back color applies to every row; no alternating-row style is set here.
        /// </summary>
        private void ApplyCellStyles()
        {
            var appearance = alij.Appearance;
            if (appearance == null)
            {
                grid.DefaultCellStyle.SelectionForeColor = Color.Black;
                if (alij.HighlightEvenOdd)
                {
                    grid.DefaultCellStyle.SelectionBackColor = Color.Yellow;
                    grid.DefaultCellStyle.BackColor = Color.Cyan;
                    return;
                }
                grid.DefaultCellStyle.SelectionBackColor = Color.Cyan;
                grid.DefaultCellStyle.BackColor = Color.White;
                return;
            }

            // Header visual styles are turned off only on this path, so header colors are honored
            // here but not in the fixed-color path above.
            grid.EnableHeadersVisualStyles = false;
            grid.DefaultCellStyle.Font = alij.Appearance.Font1;
            grid.ColumnHeadersDefaultCellStyle.Font = alij.Appearance.Font2;
            grid.DefaultCellStyle.ForeColor = alij.Appearance.Color1;
            grid.DefaultCellStyle.SelectionForeColor = alij.Appearance.Color1;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = alij.Appearance.Color2;

            if (alij.HighlightEvenOdd)
            {
                grid.DefaultCellStyle.SelectionBackColor = alij.Appearance.Color4;
                grid.DefaultCellStyle.BackColor = alij.Appearance.Color3;
                return;
            }
            grid.DefaultCellStyle.SelectionBackColor = alij.Appearance.Color3;
            grid.DefaultCellStyle.BackColor = Color.White;
        }

        #endregion

        /// <summary>
        /// When users may add rows, one extra row is reserved for the new-row placeholder: a Count
        /// of 50 gives RowCount 51, and a Count of 0 gives 1.
        /// </summary>
        private void UpdateRowCount()
        {
            var count = alij.Count;
            grid.RowCount = grid.AllowUserToAddRows ? count + 1 : count;
            UpdateTotalLabel();
        }

        /// <summary>
        /// Each entry of SelectedIndexes is used as a row index, so every entry must be below the
        /// RowCount set by UpdateRowCount, or the Rows indexer throws.
        /// </summary>
        private void UpdateSelectionFromPresenter()
        {
            using (var reason = alij.UpdateState.BusyUpdating(ActionType.ChangeSelectedRows, Initiator.ArcMap))
            {
                grid.ClearSelection();
                ProgressDialogHost progress = null;
                var count = alij.SelectedIndexes.Count;
                // The progress dialog appears only above 10000 selected rows; exactly 10000 runs
                // without one.
                var showProgress = count > 10000;
                if (showProgress)
                {
                    progress = new ProgressDialogHost(count, alij.ProgressOwner,
                        Properties.Resources.AttributeGrid_UpdateSelectionFromPresenter_UpdatingSelectionProgressMessage,
                        Properties.Resources.AttributeGrid_UpdateSelectionFromPresenter_ProgressMessage);
                }
                for (var i = 0; i < count; i++)
                {
                    grid.Rows[alij.SelectedIndexes[i]].Selected = true;
                    // The last iteration passes true as the final flag. If UpdateProgress returns
                    // true, the loop stops early and the remaining rows stay unselected.
                    if (showProgress && progress.UpdateProgress(i, i == count - 1))
                    {
                        break;
                    }
                }
                grid.SelectedRowIndexes.Clear();
            }
            UpdateTotalLabel();
            UpdateToolbarState();
        }

        internal bool CanSortColumns
        {
            // False while alij is null; otherwise a bit test on the Restrictions flags, so any
            // Restrictions value containing NoSort makes this false. The two properties below
            // follow the same rule with NoDelete and NoResize.
            get { return alij != null && (alij.Restrictions & SelectMode.NoSort) == 0; }
        }

        internal bool CanDeleteRows
        {
            get { return alij != null && (alij.Restrictions & SelectMode.NoDelete) == 0; }
        }

        internal bool CanResizeColumns
        {
            get { return alij != null && (alij.Restrictions & SelectMode.NoResize) == 0; }
        }

        /// <summary>
        /// Must run once per alij instance; each call adds another copy of every handler.
        /// </summary>
        private void SubscribePresenterEvents()
        {
            alij.DataChanged += OnDataChanged;
            alij.ColumnsChanged += OnColumnsChanged;
            alij.SelectionChanged += ApplySelectedState;
            alij.SortingChanged += OnSortingChanged;
            alij.AppearanceChanged += OnAppearanceChanged;
            alij.ValueChanged += SelectCell;
            alij.RowCountChanged += OnRowCountChanged;
            alij.Validating += OnCellDirtyQuery;
            alij.ItemCommand += ApplyColumnChange;
            alij.RowActionRequested += ChangeCellType;
            alij.ReadOnlyChanged += OnReadOnlyChanged;
            alij.Closing += OnPresenterClosing;
        }

        /// <summary>
        /// Uses the same thread-marshalling pattern as UpdateLayout, but keeps the existing columns
        /// and only resets the row count and repaints.
        /// </summary>
        private void RefreshData()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(RefreshData));
                return;
            }

            UpdateRowCount();
            grid.Refresh();
            UpdateToolbarState();
        }

        /// <summary>
        /// Columns are added in the order of alij.Fields, so grid column i corresponds to
        /// Fields[i]. The highlight loop below and ReorderColumns rely on that match.
        /// </summary>
        private void RebuildColumns()
        {
            grid.Columns.Clear();
            foreach (var fieldInfo in alij.Fields)
            {
                var columnKind = fieldInfo.ControlType;
                DataGridViewColumn column;
                switch (columnKind)
                {
                    case FieldType2.Text:
                        column = new DataGridViewTextBoxColumn();
                        // A MaxLength of zero or less leaves the text column's default input limit
                        // in place.
                        if (fieldInfo.MaxLength > 0) ((DataGridViewTextBoxColumn) column).MaxInputLength = fieldInfo.MaxLength;
                        if (fieldInfo.IsNumeric) column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        break;
                    case FieldType2.Raster:
                        column = new CenteredTemplateColumn();
                        break;
                    case FieldType2.Geometry:
                    case FieldType2.Blob:
                        column = new FormattedTextColumn
                        {
                            ShowedValue = fieldInfo.StaticShowedValue
                        };
                        break;
                    case FieldType2.Image:
                        column = new DataGridViewImageColumn();
                        if (fieldInfo.IsCustom) ((DataGridViewImageColumn) column).ImageLayout = DataGridViewImageCellLayout.Zoom;
                        break;
                    case FieldType2.ComboBox:
                    case FieldType2.Subtype:
                        // Combo and subtype fields cannot be built without a list, so a null list
                        // throws with the field's name in the message.
                        if (fieldInfo.ComboBoxItems == null)
                        {
                            throw new ApplicationException(string.Format(StringLookup.Decrypt("", 57640), fieldInfo.Name));
                        }
                        // Binding uses the properties "Value" and "Name", so each list item must
                        // expose both.
                        column = new DataGridViewComboBoxColumn
                        {
                            DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
                            DisplayStyleForCurrentCellOnly = true,
                            DataSource = fieldInfo.ComboBoxItems,
                            ValueMember = "Value",
                            DisplayMember = "Name",
                            DefaultCellStyle = {Alignment = DataGridViewContentAlignment.MiddleRight}
                        };
                        break;

                    case FieldType2.Button:
                        column = new DataGridViewButtonColumn();

                        break;
                    default:
                        column = new DataGridViewColumn();
                        break;
                }
                column.HeaderText = alij.GetColumnHeader(fieldInfo, editClearMenuItem.Checked);
                // Programmatic mode stops header clicks from sorting the grid itself; the sort
                // glyphs come only from ApplySortGlyphs.
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                // Editability is applied only to a column that is not already read-only, so it can
                // make a column read-only but never the reverse.
                if (column.ReadOnly == false) column.ReadOnly = !fieldInfo.IsEditable;
                column.Visible = fieldInfo.Visible;
                column.Name = fieldInfo.Name;
                column.ValueType = fieldInfo.DataType;
                // The field info is kept on the column so later code can reach a column's metadata
                // from the column alone.
                column.Tag = fieldInfo;
                grid.Columns.Add(column);
            }
            for (int i = 0; i < alij.Fields.Count; i++)
            {
                if (!alij.Fields[i].IsHighlighted) continue;
                var column = grid.Columns[i];
                // The header back color only shows when header visual styles are off, which
                // ApplyCellStyles does only when an appearance is set.
                column.DefaultCellStyle.BackColor = alip;
                column.HeaderCell.Style.BackColor = aliq;
            }
            ReorderColumns();
            ApplySortGlyphs();
        }

        /// <summary>
        /// Fields are ranked by DisplayIndex and given consecutive positions, so gaps in
        /// DisplayIndex close up. For example, values 5, 2 and 9 on fields 0, 1 and 2 give field 1
        /// position 0, field 0 position 1 and field 2 position 2. OrderBy is stable, so ties keep
        /// Fields order.
        /// </summary>
        private void ReorderColumns()
        {
            using (var reason = alij.UpdateState.BusyUpdating(ActionType.ChangeColumnOrder, Initiator.ArcMap))
            {
                var columns = alij.Fields.OrderBy(info => info.DisplayIndex).ToList();
                for (int i = 0; i < columns.Count; i++)
                {
                    // The grid column is found through the field's Index, which must equal its
                    // position in alij.Fields.
                    grid.Columns[columns[i].Index].DisplayIndex = i;
                }
            }
        }

        /// <summary>
        /// Every glyph is cleared first, so a column that is no longer sorted loses its arrow. If a
        /// column appears in several sorting options, the last one sets its direction.
        /// </summary>
        private void ApplySortGlyphs()
        {
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
            }

            foreach (var sortingOption in alij.Sorting)
            {
                grid.Columns[sortingOption.ColumnIndex].HeaderCell.SortGlyphDirection =
                    sortingOption.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        /// <summary>
        /// Swaps the type of one cell. Update and None throw, and any action without a case returns
        /// without change.
        /// </summary>
        private void ChangeCellType(IList<ComboBoxItem> data, int columnIndex, int rowIndex, RowAction action)
        {
            switch (action)
            {
                default:
                    return;
                case RowAction.Update:
                case RowAction.None:
                    throw new ArgumentException(Properties.Resources.AttributeGrid_ChangeCellType_UnknownActionOnChangeCellType,
                        StringLookup.Decrypt("", 63272));

                case RowAction.Add:
                    // Add turns the cell into a combo bound to the given list, using string values
                    // and the same display settings as the combo columns.
                    grid[columnIndex, rowIndex] = new DataGridViewComboBoxCell
                    {
                        DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
                        DisplayStyleForCurrentCellOnly = true,
                        DataSource = data,
                        ValueMember = "Value",
                        DisplayMember = "Name",
                        Style = {Alignment = DataGridViewContentAlignment.MiddleRight},
                        ValueType = typeof(string)
                    };
                    return;

                case RowAction.Remove:
                    // Remove replaces the cell with a plain text cell, which drops the list
                    // binding.
                    grid[columnIndex, rowIndex] = new DataGridViewTextBoxCell();
                    return;

                // Overwrite casts the cell to a combo cell, so an earlier Add must have converted
                // it; on any other cell type the cast throws InvalidCastException.
                case RowAction.Overwrite:
                    ((DataGridViewComboBoxCell)grid[columnIndex, rowIndex]).DataSource = data;
                    return;
            }
        }
    }
}
