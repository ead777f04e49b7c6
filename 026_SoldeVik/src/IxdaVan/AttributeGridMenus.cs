/*
 * Builds the right-click menus of an attribute grid and carries out the column and row actions
 * those menus offer. CreateContextMenu first validates the license and then picks a menu by index:
 * a column of -1 gives the row-header menu, a row of -1 gives the column-header menu, and anything
 * else gives the cell menu. Each menu item carries an ItemState2 tag and is wired to one of three
 * click handlers, one per menu kind. The action methods read the columnIndex and rowIndex fields
 * rather than taking parameters, so CreateContextMenu must run before any action it offers. The
 * field calculator keeps its last accepted expressions in fields until ClearExpressions resets
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Independent;
using SoldeVik.AttributeInfo.Presenter.ActionsImpl;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.Images;
using ObriNo.Licensing.Core;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.Common;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Common.UI;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.AttributeInfo.UI;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    internal partial class AttributeGridMenus
    {
        #region Variables

        /// <summary>
        /// Grid whose inner DataGridView is read for cell types, row count, column visibility and
        /// freezing.
        /// </summary>
        private readonly AttributeGrid attributeGrid;

        /// <summary>
        /// Supplies column metadata, the loaded table, editing state and selection; every menu and
        /// action reads through it.
        /// </summary>
        private readonly AttributeGridPresenter presenter;

        /// <summary>
        /// Column under the last opened menu, stored by CreateContextMenu; -1 means a row header
        /// was clicked. Actions run later from the menu act on this column.
        /// </summary>
        private int columnIndex;

        /// <summary>
        /// Row under the last opened menu; -1 means a column header was clicked. ShowIdentifyDialog
        /// uses it as an index into SelectedRowIds.
        /// </summary>
        private int rowIndex;

        /// <summary>
        /// Editor of the cell being edited, or null. For non-nullable columns its SelectionLength
        /// decides whether Cut and Delete are enabled.
        /// </summary>
        private DataGridViewTextBoxEditingControl editingControl;

        /// <summary>
        /// Holds the latest Identify dialog; each call to ShowIdentifyDialog replaces it with a new
        /// instance.
        /// </summary>
        private IdentifyDialogClass identifyDialog;

        /// <summary>
        /// Last expression accepted in the field calculator dialog. It is fed back as the starting
        /// expression the next time the calculator opens.
        /// </summary>
        private string expression;

        /// <summary>
        /// Pre-logic text accepted together with expression, kept and reused the same way.
        /// </summary>
        private string preExpression;

        #endregion

        #region ctor

        /// <summary>
        /// Both calculator expressions start empty, so the first calculator dialog opens blank.
        /// </summary>
        public AttributeGridMenus(AttributeGridPresenter presenter, AttributeGrid grid)
        {
            attributeGrid = grid;
            this.presenter = presenter;
            ClearExpressions();
        }

        #endregion

        /// <summary>
        /// Resets both remembered calculator texts, so the next field calculator opens with nothing
        /// filled in.
        /// </summary>
        internal void ClearExpressions()
        {
            expression = string.Empty;
            preExpression = string.Empty;
        }


        /// <summary>
        /// Runs the license check first; each failure throws its own exception type, and no menu is
        /// built. It then stores the indices and editor and picks the menu. Example: (-1, 5) gives
        /// the row menu, (3, -1) the column menu, (3, 5) the cell menu. (-1, -1) without an editor
        /// gives the row menu, because the column is tested first.
        /// </summary>
        internal ContextMenuStrip CreateContextMenu(int column, int row, DataGridViewTextBoxEditingControl editor = null)
        {
            #region License Check

            // When the license is bound to a host, its host id must equal this machine's code; a
            // missing id counts as a mismatch.
            bool hostIdValid;
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = TimeLimitedLicense.Lic.HostID;
                hostIdValid = hostId.HasValue && hostId.Value == MachineIdentity.MachineCode;
            }
            else
            {
                hostIdValid = true;
            }

            if (!hostIdValid)
                throw new NullReferenceFault2();

            // Perpetual and Trial share a date-window check, and Subscription checks the days it
            // has left. None and any unknown type throw.
            LicenseUsageType usageType = TimeLimitedLicense.Lic.UsageType;

            switch (usageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // The valid window starts at MinValue..MaxValue and is narrowed. validFrom is
                    // raised to the latest of the protection, creation and activation dates.
                    // validTo is lowered to the earliest of the activation end, the expiration
                    // date and the day-limit end.
                    DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    // A missing protection date falls back to year 1. That never raises validFrom,
                    // and it makes any day limit count from year 1.
                    DateTime initialDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    if (validFrom < initialDate)
                        validFrom = initialDate;

                    DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
                    if (creationDate.HasValue)
                    {
                        if (validFrom < creationDate.Value)
                            validFrom = creationDate.Value;
                    }

                    DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
                    if (activationDate.HasValue)
                    {
                        if (validFrom < activationDate.Value)
                            validFrom = activationDate.Value;

                        int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                        if (activationLimit.HasValue && activationLimit.Value > 0)
                        {
                            // Example: an activation limit of 30 caps validTo at the activation
                            // moment plus 30 days. A limit of zero or less adds no cap.
                            DateTime activationEnd = activationDate.Value.AddDays(activationLimit.Value);
                            if (validTo > activationEnd)
                                validTo = activationEnd;
                        }
                    }

                    DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
                    if (expirationDate.HasValue)
                    {
                        // The expiration date narrows the window only when UseExpirationDate is
                        // set; otherwise it is ignored even when present.
                        if (TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (validTo > expirationDate.Value)
                                validTo = expirationDate.Value;
                        }
                    }

                    int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                    if (dayLimit.HasValue && dayLimit.Value > 0)
                    {
                        // The day limit counts from initialDate, the protection date, not from
                        // activation or creation.
                        DateTime dayLimitEnd = initialDate.AddDays(dayLimit.Value);
                        if (validTo > dayLimitEnd)
                            validTo = dayLimitEnd;
                    }

                    // The one-day tolerance applies only to the start. A validFrom up to 24 hours
                    // after the current UTC time still passes, while validTo gets no slack.
                    var tolerance = new TimeSpan(1, 0, 0, 0);
                    var now = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= now + tolerance) || !(now <= validTo))
                        throw new Exception();
                    if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new MemberAccessFault2();

                    break;
                case LicenseUsageType.Subscription:
                    // Only a known, used-up day count leads to checking the extra days, which must
                    // then be positive. An unknown day count passes.
                    TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0)
                    {
                        TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;

                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0)
                            throw new InvalidCastFault2();
                    }

                    break;
                case LicenseUsageType.None:
                    throw new SystemException();
                default:
                    throw new Exception();
            }
            #endregion License Check

            // Stored before building, because the menu builders and the later actions read these
            // fields instead of parameters.
            columnIndex = column;
            rowIndex = row;
            editingControl = editor;

            // An editor belongs to one real cell, so both indices must be set when an editor is
            // passed.
            if (editor != null)
            {
                if (column == -1 || row == -1)
                    throw new ApplicationException(Resources.Error_ColumnRowOrEditorNotAssigned);
            }

            if (column == -1)
                return CreateRowContextMenu();
            if (row == -1)
                return CreateColumnContextMenu();

            return CreateCellContextMenu();
        }

        /// <summary>
        /// Cell menu: Cut, Copy, Paste, Delete, a separator, then Set default value. Copy is always
        /// enabled, and the others depend on the flags computed below.
        /// </summary>
        private ContextMenuStrip CreateCellContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();

            bool is_contents_selected;

            if (!presenter.Columns[columnIndex].IsNullable)
                is_contents_selected = editingControl != null && editingControl.SelectionLength > 0;
            else
                is_contents_selected = true;

            // A field counts as editable only when the presenter is not read-only and the column
            // itself is editable.
            bool is_field_editable = !presenter.IsReadOnly && presenter.Columns[columnIndex].IsEditable;

            // Paste also needs the target cell to be a DataGridViewTextBoxCell, so other cell
            // types such as combo or check box cells cannot be pasted into.
            bool can_paste_into_selected_cell = !presenter.IsReadOnly && presenter.Columns[columnIndex].IsEditable && attributeGrid.grid[columnIndex, rowIndex] is DataGridViewTextBoxCell;

            ToolStripItem cut_item = contextMenu.Items.Add(Resources.MenuCaption_Cut, Resources.EditCut16);
            cut_item.Tag = ItemState2.Cut;
            cut_item.Enabled = is_contents_selected && is_field_editable;
            cut_item.Click += OnCellMenuItemClick;

            ToolStripItem copy_item = contextMenu.Items.Add(Resources.MenuCaption_Copy, Resources.EditCopy16);
            copy_item.Tag = ItemState2.Copy;
            copy_item.Click += OnCellMenuItemClick;

            ToolStripItem paste_item = contextMenu.Items.Add(Resources.MenuCaption_Paste, Resources.EditPaste16);
            paste_item.Tag = ItemState2.Paste;
            paste_item.Enabled = can_paste_into_selected_cell;
            paste_item.Click += OnCellMenuItemClick;

            ToolStripItem delete_item = contextMenu.Items.Add(Resources.MenuCaption_Delete, Resources.EditDeleteBlack16);
            delete_item.Tag = ItemState2.Delete;
            delete_item.Enabled = is_contents_selected && is_field_editable;
            delete_item.Click += OnCellMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem setdefaultvalue_item = contextMenu.Items.Add(Resources.MenuCaption_Set_default_value, Resources.undo);
            setdefaultvalue_item.Tag = ItemState2.SetDefaultValue;
            setdefaultvalue_item.Enabled = is_field_editable;
            setdefaultvalue_item.Click += OnCellMenuItemClick;

            return contextMenu;
        }

        private static void CopyToClipboard(object o)
        {
            if (o == null || o.ToString().Equals(""))
            {
                Clipboard.SetDataObject(DBNull.Value);
            }
            else
            {
                Clipboard.SetDataObject(o);
            }
        }

        /// <summary>
        /// Column-header menu with sorting, summarize and statistics, field calculator, hide,
        /// freeze, field deletion and properties. Advanced sorting, hide, freeze and properties are
        /// always enabled.
        /// </summary>
        private ContextMenuStrip CreateColumnContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ColumnInfo column_info = presenter.Columns[columnIndex];
            // The three simple sort items share one flag taken from IsColumnEditable for this
            // column.
            bool is_sort_enabled = presenter.IsColumnEditable(columnIndex);
            bool is_summarize_enabled;

            // Summarize needs a column that is numeric or has type code 4, is not the OID column,
            // and does not have type code 7.
            if ((column_info.IsNumeric || column_info.EsriTypeCode == 4)
                 && !column_info.IsOid)
            {
                is_summarize_enabled = column_info.EsriTypeCode != 7;
            }
            else
            {
                is_summarize_enabled = false;
            }

            ToolStripItem sortAsc_item = contextMenu.Items.Add(Resources.MenuCaption_SortAscending, Resources.FieldSortAscending16);
            sortAsc_item.Tag = ItemState2.SortAscending;
            sortAsc_item.Enabled = is_sort_enabled;
            sortAsc_item.Click += OnColumnMenuItemClick;

            ToolStripItem sortDesc_item = contextMenu.Items.Add(Resources.MenuCaption_SortDescending, Resources.FieldSortDescending16);
            sortDesc_item.Tag = ItemState2.SortDescending;
            sortDesc_item.Enabled = is_sort_enabled;
            sortDesc_item.Click += OnColumnMenuItemClick;

            ToolStripItem sortNot_item = contextMenu.Items.Add(Resources.MenuCaption_SortNo);
            sortNot_item.Tag = ItemState2.SortNo;
            sortNot_item.Enabled = is_sort_enabled;
            sortNot_item.Click += OnColumnMenuItemClick;

            ToolStripItem advanced_sort_item = contextMenu.Items.Add(Resources.MenuCaption_AdvancedSorting);
            advanced_sort_item.Tag = ItemState2.AdvancedSorting;
            advanced_sort_item.Enabled = true;
            advanced_sort_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem summarize_item = contextMenu.Items.Add(Resources.MenuCaption_Summarize);
            summarize_item.Tag = ItemState2.Summarize;
            summarize_item.Enabled = is_summarize_enabled;
            summarize_item.Click += OnColumnMenuItemClick;

            ToolStripItem statistics_item = contextMenu.Items.Add(Resources.MenuCaption_Statistics, Resources.FieldStatistics16);
            statistics_item.Tag = ItemState2.Statistics;
            // Statistics needs a numeric, non-OID column; unlike Summarize, type code 4 alone does
            // not enable it.
            statistics_item.Enabled = column_info.IsNumeric && !column_info.IsOid;
            statistics_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem calcfield_item = contextMenu.Items.Add(Resources.MenuCaption_FieldCalculator, Resources.FieldCalculator16);
            calcfield_item.Tag = ItemState2.FieldCalulator;
            calcfield_item.Enabled = this.CanCalculateField(column_info);
            calcfield_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem turnoff_item = contextMenu.Items.Add(Resources.MenuCaption_TurnFieldOff);
            turnoff_item.Tag = ItemState2.TurnFieldOff;
            turnoff_item.Enabled = true;
            turnoff_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem freezecolumn_item = contextMenu.Items.Add(Resources.MenuCaption_FreezeUnfreezeColumn);
            freezecolumn_item.Tag = ItemState2.FreezeColumn;
            freezecolumn_item.Enabled = true;
            freezecolumn_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            // CanDeleteFields is evaluated once and gates both delete items. Deleting the single
            // field also needs CanDeleteField for this column.
            bool allowDeleteFields = CanDeleteFields();
            ToolStripItem deletefield_item = contextMenu.Items.Add(Resources.MenuCaption_DeleteField, Resources.EditDeleteBlack16);
            deletefield_item.Tag = ItemState2.DeleteField;
            deletefield_item.Enabled = allowDeleteFields && CanDeleteField(column_info);
            deletefield_item.Click += OnColumnMenuItemClick;

            ToolStripItem deletefields_item = contextMenu.Items.Add(Resources.MenuCaption_DeleteMultipleFields, ImageManager.GetBitmap("SoldeVik.AttributeInfo.Resources.Icons.16.table_delete16."));
            deletefields_item.Tag = ItemState2.DeleteFields;
            deletefields_item.Enabled = allowDeleteFields;
            deletefields_item.Click += OnColumnMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem fieldProperties_item = contextMenu.Items.Add(Resources.MenuCaption_FieldProperties, Resources.Properties16);
            fieldProperties_item.Tag = ItemState2.FieldProperties;
            fieldProperties_item.Enabled = true;
            fieldProperties_item.Click += OnColumnMenuItemClick;

            return contextMenu;
        }

        /// <summary>
        /// Ascending or Descending replaces every existing sort option with one option on the
        /// current column at position 0. Any other SortOrder assigns an empty list, which leaves no
        /// sort option at all.
        /// </summary>
        private void SortColumn(SortOrder sortOrder)
        {
            var states = new List<SortingOption>();

            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    states.Add(new SortingOption(0, true, presenter.Columns[columnIndex]));
                    break;
                case SortOrder.Descending:
                    states.Add(new SortingOption(0, false, presenter.Columns[columnIndex]));
                    break;
            }

            presenter.SortingOptions = states;
        }

        private void ShowAdvancedSorting()
        {
            var dialog = new AdvancedSortingForm(presenter);
            try
            {
                dialog.ShowDialog(Win32Window.From((IntPtr)presenter.ColumnCount));
            }
            finally
            {
                if (dialog != null)
                    dialog.Dispose();
            }
        }

        /// <summary>
        /// Takes the field by columnIndex from the loaded table's Fields, so it relies on the grid
        /// column position matching the field position. The summarize dialog runs modally.
        /// </summary>
        private void SummarizeField()
        {
            var table = presenter.LoadedTable;
            var summarizer = new SummarizeUIClass()
            {
                Application = presenter.Application,
                SummarizeField = table.Fields.get_Field(columnIndex),
                SummarizeOnSelectedOnly = presenter.HasEditableRows,
                SummarizeTable = table
            };
            summarizer.DoModal(presenter.ColumnCount);
        }

        private void ShowFieldStatistics()
        {
            var dialog = new FieldsStatistics(presenter, columnIndex);
            try
            {
                dialog.ShowDialog(Win32Window.From((IntPtr)presenter.ColumnCount));
            }
            finally
            {
                if (dialog != null)
                    dialog.Dispose();
            }
        }

        /// <summary>
        /// Returns early when the column may not be calculated or the dialog is cancelled. It keeps
        /// the accepted expressions, and stops before opening an edit session if the table has no
        /// rows. Otherwise it opens a session, runs the calculator over a cursor with a progress
        /// callback, and shows any failure in a message box. Finally it releases the cursor, closes
        /// the session it opened and reloads rows when appropriate.
        /// </summary>
        private void CalculateField()
        {
            var ColumnInfo = presenter.Columns[columnIndex];

            if (!CanCalculateField(ColumnInfo))
                return;

            var calculator_ui = new CalculatorUIClass();
            calculator_ui.Expression = expression;
            calculator_ui.PreExpression = preExpression;
            calculator_ui.Field = ColumnInfo.Name;
            ((ICalculatorUIJoinSettings)calculator_ui).FireRowEventsForJoins = true;
            var cTable = presenter.LoadedTable;
            calculator_ui.Table = cTable;
            IEnvelope extent;

            // A non-zero result from DoModal is treated as cancel. The expressions are stored only
            // after this point, so a cancelled dialog keeps the previous ones.
            if (((IMyCalculatorUI)calculator_ui).DoModal(presenter.ColumnCount, out extent) != 0)
            {
                return;
            }
            expression = calculator_ui.Expression;
            preExpression = calculator_ui.PreExpression;

            // A new, empty QueryFilterClass counts every row. With zero rows nothing is calculated
            // and no edit session is started.
            if (cTable.RowCount(new QueryFilterClass()) <= 0)
            {
                return;
            }
            // Records whether this method started editing, so StopEditing in the finally block
            // runs only when the start call returned true.
            bool opState = false;
            ICursor cursor = null;
            bool hasError = false;
            var snapshotState = new EditingController();

            try
            {
                var Workspace = ((IDataset)cTable).Workspace;

                if (presenter.EditorExtension != null)
                {
                    opState = snapshotState.StartEditing(presenter.EditorExtension, Workspace);
                }
                else
                {
                    opState = snapshotState.BeginWorkspaceEditing(Workspace, false);
                }

                // The cursor is opened on the display table when the presenter has geometry, and
                // on the loaded table otherwise.
                cursor = presenter.HasGeometry ? FieldTypeFormatter.akgh(presenter.DisplayTable, null, null, false) : FieldTypeFormatter.akgh(presenter.LoadedTable, null, null, false);

                var calculator = new CalculatorClass();
                calculator.Cursor = cursor;

                string progressCaption = string.Format(Resources.ContextMenuManager_CalculateField_ProgressCaption, ColumnInfo.Alias, ColumnInfo.Name);

                var callback = new CalculatorCallbackAdapter(presenter.Count, presenter.ColumnCount, progressCaption, Resources.ContextMenuManager_CalculateField_ProgressMessage);

                calculator.Callback = callback;
                calculator.Expression = expression;
                calculator.PreExpression = preExpression;
                calculator.Field = ColumnInfo.Name;

                calculator.ShowErrorPrompt = true;

                // A COMException marks the run as failed and completes the callback, so the
                // progress display ends. Error code -2147467260 is absorbed here, and any other
                // code is rethrown to the outer catch, which logs and shows a message. Other
                // exceptions reach the outer catch with hasError still false.
                try
                {
                    calculator.Calculate();
                }
                catch (COMException ex)
                {
                    hasError = true;
                    callback.Complete();

                    if (ex.ErrorCode != -2147467260)
                        throw;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Calculator");
                MessageBox.Show(Win32Window.From((IntPtr)presenter.ColumnCount), Resources.ContextMenuManager_CalculateField_ErrorMessage, Resources.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The cursor is a COM object, so it is released explicitly whether or not the
                // calculation succeeded.
                if (cursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);

                // hasError is passed to StopEditing, which tells it whether the calculation
                // failed.
                if (opState)
                    snapshotState.StopEditing(hasError, "");

                // Rows are reloaded only without an editor extension and only after an error-free
                // run; with an editor extension no reload happens here.
                if (presenter.EditorExtension == null && !hasError)
                    presenter.ReloadRows();
            }
        }

        /// <summary>
        /// Hides the grid column only; the field and its data stay in the table.
        /// </summary>
        private void TurnFieldOff()
        {
            attributeGrid.grid.Columns[columnIndex].Visible = false;
        }

        /// <summary>
        /// DataGridView also freezes every column shown to the left of a frozen column. So before
        /// freezing, the column is moved to display index aswn, which sets which columns freeze
        /// with it. Unfreezing leaves the column at its current display index.
        /// </summary>
        private void ToggleFreezeColumn()
        {
            var dataGridViewColumn = attributeGrid.grid.Columns[columnIndex];

            if (!dataGridViewColumn.Frozen)
            {
                dataGridViewColumn.DisplayIndex = attributeGrid.grid.aswn;
                dataGridViewColumn.Frozen = true;
            }
            else
            {
                dataGridViewColumn.Frozen = false;
            }
        }

        /// <summary>
        /// Repeats both delete checks, because the method may be reached after the menu state was
        /// computed. It asks for a yes or no confirmation and drops the one field. Aggregate
        /// failures are shown as one combined message built by BuildErrorMessage.
        /// </summary>
        private void DeleteField()
        {
            bool allowDelete = CanDeleteFields();

            if (!allowDelete)
                return;

            ColumnInfo c = presenter.Columns[columnIndex];

            if (!CanDeleteField(c))
                return;

            string message = string.Format(Resources.ContextMenuManager_DeleteField_QuestionMainText, c.Name);

            if (MessageBoxHelper.ConfirmYesNo(message, Resources.ContextMenuManager_DeleteField_QuestionCaption))
            {
                try
                {
                    presenter.DropSelectedFields(new[] { c });
                }
                catch (SoldeVikAggregateException ex)
                {
                    MessageBoxHelper.Error(BuildErrorMessage(ex), Resources.ContextMenuManager_DeleteField_CannotDelete);
                }
            }
        }

        /// <summary>
        /// Requires the loaded table to be an IAttributeTable and deletion to be allowed, then
        /// hands the choice of fields to the presenter's ShowDropFields.
        /// </summary>
        private void DeleteFields()
        {
            var table = presenter.LoadedTable as IAttributeTable;

            if (table == null)
                return;

            bool allowDelete = CanDeleteFields();

            if (!allowDelete)
                return;

            presenter.ShowDropFields();
        }

        /// <summary>
        /// Opens the field properties dialog for the current column modally and disposes it even if
        /// showing it throws.
        /// </summary>
        private void ShowFieldProperties()
        {
            var dlg = new FieldProperties(presenter, columnIndex);
            try
            {
                dlg.ShowDialog(Win32Window.From((IntPtr)presenter.ColumnCount));
            }
            finally
            {
                if (dlg != null)
                    dlg.Dispose();
            }
        }

        /// <summary>
        /// The workspace must report that it can be edited. Without an editor extension it must
        /// also implement IWorkspaceEdit, which the BeginWorkspaceEditing path in CalculateField
        /// uses. The null check comes after the workspace checks, so a null column returns false
        /// without throwing when the workspace is not editable. Required columns are refused unless
        /// their type code is 7, and type codes 8, 9 and 12 are always refused.
        /// </summary>
        private bool CanCalculateField(ColumnInfo column)
        {
            IWorkspace workspace = ((IDataset)presenter.LoadedTable).Workspace;
            bool canEdit;

            if (!(workspace.TryGetCanEdit(out canEdit) && canEdit))
                return false;

            if (presenter.EditorExtension == null && !(workspace is IWorkspaceEdit))
                return false;

            if (column == null)
            {
                throw new ArgumentNullException(Resources.Error_ColumnNotSelected);
            }
            if (column.IsRequired && column.EsriTypeCode != 7)
            {
                return false;
            }
            switch (column.EsriTypeCode)
            {
                case 8:
                case 9:
                case 12:
                    return false;
            }

            return true;
        }

        private bool CanDeleteFields()
        {
            if (!presenter.IsReadOnly)
                return false;

            // A missing table disallows deletion; otherwise the table's HasDeletableFields
            // decides.
            ITable table = presenter.LoadedTable;

            if (table == null)
                return false;

            return (table.HasDeletableFields());
        }

        /// <summary>
        /// Throws for a null column. It refuses custom, OID and required columns and those with
        /// type codes 6 or 7, and allows every other column.
        /// </summary>
        private static bool CanDeleteField(ColumnInfo column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(Resources.Error_ColumnNotSelected);
            }
            if (column.IsCustom)
                return false;
            if (column.IsOid || column.IsRequired)
            {
                return false;
            }

            switch (column.EsriTypeCode)
            {
                case 6:
                case 7:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Starts with the outer message, then adds up to nine non-empty inner messages from the
        /// flattened exception, each after a line break. Inner exceptions with empty messages are
        /// skipped and not counted. On reaching a tenth non-empty message it appends a lookup text
        /// instead and stops. Example: 12 non-empty messages give nine listed plus that text;
        /// exactly nine give all nine and no trailing text.
        /// </summary>
        private static string BuildErrorMessage(SoldeVikAggregateException e)
        {
            SoldeVikAggregateException flattened = e.Flatten();
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(e.Message);
            int i = 0;
            int s = 0;

            while (i < flattened.InnerExceptions.Count)
            {
                if (!string.IsNullOrEmpty(flattened.InnerExceptions[i].Message))
                {
                    sb.AppendLine();

                    if (s + 1 < 10)
                    {
                        sb.Append(flattened.InnerExceptions[i].Message);
                        s++;
                    }
                    else
                    {
                        if (flattened.InnerExceptions.Count > s)
                        {
                            sb.Append(StringLookup.Decrypt("", 61069));
                        }
                        break;
                    }
                }
                i++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Row-header menu with map navigation, identify, select and unselect, attachments,
        /// selection actions and highlighted-row actions.
        /// </summary>
        private ContextMenuStrip CreateRowContextMenu()
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();

            int selectedCount = presenter.SelectedRows.Count;
            bool has_selected_rows = selectedCount > 0;
            bool is_thereselectedrows;

            // While the presenter is busy, the selected-rows flag is judged from the grid's row
            // count. A read-only grid needs more than 0 rows and an editable one more than 1.
            // Example: an editable grid holding 1 row gives false.
            if (presenter.IsBusy)
            {
                is_thereselectedrows = attributeGrid.grid.RowCount > (presenter.IsReadOnly ? 0 : 1);
            }
            else
            {
                is_thereselectedrows = has_selected_rows;
            }

            // Flash, Zoom To, Pan To and both zoom-to-selection items need the Table flag set in
            // the presenter's SourceType.
            bool is_table_table = (presenter.SourceType & DataSource.SourceType.Table) > 0;
            // The highlight flag equals IsBusy. It switches the select caption to Unselect and
            // gates the highlighted-row items, which also need at least one selected row.
            bool is_highlite = presenter.IsBusy;

            ToolStripItem flash_item = contextMenu.Items.Add(Resources.MenuCaption_Flash, Resources.Flash16);
            flash_item.Tag = (ItemState2.Flash);
            flash_item.Enabled = is_table_table;
            flash_item.Click += OnRowMenuItemClick;

            ToolStripItem zoomTo_item = contextMenu.Items.Add(Resources.MenuCaption_ZoomTo, Resources.ZoomInTool16);
            zoomTo_item.Tag = (ItemState2.ZoomTo);
            zoomTo_item.Enabled = is_table_table;
            zoomTo_item.Click += OnRowMenuItemClick;

            ToolStripItem panTo_item = contextMenu.Items.Add(Resources.MenuCaption_PanTo, Resources.PanTool16);
            panTo_item.Tag = (ItemState2.PanTo);
            panTo_item.Enabled = is_table_table;
            panTo_item.Click += OnRowMenuItemClick;

            ToolStripItem identify_item = contextMenu.Items.Add(Resources.MenuCaption_Identify, Resources.IdentifyTool16);
            identify_item.Tag = (ItemState2.Identify);
            identify_item.Enabled = true;
            identify_item.Click += OnRowMenuItemClick;

            ToolStripItem selectUnselect_item = contextMenu.Items.Add(is_highlite ? Resources.MenuCaption_Unselect : Resources.MenuCaption_SelectUnselect, Resources.SelectionSelectUnselect16);
            selectUnselect_item.Tag = (ItemState2.UnselectSelect);
            selectUnselect_item.Enabled = true;
            selectUnselect_item.Click += OnRowMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem openAttachmentManager_item = contextMenu.Items.Add(Resources.MenuCaption_OpenAttachmentsManager, Resources.Attachment16);
            openAttachmentManager_item.Tag = (ItemState2.OpenAttachmentManager);
            openAttachmentManager_item.Enabled = false;
            openAttachmentManager_item.Click += OnRowMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem zoomToSelected_item = contextMenu.Items.Add(Resources.MenuCaption_ZoomToSelected, Resources.SelectionZoomToSelected16);
            zoomToSelected_item.Tag = (ItemState2.ZoomToSelected);
            zoomToSelected_item.Enabled = is_table_table && is_thereselectedrows;
            zoomToSelected_item.Click += OnRowMenuItemClick;

            ToolStripItem clearSelectedRows_item = contextMenu.Items.Add(Resources.MenuCaption_ClearSelected, Resources.SelectionClearSelected16);
            clearSelectedRows_item.Tag = (ItemState2.ClearSelectedRows);
            clearSelectedRows_item.Enabled = is_thereselectedrows;
            clearSelectedRows_item.Click += OnRowMenuItemClick;

            ToolStripItem copySelectedRows_item = contextMenu.Items.Add(Resources.MenuCaption_CopySelected, Resources.SelectionCopySelectedRecords16);
            copySelectedRows_item.Tag = (ItemState2.CopySelectedRows);
            copySelectedRows_item.Enabled = is_thereselectedrows;
            copySelectedRows_item.Click += OnRowMenuItemClick;

            ToolStripItem deleteSelectedRows_item = contextMenu.Items.Add(Resources.MenuCaption_DeleteSelected, Resources.TableDeleteSelected16);
            deleteSelectedRows_item.Tag = (ItemState2.DeleteSelectedRows);
            // Deleting rows is also refused when the presenter is read-only; the same rule applies
            // to deleting highlighted rows below.
            deleteSelectedRows_item.Enabled = is_thereselectedrows && !presenter.IsReadOnly;
            deleteSelectedRows_item.Click += OnRowMenuItemClick;

            contextMenu.Items.Add(new ToolStripSeparator());

            ToolStripItem zoomToHighlighted_item = contextMenu.Items.Add(Resources.MenuCaption_ZoomToHighlighted, Resources.SelectionZoomToHighlighted16);
            zoomToHighlighted_item.Tag = (ItemState2.ZoomToHighlited);
            zoomToHighlighted_item.Enabled = is_table_table && is_highlite && has_selected_rows;
            zoomToHighlighted_item.Click += OnRowMenuItemClick;

            ToolStripItem unselectHighlighted_item = contextMenu.Items.Add(Resources.MenuCaption_UnselectHighlighted, Resources.SelectionUnselectHighlighted16);
            unselectHighlighted_item.Tag = (ItemState2.UnselectHighlited);
            unselectHighlighted_item.Enabled = is_highlite && has_selected_rows;
            unselectHighlighted_item.Click += OnRowMenuItemClick;

            ToolStripItem reselectHighlighted_item = contextMenu.Items.Add(Resources.MenuCaption_ReselectHighlighted, Resources.SelectionReselectHighlighted16);
            reselectHighlighted_item.Tag = (ItemState2.ReselectHighlited);
            reselectHighlighted_item.Enabled = is_highlite && has_selected_rows;
            reselectHighlighted_item.Click += OnRowMenuItemClick;

            ToolStripItem deleteHighlighted_item = contextMenu.Items.Add(Resources.MenuCaption_DeleteHighlighted, Resources.TableDeleteHighlighted16);
            deleteHighlighted_item.Tag = (ItemState2.DeleteHighlited);
            deleteHighlighted_item.Enabled = is_highlite && has_selected_rows && !presenter.IsReadOnly;
            deleteHighlighted_item.Click += OnRowMenuItemClick;

            return contextMenu;
        }

        /// <summary>
        /// Builds an Identify dialog on the active map and its screen display with flashing turned
        /// off. It adds one object: a feature from the feature class when a layer is present,
        /// otherwise a standalone-table row by OID, and it throws when neither is set. The dialog
        /// is shown modeless with Show. rowIndex indexes SelectedRowIds, so it must be within that
        /// list's range.
        /// </summary>
        private void ShowIdentifyDialog()
        {
            IFeature myIdFeat;
            identifyDialog = new IdentifyDialogClass
            {
                Map = presenter.ActiveMap,
                BasicMap = (IBasicMap)presenter.ActiveMap
            };
            identifyDialog.ClearLayers();
            identifyDialog.Display = presenter.ActiveView.ScreenDisplay;
            identifyDialog.FlashEffect = 0;

            if (presenter.Layer != null)
            {
                // Expects FeatureClass to be set whenever Layer is set, since the feature is
                // fetched from it by the selected row's id.
                myIdFeat = presenter.FeatureClass.GetFeature(presenter.SelectedRowIds[rowIndex]);
                identifyDialog.AddLayerIdentifyObject(presenter.Layer, myIdFeat, FieldTypeFormatter.akgh(myIdFeat));
            }
            else if (presenter.StandaloneTable != null)
            {
                identifyDialog.AddTableIdentifyOID(presenter.StandaloneTable as ITable, presenter.StandaloneTable.Table, presenter.SelectedRowIds[rowIndex]);
            }
            else
            {
                throw new ApplicationException(Resources.Error_TableIdentificationFailed);
            }

            identifyDialog.Show();
        }
    }
}
