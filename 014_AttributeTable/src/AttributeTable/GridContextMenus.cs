/*
 * Builds the right-click menus of an attribute grid and carries out the chosen commands.
 * GetCellContextMenu records the clicked column, row and optional editing control, then picks the
 * row-header, column-header or cell menu. Each menu item carries a MessageKind tag, and one
 * handler per menu switches on that tag. The commands go to the presenter (sorting, selection,
 * field calculation, dropping fields), to the grid itself (hiding and freezing columns), or to
 * dialogs. Every handler reads the indices and editing control stored by the last
 * GetCellContextMenu call, so that call must come before a menu is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;

using SoldeVik.Utils.AL;
using SoldeVik.AttributeInfo.Independent;
using ESRI.ArcGIS.Editor;
using SoldeVik.Utils.Logging;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;

namespace AttributeTable
{
  /// <summary>
  /// manages the context menus in the Grid
  /// </summary>
  internal partial class GridContextMenus
  {
    private readonly AttributeGrid _grid;
    private readonly AttributeGridPresenter _presenter;
    /// <summary>
    /// Column and row of the last menu request; -1 marks a header. The click handlers act on these,
    /// not on the grid's current cell.
    /// </summary>
    private int _colIndex;
    private int _rowIndex;

    /// <summary>
    /// Editing control of the cell when the menu was opened during an edit. When it is set, the
    /// cell commands work on the control's text instead of the cell value.
    /// </summary>
    private DataGridViewTextBoxEditingControl _editControl;

    /// <summary>
    /// The identify dialog is kept in a field because it is shown modeless and outlives
    /// showIdentifyDialog.
    /// </summary>
    private IdentifyDialogClass _dialog;
    /// <summary>
    /// Initial expression and pre-expression for the field calculator. They are empty after
    /// construction and after ClearCalculatorText.
    /// </summary>
    private string _filter;
    private string _preExpression;

    public GridContextMenus(AttributeGridPresenter presenter, AttributeGrid grid)
    {
      _grid = grid;
      _presenter = presenter;
      // Starts the calculator text empty so the first calculateField call opens with a blank
      // expression.
      this.ClearCalculatorText();
    }

    internal void ClearCalculatorText()
    {
      _filter = String.Empty;
      _preExpression = String.Empty;
    }

    /// <summary>
    /// helper to distinguish which context menu will be built
    /// </summary>
    /// <param name="col">column of cell right clicked on</param>
    /// <param name="row">row of cell right clicked on</param>
    /// <param name="editControl">editing control of the cell, if any</param>
    internal ContextMenuStrip GetCellContextMenu(int col, int row, DataGridViewTextBoxEditingControl editControl = null)
    {
      _colIndex = col;
      _rowIndex = row;
      _editControl = editControl;

      // An editing control only exists inside a data cell, so a header index of -1 together with a
      // control is rejected.
      if (editControl != null)
      {
        if (col == -1 || row == -1)
          throw new ApplicationException("this situation is not supported.");
      }

      // The column test comes first, so the top-left corner (col -1, row -1) gets the row-header
      // menu.
      if (col == -1)
        return getContextMenuRow();

      if (row == -1)
        return getContextMenuCol();

      return getContextMenuCell();
    }

    /// <summary>
    /// holds all context-menu-items for a cell
    /// </summary>
    private ContextMenuStrip getContextMenuCell()
    {
      ContextMenuStrip strip = new ContextMenuStrip();

      // A cell can be cleared when its column accepts nulls, or when text is selected in the
      // editing control, because clearing then removes only that text.
      bool clearable = ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex].IsNullable || (_editControl != null && _editControl.SelectionLength > 0);

      // Writing needs both a presenter that is not read-only and an editable column.
      bool writable = !_presenter.IsReadOnly && ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex].IsEditable;

      // Paste is offered only on text box cells, since the clipboard is pasted as text.
      bool pasteable = writable && (_grid.grid[_colIndex, _rowIndex] is DataGridViewTextBoxCell);

      ToolStripItem item = strip.Items.Add(Resources.StringResource106, Resources.BitmapResource04);
      item.Tag = MessageKind.CellCut;
      // Cut and Delete both clear a value, so both need clearable and writable; Copy further down
      // is always enabled.
      item.Enabled = clearable && writable;
      item.Click += new EventHandler(onContextMenuItemCell);

      item = strip.Items.Add(Resources.StringResource104, Resources.BitmapResource03);
      item.Tag = MessageKind.CellCopy;
      item.Click += new EventHandler(onContextMenuItemCell);

      item = strip.Items.Add(Resources.StringResource119, Resources.BitmapResource06);
      item.Tag = MessageKind.CellPaste;
      item.Enabled = pasteable;
      item.Click += new EventHandler(onContextMenuItemCell);

      item = strip.Items.Add(Resources.StringResource107, Resources.BitmapResource05);
      item.Tag = MessageKind.CellDelete;
      item.Enabled = clearable && writable;
      item.Click += new EventHandler(onContextMenuItemCell);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource122, Resources.BitmapResource29);
      item.Tag = MessageKind.CellEdit;
      item.Enabled = writable;
      item.Click += new EventHandler(onContextMenuItemCell);

      return strip;
    }

    /// <summary>
    /// Cell menu: with an editing control the text in it is cut, copied, pasted or deleted;
    /// otherwise the cell's value is, a written value going through the presenter's checks.
    /// </summary>
    private void onContextMenuItemCell(object sender, EventArgs e)
    {
      // The tag set when the menu was built selects the action; the cell is looked up again from
      // the stored indices.
      MessageKind kind = (MessageKind)((ToolStripItem)sender).Tag;
      DataGridViewCell cell = _grid.grid[_colIndex, _rowIndex];
      string message;
      switch (kind)
      {
        case MessageKind.CellCut:
          // During an edit the command goes to the text box and returns at once, so the presenter
          // is not involved.
          if (_editControl != null) { _editControl.Cut(); return; }
          copyToClipboard(cell.Value);
          // Cut copies the value first, then passes DBNull to the presenter; if the result is not
          // Valid, the message is shown under the same caption as the menu item.
          if (_presenter.GetCellDisplayValue(_colIndex, _rowIndex, DBNull.Value, out message) != ScaleLevel.Valid)
            MessageBoxes.ShowError(message, Resources.StringResource106);
          break;
        case MessageKind.CellCopy:
          if (_editControl != null) { _editControl.Copy(); return; }
          copyToClipboard(cell.Value);
          break;
        case MessageKind.CellPaste:
          if (_editControl != null) { _editControl.Paste(); return; }
          // Paste hands the clipboard text to the presenter, which checks it for the column; a
          // rejected value shows the presenter's message.
          if (_presenter.GetCellDisplayValue(_colIndex, _rowIndex, Clipboard.GetText(), out message) != ScaleLevel.Valid)
            MessageBoxes.ShowError(message, Resources.StringResource119);
          break;
        case MessageKind.CellDelete:
          if (_editControl != null) { _editControl.SelectedText = string.Empty; return; }
          if (_presenter.GetCellDisplayValue(_colIndex, _rowIndex, DBNull.Value, out message) != ScaleLevel.Valid)
            MessageBoxes.ShowError(message, Resources.StringResource107);
          break;
        case MessageKind.CellEdit:
          // The cell is made current first, because BeginEdit works on the current cell; true
          // selects all of its text.
          _grid.grid.CurrentCell = cell;
          _grid.grid.BeginEdit(true);
          break;
      }
    }

    private static void copyToClipboard(object e)
    {
      // A null value, or one whose text is "(empty)", goes to the clipboard as DBNull instead of
      // as that text.
      if (e == null || e.ToString().Equals("(empty)"))
        Clipboard.SetDataObject(DBNull.Value);
      else
        Clipboard.SetDataObject(e);
    }

    /// <summary>
    /// holds all context-menu-items for a column header
    /// </summary>
    private ContextMenuStrip getContextMenuCol()
    {
      ContextMenuStrip strip = new ContextMenuStrip();
      ColumnInfo col = ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex];

      // Sorting is enabled by the presenter's IsEditableField check for this column; Reset sorting
      // is always available.
      bool sortable = _presenter.IsEditableField(_colIndex);
      // Summarize accepts numeric or string fields that are neither the OID nor geometry. For
      // example, a text column qualifies while a shape column does not.
      bool summarizable = (col.IsNumeric || col.EsriType == (int)esriFieldType.esriFieldTypeString)
        && !col.IsOid && col.EsriType != (int)esriFieldType.esriFieldTypeGeometry;

      ToolStripItem item = strip.Items.Add(Resources.StringResource123, Resources.BitmapResource08);
      item.Tag = MessageKind.SortAscending;
      item.Enabled = sortable;
      item.Click += new EventHandler(onContextMenuItemCol);

      item = strip.Items.Add(Resources.StringResource124, Resources.BitmapResource09);
      item.Tag = MessageKind.SortDescending;
      item.Enabled = sortable;
      item.Click += new EventHandler(onContextMenuItemCol);

      item = strip.Items.Add(Resources.StringResource125);
      item.Tag = MessageKind.AdvancedSorting;
      item.Enabled = sortable;
      item.Click += new EventHandler(onContextMenuItemCol);

      item = strip.Items.Add(Resources.StringResource102);
      item.Tag = MessageKind.ResetSorting;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource127);
      item.Tag = MessageKind.Summarize;
      item.Enabled = summarizable;
      item.Click += new EventHandler(onContextMenuItemCol);

      item = strip.Items.Add(Resources.StringResource126, Resources.BitmapResource10);
      item.Tag = MessageKind.Statistics;
      // Statistics are narrower than Summarize: numeric columns only, the OID excluded.
      item.Enabled = col.IsNumeric && !col.IsOid;
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource112, Resources.BitmapResource07);
      item.Tag = MessageKind.CalculateField;
      item.Enabled = this._canCalculate(col);
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource128);
      item.Tag = MessageKind.HideColumn;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource115);
      item.Tag = MessageKind.FreezeColumn;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      // Computed once and shared by both delete items; the single-field item also needs this
      // column to pass _canDeleteField.
      bool canEditColumns = this._canEditColumns();

      item = strip.Items.Add(Resources.StringResource108, Resources.BitmapResource05);
      item.Tag = MessageKind.DeleteField;
      item.Enabled = canEditColumns && _canDeleteField(col);
      item.Click += new EventHandler(onContextMenuItemCol);

      item = strip.Items.Add(Resources.StringResource110, Resources.BitmapResource02);
      item.Tag = MessageKind.DeleteFields;
      item.Enabled = canEditColumns;
      item.Click += new EventHandler(onContextMenuItemCol);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource113, Resources.BitmapResource14);
      item.Tag = MessageKind.FieldProperties;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemCol);

      return strip;
    }

    private void onContextMenuItemCol(object sender, EventArgs e)
    {
      // Maps each column-menu tag to its action; hide and freeze work on the grid, the rest go
      // through the presenter or dialogs.
      switch ((MessageKind)((ToolStripItem)sender).Tag)
      {
        case MessageKind.SortAscending: sortColumn(SortOrder.Ascending); break;
        case MessageKind.SortDescending: sortColumn(SortOrder.Descending); break;
        case MessageKind.AdvancedSorting: showSortingDialog(); break;
        case MessageKind.ResetSorting: sortColumn(SortOrder.None); break;
        case MessageKind.Summarize: getStatistics(); break;
        case MessageKind.Statistics: delegateGetStatistics(); break;
        case MessageKind.CalculateField: calculateField(); break;
        case MessageKind.HideColumn: delegateHideCol(); break;
        case MessageKind.FreezeColumn: delegateFreezeCol(); break;
        case MessageKind.DeleteField: delegateDeleteCol(); break;
        case MessageKind.DeleteFields: delegateDeleteCols(); break;
        case MessageKind.FieldProperties: showFieldProperties(); break;
      }
    }

    private void sortColumn(SortOrder order)
    {
      // Assigning the list replaces any earlier sort order. Ascending or descending gives one
      // option at position 0 for this column, and None leaves the list empty, which resets the
      // sort.
      var sortOptions = new List<SortingOption>();
      if (order == SortOrder.Ascending)
        sortOptions.Add(new SortingOption(0, true, ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex]));
      else if (order == SortOrder.Descending)
        sortOptions.Add(new SortingOption(0, false, ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex]));
      ((GridPresenterBase<RowItem>)_presenter).SortingOptions2 = sortOptions;
    }

    private void showSortingDialog()
    {
      // The dialog is modal and disposed on return; its owner window is built from the presenter's
      // ColumnCount2.
      using (var sortingDialog = new SortingDialog(_presenter))
        sortingDialog.ShowDialog(new ArcMapWindow(_presenter.ColumnCount2));
    }

    private void getStatistics()
    {
      ITable selTable = _presenter.DataTable;
      // The field is fetched by grid column index, so this relies on grid columns lining up with
      // the table's field order.
      IField field = selTable.Fields.get_Field(_colIndex);
      // The summary covers only the selected rows when the presenter has any, otherwise the whole
      // table.
      ISummarizeUI summarizeUI = new ESRI.ArcGIS.ArcMapUI.SummarizeUIClass { Application = _presenter.Application, SummarizeField = field, SummarizeOnSelectedOnly = _presenter.HasSelectedRows, SummarizeTable = selTable };
      summarizeUI.DoModal(_presenter.ColumnCount2);
    }

    private void delegateGetStatistics()
    {
      using (var statsForm = new FieldsStatistics(_presenter, _colIndex))
        statsForm.ShowDialog(new ArcMapWindow(_presenter.ColumnCount2));
    }

    private void calculateField()
    {
      ColumnInfo col = ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex];
      // Repeats the test that enabled the menu item, so the calculator opens only when it still
      // holds at click time.
      if (!this._canCalculate(col))
        return;

      ICalculatorUI2 calcui = new CalculatorUIClass();
      calcui.Expression = _filter;
      // The join settings are a second interface on the same calculator object; setting
      // FireRowEventsForJoins makes row events fire for joined tables.
      ICalculatorUIJoinSettings joinSettings = (ICalculatorUIJoinSettings)calcui;
      calcui.PreExpression = _preExpression;
      calcui.Field = col.Name;
      joinSettings.FireRowEventsForJoins = true;

      // A loaded presenter calculates on its display table, otherwise on the source table.
      ITable targetTable = _presenter.IsLoaded ? _presenter.DisplayTable.DisplayTable : _presenter.SourceTable;

      try
      {
        calcui.Table = targetTable;
        calcui.DoModal(_presenter.ColumnCount2);
      }
      catch (Exception ex)
      {
        // Any exception from the calculator is logged and shown as an error box instead of being
        // passed on.
        Logger.Error(ex, "- calc-calculate-field aborted by user.");
        MessageBox.Show(new ArcMapWindow(_presenter.ColumnCount2), Resources.StringResource34, Resources.StringResource168, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        // Rows are refreshed unless an edit session is active in the target table's own workspace.
        // So no editor, no edit state, or an edit in another workspace all trigger RefreshRows.
        if ((_presenter.Editor == null) || (_presenter.Editor.EditState == esriEditState.esriStateNotEditing) || _presenter.Editor.EditWorkspace != ((IDataset)targetTable).Workspace)
          _presenter.RefreshRows();
      }
    }

    private void delegateHideCol()
    {
      // Hiding touches only the grid column's visibility; the field and its data stay as they are.
      _grid.grid.Columns[_colIndex].Visible = false;
    }

    private void delegateFreezeCol()
    {
      // Calling this on a frozen column unfreezes it, otherwise it freezes it.
      var targetCol = _grid.grid.Columns[_colIndex];
      if (targetCol.Frozen)
        targetCol.Frozen = false;
      else
      {
        // Freezing a DataGridView column also freezes every column to its left, so the column is
        // first moved to the slot just after the frozen ones. With two frozen columns it moves to
        // display index 2, and only it joins the frozen block.
        targetCol.DisplayIndex = _grid.grid.VisibleFrozenColumnCount;
        targetCol.Frozen = true;
      }
    }

    private void delegateDeleteCol()
    {
      // The same checks that enabled the menu item run again before anything is dropped, and the
      // user must confirm with the column's name shown.
      if (!this._canEditColumns())
        return;

      ColumnInfo column = ((GridPresenterBase<RowItem>)_presenter).Columns[_colIndex];
      if (!_canDeleteField(column))
        return;

      if (!MessageBoxes.ConfirmYesNo(string.Format(Resources.StringResource39, column.Name), Resources.StringResource38))
        return;

      try
      {
        _presenter.DropColumns(new[] { column });
      }
      catch (SoldeVikAggregateException error)
      {
        // A failed drop raises an aggregate exception; its inner messages are joined by _flatten
        // into one error text.
        MessageBoxes.ShowError(_flatten(error), Resources.StringResource37);
      }
    }

    private void delegateDeleteCols()
    {
      // The field chooser needs an IAttributeTable, so other table types end the command quietly.
      var table = _presenter.DataTable as IAttributeTable;
      if (table == null)
        return;
      if (!this._canEditColumns())
        return;
      using (var selectFieldsForm = new SelectFieldsForm())
      {
        IFields tableFields = _presenter.DataTable.Fields;
        // Maps each deletable column to its IField so fields picked in the dialog can be turned
        // back into columns. The lookup relies on the dialog returning IField objects that compare
        // equal to these keys.
        var columnsByField = ((GridPresenterBase<RowItem>)_presenter).Columns.Where(_canDeleteField).ToDictionary(col => tableFields.get_Field(col.Index),
          col => col);
        selectFieldsForm.AttributeTables = new[] { table };
        // The dialog lists only fields it reports as deletable, and its own help button is hidden.
        selectFieldsForm.FilterField = f => f.IsDeletable();
        selectFieldsForm.Text = Resources.StringResource110;
        selectFieldsForm.ShowHelpButton = false;

        if (selectFieldsForm.ShowDialog(new ArcMapWindow(_presenter.ColumnCount2)) != DialogResult.OK)
          return;
        var fields = selectFieldsForm.SelectedFields;
        // A cancelled dialog or an empty choice ends the command before any confirmation is asked.
        if ((fields == null) || fields.Count == 0)
          return;
        var columns = new List<ColumnInfo>(fields.Count);
        ColumnInfo column = null;
        foreach (var field in fields)
          if (field != null && columnsByField.TryGetValue(field, out column) && (column != null))
            columns.Add(column);
        if (columns.Count == 0)
          return;
        if (!MessageBoxes.ConfirmYesNo(Resources.StringResource42, Resources.StringResource41))
          return;
        try
        {
          // All chosen columns go to the presenter in one DropColumns call; the failures collected
          // in its aggregate exception are reported together.
          _presenter.DropColumns(columns);
        }
        catch (SoldeVikAggregateException error)
        {
          MessageBoxes.ShowError(_flatten(error), Resources.StringResource40);
        }
      }
    }

    private void showFieldProperties()
    {
      using (var propertiesForm = new FieldPropertiesForm(_presenter, _colIndex))
        propertiesForm.ShowDialog(new ArcMapWindow(_presenter.ColumnCount2));
    }

    private bool _canCalculate(ColumnInfo column)
    {
      // A workspace whose edit capability cannot be read counts as not editable.
      IWorkspace workspace = ((IDataset)_presenter.DataTable).Workspace;
      bool canEdit;
      if (!workspace.TryGetCanEdit(out canEdit) || !canEdit)
        return false;
      // With no editor, the workspace must itself support edit operations through IWorkspaceEdit.
      if ((_presenter.Editor == null) && !(workspace is IWorkspaceEdit))
        return false;
      // The null check comes after the workspace checks, so a null column only throws once the
      // workspace allows editing.
      if (column == null)
        throw new ArgumentNullException(ResourceLoader.LookupString(12935));
      // Required columns are excluded, except a required geometry column, which passes this check.
      if (column.IsRequired && column.EsriType != (int)esriFieldType.esriFieldTypeGeometry)
        return false;
      // Blob, raster and XML fields cannot be calculated whatever their other settings.
      if (column.EsriType == (int)esriFieldType.esriFieldTypeBlob
        || column.EsriType == (int)esriFieldType.esriFieldTypeRaster
        || column.EsriType == (int)esriFieldType.esriFieldTypeXML)
        return false;
      return true;
    }

    private bool _canEditColumns()
    {
      if (!this._presenter.IsReadOnly)
        return false;
      ITable table = _presenter.DataTable;
      if (table == null)
        return false;
      return table.HasDeletableFields();
    }

    /// <summary>
    /// Custom, OID-flagged, required, OID-typed and geometry columns can never be dropped; a null
    /// column throws instead of returning false.
    /// </summary>
    private static bool _canDeleteField(ColumnInfo column)
    {
      if (column == null)
        throw new ArgumentNullException(ResourceLoader.LookupString(12935));
      if (column.IsCustom || column.IsOid || column.IsRequired)
        return false;
      if (column.EsriType == (int)esriFieldType.esriFieldTypeOID)
        return false;
      return column.EsriType != (int)esriFieldType.esriFieldTypeGeometry;
    }

    /// <summary>
    /// Joins the top message with the non-empty inner messages, one per block with a blank line
    /// before each. At most nine inner messages are shown: at the tenth non-empty one "[...]" is
    /// appended and the loop stops. Empty inner messages are skipped and do not count.
    /// </summary>
    private static string _flatten(SoldeVikAggregateException e)
    {
      var flattenException = e.Flatten();
      var sb = new StringBuilder();
      sb = sb.AppendLine(e.Message);
      int shown = 0;
      for (int index = 0; index < flattenException.InnerExceptions.Count; ++index)
      {
        if (!string.IsNullOrEmpty(flattenException.InnerExceptions[index].Message))
        {
          sb.AppendLine();
          if (shown + 1 >= 10)
          {
            if (flattenException.InnerExceptions.Count > shown)
              sb.Append("[...]");
            break;
          }
          sb.Append(flattenException.InnerExceptions[index].Message);
          shown++;
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// holds all context-menu-items for a row-header
    /// </summary>
    private ContextMenuStrip getContextMenuRow()
    {
      ContextMenuStrip strip = new ContextMenuStrip();
      // Highlighted means rows picked in the grid; several items depend on whether there are any.
      bool anySelected = _presenter.SelectedRows2.Count > 0;
      // While IsModified is set, rows count as available when the grid has more than one row (more
      // than none when read-only); otherwise they count as available only when rows are
      // highlighted.
      bool rowsAvailable = _presenter.IsModified
        ? _grid.grid.RowCount > (_presenter.IsReadOnly ? 0 : 1)
        : anySelected;
      // The spatial items (zoom, pan, flash) depend on the 4 bit of the data source type.
      bool spatial = ((int)((GridPresenterBase<RowItem>)_presenter).DataSourceType & 4) > 0;
      bool modified = _presenter.IsModified;

      ToolStripItem item = strip.Items.Add(Resources.StringResource114, Resources.BitmapResource11);
      item.Tag = MessageKind.ZoomToRow;
      item.Enabled = spatial;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource131, Resources.BitmapResource30);
      item.Tag = MessageKind.PanToRow;
      item.Enabled = spatial;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource118, Resources.BitmapResource13);
      item.Tag = MessageKind.FlashRow;
      item.Enabled = spatial;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource116, Resources.BitmapResource12);
      item.Tag = MessageKind.IdentifyRow;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemRow);

      // The toggle's caption follows IsModified, so it names the state the click will switch to.
      item = strip.Items.Add(modified ? Resources.StringResource129 : Resources.StringResource121, Resources.BitmapResource20);
      item.Tag = MessageKind.ToggleShowSelected;
      item.Enabled = true;
      item.Click += new EventHandler(onContextMenuItemRow);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource117, Resources.BitmapResource01);
      item.Tag = MessageKind.RowInfo;
      // Row info is always added but never enabled.
      item.Enabled = false;
      item.Click += new EventHandler(onContextMenuItemRow);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource133, Resources.BitmapResource24);
      item.Tag = MessageKind.ZoomToSelectedRows;
      item.Enabled = spatial && rowsAvailable;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource103, Resources.BitmapResource15);
      item.Tag = MessageKind.ClearSelection;
      item.Enabled = rowsAvailable;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource105, Resources.BitmapResource16);
      item.Tag = MessageKind.CopySelectedRows;
      item.Enabled = rowsAvailable;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource111, Resources.BitmapResource28);
      item.Tag = MessageKind.DeleteSelectedRows;
      // Deleting rows also needs a writable presenter; zooming needs spatial data and available
      // rows.
      item.Enabled = rowsAvailable && !_presenter.IsReadOnly;
      item.Click += new EventHandler(onContextMenuItemRow);

      strip.Items.Add(new ToolStripSeparator());

      item = strip.Items.Add(Resources.StringResource132, Resources.BitmapResource23);
      item.Tag = MessageKind.ZoomToHighlighted;
      // The highlighted-row commands appear only while IsModified is set and rows are highlighted;
      // delete also needs write access.
      item.Enabled = spatial && modified && anySelected;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource130, Resources.BitmapResource22);
      item.Tag = MessageKind.SelectHighlighted;
      item.Enabled = modified && anySelected;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource120, Resources.BitmapResource17);
      item.Tag = MessageKind.UnselectHighlighted;
      item.Enabled = modified && anySelected;
      item.Click += new EventHandler(onContextMenuItemRow);

      item = strip.Items.Add(Resources.StringResource109, Resources.BitmapResource27);
      item.Tag = MessageKind.DeleteHighlighted;
      item.Enabled = modified && anySelected && !_presenter.IsReadOnly;
      item.Click += new EventHandler(onContextMenuItemRow);

      return strip;
    }

    /// <summary>
    /// Row menu: the row under the menu, the selected rows, or (while only the selection is shown)
    /// the highlighted ones.
    /// </summary>
    private void onContextMenuItemRow(object sender, EventArgs e)
    {
      switch ((MessageKind)((ToolStripItem)sender).Tag)
      {
        // Single-row commands use the row stored when the menu opened; ZoomToHighlighted below
        // passes -1 instead of a row.
        case MessageKind.ZoomToRow: _presenter.ZoomToSelection(false, _rowIndex); break;
        case MessageKind.PanToRow: _presenter.ZoomToFeature(_rowIndex); break;
        case MessageKind.FlashRow: _presenter.FlashFeature(_rowIndex); break;
        case MessageKind.IdentifyRow: showIdentifyDialog(); break;
        // Toggles the presenter's IsModified flag, which the next row menu reads for its captions
        // and enablement.
        case MessageKind.ToggleShowSelected: _presenter.IsModified = !_presenter.IsModified; break;
        case MessageKind.ZoomToSelectedRows: _presenter.TryApplyFilter(TokenKind.ZoomToSelected); break;
        // The presenter's BuildSortExpression clears the selection of the layer or table.
        case MessageKind.ClearSelection: _presenter.BuildSortExpression(); break;
        // Copies the grid's clipboard content for its current selection, in the format
        // DataGridView builds.
        case MessageKind.CopySelectedRows: Clipboard.SetDataObject(_grid.grid.GetClipboardContent()); break;
        case MessageKind.DeleteSelectedRows: _presenter.SetItemSelectedState(SoldeVik.AttributeInfo.Independent.Enums.ItemSelectedState.Selected); break;
        case MessageKind.ZoomToHighlighted: _presenter.ZoomToSelection(false, -1); break;
        // Intersects the current selection with the highlighted rows, which keeps only the rows
        // that are both selected and highlighted.
        case MessageKind.SelectHighlighted: _presenter.CombineSelection(_presenter.SelectedRows2, ESRI.ArcGIS.Geodatabase.esriSetOperation.esriSetIntersection); break;
        case MessageKind.UnselectHighlighted: _presenter.TryApplyFilter(TokenKind.UnselectHighlighted); break;
        case MessageKind.DeleteHighlighted: _presenter.SetItemSelectedState(SoldeVik.AttributeInfo.Independent.Enums.ItemSelectedState.Highlighted); break;
      }
    }

    private void showIdentifyDialog()
    {
      // A new dialog is created on each call and replaces the one kept from the previous call.
      _dialog = new ESRI.ArcGIS.CartoUI.IdentifyDialogClass { Map = _presenter.Map, BasicMap = (IBasicMap)_presenter.Map };

      _dialog.ClearLayers();
      _dialog.Display = _presenter.ActiveView.ScreenDisplay;
      // Zero is assigned to FlashEffect before any object is added.
      _dialog.FlashEffect = 0;

      if (_presenter.Layer != null)
      {
        // The row index is turned into an object ID through RowIds, then the feature is fetched
        // and identified at a representative point of its geometry.
        IFeature feature = _presenter.FeatureClass.GetFeature(_presenter.RowIds[_rowIndex]);
        _dialog.AddLayerIdentifyObject(_presenter.Layer, feature, GeoExtensions.GetRepresentativePoint(feature));
      }
      else if (_presenter.StandaloneTable != null)
        _dialog.AddTableIdentifyOID(_presenter.StandaloneTable as ITable, _presenter.StandaloneTable.Table, _presenter.RowIds[_rowIndex]);
      else
        throw new ApplicationException("neither PopupLayer nor PopupTable are set.");

      // The dialog is shown modeless, so this method returns while it stays open.
      _dialog.Show();
    }
  }
}
