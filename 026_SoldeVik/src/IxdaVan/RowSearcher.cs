/*
 * Searches the attribute grid shown by the presenter for cells whose text matches the current
 * search options, and either steps to the next match or replaces matching text. LoadSearchContext
 * first reads the SQL syntax, picks which columns can be searched and clears the match lists.
 * ExecuteSearch then runs a query on the table, keeping two sorted lists of matching grid rows:
 * all matches, and matches in editable columns. FindNext and ReplaceAll walk those lists cell by
 * cell, rechecking each cell value in memory. The Apply*Change and ResetMatchLists methods keep
 * the column and row lists in step as the grid or edit state changes.
 */
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;

namespace IxdaVan
{
    internal class RowSearcher
    {
        /// <summary>
        /// Supplies columns, rows, cell parsing and validation; cell points use X as the column
        /// index and Y as the grid row index.
        /// </summary>
        private readonly AttributeGridPresenter presenter;
        private readonly RelationshipTableManager tableManager;
        private ISQLSyntax sqlSyntax;
        private string upperFunction;
        private string castFunction;
        private string manyMatchWildcard;
        /// <summary>
        /// Column indices kept in ascending order by the insertion code in
        /// ApplyVisibleColumnChange; MoveToNext and IsMatchingCell address them by position.
        /// </summary>
        private List<int> searchableColumns;
        /// <summary>
        /// Column indices that are both searchable and editable; this list stays empty while no
        /// edit session is active.
        /// </summary>
        private List<int> editableColumns;
        private string searchText;
        /// <summary>
        /// First cell reached since the last reset; FindNext compares later hits against it to
        /// report BackAtStart and to detect a wrap.
        /// </summary>
        private Point startCell;
        private Point currentCell;
        /// <summary>
        /// Options of the previous ExecuteSearch call, compared with the new options to decide
        /// whether to rebuild matches or only reset the start cell.
        /// </summary>
        private SearchOptions lastOptions;
        private SearchOptions currentOptions;
        /// <summary>
        /// First and last matching cells of the whole result, for all columns and for editable
        /// columns; FindNext uses them to detect a wrap past the table's end.
        /// </summary>
        private Point firstMatch;
        private Point lastMatch;
        private Point firstEditableMatch;
        private Point lastEditableMatch;
        /// <summary>
        /// Ascending grid row indices returned by the query; FindMatches sorts them, and
        /// ApplyRowChange inserts into them so the order holds.
        /// </summary>
        private readonly List<int> matchingRows = new List<int>();
        private readonly List<int> editableMatchingRows = new List<int>();
        /// <summary>
        /// Cells (column, row) whose replacement failed in ReplaceAll; IsMatchingCell skips them so
        /// the same cell is not matched again.
        /// </summary>
        private readonly List<Point> problemCells = new List<Point>();

        /// <summary>
        /// Fields must be assigned before LoadSearchContext runs, because it reads both the
        /// presenter and the table manager.
        /// </summary>
        internal RowSearcher(AttributeGridPresenter presenter, RelationshipTableManager tableManager)
        {
            this.presenter = presenter;
            this.tableManager = tableManager;
            this.LoadSearchContext();
        }

        /// <summary>
        /// When set, the next ExecuteSearch rebuilds the match lists even if the options have not
        /// changed; ExecuteSearch then clears it.
        /// </summary>
        internal bool NeedsRefresh { get; set; }

        /// <summary>
        /// Order matters here: AdjustCastFunction may clear castFunction, and IsSearchable reads
        /// castFunction when searchableColumns is built on the next lines. The fallbacks used when
        /// no SQL syntax is available come from StringLookup.
        /// </summary>
        internal void LoadSearchContext()
        {
            this.sqlSyntax = this.tableManager.SqlSyntax;
            this.upperFunction = this.sqlSyntax == null ? StringLookup.Decrypt("", 58497) : this.sqlSyntax.GetFunctionName(esriSQLFunctionName.esriSQL_UPPER);
            this.castFunction = this.sqlSyntax == null ? StringLookup.Decrypt("", 60319) : this.sqlSyntax.GetFunctionName(esriSQLFunctionName.esriSQL_CAST);
            this.manyMatchWildcard = this.sqlSyntax != null ? this.sqlSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch) : StringLookup.Decrypt("", 60324);
            this.AdjustCastFunction();
            this.ClearMatches();
            this.searchableColumns = this.presenter.Columns.Where(this.IsSearchable).Select(columnInfo => columnInfo.Index).ToList();
            this.LoadEditableColumns();
        }

        /// <summary>
        /// Returns a result describing the cell reached and the outcome, or NotFound when no
        /// searchable column, matching row or editable matching row exists.
        /// </summary>
        internal ProblemEventArgs ExecuteSearch(SearchOptions options, Point cell)
        {
            // When the workspace's SQL syntax does not report predicate flag 1024, only
            // whole-field searches are allowed and other filters throw.
            if (this.sqlSyntax != null && (this.sqlSyntax.GetSupportedPredicates() & 1024) == 0 && options.SearchFilter != ResponseKind.WholeField)
            {
                throw new ApplicationException(StringLookup.Decrypt("", 60539));
            }
            this.currentOptions = options;
            if (this.searchableColumns.Count == 0)
            {
                return new ProblemEventArgs(ItemKind.NotFound);
            }
            // Clears the grid's current row before searching; SetBusy receives whether that row
            // was the one at index Count.
            if (this.presenter.CurrentRow != -1)
            {
                this.presenter.SetBusy(this.presenter.CurrentRow == this.presenter.Count);
                this.presenter.CurrentRow = -1;
            }
            // Rebuilds both match lists from a new query, the editable list only during an edit
            // session, and restarts from the given cell.
            if (options.IsEquivalentTo(this.lastOptions) || this.NeedsRefresh)
            {
                this.ClearMatches();
                this.FindMatches(false);
                if (this.presenter.EditorExtension.EditState != esriEditState.esriStateNotEditing)
                {
                    this.FindMatches(true);
                }
                this.startCell = TableConstants.EmptyCell;
                this.currentCell = cell;
                this.NeedsRefresh = false;
            }
            else if (this.lastOptions.Direction != this.currentOptions.Direction || (this.currentCell != cell && this.startCell != TableConstants.EmptyCell))
            {
                this.startCell = TableConstants.EmptyCell;
                this.currentCell = cell;
            }
            this.lastOptions = this.currentOptions;
            // A cell of (-1, -1) becomes (0, 0) so the column and row comparisons in MoveToNext
            // have a real starting cell.
            if (this.currentCell == new Point(-1, -1))
            {
                this.currentCell = Point.Empty;
            }
            if (this.matchingRows.Count == 0)
            {
                return new ProblemEventArgs(ItemKind.NotFound);
            }
            bool replacing = options.SearchTable != ViewState.Find;
            if (replacing && !this.editableMatchingRows.Any())
            {
                return new ProblemEventArgs(ItemKind.NotFound);
            }
            // These bounds are taken after the lists are known not to be empty; the editable
            // bounds fall back to the empty cell when no editable row matches.
            this.firstMatch = new Point(this.GetMatchingColumns(this.matchingRows[0], false).First(), this.matchingRows[0]);
            this.lastMatch = new Point(this.GetMatchingColumns(this.matchingRows.Last(), false).Last(), this.matchingRows.Last());
            this.firstEditableMatch = this.editableMatchingRows.Any() ? new Point(this.GetMatchingColumns(this.editableMatchingRows.First(), true).First(), this.editableMatchingRows.First()) : TableConstants.EmptyCell;
            this.lastEditableMatch = this.editableMatchingRows.Any() ? new Point(this.GetMatchingColumns(this.editableMatchingRows.Last(), true).Last(), this.editableMatchingRows.Last()) : TableConstants.EmptyCell;
            if (options.SearchTable != ViewState.ReplaceAll)
            {
                return this.FindNext(replacing);
            }
            return this.ReplaceAll();
        }

        /// <summary>
        /// Moves to the next match in the current direction, replaces it when replacing, and
        /// classifies the hit. For example, with a start cell on row 5, a downward step that lands
        /// on firstMatch in row 2 gives WrappedToFirst.
        /// </summary>
        private ProblemEventArgs FindNext(bool replacing)
        {
            ItemKind kind;
            if (this.MoveToNext(this.currentOptions.Direction != SearchDirection.Up, replacing))
            {
                if (replacing)
                {
                    this.ReplaceCurrentCell();
                }
                // BackAtStart applies only to find mode, because a replaced cell can stop matching
                // and the start cell may never match again.
                kind = (this.startCell != TableConstants.EmptyCell && this.currentCell.Equals(this.startCell) && !replacing) ? ItemKind.BackAtStart : ItemKind.Found;
                if (this.startCell == TableConstants.EmptyCell)
                {
                    this.startCell = this.currentCell;
                }
                if (this.currentOptions.Direction == SearchDirection.Up && this.currentCell.Y > this.startCell.Y && this.currentCell == (replacing ? this.lastEditableMatch : this.lastMatch))
                {
                    kind = ItemKind.WrappedToLast;
                }
                if (this.currentOptions.Direction == SearchDirection.Down && this.currentCell.Y < this.startCell.Y && this.currentCell == (replacing ? this.firstEditableMatch : this.firstMatch))
                {
                    kind = ItemKind.WrappedToFirst;
                }
                // A plain hit during replace is reported as Replaced, but the wrap kinds are kept
                // so the caller still learns about the wrap.
                if (replacing && kind == ItemKind.Found)
                {
                    kind = ItemKind.Replaced;
                }
            }
            else
            {
                kind = ItemKind.NotFound;
            }
            return new ProblemEventArgs(this.currentCell.X, this.currentCell.Y, kind);
        }

        /// <summary>
        /// Rewrites the text of the current cell through the presenter's parser, so the same parse
        /// and error rules apply as for a typed value.
        /// </summary>
        private void ReplaceCurrentCell()
        {
            string value = this.presenter.GetRow(this.currentCell.Y).get_Value(this.currentCell.X).ToString();
            value = FieldTypeFormatter.ReplaceText(value, this.currentOptions.SearchText, this.currentOptions.ReplaceText, !this.currentOptions.FindCaseSensitive);
            string error;
            // On success the row is rechecked, so a row that no longer matches leaves the match
            // lists; on an Error level the message shows the row and column counted from 1.
            if (this.presenter.ParseCell(this.currentCell.X, this.currentCell.Y, value, out error) != NotificationLevel.Error)
            {
                this.UpdateRowMatches(this.currentCell.Y);
            }
            else
            {
                MessageBoxHelper.Error(error, string.Format(Resources.CannotChangeCellValue, this.currentCell.Y + 1, this.currentCell.X + 1, value));
            }
        }

        /// <summary>
        /// Replaces every match in editable columns row by row, stores each row, and then commits
        /// all changes with a single StopOperation. Cells that fail validation or storing are
        /// recorded and listed by column in the result.
        /// </summary>
        private ProblemEventArgs ReplaceAll()
        {
            this.problemCells.Clear();
            // When IsBusy2 returns false nothing is changed and the result is Cancelled.
            if (!this.presenter.IsBusy2())
            {
                return new ProblemEventArgs(ItemKind.Cancelled);
            }
            Point originalCell = this.currentCell;
            // Works from a copy because UpdateRowMatches removes rows from editableMatchingRows
            // during the loop.
            int[] rows = this.editableMatchingRows.ToArray();
            for (int i = 0; i < rows.Length; i++)
            {
                int row = rows[i];
                // Column 0 together with the editable offset in MoveToNext means the first pass
                // over a row starts at its first column.
                this.currentCell = new Point(0, row);
                RowItem rowItem = this.presenter.BuildRowItem(this.currentCell.Y, 0);
                // MoveToNext wraps to other rows once a row has no more matches, so the row check
                // ends the inner loop at the row's last match.
                while (this.MoveToNext(true, true) && this.currentCell.Y == row)
                {
                    string value = this.presenter.GetRow(this.currentCell.Y).get_Value(this.currentCell.X).ToString();
                    value = FieldTypeFormatter.ReplaceText(value, this.currentOptions.SearchText, this.currentOptions.ReplaceText, !this.currentOptions.FindCaseSensitive);
                    this.presenter.ApplyRowValues(rowItem, this.currentCell.X, value);
                    bool invalid = false;
                    try
                    {
                        string error;
                        // An InvalidCastException during validation is caught and leaves invalid
                        // false, so the value goes on to StoreRow.
                        invalid = this.presenter.ValidateCell(this.currentCell.X, this.currentCell.Y, value, out error) == NotificationLevel.Error;
                    }
                    catch (InvalidCastException)
                    {
                    }
                    if (invalid)
                    {
                        // Recording the cell makes IsMatchingCell skip it, so the next MoveToNext
                        // moves past it instead of finding it again.
                        this.AddProblemCell();
                        continue;
                    }
                    try
                    {
                        this.presenter.StoreRow(false, row, rowItem);
                    }
                    catch (COMException ex)
                    {
                        // One COM error code only marks the cell as a problem; any other error
                        // aborts the whole editor operation and is rethrown.
                        if (ex.ErrorCode != -2147217395)
                        {
                            this.tableManager.Editor.AbortOperation();
                            throw;
                        }
                        this.AddProblemCell();
                    }
                }
                this.UpdateRowMatches(row);
            }
            this.tableManager.Editor.StopOperation(Resources.ArcEditor_OperationHint_EditingRow);
            if (this.problemCells.Any())
            {
                List<int> problemColumns = new List<int>();
                // Collects each problem column once, in the order its first problem cell was
                // recorded.
                foreach (Point cell in this.problemCells.Where(problem => !problemColumns.Contains(problem.X)))
                {
                    problemColumns.Add(cell.X);
                }
                // The message starts with the heading resource and has one entry per column added
                // by AppendColumn.
                string message = problemColumns.Aggregate<int, string>(Resources.RowSearcher_ReplaceAll_ProblemListHeading, this.AppendColumn);
                this.problemCells.Clear();
                return new ProblemEventArgs(this.currentCell.X, this.currentCell.Y, message, ItemKind.CompletedWithProblems);
            }
            // Without problems the result points back at the cell active before the replace began.
            return new ProblemEventArgs(originalCell.X, originalCell.Y, ItemKind.Completed);
        }

        private void AddProblemCell()
        {
            if (!this.problemCells.Contains(this.currentCell))
            {
                this.problemCells.Add(this.currentCell);
            }
        }

        /// <summary>
        /// Keeps searchableColumns, and editableColumns for editable columns, in ascending order
        /// when a column is shown or hidden. For example, adding column 5 to [1, 4, 6] inserts it
        /// before 6, giving [1, 4, 5, 6]. A request other than Added or Removed throws.
        /// </summary>
        internal void ApplyVisibleColumnChange(ColumnInfo column, RequestKind request)
        {
            if (request == RequestKind.Added)
            {
                if (!this.IsSearchable(column))
                {
                    return;
                }
                if (this.searchableColumns.Count > 0 && this.searchableColumns.Any(index => index > column.Index))
                {
                    int position = this.searchableColumns.IndexOf(this.searchableColumns.First(index => index > column.Index));
                    this.searchableColumns.Insert(position, column.Index);
                    if (!column.IsEditable)
                    {
                        return;
                    }
                    if (this.editableColumns.Any(index => index > column.Index))
                    {
                        position = this.editableColumns.IndexOf(this.editableColumns.First(index => index > column.Index));
                        this.editableColumns.Insert(position, column.Index);
                    }
                    else
                    {
                        this.editableColumns.Add(column.Index);
                    }
                    return;
                }
                // No larger index exists, so the column goes at the end of both lists.
                this.searchableColumns.Add(column.Index);
                if (column.IsEditable)
                {
                    this.editableColumns.Add(column.Index);
                }
                return;
            }
            if (request == RequestKind.Removed)
            {
                this.searchableColumns.Remove(column.Index);
                this.editableColumns.Remove(column.Index);
                return;
            }
            throw new ArgumentOutOfRangeException(StringLookup.Decrypt("", 59732));
        }

        /// <summary>
        /// Same ordered insert as above, but only for editableColumns, when a column's editability
        /// changes; an Added column that is not searchable or not editable is ignored.
        /// </summary>
        internal void ApplyEditableColumnChange(ColumnInfo column, RequestKind request)
        {
            if (request == RequestKind.Added)
            {
                if (!this.IsSearchable(column) || !column.IsEditable)
                {
                    return;
                }
                if (this.editableColumns.Count > 0 && this.editableColumns.Any(index => index > column.Index))
                {
                    int position = this.editableColumns.IndexOf(this.editableColumns.First(index => index > column.Index));
                    this.editableColumns.Insert(position, column.Index);
                    return;
                }
                this.editableColumns.Add(column.Index);
                return;
            }
            if (request == RequestKind.Removed)
            {
                this.editableColumns.Remove(column.Index);
                return;
            }
            throw new ArgumentOutOfRangeException(StringLookup.Decrypt("", 59732));
        }

        /// <summary>
        /// The row argument is mapped through GetRowIndex, the same way FindMatches maps OIDs, and
        /// rows absent from the grid (negative index) are ignored. Changed rows are rechecked
        /// against both lists and inserted in sorted position when they now match.
        /// </summary>
        internal void ApplyRowChange(int row, RequestKind request)
        {
            int rowIndex = this.presenter.GetRowIndex(row);
            if (rowIndex < 0)
            {
                return;
            }
            switch (request)
            {
                case RequestKind.Added:
                    if (this.GetMatchingColumns(rowIndex, false).Any())
                    {
                        // Added rows are appended at the end rather than inserted in sorted
                        // position.
                        this.matchingRows.Add(rowIndex);
                    }
                    if (this.GetMatchingColumns(rowIndex, true).Any())
                    {
                        this.editableMatchingRows.Add(rowIndex);
                    }
                    break;
                case RequestKind.Changed:
                    if (!this.GetMatchingColumns(rowIndex, false).Any())
                    {
                        this.matchingRows.Remove(rowIndex);
                    }
                    else if (!this.matchingRows.Contains(rowIndex))
                    {
                        InsertSorted(this.matchingRows, rowIndex);
                    }
                    if (!this.GetMatchingColumns(rowIndex, true).Any())
                    {
                        this.editableMatchingRows.Remove(rowIndex);
                    }
                    else if (!this.editableMatchingRows.Contains(rowIndex))
                    {
                        InsertSorted(this.editableMatchingRows, rowIndex);
                    }
                    break;
                case RequestKind.Removed:
                    this.matchingRows.Remove(rowIndex);
                    this.editableMatchingRows.Remove(rowIndex);
                    break;
            }
        }

        /// <summary>
        /// Inserts before the first larger value, else appends. For example, inserting 5 into [2,
        /// 7] gives [2, 5, 7]; an empty list yields 0 from LastOrDefault, so a non-negative index
        /// is appended.
        /// </summary>
        private static void InsertSorted(List<int> rows, int rowIndex)
        {
            if (rows.LastOrDefault() > rowIndex)
            {
                rows.Insert(rows.IndexOf(rows.First(index => index > rowIndex)), rowIndex);
            }
            else
            {
                rows.Add(rowIndex);
            }
        }

        /// <summary>
        /// With reload, rebuilds the editable column list and runs the editable query again;
        /// without it, removes all editable search state and leaves the full match list untouched.
        /// </summary>
        internal void ResetMatchLists(bool reload)
        {
            if (reload)
            {
                this.LoadEditableColumns();
                this.FindMatches(true);
                return;
            }
            this.editableColumns.Clear();
            this.editableMatchingRows.Clear();
        }

        /// <summary>
        /// A column must be subtype or text and visible, and must not be XML. Non-string fields
        /// qualify only while a cast function is available, since ColumnExpression needs it to
        /// compare them as text.
        /// </summary>
        private bool IsSearchable(ColumnInfo column)
        {
            if (!column.IsSubtypeOrText() || !column.Visible)
            {
                return false;
            }
            esriFieldType type = this.tableManager.Table.Fields.get_Field(column.Index).Type;
            if (type == esriFieldType.esriFieldTypeXML)
            {
                return false;
            }
            return this.castFunction != null || type == esriFieldType.esriFieldTypeString;
        }

        /// <summary>
        /// Also resets searchText and both cells, so the next pass starts with no remembered
        /// position.
        /// </summary>
        private void ClearMatches()
        {
            this.matchingRows.Clear();
            this.editableMatchingRows.Clear();
            this.searchText = string.Empty;
            this.startCell = TableConstants.EmptyCell;
            this.currentCell = TableConstants.EmptyCell;
        }

        /// <summary>
        /// Builds one WHERE clause that compares each column in the chosen list against the same
        /// literal, joined by the StringLookup fragments. The search text has its single quotes
        /// doubled. The wildcard goes before the text only for AnyPart and after it for every
        /// filter but WholeField. The chosen column list needs at least one entry, because
        /// columns[0] is read directly.
        /// </summary>
        private void FindMatches(bool editable)
        {
            this.searchText = this.currentOptions.SearchText;
            ResponseKind filter = this.currentOptions.SearchFilter;
            string value = string.Format(StringLookup.Decrypt("", 62469), new object[]
            {
                filter == ResponseKind.WholeField ? StringLookup.Decrypt("", 62101) : StringLookup.Decrypt("", 60955),
                filter == ResponseKind.AnyPart ? this.manyMatchWildcard : string.Empty,
                (this.searchText ?? string.Empty).Replace("'", "''"),
                filter != ResponseKind.WholeField ? this.manyMatchWildcard : string.Empty
            });
            // For a case-insensitive search both sides are uppercased: the literal here and the
            // column through upperFunction in ColumnExpression.
            value = this.currentOptions.FindCaseSensitive ? value : value.ToUpper();
            List<int> columns = editable ? this.editableColumns : this.searchableColumns;
            string whereClause = string.Format(StringLookup.Decrypt("", 58156), this.ColumnExpression(this.presenter.Columns[columns[0]].Name, !this.currentOptions.FindCaseSensitive), value);
            for (int i = 1; i < columns.Count; i++)
            {
                whereClause += string.Format(StringLookup.Decrypt("", 62886), this.ColumnExpression(this.presenter.Columns[columns[i]].Name, !this.currentOptions.FindCaseSensitive), value);
            }
            ICursor cursor = null;
            try
            {
                // A failure to open the cursor is shown to the user and then rethrown to the
                // caller.
                try
                {
                    cursor = this.tableManager.IsRelationshipTable
                        ? FieldTypeFormatter.OpenCursor(this.tableManager.DisplayTable, whereClause, this.tableManager.Table.OIDFieldName, true)
                        : FieldTypeFormatter.OpenCursor(this.tableManager.Table, whereClause, this.tableManager.Table.OIDFieldName, true);
                }
                catch (Exception ex)
                {
                    MessageBoxHelper.Error(ex.ToString(), Resources.RowSearcher_SearchException);
                    throw;
                }
                if (cursor == null)
                {
                    return;
                }
                List<int> rows = editable ? this.editableMatchingRows : this.matchingRows;
                IRow row;
                while ((row = cursor.NextRow()) != null)
                {
                    // Rows without an OID cannot be mapped to a grid row and are skipped, as are
                    // OIDs that GetRowIndex does not find in the grid.
                    if (!row.HasOID)
                    {
                        continue;
                    }
                    int rowIndex = this.presenter.GetRowIndex(row.OID);
                    if (rowIndex >= 0)
                    {
                        rows.Add(rowIndex);
                    }
                }
                // Sorting is needed because the cursor order need not follow grid order, and
                // MoveToNext and InsertSorted depend on ascending rows.
                rows.Sort();
            }
            finally
            {
                if (cursor != null)
                {
                    // The COM cursor is released in finally so it is freed even when reading rows
                    // throws.
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        /// First looks for a match in the rest of the current row, then in the next or previous
        /// matching row, wrapping at the ends of the list. The editable offset lets a replace
        /// include the current column: with columns [1, 3, 5] and X = 3, a forward find starts at
        /// column 5 while a forward replace starts at 3.
        /// </summary>
        private bool MoveToNext(bool forward, bool editable)
        {
            int offset = editable ? 1 : 0;
            List<int> columns = editable ? this.searchableColumns.Where(this.editableColumns.Contains).ToList() : this.searchableColumns;
            int position;
            if (forward)
            {
                int start = columns.FindIndex(index => index > this.currentCell.X - offset);
                if (start >= 0)
                {
                    for (position = start; position < columns.Count; position++)
                    {
                        if (this.IsMatchingCell(this.currentCell.Y, position, editable, false))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                int start = columns.FindLastIndex(index => index < this.currentCell.X + offset);
                if (start >= 0)
                {
                    for (position = start; position >= 0; position--)
                    {
                        if (this.IsMatchingCell(this.currentCell.Y, position, editable, false))
                        {
                            return true;
                        }
                    }
                }
            }
            // Returns false here, before rows.First or rows.Last below would throw on an empty
            // list.
            if (editable && this.editableMatchingRows.Count == 0)
            {
                return false;
            }
            List<int> rows = editable ? this.editableMatchingRows : this.matchingRows;
            if (forward)
            {
                // Wraps to the first matching row once the current row is at or past the last. For
                // example, with rows [2, 7, 9], Y = 9 gives 2 and Y = 4 gives 7.
                int nextRow = rows.Last() <= this.currentCell.Y ? rows.First() : rows.First(rowIndex => rowIndex > this.currentCell.Y);
                for (position = 0; position < columns.Count; position++)
                {
                    if (this.IsMatchingCell(nextRow, position, editable, false))
                    {
                        return true;
                    }
                }
                return false;
            }
            // Mirror of the forward case: at or before the first matching row it wraps to the last
            // one and scans that row from its last column.
            int previousRow = rows.First() >= this.currentCell.Y ? rows.Last() : rows.Last(rowIndex => rowIndex < this.currentCell.Y);
            for (position = columns.Count - 1; position >= 0; position--)
            {
                if (this.IsMatchingCell(previousRow, position, editable, false))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks one cell against the search text in memory, skipping recorded problem cells;
        /// unless peekOnly is set, a match also becomes the current cell.
        /// </summary>
        private bool IsMatchingCell(int row, int position, bool editable, bool peekOnly)
        {
            if (editable && !this.editableColumns.Contains(position))
            {
                return false;
            }
            int column = this.searchableColumns[position];
            if (this.problemCells.Contains(new Point(column, row)))
            {
                return false;
            }
            string value = this.presenter.GetRow(row).get_Value(column).ToString();
            if (!this.Matches(value, this.searchText))
            {
                return false;
            }
            if (!peekOnly)
            {
                this.currentCell = new Point(column, row);
            }
            return true;
        }

        /// <summary>
        /// Yields the column indices in the row whose cells match; with peekOnly set the current
        /// cell stays where it is.
        /// </summary>
        private IEnumerable<int> GetMatchingColumns(int row, bool editable)
        {
            return (editable ? this.editableColumns : this.searchableColumns).Where((index, position) => this.IsMatchingCell(row, position, editable, true));
        }

        /// <summary>
        /// Removes a row from both lists when no column matches any more, or only from the editable
        /// list when just the editable columns stopped matching.
        /// </summary>
        private void UpdateRowMatches(int row)
        {
            if (!this.GetMatchingColumns(row, false).Any())
            {
                this.matchingRows.Remove(row);
                this.editableMatchingRows.Remove(row);
                return;
            }
            if (!this.GetMatchingColumns(row, true).Any())
            {
                this.editableMatchingRows.Remove(row);
            }
        }

        /// <summary>
        /// Repeats in memory the test the query made, using invariant-culture comparison,
        /// case-insensitive unless the options ask for case. Any filter other than the three
        /// handled throws.
        /// </summary>
        private bool Matches(string value, string text)
        {
            StringComparison comparison = this.currentOptions.FindCaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
            switch (this.currentOptions.SearchFilter)
            {
                case ResponseKind.AnyPart:
                    return value.IndexOf(text, comparison) >= 0;
                case ResponseKind.WholeField:
                    return value.Equals(text, comparison);
                case ResponseKind.StartOfField:
                    return value.StartsWith(text, comparison);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void LoadEditableColumns()
        {
            this.editableColumns = (this.presenter.EditorExtension.EditState == esriEditState.esriStateNotEditing)
                ? new List<int>()
                : this.presenter.Columns.Where(info => info.IsEditable).Where(this.IsSearchable).Select(columnInfo => columnInfo.Index).ToList();
        }

        /// <summary>
        /// Removes the cast function for CAD and ArcInfo workspaces, and for file geodatabase and
        /// raster workspaces only when the table manager works on a relationship table. This limits
        /// searching to string fields.
        /// </summary>
        private void AdjustCastFunction()
        {
            IWorkspaceFactory factory = this.tableManager.Workspace.WorkspaceFactory;
            if (IsWorkspaceFactory(factory, typeof(ESRI.ArcGIS.DataSourcesFile.CadWorkspaceFactoryClass)))
            {
                this.castFunction = null;
            }
            if (IsWorkspaceFactory(factory, typeof(ESRI.ArcGIS.DataSourcesFile.ArcInfoWorkspaceFactoryClass)))
            {
                this.castFunction = null;
            }
            if (IsWorkspaceFactory(factory, typeof(ESRI.ArcGIS.DataSourcesGDB.FileGDBWorkspaceFactoryClass)) && this.tableManager.IsRelationshipTable)
            {
                this.castFunction = null;
            }
            if (IsWorkspaceFactory(factory, typeof(ESRI.ArcGIS.DataSourcesRaster.RasterWorkspaceFactoryClass)) && this.tableManager.IsRelationshipTable)
            {
                this.castFunction = null;
            }
        }

        /// <summary>
        /// Compares the factory's class ID with the type's GUID formatted by a StringLookup format
        /// string, ignoring case.
        /// </summary>
        private static bool IsWorkspaceFactory(IWorkspaceFactory factory, Type factoryType)
        {
            return string.Equals(factory.GetClassID().Value.ToString(), factoryType.GUID.ToString(StringLookup.Decrypt("", 59038)), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Access workspaces and a missing cast function use the format without a cast; every other
        /// case wraps the column in the cast function. Both forms add the upper function when
        /// ignoring case.
        /// </summary>
        private string ColumnExpression(string columnName, bool ignoreCase)
        {
            IWorkspaceFactory factory = this.tableManager.Workspace.WorkspaceFactory;
            if (!IsWorkspaceFactory(factory, typeof(ESRI.ArcGIS.DataSourcesGDB.AccessWorkspaceFactoryClass)) && this.castFunction != null)
            {
                return string.Format(StringLookup.Decrypt("", 61973), ignoreCase ? this.upperFunction : string.Empty, this.castFunction, columnName);
            }
            return string.Format(StringLookup.Decrypt("", 63591), ignoreCase ? this.upperFunction : string.Empty, columnName);
        }

        /// <summary>
        /// Aggregate step for the problem message: adds one entry per column, with its position
        /// counted from 1 and its name.
        /// </summary>
        private string AppendColumn(string text, int column)
        {
            return text + string.Format(StringLookup.Decrypt("", 60462), column + 1, this.presenter.Columns[column].Name);
        }
    }
}
