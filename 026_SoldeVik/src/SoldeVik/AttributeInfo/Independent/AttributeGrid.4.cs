/*
 * Keeps the attribute grid's UI and its presenter in step: grid layout and mode flags are copied
 * into _presenter, and presenter state or events update columns, labels, messages and the joins
 * menu. BindControlEvents routes navigator and toolbar clicks to one EventBinder, which gets this
 * control as Owner and the hosting form. ApplySelectedState runs its work between _busyScope.Enter
 * and Exit. Several methods read _presenter.ColumnParams with grid column indexes, so the two
 * lists must match in order and length.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Properties;
using IxdaVan;

namespace SoldeVik.AttributeInfo.Independent
{
    internal partial class AttributeGrid : UserControl
    {
        internal void ApplySelectedState(ItemSelectedState state)
        {
            // Values outside the enum, and None, are ignored; nothing is entered or refreshed for
            // them.
            if (!Enum.IsDefined(typeof (ItemSelectedState), state) || state == ItemSelectedState.None) return;

            // Exit sits in finally, so the busy scope is released even if the presenter call or
            // RefreshData throws.
            _busyScope.Enter();

            try
            {
                _presenter.SetItemSelection(state);
                // Both the grid's built-in selection and its SelectedRowIndexes collection are
                // cleared, so neither keeps rows chosen before the presenter's selection changed.
                grid.ClearSelection();
                grid.SelectedRowIndexes.Clear();
                RefreshData();
            }
            finally
            {
                _busyScope.Exit();
            }
        }

        /// <summary>
        ///     Сохранение визуальных параметров таблицы.
        /// </summary>
        private void SaveLayout()
        {
            _presenter.VisibleSelectedOnly = editClearMenuItem.Checked;
            // The lists are cleared first, so each save rebuilds them and list position i matches
            // column or row index i.
            _presenter.ColumnWidthsList.Clear();
            _presenter.RowHeigthsList.Clear();

            for (var i = 0; i < grid.Columns.Count; i++)
            {
                _presenter.ColumnWidthsList.Add(grid.Columns[i].Width);
                // ColumnParams must have at least as many entries as grid.Columns, or this indexer
                // fails.
                _presenter.ColumnParams[i].DisplayIndex = grid.Columns[i].DisplayIndex;
            }

            // SharedRow reads each row's height without unsharing the row, and every row gets an
            // entry, including any new-row placeholder.
            for (var i = 0; i < grid.Rows.Count; i++)
                _presenter.RowHeigthsList.Add(grid.Rows.SharedRow(i).Height);
        }

        private void BindControlEvents()
        {
            #region Подписка на события грида, нижнего меню и тд

            // Each call makes a new binder and subscribes again, so calling this more than once
            // adds duplicate handlers.
            var binder = new EventBinder();
            binder.Owner = this;
            navigator.Enabled = true;
            moveFirstButton.Enabled = true;
            moveFirstButton.Click += binder.OnMoveFirstClick;
            moveLastButton.Enabled = true;
            moveLastButton.Click += binder.OnMoveLastClick;
            moveUpButton.Enabled = true;
            moveUpButton.Click += binder.OnMoveUpClick;
            movePreviousButton.Enabled = true;
            movePreviousButton.Click += binder.OnMovePreviousClick;
            // The hosted TextBox is checked before any use, so a null one fails with a clear
            // message instead of a null reference.
            if (pageTextBox.TextBox == null) throw new ApplicationException("TextBox control is null!");
            pageTextBox.TextBox.Enabled = true;

            // The Text binding makes the box show grid.CurrentRowIndex; typed input goes back
            // through TextChanged and the Enter-key handler.
            pageTextBox.TextBox.DataBindings.Add("Text", grid, "CurrentRowIndex");
            pageTextBox.TextBox.TextChanged += binder.OnPageTextChanged;
            pageTextBox.TextBox.KeyPress += HandleRowNumberKeyPress;

            lockIcon.Visible = !grid.ReadOnly;

            // The read-only layout is set only here; later ReadOnly changes are handled by
            // binder.OnGridReadOnlyChanged.
            if (grid.ReadOnly)
            {
                statusLabel.Left -= 18;
            }

            grid.ReadOnlyChanged += binder.OnGridReadOnlyChanged;
            checkButton.Click += binder.OnCheckButtonClick;
            editModeButton.Click += binder.OnEditModeButtonClick;

            #endregion

            binder.Form = navigator.FindForm();
            // If the control is not on a form yet, FindForm returns null and neither the Activated
            // nor the Disposed handler is attached.
            if (binder.Form != null)
            {
                binder.Form.Activated += PerformItemAtCursor;
                Disposed += binder.OnOwnerDisposed;
            }
        }

        private void HandleRowNumberKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter (character 13) is handled; text that does not parse as an integer leaves
            // the key unhandled and the row unchanged.
            if (e.KeyChar != (char)13) return;

            int newRecord;
            if (!int.TryParse(pageTextBox.Text, out newRecord)) return;
            grid.CurrentRowIndex = newRecord;

            grid.Focus();
            grid.Select();
            // Marking the key handled stops further processing of the Enter press once the grid
            // has taken focus.
            e.Handled = true;
        }

        private void PerformItemAtCursor(object sender, EventArgs e)
        {
            // The screen cursor position is turned into each strip's client coordinates; both
            // strips are checked on their own, so both items can be clicked.
            var item1 = navigator.GetItemAt(
                            navigator.PointToClient(Cursor.Position));
            if (item1 != null) item1.PerformClick();

            var item2 = contextStrip.GetItemAt(
                            contextStrip.PointToClient(Cursor.Position));
            if (item2 != null) item2.PerformClick();
        }

        private void SetShowAllMode(bool back)
        {
            // All updates run inside the journal record's using block, so they fall under one
            // ChangeShowingMode entry.
            using (_presenter.Journal.Record(ActionType.ChangeShowingMode, Initiator.AttributeGrid))
            {
                // back true means show-all mode: editModeButton is checked and checkButton
                // unchecked; false reverses both.
                checkButton.Checked = !back;
                editModeButton.Checked = back;
                _presenter.ShowAllMode = back;

                // The row count is updated before the grid repaints, then selection and cell
                // styles are rebuilt from the presenter and the selected index set is emptied.
                UpdateRowCount();
                grid.Refresh();
                UpdateSelectionFromPresenter();
                ApplyCellStyles();
                grid.SelectedRowIndexes.Clear();
                RefreshToolbar();
            }
        }

        private void UpdateTotalLabel()
        {
            // In show-all mode every entity is counted, otherwise only selected ones; for example,
            // 120 entities with 5 selected gives 120 or 5.
            var count = _presenter.ShowAllMode
                        ? _presenter.Count
                        : _presenter.SelectedEntities.Count;

            statusLabel.Text = string.Format(Resources.AttributeGrid_LabelTotal, count, _presenter.CurrentClass);
        }

        /// <summary>
        /// Handles results of Find and Replace operations: shows a message about operation results,
        /// then moves grid focus to the found cell and refreshes it.
        /// </summary>
        /// <param name="source">FindAndReplaceControl that performed the operation</param>
        /// <param name="e">Result info</param>
        private void ShowFindReplaceResult(object source, ProblemEventArgs e)
        {
            var header = Resources.AttributeGrid_FindReplace_ResultsHeader;

            var result = e.Source;

            bool showResultText = false;

            // FindingError and NothingFound show a message and leave focus alone; Match and
            // ReplaceSpecificInCell move focus silently; the remaining handled results show a
            // message and also move focus.
            switch (result)
            {
                case ItemKind.FindNoMatches:
                    // FindNoMatches is treated as an unexpected result here, and values outside
                    // the listed cases throw below.
                    throw new ApplicationException("Unexpected find and replace result.");
                case ItemKind.FindingError:
                    MessageBoxHelper.Error(string.Format(Resources.AttributeGrid_FindError_PrefixText, e.ErrorText), header);
                    break;
                case ItemKind.NothingFound:
                    MessageBoxHelper.Info(Resources.AttributeGrid_FindReplaceResultText_NothingFound, header);
                    break;
                case ItemKind.Match:
                    showResultText = true;
                    break;
                case ItemKind.ReplaceSpecificInCell:
                    showResultText = true;
                    break;
                case ItemKind.ReplaceAllSuccess:
                    MessageBoxHelper.Info(Resources.AttributeGrid_FindReplaceResultText_ReplaceAllSuccess, header);
                    showResultText = true;
                    break;
                case ItemKind.ReplaceAllErrors:
                    MessageBoxHelper.Warning(string.Format(Resources.AttributeGrid_FindReplaceResultText_ReplaceAllHaveErrors, e.ErrorText), header);
                    showResultText = true;
                    break;
                case ItemKind.AllCellsShown:
                    MessageBoxHelper.Info(Resources.AttributeGrid_FindReplaceResultText_AllCellsShown, header);
                    showResultText = true;
                    break;
                case ItemKind.BottomWasReached:
                    MessageBoxHelper.Info(Resources.AttributeGrid_FindReplaceResultText_BottomWasReached, header);
                    showResultText = true;
                    break;
                case ItemKind.TopWasReached:
                    MessageBoxHelper.Info(Resources.AttributeGrid_FindReplaceResultText_TopWasReached, header);
                    showResultText = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            if (showResultText)
            {
                // Move the grid focus to the last found cell (which was either replaced or not). Refresh the cell.
                SelectCell(e.Column, e.Line);
                grid.InvalidateCell(e.Column, e.Line);
            }
        }

        /// <summary>
        ///     Обрабатывает результат действия с колонкой:
        ///     - Обновление значения свойства и перерисовка её заголовка
        ///     - Изменение ReadOnly
        ///     - Перерисовка фона ячеек и заголовка (зависит от подсветки)
        ///     - Изменение видимости
        ///     - Изменение максимальной длины
        /// </summary>
        private void ApplyColumnChange(object source, ColumnChangedEventArgs e)
        {
            var id = e.Index;
            var change = e.Changes;

            // 0x7FF keeps the low eleven bits; a change with any higher bit set, such as 0x800,
            // has no handler and throws.
            if (((int) change & ~0x7FF) != 0)
                throw new ApplicationException("There is no handler for such DataGridViewCell changes!");
            // Any AllCellChanges bit is rejected; the remaining flags are tested one by one, so
            // one event can apply several updates.
            if ((change & ColumnChanges.AllCellChanges) != 0) throw new ApplicationException("Invalid change.");

            var column = grid.Columns[id];
            var prop = _presenter.ColumnParams[id];

            if ((change & ColumnChanges.ValueType) > 0) column.ValueType = prop.DataType;
            if ((change & ColumnChanges.MaxLength) > 0)
                ((DataGridViewTextBoxColumn) column).MaxInputLength = prop.MaxLength;
            if ((change & ColumnChanges.AnyCellRedraw) > 0) grid.InvalidateColumn(id);
            if ((change & ColumnChanges.Visible) > 0) column.Visible = prop.Visible;
            if ((change & ColumnChanges.ColumnName) > 0)
                column.HeaderText = _presenter.GetColumnHeader(prop, editClearMenuItem.Checked);
            if ((change & ColumnChanges.ReadOnly) > 0) column.ReadOnly = !prop.IsEditable;
            if ((change & ColumnChanges.Color) > 0)
            {
                if (prop.IsHighlighted)
                {
                    column.DefaultCellStyle.BackColor = _alertColor;
                    column.HeaderCell.Style.BackColor = _alertColorLight;
                }
                else
                {
                    // Color.Empty drops the column's own back color, so cells and header fall back
                    // to the inherited style.
                    column.DefaultCellStyle.BackColor = Color.Empty;
                    column.HeaderCell.Style.BackColor = Color.Empty;
                }
            }
            if ((change & ColumnChanges.ComboBox) > 0)
            {
                ((FormattedTextColumn) column).StaticShowedValue = prop.StaticShowedValue;
                grid.InvalidateColumn(id);
            }
        }

        /// <summary>
        /// Fills join menu(<see cref="toolsItemClearLog"/>) with joins.
        /// </summary>
        private void RebuildJoinsMenu()
        {
            var joinsCount = _presenter.CrossTableJoins.Count;
            // A drop-down holding exactly one item is taken as having no join entries, and with no
            // joins in the presenter nothing is rebuilt.
            bool noJoins = toolsItemClearLog.DropDownItems.Count == 1;
            if (noJoins && joinsCount <= 0)
            {
                UpdateRemoveAllJoinsMenu();
                return;
            }

            RemoveExistingJoinMenuInitializations(toolsItemClearLog.DropDownItems);

            ToolStripMenuItem menu;

            // The remove-all item is appended at the end and stays disabled unless the presenter
            // has joins.
            menu = new ToolStripMenuItem();
            toolsItemClearLog.DropDownItems.Add(menu);
            menu.Enabled = false;
            menu.Name = "_allJoinsRemoveMenuItem";
            menu.Text = Resources
                           .AttributeGrid_InitializeUpperMenu_RemoveAllJoinsButtonText;

            if (joinsCount > 0)
            {
                // With 3 joins this Tag is 2, the same value as the last join item's Tag.
                menu.Tag = joinsCount - 1;
                menu.Enabled = true;
                menu.Click += MeuItemRemoveJoin_Click;

                for (var i = 0; i < joinsCount; i++)
                {
                    menu = new ToolStripMenuItem();
                    // Inserting at index i puts join items ahead of the remove-all item in
                    // presenter order; with 3 joins they sit at 0, 1 and 2 and remove-all ends at
                    // 3.
                    toolsItemClearLog.DropDownItems.Insert(i, menu);
                    menu.Name = string.Format("_index_{0}", _presenter.CrossTableJoins[i]);
                    menu.Text = _presenter.CrossTableJoins[i];
                    menu.Tag = i;
                    // All join items and the remove-all item use the same click handler and differ
                    // only by Name and Tag.
                    menu.Click += MeuItemRemoveJoin_Click;
                }
            }

            UpdateRemoveAllJoinsMenu();
        }
    }
}
