/*
 * Presents the rows of an ArcMap layer or standalone table in an attribute grid, reading and
 * writing cell values through the editor and keeping the grid and map selections in step. The
 * DataSource2 setter must run before AttachGrid, because it builds the helper objects (row
 * selection, subtype lookup, column model, edit scope, feature drawer) that most members call. One
 * buffered row (item, at CurrentRowIndex2) holds values being edited: SetCellValue changes the
 * buffer and SetLoadingState writes it back inside one edit operation. Editor events, view
 * selection events and a one-second timer refresh rows, columns and selection after changes made
 * elsewhere. Find and replace state is created on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.AttributeInfo.Independent;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using BriteTra.Executors;

namespace AttributeTable {

    /// <summary>
    ///  Single presenter of all kind (table and feature).
    /// </summary>
    internal partial class AttributeGridPresenter : GridPresenterBase<RowItem> {

        #region Fields

        /// <summary>
        /// Maps grid positions to rows and object IDs, and holds the sort order, the selected
        /// positions and the show-selected-only flag; most row reads, writes and selection changes
        /// go through it.
        /// </summary>
        private RowSelection rowSelection;
        /// <summary>
        /// Created only when the source is a feature layer, so it is null for standalone tables; it
        /// holds the object IDs to highlight and renders feature images for custom columns.
        /// </summary>
        private FeatureDrawer featureDrawer;
        /// <summary>
        /// Wraps the tool context and supplies the table, layer, editor, active view, subtypes and
        /// display settings. It is null until DataSource2 is set, and AttachGrid throws in that
        /// case.
        /// </summary>
        private RelatedTableManager relations;
        private ColumnModel columnModel;
        private SubtypeLookup subtypeLookup;
        private IApplication application;
        private TableCommandHandler commandHandler;
        private FindReplace findReplaceForm;
        private AttributeSearch search;
        private AttributeTableManager tableManager;
        /// <summary>
        /// Brackets each write: RefreshEditState is checked before writing, and EndOperation is
        /// called afterwards with abort true on failure or false plus an operation label on
        /// success.
        /// </summary>
        private EditOperationScope editScope;
        private GridContextMenus contextMenus;
        /// <summary>
        /// The application's window handle, captured when the data source is set; ColumnCount2
        /// returns it and ShowFindReplace uses it to own the find and replace window.
        /// </summary>
        private int applicationHandle;
        /// <summary>
        /// Created by the first AttachGrid call that initializes; each tick runs
        /// RefreshIfColumnsChanged.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        private string headerPrefix;
        private string headerSuffix;
        /// <summary>
        /// Mirrored into commandHandler.ShowAliasNames by the IsSortingEnabled setter.
        /// </summary>
        private bool sortingEnabled = true;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Starts with an empty list so reads of SortingOptions2 before any assignment get an empty
        /// list.
        /// </summary>
        public AttributeGridPresenter() {
            base.SortingOptions2 = new List<SortingOption>();
        }

        /// <summary>
        /// The IsDisposed check keeps the managed cleanup from running twice. When the view was in
        /// selected-only mode for a feature layer, the graphics phase for that layer is redrawn,
        /// which is the same phase UpdateHighlight refreshes. Unsubscribing stops editor and view
        /// events from calling back into a disposed presenter.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!IsDisposed && disposing) {
                refreshTimer.Stop();
                refreshTimer.Dispose();
                if (relations.FeatureLayer != null && IsModified) {
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, relations.FeatureLayer, null);
                }
                if (findReplaceForm != null) {
                    findReplaceForm.Dispose();
                }
                UnsubscribeEvents();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds every helper from the tool context, in dependency order. relations comes first
        /// because every other helper takes it; subtypeLookup and rowSelection must exist before
        /// columnModel, which receives both. Missing appearance settings abort setup with an
        /// exception. The feature drawer exists only for feature layers and uses the resolved
        /// selection color from those settings.
        /// </summary>
        internal ToolContext DataSource2 {
            set {
                relations = new RelatedTableManager(value);
                TableAppearance appearance = relations.CharacteristicsCopier;
                if (appearance == null) {
                    throw new ApplicationException(ResourceLoader.LookupString(12563));
                }
                subtypeLookup = new SubtypeLookup(this, relations.Subtypes);
                rowSelection = new RowSelection(this, relations);
                if (relations.FeatureLayer != null) {
                    featureDrawer = new FeatureDrawer(this, relations.CharacteristicsCopier.ResolvedSelectedColor);
                }
                application = value.Application;
                applicationHandle = application.hWnd;
                commandHandler = new TableCommandHandler(this, relations);
                tableManager = value.Context;
                editScope = new EditOperationScope(relations.Editor);
                columnModel = new ColumnModel(this, rowSelection, relations, subtypeLookup);
            }
        }

        /// <summary>
        /// Pass initialize true on the first attach: that call also creates the context menus,
        /// subscribes to events and starts the timer. RestartRefresh passes false, which only
        /// reloads relations, subtypes, formats, columns and search state. Sorting runs before the
        /// selection is rebuilt, so the rebuilt positions refer to the new row order.
        /// </summary>
        public override void AttachGrid(bool initialize, AttributeGrid grid) {
            FocusedRowIndex = -1;
            if (relations == null) {
                throw new ApplicationException(ResourceLoader.LookupString(12653));
            }
            base.AttachGrid(initialize, grid);
            if (initialize) {
                contextMenus = new GridContextMenus(this, grid);
            }
            // With CurrentRowIndex2 at -1 and item null, no row is buffered, and GetCellValue
            // reads every cell directly from the table rows.
            CurrentRowIndex2 = -1;
            item = null;
            relations.InitializeRelations();
            subtypeLookup.Reload();
            rowSelection.ClearFormats();
            columnModel.InitializeColumns();
            InvalidateSearch();
            rowSelection.ApplySort();
            rowSelection.RebuildSelection();
            // search and findReplaceForm are created together in ShowFindReplace, so when search
            // is set the form also exists.
            if (search != null) {
                findReplaceForm.UpdateControlStates();
                search.Initialize();
            }
            contextMenus.ClearCalculatorText();
            // On a refresh the events and timer already exist; returning here avoids a second
            // subscription and a second timer.
            if (!initialize) {
                return;
            }
            SubscribeEvents();

            // Ticks every 1000 ms on the UI thread, checking whether the table's fields changed.
            refreshTimer = new System.Windows.Forms.Timer();
            refreshTimer.Interval = 1000;
            refreshTimer.Tick += OnRefreshTimerTick;
            refreshTimer.Start();
        }

        #endregion

        #region Rows and columns

        /// <summary>
        /// Row positions elsewhere in this class are range-checked against this count, which comes
        /// from rowSelection.VisibleCount.
        /// </summary>
        public override int Count {
            get { return rowSelection.VisibleCount; }
        }

        public override int VisibleRowCount {
            get { return rowSelection.TotalCount; }
        }

        public override IList<ColumnInfo> Columns {
            get { return columnModel.Columns; }
        }

        /// <summary>
        /// Reads and writes rowSelection.ShowSelectedOnly; setting it also updates the map
        /// highlight, which is filled only while the flag is true.
        /// </summary>
        public override bool IsModified {
            get { return rowSelection.ShowSelectedOnly; }
            set {
                rowSelection.ShowSelectedOnly = value;
                UpdateHighlight();
            }
        }

        /// <summary>
        /// Appends the settings' IndexFieldLabel to columns whose field has an attribute index; for
        /// example, alias "Name" on an indexed field becomes "Name" followed by that label. Custom
        /// image columns have no backing field, so they skip the index lookup.
        /// </summary>
        public override string GetColumnCaption(ColumnInfo column, bool useAlias) {
            string suffix = string.Empty;
            if (!column.IsCustom && relations.HasIndexForField(relations.Table.Fields.get_Field(column.Index))) {
                suffix = relations.CharacteristicsCopier.IndexFieldLabel;
            }
            if (useAlias) {
                return column.FieldAlias + suffix;
            }
            return column.Name + suffix;
        }

        /// <summary>
        /// Reads from one of two sources. For the buffered current row, values come from item; for
        /// other rows, they come from the table row at that position. Values under a coded-value
        /// domain, whether fixed or chosen per subtype, are returned raw. Null handling differs
        /// between the paths: the buffer gives an empty string for a non-nullable column, while the
        /// table path always gives resource text 12976. Numeric formatting applies only to columns
        /// that have a number format and no domain.
        /// </summary>
        public override object GetCellValue(int columnIndex, int rowIndex, int imageWidth = -1) {
            if (columnIndex < 0 || columnIndex >= Columns.Count)
                throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(3168));

            ColumnInfo column = Columns[columnIndex];

            // Example: when rowIndex 4 is the buffered row, item[columnIndex] is returned even if
            // it has not yet been written to the table.
            if (CurrentRowIndex2 == rowIndex) {
                if (item == null)
                    return null;
                object value = item[columnIndex];
                if (column.IsCustom)
                    return value;
                // A domain column without subtypes keeps its raw value; with subtypes, or for a
                // non-domain column under subtypes, the value stays raw only if that row's subtype
                // maps the field to a coded-value domain.
                if (column.HasDomainType()) {
                    if (!subtypeLookup.HasSubtypes)
                        return value;
                    DomainModel domain = subtypeLookup.GetDomainPresenter(item, column.Name);
                    if (DomainModel.HasCodedValues(domain))
                        return value;
                } else if (subtypeLookup.HasSubtypes) {
                    DomainModel domain = subtypeLookup.GetDomainPresenter(item, column.Name);
                    if (DomainModel.HasCodedValues(domain))
                        return value;
                }
                if (Convert.IsDBNull(value)) {
                    if (!column.IsNullable)
                        return string.Empty;
                    return ResourceLoader.LookupString(12976);
                }
                if (!rowSelection.HasNumberFormat(columnIndex) || column.HasDomainType())
                    return value;
                return rowSelection.FormatValue(columnIndex, value);
            }

            // The width is reduced by one before rendering, and GetFeatureImage returns null for
            // widths of 1 or less, so the default -1 becomes -2 and yields no image.
            if (column.IsCustom)
                return GetFeatureImage(columnIndex, rowIndex, imageWidth - 1);

            IRow row = GetRow(rowIndex);
            object rowValue = row.get_Value(columnIndex);
            if (column.HasDomainType()) {
                if (!subtypeLookup.HasSubtypes)
                    return rowValue;
                short? subtypeCode = rowSelection.GetSubtypeCode(rowIndex);
                DomainModel domain = subtypeLookup.GetDomainPresenter(subtypeCode, column.Name);
                if (DomainModel.HasCodedValues(domain))
                    return rowValue;
            } else if (subtypeLookup.HasSubtypes) {
                short? subtypeCode = rowSelection.GetSubtypeCode(rowIndex);
                DomainModel domain = subtypeLookup.GetDomainPresenter(subtypeCode, column.Name);
                if (DomainModel.HasCodedValues(domain))
                    return rowValue;
            }
            if (Convert.IsDBNull(rowValue))
                return ResourceLoader.LookupString(12976);
            if (!rowSelection.HasNumberFormat(columnIndex) || column.HasDomainType())
                return rowValue;
            return rowSelection.FormatValue(columnIndex, rowValue);
        }

        /// <summary>
        /// Tells the grid what to do with a cell's combo list. Keep leaves the list as is, Assign
        /// sets actualListItems on a cell with no list, Replace swaps a list whose elements differ,
        /// and Clear removes a list the cell should no longer have. Lists are computed only when
        /// the table has subtypes and the column passes AllowsNullValues; otherwise Keep is
        /// returned.
        /// </summary>
        public override EditAction GetComboBoxItems(int columnIndex, int rowIndex, IList<ComboBoxItem> itemsInGridCell,
                                                    out IList<ComboBoxItem> actualListItems) {
            if (columnIndex < 0 || columnIndex >= Columns.Count)
                throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(3168));

            actualListItems = null;

            ColumnInfo column = Columns[columnIndex];
            if (!subtypeLookup.HasSubtypes || !column.AllowsNullValues())
                return EditAction.Keep;

            // The subtype column offers the subtype list only when the row has a subtype code; a
            // row without one loses any list it had.
            if (column.FieldType == ViewState.Subtype) {
                short? subtypeCode = rowSelection.GetSubtypeCode(rowIndex);
                if (subtypeCode.HasValue) {
                    actualListItems = subtypeLookup.Items;
                    if (itemsInGridCell != null)
                        return EditAction.Keep;
                    return EditAction.Assign;
                }
                if (itemsInGridCell != null)
                    return EditAction.Clear;
                return EditAction.Keep;
            }

            // The buffered row's own subtype decides the domain for the current row, so a subtype
            // edited but not yet written already switches the list.
            DomainModel domain = CurrentRowIndex2 == rowIndex
                ? subtypeLookup.GetDomainPresenter(item, column.Name)
                : subtypeLookup.GetDomainPresenter(rowSelection.GetSubtypeCode(rowIndex), column.Name);
            if (domain == null || !domain.IsCodedValue) {
                if (itemsInGridCell != null)
                    return EditAction.Clear;
                return EditAction.Keep;
            }

            // Example: if a cell shows a list and the row's new subtype maps the field to a coded
            // domain with the same elements in any order, Keep is returned; if the elements
            // differ, Replace is returned with the new items.
            actualListItems = domain.GetComboItems(column.IsNullable);
            if (itemsInGridCell == null)
                return EditAction.Assign;
            if (!GeoExtensions.HasSameElements(itemsInGridCell, actualListItems))
                return EditAction.Replace;
            return EditAction.Keep;
        }

        /// <summary>
        /// Throws unless the table is a feature layer. Returns null for a non-custom column, a row
        /// outside 0..Count-1, a negative column or a width of 1 or less. The renderer's filter is
        /// prepared before the grid position is converted to the ID passed to GetFeature, and the
        /// image is drawn in the map's units with the column model's draw mode.
        /// </summary>
        public override System.Drawing.Image GetFeatureImage(int columnIndex, int rowIndex, int width) {
            IFeatureLayer layer = relations.Table as IFeatureLayer;
            if (layer == null)
                throw new ApplicationException(ResourceLoader.LookupString(16016));

            if (!Columns[columnIndex].IsCustom)
                return null;
            if (rowIndex < 0 || rowIndex >= Count || columnIndex < 0)
                return null;
            if (width <= 1)
                return null;

            IFeatureRenderer renderer = ((IGeoFeatureLayer)relations.Table).Renderer;
            renderer.PrepareFilter(relations.FeatureClass, new QueryFilterClass());
            IFeature feature = relations.FeatureClass.GetFeature(rowSelection.PositionToRowIndex(rowIndex));

            return featureDrawer.RenderFeatureImage(columnModel.DrawImageMode, renderer, feature, width, Map.MapUnits);
        }

        /// <summary>
        /// Acts only on raster columns within range, opening a modeless raster editor at the click
        /// point; editing is allowed only when the grid is writable and the column is editable.
        /// </summary>
        public override void OnCellMouseDown(int columnIndex, int rowIndex, System.Drawing.Point location) {
            if (columnIndex < 0 || rowIndex < 0 || rowIndex >= Count || Columns[columnIndex].FieldType != ViewState.Raster)
                return;

            EditRasterValueForm form = new EditRasterValueForm();
            form.TopMost = true;
            if (!location.IsEmpty)
                form.Location = location;
            form.AllowEdit = !IsReadOnly && Columns[columnIndex].IsEditable;
            IRow row = GetRow(rowIndex);
            form.Row = row;
            form.RowIndex = columnIndex;
            form.Application = application;
            form.RasterValue = row.get_Value(columnIndex) as IRasterValue;
            form.RasterDefinition = ((IField2)relations.Table.Fields.get_Field(columnIndex)).RasterDef;

            // Applied writes DBNull to the cell and clears the form's value.
            EventHandler appliedHandler = (sender, e) => {
                WriteCellValue(rowIndex, columnIndex, DBNull.Value);
                ((EditRasterValueForm)sender).RasterValue = null;
            };
            // A new dataset is wrapped in a raster value with the chosen compression type, plus
            // quality when one is given. After the write, the row is read again so the form shows
            // the value as stored.
            RowChangedEventHandler datasetChangedHandler = (sender, e) => {
                IRasterStorageDef storageDef = new RasterStorageDefClass();
                storageDef.CompressionType = e.CompressionType;
                if (e.CompressionQuality.HasValue)
                    storageDef.CompressionQuality = e.CompressionQuality.Value;
                IRasterValue rasterValue = new RasterValueClass();
                rasterValue.RasterStorageDef = storageDef;
                rasterValue.RasterDataset = e.Dataset;
                WriteCellValue(rowIndex, columnIndex, rasterValue);
                IRow changedRow = GetRow(rowIndex);
                ((EditRasterValueForm)sender).RasterValue = changedRow.get_Value(columnIndex) as IRasterValue;
            };
            // Declared before assignment so the lambda can refer to itself when detaching; all
            // three handlers are removed once the form closes, so the form keeps no references to
            // them.
            FormClosedEventHandler closedHandler = null;
            closedHandler = (sender, e) => {
                EditRasterValueForm closedForm = (EditRasterValueForm)sender;
                if (closedForm != null) {
                    closedForm.DatasetChanged -= datasetChangedHandler;
                    closedForm.Applied -= appliedHandler;
                    closedForm.FormClosed -= closedHandler;
                }
                // The owner is activated again only after a user close, and only while the grid's
                // handle exists and the owning form is visible and not disposed.
                if (e.CloseReason != CloseReason.UserClosing || !Grid.IsHandleCreated)
                    return;
                Form owner = Grid.FindForm();
                if (owner != null && !owner.Disposing && !owner.IsDisposed && owner.Visible)
                    owner.Activate();
            };

            form.DatasetChanged += datasetChangedHandler;
            form.Applied += appliedHandler;
            form.FormClosed += closedHandler;
            form.Show(Grid);
        }

        /// <summary>
        /// After the base scroll, the row's values are loaded into item, the buffer that
        /// SetCellValue edits and SetLoadingState writes.
        /// </summary>
        public override void ScrollToRow(int rowIndex, int imageWidth = -1) {
            base.ScrollToRow(rowIndex, imageWidth);
            item = ReadRowValues(rowIndex, imageWidth);
        }

        /// <summary>
        /// Returns one value per column, in column order. Custom columns get a rendered feature
        /// image; every other column reads the row's field at the same index, so non-custom column
        /// indexes must match field indexes.
        /// </summary>
        internal RowItem ReadRowValues(int rowIndex, int imageWidth = -1) {
            RowItem values = new RowItem();
            IRow row = GetRow(rowIndex);
            for (int i = 0; i < Columns.Count; i++) {
                object value;
                if (Columns[i].IsCustom) {
                    value = GetFeatureImage(i, rowIndex, imageWidth - 1);
                } else {
                    value = row.get_Value(i);
                }
                values.Add(value);
            }
            return values;
        }

        /// <summary>
        /// Needs a buffered row, which ScrollToRow or RefreshAll provides; otherwise it throws.
        /// </summary>
        public override void SetCellValue(int columnIndex, object value) {
            if (columnIndex < 0 || columnIndex >= Columns.Count)
                throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(3168));
            if (item == null)
                throw new ApplicationException(ResourceLoader.LookupString(16076));
            ApplyRowValue(item, columnIndex, value);
        }

        /// <summary>
        /// Stores the value, and when the subtype column changes on a row that already had a
        /// subtype, resets dependent fields. For each non-custom, non-OID column, a non-null
        /// default of the new subtype replaces the value. Null cells stay null, and a value is kept
        /// if the new subtype's domain is not coded. Otherwise the value is replaced by the empty
        /// default when the old domain was not coded or its items differ. Example: with coded
        /// domain A under subtype 1 and a domain with other items under subtype 2, a cell holding
        /// an A code is emptied.
        /// </summary>
        internal void ApplyRowValue(RowItem row, int columnIndex, object value) {
            object oldValue = row[columnIndex];
            row[columnIndex] = value;

            if (Columns[columnIndex].FieldType != ViewState.Subtype)
                return;
            // A null previous subtype, as on a row being created, skips the reset so values
            // already entered are kept.
            if (!subtypeLookup.HasSubtypes || GeoExtensions.IsNullOrDBNull(oldValue))
                return;

            IRowBuffer buffer = relations.Table.CreateRowBuffer();
            // The value must be a boxed short for these casts to succeed.
            subtypeLookup.ApplySubtype(buffer as IRowSubtypes, (short)value);
            for (int i = 0; i < Columns.Count; i++) {
                ColumnInfo column = Columns[i];
                if (column.IsCustom || column.IsOid)
                    continue;
                object defaultValue = buffer.get_Value(i);
                if (!GeoExtensions.IsNullOrDBNull(defaultValue)) {
                    row[i] = defaultValue;
                    continue;
                }
                if (GeoExtensions.IsNullOrDBNull(row[i]))
                    continue;
                DomainModel newDomain = subtypeLookup.GetDomainPresenter(new short?((short)value), column.Name);
                if (!DomainModel.HasCodedValues(newDomain))
                    continue;
                DomainModel oldDomain = subtypeLookup.GetDomainPresenter(new short?((short)oldValue), column.Name);
                if (!DomainModel.HasCodedValues(oldDomain)) {
                    row[i] = defaultValue;
                    continue;
                }
                if (!GeoExtensions.HasSameElements(newDomain.GetComboItems(column.IsNullable), oldDomain.GetComboItems(column.IsNullable))) {
                    row[i] = defaultValue;
                }
            }
        }

        /// <summary>
        /// Replaces one cell of the row with its default value: the row's own subtype supplies
        /// defaults, except when the subtype column itself is the target, which takes the default
        /// subtype's default. The value stays in the buffer until SetLoadingState writes it.
        /// </summary>
        public override void SelectRange(int columnIndex, int rowIndex) {
            ScrollToRow(rowIndex, 0);
            IRowBuffer buffer = relations.SourceTable.CreateRowBuffer();
            if (subtypeLookup.HasSubtypes && Columns[columnIndex].FieldType != ViewState.Subtype) {
                subtypeLookup.ApplySubtype(buffer as IRowSubtypes, (short)item[subtypeLookup.SubtypeFieldIndex]);
            } else {
                subtypeLookup.ApplyDefaultSubtype(buffer as IRowSubtypes);
            }
            SetCellValue(columnIndex, buffer.get_Value(columnIndex));
        }

        /// <summary>
        /// Writes the buffered row back, inserting when isNew is true. Without isNew,
        /// CurrentRowIndex2 must be below Count, and it must never be negative. If editing is not
        /// active, nothing is written. A failed write aborts the edit operation and rethrows; a
        /// success closes it with the label for a new row or for a changed row.
        /// </summary>
        public override void SetLoadingState(bool isNew) {
            if (CurrentRowIndex2 >= Count && !isNew)
                throw new ArgumentException(string.Format(ResourceLoader.LookupString(15976), Count), ResourceLoader.LookupString(16257));
            if (CurrentRowIndex2 < 0)
                throw new ApplicationException(ResourceLoader.LookupString(16267));
            if (!editScope.RefreshEditState())
                return;
            try {
                rowSelection.WriteRow(isNew, CurrentRowIndex2, item);
            } catch {
                editScope.EndOperation(true, "");
                throw;
            }
            editScope.EndOperation(false, isNew ? Resources.StringResource07 : Resources.StringResource08);
        }

        /// <summary>
        /// Writes one cell directly, bypassing the buffer, with the same edit-operation handling as
        /// SetLoadingState; the raster form's handlers use it.
        /// </summary>
        private void WriteCellValue(int rowIndex, int columnIndex, object value) {
            if (!editScope.RefreshEditState())
                return;
            try {
                rowSelection.SetCellValue(rowIndex, columnIndex, value);
            } catch {
                editScope.EndOperation(true, "");
                throw;
            }
            editScope.EndOperation(false, Resources.StringResource08);
        }

        /// <summary>
        /// Prepares the buffer for a new row. Each column starts as DBNull and takes the default
        /// subtype's default value when one exists. Custom columns, OID columns, columns past the
        /// buffer's field count and null defaults are left as DBNull.
        /// </summary>
        public override void RefreshAll() {
            base.RefreshAll();
            IRowBuffer buffer = relations.SourceTable.CreateRowBuffer();
            subtypeLookup.ApplyDefaultSubtype(buffer as IRowSubtypes);
            for (int i = 0; i < Columns.Count; i++) {
                item.Add(DBNull.Value);
                if (Columns[i].IsCustom || i >= buffer.Fields.FieldCount || GeoExtensions.IsNullOrDBNull(buffer.get_Value(i)))
                    continue;
                if (Columns[i].IsOid)
                    continue;
                item[i] = buffer.get_Value(i);
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure returns. A non-nullable column rejects blank
        /// values and resource text 12976. GUID columns must parse as GUIDs, and string columns
        /// must fit MaxLength. A column-model rule failure gives Invalid. Finally, when subtypes
        /// exist and AutoValidate is on, the value must fall inside the subtype's range domain.
        /// Messages report 1-based positions; for example, 12 characters in a string column with
        /// MaxLength 10 at column index 2, row index 0 cite column 3, row 1.
        /// </summary>
        public override ScaleLevel GetCellDisplay(int columnIndex, int rowIndex, object value, out string message) {
            ColumnInfo column = Columns[columnIndex];
            if (!column.IsNullable) {
                if (GeoExtensions.IsBlankValue(value) || value.Equals(ResourceLoader.LookupString(12976))) {
                    message = string.Format(Resources.StringResource12, columnIndex + 1, rowIndex + 1);
                    return ScaleLevel.FormatError;
                }
            }

            Guid guid;
            if (column.EsriType == (int)esriFieldType.esriFieldTypeGUID && !GeoExtensions.TryParseGuid(value.ToString(), out guid)) {
                message = string.Format(Resources.StringResource11, columnIndex + 1, rowIndex + 1);
                return ScaleLevel.FormatError;
            }
            if (column.EsriType == (int)esriFieldType.esriFieldTypeString && value.ToString().Length > Columns[columnIndex].MaxLength) {
                message = string.Format(Resources.StringResource166, columnIndex + 1, rowIndex + 1, Columns[columnIndex].MaxLength);
                return ScaleLevel.FormatError;
            }
            if (columnModel.TryValidateValue(columnIndex, rowIndex, value, out message))
                return ScaleLevel.Invalid;
            if (!subtypeLookup.HasSubtypes)
                return ScaleLevel.Valid;

            // Without a buffered row, the subtype comes from the table row; otherwise the buffer's
            // subtype is used, so an unsaved subtype change already applies.
            DomainModel domain = CurrentRowIndex2 == -1
                ? subtypeLookup.GetDomainPresenter(rowSelection.GetSubtypeCode(rowIndex), column.Name)
                : subtypeLookup.GetDomainPresenter(item, column.Name);
            if (!relations.CharacteristicsCopier.AutoValidate || value.Equals(ResourceLoader.LookupString(12976)))
                return ScaleLevel.Valid;
            // The range check casts the value to string.
            if (DomainModel.HasRange(domain) && !domain.IsValidValue((string)value)) {
                message = string.Format(Resources.StringResource167, columnIndex + 1, rowIndex + 1, domain.MinValue, domain.MaxValue);
                return ScaleLevel.Invalid;
            }
            return ScaleLevel.Valid;
        }

        /// <summary>
        /// Validates and writes one cell in a single step, as for a paste, and requires that no row
        /// is buffered. Only FormatError stops the write; an Invalid result still lets the value be
        /// written. An InvalidCastException raised during validation is reported as a FormatError
        /// with its message.
        /// </summary>
        public override ScaleLevel GetCellDisplayValue(int columnIndex, int rowIndex, object value, out string message) {
            if (CurrentRowIndex2 != -1)
                throw new ApplicationException(ResourceLoader.LookupString(16213));

            try {
                if (GetCellDisplay(columnIndex, rowIndex, value, out message) == ScaleLevel.FormatError)
                    return ScaleLevel.FormatError;
            } catch (InvalidCastException e) {
                message = e.Message;
                return ScaleLevel.FormatError;
            }

            // For the duration of the write, Cache records this action and its initiator; the
            // event handlers read Cache entries to tell where a change came from.
            using (Cache.SetTemporary(ActionType.ContextMenuPaste, Initiator.ArcMap)) {
                // A row index equal to Count means a new row: RefreshAll fills the buffer with
                // defaults instead of loading an existing row.
                bool isNew = rowIndex == Count;
                if (isNew) {
                    RefreshAll();
                } else {
                    ScrollToRow(rowIndex, 0);
                }
                SetCellValue(columnIndex, value);
                try {
                    try {
                        SetLoadingState(isNew);
                    } catch (COMException e) {
                        // This one COM error code is turned into a resource message and a
                        // FormatError; any other COM error propagates.
                        if (e.ErrorCode == -2147217395) {
                            message = Resources.StringResource30;
                            return ScaleLevel.FormatError;
                        }
                        throw;
                    }
                } finally {
                    // Resetting here returns the grid to unbuffered mode even when the write fails
                    // or returns early.
                    CurrentRowIndex2 = -1;
                }
            }
            return ScaleLevel.Valid;
        }

        /// <summary>
        /// The setter ignores the same list instance and any list holding the same positions in a
        /// different order; for example, [3, 1] matches [1, 3]. Otherwise it copies the positions,
        /// updates the highlight and, unless selected-only mode is on, pushes the selection to the
        /// map. The change is recorded as grid-initiated, so OnSelectionChanged does not rebuild
        /// the grid selection in response.
        /// </summary>
        public override IList<int> SelectedRows2 {
            get { return rowSelection.Selection; }
            set {
                if (ReferenceEquals(rowSelection.Selection, value))
                    return;
                if (rowSelection.Selection.Count == value.Count &&
                        rowSelection.Selection.OrderBy(index => index).SequenceEqual(value.OrderBy(index => index)))
                    return;

                using (Cache.SetTemporary(ActionType.ChangeSelectedRows, Initiator.AttributeGrid)) {
                    rowSelection.Selection = value.ToList();
                    UpdateHighlight();
                    if (IsModified)
                        return;
                    SyncSelectionToMap();
                }
            }
        }

        /// <summary>
        /// The most specific interface is tested first, so a geo feature layer reports all three
        /// layer flags rather than stopping at Layer.
        /// </summary>
        public override SourceType DataSourceType {
            get {
                if (relations.Table is IGeoFeatureLayer)
                    return SourceType.Layer | SourceType.FeatureLayer | SourceType.GeoFeatureLayer;
                if (relations.Table is IFeatureLayer)
                    return SourceType.Layer | SourceType.FeatureLayer;
                if (relations.Table is IStandaloneTable)
                    return SourceType.StandaloneTable;
                if (relations.Table is ILayer)
                    return SourceType.Layer;
                return SourceType.Unknown;
            }
        }

        /// <summary>
        /// Always returns AttributeFlags.None.
        /// </summary>
        public override AttributeFlags NoSelectionIndex {
            get {
                AttributeFlags flags = AttributeFlags.None;
                return flags;
            }
        }

        /// <summary>
        /// Object IDs of the selected rows, as computed by rowSelection.
        /// </summary>
        public override IList<int> PinnedRows {
            get { return rowSelection.GetSelectedOids(); }
        }

        public override IStyleScheme SearchFilter {
            get { return relations.CharacteristicsCopier; }
        }

        /// <summary>
        /// FindReplace opens or activates the dialog first, and the command is then still passed to
        /// the command handler, whose result is returned.
        /// </summary>
        public override bool TryApplyFilter(TokenKind command) {
            if (command == TokenKind.FindReplace)
                ShowFindReplace();
            return commandHandler.HandleCommand(command);
        }

        public override bool IsSortingEnabled {
            get { return sortingEnabled; }
            // One assignment sets both the field and commandHandler.ShowAliasNames.
            set { commandHandler.ShowAliasNames = sortingEnabled = value; }
        }

        /// <summary>
        /// ReadOnly changes the columns search may edit: true removes the column and false adds it.
        /// Visible updates the field info, the column and the columns search looks in. Search
        /// updates happen only after find and replace has been opened; other kinds are ignored.
        /// </summary>
        public override void SetColumnFormat(int columnIndex, ItemKind kind, bool value) {
            switch (kind) {
                case ItemKind.ReadOnly:
                    if (search == null)
                        return;
                    search.NeedsRefresh = true;
                    search.UpdateEditColumn(Columns[columnIndex], value ? SortDirection.Removed : SortDirection.Added);
                    return;
                case ItemKind.Visible:
                    GetFieldInfo(columnIndex).Visible = value;
                    Columns[columnIndex].IsVisible = value;
                    if (search == null)
                        return;
                    search.NeedsRefresh = true;
                    search.UpdateSearchColumn(Columns[columnIndex], value ? SortDirection.Added : SortDirection.Removed);
                    return;
                default:
                    return;
            }
        }

        public override ContextMenuStrip GetCellContextMenu(int columnIndex, int rowIndex, DataGridViewTextBoxEditingControl editingControl = null) {
            return contextMenus.GetCellContextMenu(columnIndex, rowIndex, editingControl);
        }

        /// <summary>
        /// The setter drops options on columns that IsEditableField rejects (custom, geometry,
        /// blob, raster, XML), then re-sorts the rows and raises the change event.
        /// </summary>
        public override IList<SortingOption> SortingOptions2 {
            get { return base.SortingOptions2; }
            set {
                List<SortingOption> options = value.Where(option => IsEditableField(option.ColumnIndex)).ToList();
                base.SortingOptions2 = options;
                RefreshRows();
                OnSortingOptionsChanged();
            }
        }

        /// <summary>
        /// One label per RelQueryTable in the chain; the list is empty when the table is not
        /// related.
        /// </summary>
        public override IList<string> ColumnNames {
            get {
                if (!relations.IsRelated)
                    return new List<string>();
                int count = relations.RelQueryTableCount;
                List<string> names = new List<string>(count);
                for (int i = 0; i < count; i++) {
                    names.Add(relations.GetRelationLabel(i));
                }
                return names;
            }
        }

        public override IList<NamedFlag> ItemList {
            get {
                if (!relations.HasRelationships)
                    return new List<NamedFlag>();
                return relations.GetRelationshipKeys();
            }
        }

        /// <summary>
        /// Passes the chosen index to relations.UpdateDisplayJoin.
        /// </summary>
        public override void OnItemActivated(int index) {
            relations.UpdateDisplayJoin(index);
        }

        /// <summary>
        /// Passes the relation to relations.RemoveRelationship.
        /// </summary>
        public override void AddHighlight(NamedFlag relation) {
            relations.RemoveRelationship(relation);
        }

        /// <summary>
        /// Gathers the source rows: every visible row in selected-only mode, otherwise the selected
        /// rows. It then finds the objects related through the relationship class. An active
        /// relation looks at the destination class and an inactive one at the origin class. Each
        /// view the table manager returns for that class then shows only the related IDs.
        /// </summary>
        public override void RemoveHighlight(NamedFlag relation) {
            IRelationshipClass relationshipClass = relations.GetRelationship(relation);
            IObjectClass relatedClass = relation.IsActive ? relationshipClass.DestinationClass : relationshipClass.OriginClass;

            ISet objects = new SetClass();
            int count = IsModified ? Count : SelectedRows2.Count;
            for (int i = 0; i < count; i++) {
                objects.Add(GetRow(IsModified ? i : SelectedRows2[i]));
            }
            ISet relatedObjects = relationshipClass.GetObjectsRelatedToObjectSet(objects);

            List<int> relatedIds = new List<int>(relatedObjects.Count);
            relatedIds.AddRange(AppUtils.ToEnumerable(relatedObjects).OfType<IRow>().Select(row => row.OID));

            IEnumerable<AttributeGridPresenter> views = tableManager.EnumerateViews(relatedClass, (IAttributeTable)relations.Table);
            foreach (AttributeGridPresenter view in views) {
                view.ShowSelectedOnly(relatedIds);
            }
        }

        /// <summary>
        /// Custom columns and geometry, blob, raster and XML fields return false; every other field
        /// type returns true.
        /// </summary>
        internal bool IsEditableField(int columnIndex) {
            ColumnInfo column = Columns[columnIndex];
            if (column.IsCustom)
                return false;
            if (column.EsriType == (int)esriFieldType.esriFieldTypeGeometry ||
                    column.EsriType == (int)esriFieldType.esriFieldTypeBlob ||
                    column.EsriType == (int)esriFieldType.esriFieldTypeRaster)
                return false;
            return column.EsriType != (int)esriFieldType.esriFieldTypeXML;
        }

        #endregion

        #region Map navigation and selection

        /// <summary>
        /// Does nothing for tables. The IDs come from one grid row when rowIndex is 0 or more, from
        /// the map selection when useMapSelection is true, or else from the grid selection. An
        /// empty extent returns without zooming.
        /// </summary>
        internal void ZoomToSelection(bool useMapSelection, int rowIndex = -1) {
            if (relations.FeatureLayer == null)
                return;

            ISelectionSet selection;
            if (rowIndex >= 0) {
                selection = relations.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                selection.Add(rowSelection.PositionToRowIndex(rowIndex));
            } else if (useMapSelection) {
                selection = ((IFeatureSelection)relations.Table).SelectionSet;
            } else {
                selection = relations.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                GeoExtensions.AddIds(selection, rowSelection.Selection.Select(index => rowSelection.PositionToRowIndex(index)));
            }

            IEnvelope extent = RowSelection.ComputeExtent(selection);
            if (GeometryUtils.IsNullOrEmpty(extent))
                return;

            // An extent smaller than the XY tolerance in both directions, such as a single point,
            // grows by a fortieth of the layer extent's width and height; for example, a layer
            // 4000 units wide adds 100. Larger extents are scaled by 1.1 around their center.
            double tolerance = XYResolution;
            if (Math.Abs(extent.Height) < tolerance && Math.Abs(extent.Width) < tolerance) {
                IEnvelope layerExtent = ((IGeoDataset)Layer).Extent;
                extent.Expand(layerExtent.Width / 40d, layerExtent.Height / 40d, false);
            } else {
                extent.Expand(1.1, 1.1, true);
            }

            IActiveView activeView = relations.ActiveView;
            // The extent is projected into the view's spatial reference before it is assigned, so
            // layers stored in another coordinate system still zoom correctly.
            extent.Project(activeView.Extent.SpatialReference);
            activeView.Extent = extent;
            activeView.Refresh();
        }

        /// <summary>
        /// Keeps the current scale and only moves the view center to the feature's representative
        /// point.
        /// </summary>
        internal void ZoomToFeature(int rowIndex) {
            if (relations.FeatureLayer == null)
                return;
            IFeature feature = relations.FeatureClass.GetFeature(rowSelection.PositionToRowIndex(rowIndex));
            IEnvelope extent = ActiveView.Extent;
            extent.CenterAt(GeoExtensions.GetRepresentativePoint(feature));
            ActiveView.Extent = extent;
            ActiveView.Refresh();
        }

        /// <summary>
        /// Flashes the feature's shape in green on the screen display for 500 ms.
        /// </summary>
        internal void FlashFeature(int rowIndex) {
            if (relations.FeatureLayer == null)
                return;
            IGeometry shape = relations.FeatureClass.GetFeature(rowSelection.PositionToRowIndex(rowIndex)).Shape;
            GeoExtensions.FlashGeometry(shape, ColorExtensions.ToRgbColor(System.Drawing.Color.Green), ActiveView.ScreenDisplay as IScreenDisplay2, 500);
        }

        /// <summary>
        /// A null collection throws; an empty one does nothing. Null entries and custom columns are
        /// filtered out before the fields are dropped by name. The grid is reattached whenever at
        /// least one field was deleted, even if the executor threw afterwards.
        /// </summary>
        internal void DropColumns(ICollection<ColumnInfo> columns) {
            if (columns == null)
                throw new ArgumentNullException(ResourceLoader.LookupString(15513));
            if (columns.Count == 0)
                return;

            DropMultipleFieldsExecutor executor = new DropMultipleFieldsExecutor();
            try {
                executor.Table = relations.BaseTable;
                executor.Fields = columns.Where(column => column != null && !column.IsCustom).Select(column => column.Name).ToList();
                executor.Execute(null);
            } finally {
                if (executor.DeletedFieldCount > 0)
                    RestartRefresh();
            }
        }

        /// <summary>
        /// Outside selected-only mode, any selected position counts. In that mode, the visible row
        /// count must exceed 0 when read-only and 1 when editable; for example, an editable grid
        /// with Count 1 returns false.
        /// </summary>
        internal bool HasSelectedRows {
            get {
                if (!IsModified)
                    return SelectedRows2.Count > 0;
                return Count > (IsReadOnly ? 0 : 1);
            }
        }

        /// <summary>
        /// Selected-only mode is turned off first because the SelectedRows2 setter pushes the
        /// selection to the map only when that mode is off. Object IDs are converted to positions,
        /// and then the mode is turned back on.
        /// </summary>
        internal void ShowSelectedOnly(IList<int> rowIds) {
            if (rowIds == null)
                return;
            IsModified = false;
            SelectedRows2 = rowIds.Select(id => rowSelection.RowIndexToPosition(id)).ToList();
            IsModified = true;
            OnShowingOnlySelectedChangedDatasource(true);
        }

        /// <summary>
        /// For feature layers, the selection phase is redrawn before and after the change so both
        /// the old and the new selection repaint. The change is recorded as coming from the map, so
        /// OnSelectionChanged rebuilds the grid selection.
        /// </summary>
        internal void SelectByFilter(IQueryFilter filter, esriSelectionResultEnum method) {
            using (Cache.SetTemporary(ActionType.ChangeSelectedRows, Initiator.ArcMap)) {
                if (relations.FeatureLayer != null) {
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                    ((IFeatureSelection)relations.Table).SelectFeatures(filter, method, false);
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                    UpdateHighlight();
                } else if (relations.Table != null) {
                    ((ITableSelection)relations.Table).SelectRows(filter, method, false);
                }
            }
        }

        internal void SelectRow(int rowIndex, esriSelectionResultEnum method) {
            IQueryFilter filter = new QueryFilterClass();
            // The where clause is built from resource format 15489, filled with the OID field name
            // and the row's converted ID.
            filter.WhereClause = string.Format(ResourceLoader.LookupString(15489), relations.Table.OIDFieldName, rowSelection.PositionToRowIndex(rowIndex));
            SelectByFilter(filter, method);
        }

        /// <summary>
        /// Converts the given grid positions to an ID set and combines it with the table's current
        /// selection using the given set operation, such as a union or a difference. The result
        /// replaces the selection, and the map and highlight are redrawn.
        /// </summary>
        internal void CombineSelection(IList<int> rows, esriSetOperation operation) {
            using (Cache.SetTemporary(ActionType.ChangeSelectedRows, Initiator.ArcMap)) {
                if (relations.FeatureLayer != null) {
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                }
                ITableSelection tableSelection = (ITableSelection)relations.Table;
                ISelectionSet selection = relations.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                GeoExtensions.AddIds(selection, rows.Select(index => rowSelection.PositionToRowIndex(index)));
                ISelectionSet result;
                tableSelection.SelectionSet.Combine(selection, operation, out result);
                tableSelection.SelectionSet = result;
                if (relations.FeatureLayer != null) {
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                }
                UpdateHighlight();
            }
        }

        /// <summary>
        /// Clears the layer's or table's selection, redrawing the map selection for layers, and
        /// throws when there is no table.
        /// </summary>
        internal void BuildSortExpression() {
            using (Cache.SetTemporary(ActionType.ChangeSelectedRows, Initiator.ArcMap)) {
                if (relations.FeatureLayer != null) {
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                    ((IFeatureSelection)relations.Table).Clear();
                    relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, relations.FeatureLayer, null);
                    UpdateHighlight();
                } else if (relations.Table != null) {
                    ((ITableSelection)relations.Table).Clear();
                } else {
                    throw new ApplicationException(ResourceLoader.LookupString(13902));
                }
            }
        }

        /// <summary>
        /// Replaces the table's selection with the grid's selected positions, converted to IDs. It
        /// does nothing in selected-only mode or when the table does not support selection. The
        /// view's selection phase is redrawn before and after.
        /// </summary>
        private void SyncSelectionToMap() {
            if (IsModified)
                return;
            ITable table = relations.Table;
            ITableSelection tableSelection = table as ITableSelection;
            if (table == null || tableSelection == null)
                return;

            IActiveView activeView = relations.ActiveView;
            IFeatureLayer layer = relations.FeatureLayer;
            if (layer != null && activeView != null)
                activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, layer, null);

            ISelectionSet selection = table.Select(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
            GeoExtensions.AddIds(selection, rowSelection.Selection.Select(index => rowSelection.PositionToRowIndex(index)));
            tableSelection.SelectionSet = selection;

            if (layer != null && activeView != null)
                activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, layer, null);
        }

        /// <summary>
        /// In selected-only mode the drawer receives the highlighted object IDs; otherwise its list
        /// is emptied, so no features stay highlighted. The graphics phase is always redrawn for
        /// feature layers.
        /// </summary>
        private void UpdateHighlight() {
            IFeatureLayer layer = relations.FeatureLayer;
            if (layer == null)
                return;
            if (IsModified) {
                featureDrawer.ObjectIds = rowSelection.GetHighlightedOids();
            } else {
                featureDrawer.ObjectIds.Clear();
            }
            relations.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, layer, null);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A deleted row of the base class is removed from the grid and from search matches. When
        /// the grid started the deletion, related or joined rows are not refreshed. Otherwise a
        /// joined row re-sorts in the background, and a related row only raises a data change.
        /// </summary>
        private void OnDeleteFeature(IObject obj) {
            if (relations.IsBaseClass(obj.Class)) {
                if (search != null)
                    search.UpdateRowMatch(obj.OID, SortDirection.Removed);
                rowSelection.RemoveRow(obj.OID);
                OnChangedDataInDatasource();
            }
            if (Cache[ActionType.DeleteRows] == Initiator.AttributeGrid)
                return;

            switch (relations.GetRelatedRowStatus(obj)) {
                case PageAlignment.Joined:
                    BackgroundTask.RunBackgroundWork((sender, e) => RefreshRows());
                    return;
                case PageAlignment.Related:
                    OnChangedDataInDatasource();
                    return;
                default:
                    return;
            }
        }

        private void OnChangeFeature(IObject obj) {
            PageAlignment status;
            // status is assigned only when the object is not from the base class; the base-class
            // branch returns before status is read.
            if (relations.IsBaseClass(obj.Class) || (status = relations.GetRelatedRowStatus(obj)) == PageAlignment.Related) {
                if (search != null)
                    BackgroundTask.RunBackgroundWork((sender, e) => search.UpdateRowMatch(obj.OID, SortDirection.Changed));
                OnChangedDataInDatasource();
                return;
            }
            if (status != PageAlignment.Joined)
                return;
            // When the grid is read-only, the refresh runs in the background; during editing it
            // runs immediately, so the grid is current before further edits.
            if (IsReadOnly) {
                BackgroundTask.RunBackgroundWork((sender, e) => RefreshRows());
                return;
            }
            RefreshRows();
        }

        /// <summary>
        /// A new base-class row is added only if it is missing, then recorded as a search match
        /// before the data change is raised; joined and related rows are handled as in
        /// OnChangeFeature.
        /// </summary>
        private void OnCreateFeature(IObject obj) {
            if (relations.IsBaseClass(obj.Class)) {
                rowSelection.AddRowIfMissing(obj.OID);
                if (search != null)
                    search.UpdateRowMatch(obj.OID, SortDirection.Added);
                OnChangedDataInDatasource();
            }

            switch (relations.GetRelatedRowStatus(obj)) {
                case PageAlignment.Joined:
                    if (IsReadOnly) {
                        BackgroundTask.RunBackgroundWork((sender, e) => RefreshRows());
                        return;
                    }
                    RefreshRows();
                    return;
                case PageAlignment.Related:
                    OnChangedDataInDatasource();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Re-sorts the rows and then notifies the grid that the data changed.
        /// </summary>
        internal void RefreshRows() {
            rowSelection.ApplySort();
            OnChangedDataInDatasource();
        }

        internal void RefreshRelationships() {
            relations.LoadRelationships();
            OnRelatesCollectionChanged();
        }

        /// <summary>
        /// Reloads table settings and subtypes, then rebuilds the combo lists of every domain
        /// column from its field's current domain before the grid redraws.
        /// </summary>
        internal void RefreshGridLook() {
            relations.SyncTableCharacteristics();
            subtypeLookup.Reload();
            for (int i = 0; i < Columns.Count; i++) {
                if (Columns[i].FieldType != ViewState.Domain)
                    continue;
                DomainModel domain = new DomainModel(this, relations.Table.Fields.get_Field(i).Domain);
                Columns[i].ComboBoxItems = domain.GetComboItems(Columns[i].IsNullable);
            }
            OnGridLookChanged();
            OnChangedDataInDatasource();
        }

        /// <summary>
        /// The timer is stopped for the whole reattach and started again afterwards.
        /// </summary>
        internal void RestartRefresh() {
            refreshTimer.Stop();
            AttachGrid(false, Grid);
            OnFullRefreshNeeded();
            refreshTimer.Start();
        }

        /// <summary>
        /// Does nothing if already read-only. Otherwise it re-sorts, marks search for refresh,
        /// switches to read-only and resets the search matches for a read-only grid.
        /// </summary>
        private void OnStopEditing(bool save) {
            if (IsReadOnly)
                return;
            rowSelection.ApplySort();
            InvalidateSearch();
            IsReadOnly = true;
            OnGridReadonlyChangedDatasource(true);
            if (search != null)
                search.ResetMatches(false);
        }

        /// <summary>
        /// Editing is enabled only when the editor's workspace is the same object as the dataset's
        /// workspace; a session on another workspace leaves the grid read-only.
        /// </summary>
        private void OnStartEditing() {
            if (!IsReadOnly)
                return;
            IWorkspace editWorkspace = relations.Editor.EditWorkspace;
            IWorkspace workspace = relations.Dataset.Workspace;
            if (editWorkspace != workspace)
                return;
            rowSelection.ApplySort();
            InvalidateSearch();
            IsReadOnly = false;
            OnGridReadonlyChangedDatasource(false);
            if (search != null)
                search.ResetMatches(true);
        }

        /// <summary>
        /// For feature layers, the status bar shows the map's selection count. The grid selection
        /// is rebuilt only when the change did not come from the grid itself, which prevents the
        /// grid from reloading its own selection.
        /// </summary>
        private void OnSelectionChanged() {
            if (relations.FeatureLayer != null) {
                IStatusBar statusBar = application.StatusBar;
                statusBar.set_Message(0, string.Format(Resources.StringResource10, relations.ActiveView.FocusMap.SelectionCount));
            }
            if (Cache[ActionType.ChangeSelectedRows] != Initiator.AttributeGrid) {
                rowSelection.RebuildSelection();
                OnDataSourceSelectionChanged();
            }
        }

        /// <summary>
        /// The editor's events keep rows and the read-only state current; the view's selection
        /// events keep the grid's selection in step with the map.
        /// </summary>
        private void SubscribeEvents() {
            // Either cast may give null, and then that group of events is not hooked.
            IEditEvents_Event editEvents = relations.Editor as IEditEvents_Event;
            if (editEvents != null) {
                editEvents.OnCreateFeature += OnCreateFeature;
                editEvents.OnChangeFeature += OnChangeFeature;
                editEvents.OnDeleteFeature += OnDeleteFeature;
                editEvents.OnStartEditing += OnStartEditing;
                editEvents.OnStopEditing += OnStopEditing;
            }
            IActiveViewEvents_Event viewEvents = relations.ActiveView as IActiveViewEvents_Event;
            if (viewEvents != null)
                viewEvents.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Detaches the same handlers SubscribeEvents attached, using the same null checks.
        /// </summary>
        private void UnsubscribeEvents() {
            IEditEvents_Event editEvents = relations.Editor as IEditEvents_Event;
            if (editEvents != null) {
                editEvents.OnCreateFeature -= OnCreateFeature;
                editEvents.OnChangeFeature -= OnChangeFeature;
                editEvents.OnDeleteFeature -= OnDeleteFeature;
                editEvents.OnStartEditing -= OnStartEditing;
                editEvents.OnStopEditing -= OnStopEditing;
            }
            IActiveViewEvents_Event viewEvents = relations.ActiveView as IActiveViewEvents_Event;
            if (viewEvents != null)
                viewEvents.SelectionChanged -= OnSelectionChanged;
        }

        private void OnDatasetChanged(object sender) {
            RestartRefresh();
        }

        /// <summary>
        /// Stops the timer during the check and restarts it in finally, even after an exception.
        /// The light path runs when HasConsistentChain is false and the non-custom column count
        /// still equals the field count: column changes are committed, and if that reports nothing
        /// handled, unregistered relationships are reloaded. Any other case reattaches fully; for
        /// example, 5 non-custom columns against 6 fields after a field was added.
        /// </summary>
        public void RefreshIfColumnsChanged() {
            refreshTimer.Stop();
            try {
                if (!relations.HasConsistentChain() && Columns.Count(column => !column.IsCustom) == relations.Table.Fields.FieldCount) {
                    if (columnModel.CommitColumnChanges())
                        return;
                    if (relations.HasUnregisteredRelationships())
                        RefreshRelationships();
                    return;
                }
                RestartRefresh();
            } finally {
                refreshTimer.Start();
            }
        }

        private void OnRefreshTimerTick(object sender, EventArgs e) {
            RefreshIfColumnsChanged();
        }

        #endregion

        #region Properties and accessors

        internal IRow GetRow(int rowIndex) {
            return rowSelection.GetRow(rowIndex);
        }

        internal int GetObjectId(int rowIndex) {
            return rowSelection.RowIndexToPosition(rowIndex);
        }

        internal void StoreRow(bool isNew, int rowIndex, RowItem row) {
            rowSelection.WriteRow(isNew, rowIndex, row);
        }

        /// <summary>
        /// True when the table exposes no SQL syntax; otherwise the database's string comparison
        /// setting is used.
        /// </summary>
        internal bool IsStringComparisonCase {
            get { return relations.SqlSyntax == null || relations.SqlSyntax.GetStringComparisonCase(); }
        }

        internal string HeaderPrefix {
            get { return headerPrefix; }
            set { headerPrefix = value; }
        }

        internal string HeaderSuffix {
            get { return headerSuffix; }
            set { headerSuffix = value; }
        }

        internal IList<int> RowIds {
            get { return rowSelection.DisplayedIndices; }
        }

        internal IEnumerable<int> VisibleRowIds {
            get { return rowSelection.SelectedIndices; }
        }

        internal bool HasSubtypes {
            get { return subtypeLookup != null && subtypeLookup.HasSubtypes; }
        }

        internal ISubtypes Subtypes {
            get {
                if (subtypeLookup == null)
                    return null;
                return subtypeLookup.Subtypes;
            }
        }

        internal IMap Map {
            get { return relations.Map; }
        }

        internal IActiveView ActiveView {
            get { return relations.ActiveView; }
        }

        internal ILayer Layer {
            get { return relations.Layer; }
        }

        public IStandaloneTable StandaloneTable {
            get { return relations.StandaloneTable; }
        }

        internal IFeatureClass FeatureClass {
            get { return relations.FeatureClass; }
        }

        internal ITable SourceTable {
            get { return relations.BaseTable; }
        }

        internal ITable DataTable {
            get { return relations.Table; }
        }

        internal IFieldInfo GetFieldInfo(int index) {
            return relations.GetFieldInfo(index);
        }

        internal bool IsAnnotated {
            get { return relations.CharacteristicsCopier.ShowDomainDescriptions; }
        }

        internal IApplication Application {
            get { return application; }
        }

        /// <summary>
        /// Returns the application's window handle captured in DataSource2, not a column count;
        /// ShowFindReplace uses it as the owner window.
        /// </summary>
        public override int ColumnCount2 {
            get { return applicationHandle; }
        }

        internal bool IsLoaded {
            get { return relations.IsRelated; }
        }

        internal IDisplayTable DisplayTable {
            get { return relations.DisplayTable; }
        }

        internal IEditor Editor {
            get { return relations.Editor; }
        }

        internal bool IsEditingActive() {
            return editScope.RefreshEditState();
        }

        internal void SetEditingState(bool abort, string message) {
            editScope.EndOperation(abort, message);
        }

        /// <summary>
        /// Deletes the rows in that state, the selected or the highlighted ones, in one edit
        /// operation. Outside an edit session nothing is deleted.
        /// </summary>
        public override void SetItemSelectedState(ItemSelectedState state) {
            if (!IsEditingActive())
                return;
            // Deletions are recorded as grid-initiated, so OnDeleteFeature skips the related-row
            // refresh for each deleted row.
            using (Cache.SetTemporary(ActionType.DeleteRows, Initiator.AttributeGrid)) {
                rowSelection.DeleteSelectedRows(state, null);
            }
            SetEditingState(false, string.Empty);
        }

        /// <summary>
        /// Uses the XY tolerance of the table's spatial reference, and throws for tables with no
        /// spatial data or no spatial reference.
        /// </summary>
        protected double XYResolution {
            get {
                IGeoDataset geoDataset = DataTable as IGeoDataset;
                if (geoDataset != null) {
                    ISpatialReference spatialReference = geoDataset.SpatialReference;
                    if (spatialReference != null)
                        return GeoExtensions.GetXyTolerance(spatialReference);
                }
                throw new ApplicationException(ResourceLoader.LookupString(15607));
            }
        }

        #endregion

        #region Find and replace

        /// <summary>
        /// Does nothing until find and replace has been opened; otherwise it marks search for
        /// refresh and rebuilds its state.
        /// </summary>
        private void InvalidateSearch() {
            if (search == null)
                return;
            search.NeedsRefresh = true;
            search.Initialize();
        }

        /// <summary>
        /// The form and the search are created together once, with the dataset name appended to the
        /// title. Later calls activate a visible form or show it again, owned by the ArcMap window.
        /// </summary>
        private void ShowFindReplace() {
            if (findReplaceForm == null) {
                findReplaceForm = new FindReplace(this, relations);
                findReplaceForm.Text += relations.DatasetName;
                search = new AttributeSearch(this, relations);
            }
            if (findReplaceForm.Visible) {
                findReplaceForm.Activate();
            } else {
                findReplaceForm.Show(new ArcMapWindow(ColumnCount2));
            }
        }

        /// <summary>
        /// Builds the criteria from the form's current settings and first checks for column changes
        /// so the search works on the current fields. The start cell defaults to a hidden point
        /// unless a handler of OnCurrentCellAddressNeeded supplies one, and the result is raised to
        /// the grid.
        /// </summary>
        internal void RunFindReplace(LoadState action) {
            SearchCriteria criteria = new SearchCriteria(action,
                                                         findReplaceForm.FindCaseSensitive,
                                                         findReplaceForm.SearchOnlySelected,
                                                         findReplaceForm.FindText,
                                                         findReplaceForm.ReplaceText,
                                                         findReplaceForm.MatchType,
                                                         findReplaceForm.Direction);
            System.Drawing.Point cellAddress = DisplayDefaults.HiddenPoint;
            RefreshIfColumnsChanged();
            OnCurrentCellAddressNeeded(ref cellAddress);
            ItemEventArgs result = search.FindNext(criteria, cellAddress);
            OnFindReplaceAction(result);
        }

        #endregion
    }
}
