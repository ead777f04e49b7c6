/*
 * Presents an ArcMap layer or standalone table to the attribute grid. It answers cell, header,
 * combo-list and validation queries, writes edited rows back inside editor operations, and keeps
 * the grid, the map selection and the highlight overlay in step. Setting DataSource2 builds the
 * helpers, and SetGrid must follow to load columns, sorting and selection. On its first call
 * SetGrid also subscribes to events and starts a one-second timer that rechecks the field set.
 * Edits flow through RowSource: MoveToRow or CreateModel fills it, SetCellValue and ApplyRowValues
 * change it, and SetBusy stores it inside an edit operation. Options action scopes record who
 * started a selection change, so SelectionChanged does not reload a selection the grid itself just
 * made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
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
using SoldeVik.AttributeInfo.UI;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.EditInExcel;
using SoldeVik.IxdaVan.UI.View;
using BriteTra.Executors;

namespace IxdaVan
{
    /// <summary>Presenter providing an access to ESRI table/feature layers from the attribute grid.
    /// It's actually a "wrapper" for ESRI layer/table, with the advanced layer-specific functionality added.
    /// </summary>
    internal partial class AttributeGridPresenter : GridModelBase<RowItem>
    {
        /// <summary>
        /// Maps grid row indexes to object identifiers and rows, and holds sorting, number formats,
        /// the active indexes and the show-selected flag; most row lookups in this class go through
        /// it.
        /// </summary>
        private SelectionCache _selectionCache;
        /// <summary>
        /// Created only when the source is a feature layer, so it stays null for plain tables;
        /// RefreshOverlay checks FeatureLayer before using it, and GetCellImage requires a feature
        /// layer.
        /// </summary>
        private FeatureOverlay _overlay;
        /// <summary>
        /// Built in DataSource2 before every other helper; most of them receive it, and most
        /// members read the table, layer, view and editor through it.
        /// </summary>
        private RelationshipTableManager _tableManager;
        private ColumnManager _columnManager;
        private AttributeDomainLoader _domainLoader;
        private ESRI.ArcGIS.Framework.IApplication _application;
        private AttributeTableCommands _commands;
        private FindReplace _findReplace;
        /// <summary>
        /// Null until the first Find command creates it in ShowFindReplace, which is why event
        /// handlers, FormatCell and RefreshSearcher test it before use.
        /// </summary>
        private RowSearcher _searcher;
        private AttributeTableManager _attributeTableManager;
        private EditSession2 _editSession;
        private AttributeGridMenus _menus;
        /// <summary>
        /// Application window handle captured once in DataSource2; ColumnCount returns it, and it
        /// is passed as the owner handle to tools, progress dialogs and the find window.
        /// </summary>
        private int _hWnd;
        /// <summary>
        /// Created by the first SetGrid call; each tick calls RefreshFieldSet, and the timer is
        /// stopped while the grid is rebuilt and started again afterwards.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Plain storage behind SearchText; nothing in this class reads it.
        /// </summary>
        private string _searchText;
        private string _replaceText;
        /// <summary>
        /// Starts true; the AllowSorting setter copies every new value to the commands'
        /// ShowAliasNames as well.
        /// </summary>
        private bool _allowSorting = true;

        /// <summary>Initializes presenter</summary>
        public AttributeGridPresenter()
        {
            // Sets the base property directly, so this class's SortingOptions setter, which
            // filters options and reloads rows, does not run before any source exists.
            base.SortingOptions = new List<SortingOption>();
        }

        #region Implementation of the IPresenter members

        /// <summary>Sets the editor context the presenter works with</summary>
        internal EditorContext DataSource2
        {
            // Setter only, and it must run before SetGrid; it builds every helper from the editor
            // context in dependency order.
            set
            {
                // The table manager comes first because the other helpers take it or its
                // characteristics; missing characteristics stop the setup before any other helper
                // is created.
                this._tableManager = new RelationshipTableManager(value);
                if (this._tableManager.Characteristics == null)
                    throw new ApplicationException(StringLookup.Decrypt("", 61006));

                // Reads subtypes and domains from the context's table; GetCellValue,
                // GetComboItems, ApplyRowValues and ValidateCell all consult it.
                this._domainLoader = new AttributeDomainLoader(this, value != null ? value.Table : null);
                this._selectionCache = new SelectionCache(this, this._tableManager);
                // Only a feature layer gets the map overlay, coloured with the characteristics'
                // active selection colour.
                if (this._tableManager.FeatureLayer != null)
                    this._overlay = new FeatureOverlay(this, this._tableManager.Characteristics.ActiveSelectionColor);

                this._application = value.Application;
                // The window handle is copied here and later exposed through ColumnCount.
                this._hWnd = this._application.hWnd;
                this._commands = new AttributeTableCommands(this, this._tableManager);
                this._attributeTableManager = value.Host;
                // All edit operations of this presenter (SetBusy, SaveCellValue, IsBusy2 and
                // SetOperationHint) go through this session around the manager's editor.
                this._editSession = new EditSession2(this._tableManager.Editor);
                // Built last because it needs the selection cache, table manager and domain loader
                // already in place.
                this._columnManager = new ColumnManager(this, this._selectionCache, this._tableManager, this._domainLoader);
            }
        }

        /// <summary>Gets the attribute source</summary>
        public override RelationshipTableManager Layout { get { return (this._tableManager); } }

        /// <summary>Gets the number of records to show in the attribute table</summary>
        public override int Count { get { return (this._selectionCache.VisibleCount); } }

        /// <summary>Gets the total number of records</summary>
        public override int TotalRows { get { return (this._selectionCache.TotalCount); } }

        /// <summary>Gets the source column information</summary>
        public override IList<ColumnInfo> Columns { get { return (this._columnManager.Columns); } }

        /// <summary>Gets or sets information whether the view shows only selected records</summary>
        public override bool IsBusy
        {
            // Returns the selection cache's show-selected flag; SelectedRows, SyncMapSelection,
            // RemoveRelation, HasEditableRows and RefreshOverlay all branch on it.
            get { return (this._selectionCache.ShowSelected); }
            // Changing the mode redraws the overlay, which shows highlighted OIDs only while the
            // flag is true and is cleared otherwise.
            set { this._selectionCache.ShowSelected = value; this.RefreshOverlay(); }
        }

        /// <summary>Implementation of the view initialization of the attribute grid</summary>
        /// <param name="isInitialize">Indicates if attribute grid is initializing</param>
        /// <param name="grid">An attribute grid to initialize</param>
        public override void SetGrid(bool isInitialize, AttributeGrid grid)
        {
            // Clears the page index first; if DataSource2 was never set the table manager is null
            // and the call throws here, before the base grid is touched.
            this.PageIndex = -1;
            if (this._tableManager == null)
                throw new ApplicationException(StringLookup.Decrypt("", 57920));

            base.SetGrid(isInitialize, grid);
            // Menus are rebuilt on calls with isInitialize false, such as the rebuild done by
            // RefreshAfterFieldChange.
            if (!isInitialize)
            {
                this._menus = new AttributeGridMenus(this, grid);
            }
            // Drops any row being edited, since the columns about to be reloaded may no longer
            // match the buffered values.
            this.CurrentRow = -1;
            this.RowSource = null;

            // Order matters: table and subtype items load first, then number formats are cleared
            // and columns rebuilt, and only then are the searcher, sorting and selection refreshed
            // against the new column set.
            this._tableManager.Reload();
            this._domainLoader.LoadSubtypeItems();
            this._selectionCache.ClearNumberFormats();
            this._columnManager.ReloadColumns();
            this.RefreshSearcher();
            this._selectionCache.ApplySorting();
            this._selectionCache.RefreshSelection();
            // Find state is reset only once a search has been opened, because the searcher is
            // created lazily by ShowFindReplace.
            if (this._searcher != null)
            {
                this._findReplace.Reset();
                this._searcher.LoadSearchContext();
            }
            this._menus.ClearExpressions();

            // First call only: events are subscribed and the field-set timer started, so later
            // rebuilds through RefreshAfterFieldChange do not add a second subscription or timer.
            if (isInitialize)
            {
                this.SubscribeEvents();
                // The interval is in milliseconds, so RefreshFieldSet runs about once a second
                // while the grid exists.
                this._timer = new System.Windows.Forms.Timer() { Interval = 1000 };
                this._timer.Tick += new EventHandler(this.OnTimerTick);
                this._timer.Start();
            }
        }

        /// <summary>Gets the header text of the column</summary>
        /// <param name="column">Column to get the header for</param>
        /// <param name="useAlias">True if the alias is shown instead of the name</param>
        public override string GetColumnHeader(ColumnInfo column, bool useAlias)
        {
            // Custom columns have no table field, so they never get the index suffix; for an
            // indexed field named PARCEL the header becomes PARCEL followed by the
            // characteristics' IndexFieldLabel.
            string suffix = string.Empty;
            if (!column.IsCustom
                && this._tableManager.IsFieldIndexed(this._tableManager.Table.Fields.get_Field(column.Index)))
            {
                suffix = this._tableManager.Characteristics.IndexFieldLabel;
            }
            return string.Concat(useAlias ? column.Alias : column.Name, suffix);
        }

        /// <summary>Gets the value according to the specified column and row indices</summary>
        /// <param name="column">An index of the column (0-based)</param>
        /// <param name="row">An index of the row (0-based)</param>
        /// <param name="mode">A size of the image for custom columns</param>
        public override object GetCellValue(int column, int row, int mode = -1)
        {
            // Checked before any lookup so a bad index fails with a clear argument error rather
            // than inside the column list.
            if (column < 0 || column >= this.Columns.Count)
                throw new ArgumentOutOfRangeException("Column index is out of range");

            ColumnInfo columnInfo = this.Columns[column];

            // The row being edited is read from the RowSource buffer, so unsaved edits are shown
            // instead of the stored values.
            if (this.CurrentRow == row)
            {
                // No buffer means the current row could not be built, and the cell is shown empty.
                if (this.RowSource == null) return (null);

                // Row content from rowSource
                object value = this.RowSource[column];

                // Custom column values in the buffer are already images produced by BuildRowItem.
                if (columnInfo.IsCustom) return value;

                // When the row's subtype gives this column a coded-value domain, the raw value is
                // returned untouched, skipping null text and number formatting; text and subtype
                // columns of a class without subtypes are returned raw as well.
                if (columnInfo.IsTextOrSubtype())
                {
                    if (!this._domainLoader.HasSubtypes) return value;
                    if (DomainWrapper.HasCodedValues(this._domainLoader.GetRowDomainEntry(this.RowSource, columnInfo.Name))) return value;
                }
                else if (this._domainLoader.HasSubtypes)
                {
                    if (DomainWrapper.HasCodedValues(this._domainLoader.GetRowDomainEntry(this.RowSource, columnInfo.Name))) return value;
                }

                // A DBNull in the edit buffer shows as an empty string for a non-nullable column
                // and as the looked-up null text otherwise.
                if (System.Convert.IsDBNull(value))
                {
                    if (!columnInfo.IsNullable) return (string.Empty);
                    return (StringLookup.Decrypt("", 61773));
                }

                // Number formats apply only to non-text columns that have one registered in the
                // selection cache.
                if (this._selectionCache.HasNumberFormat(column) && !columnInfo.IsTextOrSubtype())
                    return (this._selectionCache.FormatValue(column, value));

                return (value);
            }

            #region Retrieving value by column and row indexes

            // Image size is mode - 1; with the default mode of -1 the size becomes -2, and
            // GetCellImage returns null for any size of 1 or less.
            if (columnInfo.IsCustom)
            {
                return this.GetCellImage(column, row, mode - 1);
            }

            // Reads the stored row by grid column index, so grid column positions are taken to
            // match table field positions.
            object cellValue = this.GetRow(row).get_Value(column);

            if (columnInfo.IsTextOrSubtype())
            {
                if (!this._domainLoader.HasSubtypes) return cellValue;
                // For stored rows the subtype value comes from the selection cache, whereas the
                // edit path reads it from RowSource.
                object subtypeValue = this._selectionCache.GetValue(row);
                if (DomainWrapper.HasCodedValues(this._domainLoader.GetDomainEntry(subtypeValue, columnInfo.Name))) return cellValue;
            }
            else if (this._domainLoader.HasSubtypes)
            {
                object subtypeValue = this._selectionCache.GetValue(row);
                if (DomainWrapper.HasCodedValues(this._domainLoader.GetDomainEntry(subtypeValue, columnInfo.Name))) return cellValue;
            }

            // Unlike the edit buffer path, a stored null always shows as the null text, whatever
            // the column's nullability.
            if (System.Convert.IsDBNull(cellValue))
            {
                return (StringLookup.Decrypt("", 61773));
            }

            if (this._selectionCache.HasNumberFormat(column) && !columnInfo.IsTextOrSubtype())
                return (this._selectionCache.FormatValue(column, cellValue));

            return (cellValue);

            #endregion
        }

        /// <summary>Gets a list of ComboBoxItems with domain range for the editing control</summary>
        /// <param name="column">Index of the column to edit</param>
        /// <param name="row">Index of the row to edit</param>
        /// <param name="items">The items currently shown by the editor or null</param>
        /// <param name="newItems">A list of ComboBoxItems with domain range</param>
        /// <returns>What to do with the editor's list</returns>
        public override RowAction GetComboItems(int column, int row,
            IList<ComboBoxItem> items, out IList<ComboBoxItem> newItems)
        {
            // Tells the grid how to change the editor's drop-down: add, replace or remove the
            // list, or leave it as it is; newItems is only set when a list applies.
            if (column < 0 || column >= this.Columns.Count)
                throw new ArgumentOutOfRangeException("The column is out if range");

            newItems = null;
            ColumnInfo info = this.Columns[column];

            // Without subtypes, or for a column that is neither subtype nor text, no list is
            // managed at all.
            if (!this._domainLoader.HasSubtypes || !info.IsSubtypeOrText())
                return RowAction.None;

            // The subtype column gets the loader's subtype items only when the row already has a
            // subtype value; an editor that already shows items keeps them, and one with items but
            // no subtype loses them.
            if (info.ControlType == FieldType2.Subtype)
            {
                if (this._selectionCache.GetValue(row) != null)
                {
                    newItems = this._domainLoader.ComboItems;
                    return (items != null) ? RowAction.None : RowAction.Add;
                }
                return (items != null) ? RowAction.Remove : RowAction.None;
            }

            // The domain follows the subtype of the edited buffer for the current row and the
            // cached subtype value for other rows.
            DomainWrapper domain = (this.CurrentRow == row)
                ? this._domainLoader.GetRowDomainEntry(this.RowSource, info.Name)
                : this._domainLoader.GetDomainEntry(this._selectionCache.GetValue(row), info.Name);

            // A domain column with no subtype-specific domain falls back to the column's own combo
            // items.
            if (domain == null && info.ControlType == FieldType2.Domain)
            {
                newItems = info.ComboBoxItems;
                return (items != null) ? RowAction.None : RowAction.Add;
            }

            // For a coded-value domain the list is compared with the editor's items, so switching
            // subtype replaces the list only when the coded values really differ.
            if (domain != null && domain.IsCodedValueDomain)
            {
                newItems = domain.GetComboBoxItems(info.IsNullable);
                if (items == null) return RowAction.Add;
                return FieldTypeFormatter.ItemsEqual<ComboBoxItem>(items, (ICollection<ComboBoxItem>)newItems)
                    ? RowAction.None : RowAction.Replace;
            }

            // Any other case removes a list the editor still shows, e.g. after a subtype change
            // drops the coded domain.
            return (items != null) ? RowAction.Remove : RowAction.None;
        }

        /// <summary>Gets the image of the feature shown in a custom column</summary>
        /// <param name="column">An index of the column</param>
        /// <param name="row">An index of the row</param>
        /// <param name="size">A size of the image</param>
        public override System.Drawing.Image GetCellImage(int column, int row, int size)
        {
            // Images are drawn with the layer's renderer, so a source that is not a feature layer
            // cannot produce them.
            IFeatureLayer layer = this._tableManager.Table as IFeatureLayer;
            if (layer == null) throw new ApplicationException("Source of the rasters cannot be retrieved");

            if (!this.Columns[column].IsCustom) return null;
            // Rows outside the visible range and sizes of 1 or less yield no image rather than an
            // error.
            if (row < 0 || row >= this.Count) return null;
            if (column < 0 || size <= 1) return null;

            // The renderer is prepared with an empty query filter before drawing; any failure of
            // that preparation is ignored and drawing still proceeds.
            IFeatureRenderer _renderer = ((IGeoFeatureLayer)this._tableManager.Table).Renderer;
            try
            {
                _renderer.PrepareFilter(this._tableManager.FeatureClass, new QueryFilterClass());
            }
            catch { }

            // The grid row is turned into an object identifier through the selection cache, then
            // the overlay renders that feature with the column manager's draw mode and the map
            // units.
            IFeature _feature = this._tableManager.FeatureClass.GetFeature(this._selectionCache.ToOid(row));
            return this._overlay.RenderFeatureImage(this._columnManager.DrawMode, _renderer, _feature, size, this.ActiveMap.MapUnits);
        }

        /// <summary>Shows a form for editing a raster value</summary>
        /// <param name="column">An index of the column</param>
        /// <param name="row">An index of the row</param>
        /// <param name="point">A point to show the edit form</param>
        public override void HandleMouseDown(int column, int row, System.Drawing.Point point)
        {
            // Only raster columns of existing rows open the editor; clicks anywhere else do
            // nothing.
            if (column < 0 || row < 0 || row >= this.Count || this.Columns[column].ControlType != FieldType2.Raster)
                return;

            // The handlers are declared as null variables first so the closing handler can refer
            // to all three, including itself, when it detaches them.
            ItemChangedHandler onLoaded = null;
            EventHandler onValueChanged = null;
            FormClosedEventHandler onFormClosed = null;

            EditRasterValueForm _rasterForm = new EditRasterValueForm() { TopMost = true };
            if (!point.IsEmpty) _rasterForm.Location = point;
            // Editing is allowed only when the grid is not read-only and the column is editable;
            // otherwise the form only displays the raster.
            _rasterForm.AllowEdit = !this.IsReadOnly && this.Columns[column].IsEditable;

            IRow _row = this.GetRow(row);
            _rasterForm.Row = _row;
            _rasterForm.ColumnIndex = column;
            _rasterForm.Application = this._application;
            _rasterForm.Value = _row.get_Value(column) as IRasterValue;
            _rasterForm.RasterDef = ((IField2)this._tableManager.Table.Fields.get_Field(column)).RasterDef;

            // Clearing the raster in the form stores DBNull in the cell through its own edit
            // operation, then empties the form's value.
            onValueChanged = delegate(object sender, EventArgs e)
            {
                this.SaveCellValue(row, column, DBNull.Value);
                ((EditRasterValueForm)sender).Value = null;
            };
            // A loaded raster dataset is wrapped in a raster value with the chosen compression
            // and, when given, compression quality, stored, and then read back from the row so the
            // form shows what was saved.
            onLoaded = delegate(object sender, RasterCompressionArgs e)
            {
                RasterStorageDefClass _storage = new RasterStorageDefClass();
                _storage.CompressionType = e.Compression;
                IRasterStorageDef _def = _storage;
                if (e.CompressionQuality.HasValue)
                    _def.CompressionQuality = e.CompressionQuality.Value;

                IRasterValue _value = new RasterValueClass { RasterStorageDef = _def, RasterDataset = e.Dataset };

                this.SaveCellValue(row, column, _value);
                IRow _updatedRow = this.GetRow(row);
                ((EditRasterValueForm)sender).Value = _updatedRow.get_Value(column) as IRasterValue;
            };
            // Detaches all handlers so the form does not keep the presenter reachable after it
            // closes.
            onFormClosed = delegate(object sender, FormClosedEventArgs e)
            {
                EditRasterValueForm _ui = (EditRasterValueForm)sender;
                if (_ui != null)
                {
                    _ui.Loaded -= onLoaded;
                    _ui.ValueChanged -= onValueChanged;
                    _ui.FormClosed -= onFormClosed;
                }

                // The grid's window is brought back to the front only after a user close and only
                // while that window still exists, is not being disposed and is visible.
                if (e.CloseReason != CloseReason.UserClosing) return;
                if (!this.Grid.IsHandleCreated) return;

                // Bring the grid's form to front again
                Form _parent = this.Grid.FindForm();
                if (_parent == null) return;
                if (_parent.Disposing) return;
                if (_parent.IsDisposed) return;
                if (_parent.Visible) _parent.Activate();
            };

            _rasterForm.Loaded += onLoaded;
            _rasterForm.ValueChanged += onValueChanged;
            _rasterForm.FormClosed += onFormClosed;
            // Shown modeless with the grid as owner, so the grid stays usable while the form is
            // open.
            _rasterForm.Show((IWin32Window)this.Grid);
        }

        /// <summary>Updates current row</summary>
        /// <param name="row">An index of the row</param>
        /// <param name="loaded">A size of the image for custom columns</param>
        public override void MoveToRow(int row, int loaded = -1)
        {
            // After the base moves the current row, the edit buffer is rebuilt from the stored row
            // so later SetCellValue calls edit fresh values.
            base.MoveToRow(row, loaded);
            this.RowSource = this.BuildRowItem(row, loaded);
        }

        /// <summary>Builds a row item with all values of the row</summary>
        /// <param name="row">An index of the row</param>
        /// <param name="mode">A size of the image for custom columns</param>
        internal RowItem BuildRowItem(int row, int mode = -1)
        {
            // Custom columns hold rendered images and all other columns the raw stored value, in
            // grid column order.
            RowItem _rowItem = new RowItem();
            IRow _actualRow = this.GetRow(row);
            for (int _column = 0; _column < this.Columns.Count; _column++)
            {
                _rowItem.Add(this.Columns[_column].IsCustom
                    ? (object)this.GetCellImage(_column, row, mode - 1)
                    : _actualRow.get_Value(_column));
            }

            return (_rowItem);
        }

        /// <summary>Sets value of the current row according to the specified column</summary>
        /// <param name="column">The index of the column (0-based) to set</param>
        /// <param name="value">The value to set</param>
        public override void SetCellValue(int column, object value)
        {
            // Edits the buffer of the current row only; nothing reaches the table until SetBusy
            // stores it.
            if (column < 0 || column >= this.Columns.Count)
                throw new ArgumentOutOfRangeException("The column is out if range");

            if (this.RowSource == null)
                throw new ApplicationException("Row source cannot be retrieved");

            this.ApplyRowValues(this.RowSource, column, value);
        }

        /// <summary>Sets value according to the specified column and applies subtype defaults if the subtype is changed</summary>
        /// <param name="row">The row to set</param>
        /// <param name="column">The index of the column (0-based) to set</param>
        /// <param name="value">The value to set</param>
        internal void ApplyRowValues(RowItem row, int column, object value)
        {
            // The previous value is kept so a subtype change can compare the domains of the old
            // and new subtype.
            object oldValue = row[column];
            row[column] = value;

            // Only a change of the subtype column triggers defaults; the first assignment, where
            // the old value is null or DBNull, is left alone.
            if (this.Columns[column].ControlType != FieldType2.Subtype) return;
            if (!this._domainLoader.HasSubtypes || FieldTypeFormatter.IsNullOrDBNull(oldValue)) return;

            // A fresh row buffer initialised for the new subtype supplies that subtype's default
            // values.
            IRowBuffer rowBuffer = this._tableManager.Table.CreateRowBuffer();
            this._domainLoader.InitRowSubtype(rowBuffer as IRowSubtypes, Convert.ToInt32(value));

            for (int index = 0; index < this.Columns.Count; index++)
            {
                ColumnInfo columnInfo = this.Columns[index];
                // Custom and OID columns are never overwritten by defaults.
                if (columnInfo.IsCustom || columnInfo.IsOid) continue;

                object defaultValue = rowBuffer.get_Value(index);
                // A non-null default of the new subtype always replaces the current value.
                if (!FieldTypeFormatter.IsNullOrDBNull(defaultValue))
                {
                    row[index] = defaultValue;
                    continue;
                }

                // From here the default is null or DBNull, so resetting a value means clearing it;
                // cells already empty are skipped.
                if (FieldTypeFormatter.IsNullOrDBNull(row[index])) continue;

                // Values keep their content when the new subtype gives the field no coded-value
                // domain.
                DomainWrapper newDomain = this._domainLoader.GetDomainEntry(value, columnInfo.Name);
                if (!DomainWrapper.HasCodedValues(newDomain)) continue;

                DomainWrapper oldDomain = this._domainLoader.GetDomainEntry(oldValue, columnInfo.Name);
                // Moving from a field without coded values into a coded domain clears the value,
                // as it was never checked against that domain.
                if (!DomainWrapper.HasCodedValues(oldDomain))
                {
                    row[index] = defaultValue;
                    continue;
                }

                // Values of another domain are reset
                if (FieldTypeFormatter.ItemsEqual<ComboBoxItem>(newDomain.GetComboBoxItems(columnInfo.IsNullable),
                    (ICollection<ComboBoxItem>)oldDomain.GetComboBoxItems(columnInfo.IsNullable))) continue;

                row[index] = defaultValue;
            }
        }

        /// <summary>Sets the default value of the column according to the connected subtypes</summary>
        /// <param name="column">The index of the column (0-based) to set</param>
        /// <param name="row">The index of the row (0-based) to set</param>
        public override void SetDefaultValue(int column, int row)
        {
            // Loads the row into the edit buffer; image size 0 gives size -1 for custom columns,
            // so no images are rendered.
            this.MoveToRow(row, 0);
            IRowBuffer rowBuffer = this._tableManager.ActiveTable.CreateRowBuffer();

            // For ordinary columns the default follows the row's current subtype read from the
            // buffer; for the subtype column itself, or without subtypes, class defaults apply.
            if (this._domainLoader.HasSubtypes && this.Columns[column].ControlType != FieldType2.Subtype)
            {
                this._domainLoader.InitRowSubtype(rowBuffer as IRowSubtypes,
                    Convert.ToInt32(this.RowSource[this._domainLoader.SubtypeFieldIndex]));
            }
            else
            {
                this._domainLoader.InitRowDefaults(rowBuffer as IRowSubtypes);
            }

            // Goes through SetCellValue, so setting the subtype column's default also runs the
            // subtype cascade in ApplyRowValues.
            this.SetCellValue(column, rowBuffer.get_Value(column));
        }

        /// <summary>Stores the current row in the table</summary>
        /// <param name="isNewRow">True if the row is added</param>
        public override void SetBusy(bool isNewRow)
        {
            // An existing row must lie below Count, and some row must be current; a new row may
            // sit at index Count.
            if (this.CurrentRow >= this.Count && !isNewRow)
                throw new ArgumentException(string.Format(StringLookup.Decrypt("", 59682), this.Count), StringLookup.Decrypt("", 61679));

            if (this.CurrentRow < 0)
                throw new ApplicationException(StringLookup.Decrypt("", 58992));

            // If no edit operation can be started the save is skipped silently.
            if (!this._editSession.BeginOperation()) return;

            try
            {
                // On any failure the operation is aborted with an empty label and the exception
                // rethrown, so the table is not left inside an open operation.
                this._selectionCache.SaveRow(isNewRow, this.CurrentRow, this.RowSource);
            }
            catch
            {
                this._editSession.EndOperation(true, "");
                throw;
            }
            // The operation label shown to the user differs for added and edited rows.
            this._editSession.EndOperation(false, isNewRow
                ? SoldeVik.AttributeInfo.Properties.Resources.ArcEditor_OperationHint_AddingRow
                : SoldeVik.AttributeInfo.Properties.Resources.ArcEditor_OperationHint_EditingRow);
        }

        /// <summary>Stores a single cell value in the table</summary>
        /// <param name="row">An index of the row</param>
        /// <param name="column">An index of the column</param>
        /// <param name="value">The value to store</param>
        private void SaveCellValue(int row, int column, object value)
        {
            // Same operation pattern as SetBusy, but for one cell; used by the raster form
            // handlers.
            if (!this._editSession.BeginOperation()) return;

            try
            {
                this._selectionCache.SetValue(row, column, value);
            }
            catch
            {
                this._editSession.EndOperation(true, "");
                throw;
            }
            this._editSession.EndOperation(false, SoldeVik.AttributeInfo.Properties.Resources.ArcEditor_OperationHint_EditingRow);
        }
        #endregion

        #region Implementation of Dispose method:

        /// <summary>Dispose instance</summary>
        /// <param name="disposing">True if codes are in dispose method; False if codes are in finalizer</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs once and only on an explicit dispose; the base class is always
            // called afterwards.
            if (!this.IsDisposed && disposing)
            {
                this._timer.Stop();
                this._timer.Dispose();

                // In show-selected mode the overlay may still be drawn on the map, so the graphics
                // phase of the layer is redrawn to remove it.
                if (this._tableManager.FeatureLayer != null && this.IsBusy)
                {
                    this._tableManager.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, this._tableManager.FeatureLayer, null);
                }

                // Dispose the find dialog window if opened
                if (this._findReplace != null) this._findReplace.Dispose();

                // Unsubscribing last lets the refresh above finish before events stop arriving.
                this.UnsubscribeEvents();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Advanced methods:

        /// <summary>Creates a new row filled with the default values</summary>
        public override void CreateModel()
        {
            // Relies on the base call to start the new row's RowSource, which is then filled with
            // one entry per column.
            base.CreateModel();

            IRowBuffer rowBuffer = this._tableManager.ActiveTable.CreateRowBuffer();
            this._domainLoader.InitRowDefaults(rowBuffer as IRowSubtypes);

            for (int column = 0; column < this.Columns.Count; column++)
            {
                // Every column first gets DBNull so positions stay aligned with column indexes
                // even when no default applies.
                this.RowSource.Add(DBNull.Value);

                // Custom columns, columns past the buffer's field count and fields without a
                // default keep DBNull.
                if (this.Columns[column].IsCustom
                    || column >= rowBuffer.Fields.FieldCount
                    || FieldTypeFormatter.IsNullOrDBNull(rowBuffer.get_Value(column))) continue;

                // The OID is assigned by the table when the row is stored, so its default is not
                // copied.
                if (this.Columns[column].IsOid) continue;

                this.RowSource[column] = rowBuffer.get_Value(column);
            }
        }

        /// <summary>Validates a value before it is set into the cell</summary>
        /// <param name="column">An index of the column</param>
        /// <param name="row">An index of the row</param>
        /// <param name="value">The value to validate</param>
        /// <param name="message">The validation message</param>
        public override NotificationLevel ValidateCell(int column, int row, object value, out string message)
        {
            // Checks run in order and the first error wins: nullability, GUID format, string
            // length, then column-manager and range-domain warnings; row and column are reported
            // 1-based.
            ColumnInfo columnInfo = this.Columns[column];

            // A non-nullable column rejects empty values and also the null display text, so
            // pasting the text shown for nulls does not bypass the rule.
            if (!columnInfo.IsNullable
                && (FieldTypeFormatter.IsEmptyValue(value) || value.Equals(StringLookup.Decrypt("", 61773))))
            {
                message = string.Format(SoldeVik.AttributeInfo.Properties.Resources.ArcPresenter_ValidateValue_Error_ValueNull, column + 1, row + 1);
                return NotificationLevel.Error;
            }

            if (columnInfo.EsriTypeCode == (int)esriFieldType.esriFieldTypeGUID)
            {
                Guid guid;
                if (!FieldTypeFormatter.TryParseGuid(value.ToString(), out guid))
                {
                    message = string.Format(SoldeVik.AttributeInfo.Properties.Resources.ArcPresenter_ValidateValue_Error_GuidNotValid, column + 1, row + 1);
                    return NotificationLevel.Error;
                }
            }

            // Example: with MaxLength 10, an 11-character string fails here.
            if (columnInfo.EsriTypeCode == (int)esriFieldType.esriFieldTypeString
                && value.ToString().Length > this.Columns[column].MaxLength)
            {
                message = string.Format(SoldeVik.AttributeInfo.Properties.Resources.ValidateValue_ValueIsTooLong, column + 1, row + 1, this.Columns[column].MaxLength);
                return NotificationLevel.Error;
            }

            // A true result from the column manager means its message is a warning and the value
            // is still accepted.
            if (this._columnManager.ValidateValue(column, row, value, out message))
                return NotificationLevel.Warning;

            if (!this._domainLoader.HasSubtypes) return NotificationLevel.None;

            // With no row being edited the subtype comes from the cache; otherwise from the edit
            // buffer.
            DomainWrapper domain = (this.CurrentRow == -1)
                ? this._domainLoader.GetDomainEntry(this._selectionCache.GetValue(row), columnInfo.Name)
                : this._domainLoader.GetRowDomainEntry(this.RowSource, columnInfo.Name);

            // Range checks run only when auto-validation is on and the value is not the null text.
            if (!this._tableManager.Characteristics.AutoValidate || value.Equals(StringLookup.Decrypt("", 61773)))
                return NotificationLevel.None;

            if (!DomainWrapper.HasRangeDomain(domain)) return NotificationLevel.None;
            // The value is cast to string here; a non-string value throws InvalidCastException,
            // which ParseCell turns into an error.
            if (domain.IsValueInRange((string)value)) return NotificationLevel.None;

            message = string.Format(SoldeVik.AttributeInfo.Properties.Resources.ValidateValue_Warning_BreakRangeDomain,
                column + 1, row + 1, domain.MinimumValue, domain.MaximumValue);
            return NotificationLevel.Warning;
        }

        /// <summary>Validates and stores a pasted value</summary>
        /// <param name="column">An index of the column</param>
        /// <param name="row">An index of the row; equal to Count for a new row</param>
        /// <param name="value">The value to store</param>
        /// <param name="message">The validation message</param>
        public override NotificationLevel ParseCell(int column, int row, object value, out string message)
        {
            // Pasting must not happen while a row is being edited, since the paste reuses the
            // current-row buffer.
            if (this.CurrentRow != -1)
                throw new ApplicationException(StringLookup.Decrypt("", 58436));

            try
            {
                // Warnings do not stop a paste; only errors do.
                if (this.ValidateCell(column, row, value, out message) == NotificationLevel.Error)
                    return NotificationLevel.Error;
            }
            catch (InvalidCastException ex)
            {
                message = ex.Message;
                return NotificationLevel.Error;
            }

            // The paste runs inside a paste action scope, so handlers can tell that this change
            // came from a paste.
            using (this.Options.BeginAction(ActionType.ContextMenuPaste, Initiator.ArcMap))
            {
                // A row index equal to Count adds a new row; any other index edits an existing
                // one.
                bool isNewRow = row == this.Count;
                if (isNewRow) this.CreateModel();
                else this.MoveToRow(row, 0);

                this.SetCellValue(column, value);
                try
                {
                    this.SetBusy(isNewRow);
                    return NotificationLevel.None;
                }
                catch (COMException ex)
                {
                    // Only one COM error code is reported as an invalid value type; all other COM
                    // errors propagate.
                    if (ex.ErrorCode != -2147217395) throw;

                    message = SoldeVik.AttributeInfo.Properties.Resources.CellValueType_Invalid;
                    return NotificationLevel.Error;
                }
                finally
                {
                    // The current row is released in every case, restoring the no-edit state this
                    // method requires on the next call.
                    this.CurrentRow = -1;
                }
            }
        }

        /// <summary>Gets or sets the indexes of the selected rows</summary>
        public override IList<int> SelectedRows
        {
            get { return this._selectionCache.ActiveIndexes; }
            set
            {
                // Assigning the same list object, or the same indexes in any order, does nothing;
                // e.g. [3, 1] after [1, 3] is ignored.
                if (this._selectionCache.ActiveIndexes == value) return;

                if (this._selectionCache.ActiveIndexes.Count == value.Count
                    && this._selectionCache.ActiveIndexes.OrderBy(itemIndex => itemIndex)
                        .SequenceEqual(value.OrderBy(itemIndex => itemIndex))) return;

                // The scope marks the grid as initiator, so SelectionChanged does not reload a
                // selection the grid itself is setting.
                using (this.Options.BeginAction(ActionType.ChangeSelectedRows, Initiator.AttributeGrid))
                {
                    // A copy is stored, so later changes to the caller's list do not affect the
                    // cache.
                    this._selectionCache.ActiveIndexes = value.ToList();
                    this.RefreshOverlay();
                    // In show-selected mode the selection is not pushed to the map; otherwise
                    // SyncMapSelection writes it to the table selection.
                    if (this.IsBusy) return;
                    this.SyncMapSelection();
                }
            }
        }

        /// <summary>Gets the kind of the source</summary>
        public override SourceType SourceType
        {
            get
            {
                // The most specific interface is tested first, so a geo feature layer gets all
                // three layer flags rather than only Layer.
                if (this._tableManager.Table is IGeoFeatureLayer)
                    return SourceType.Layer | SourceType.FeatureLayer | SourceType.GeoFeatureLayer;
                if (this._tableManager.Table is IFeatureLayer)
                    return SourceType.Layer | SourceType.FeatureLayer;
                if (this._tableManager.Table is IStandaloneTable)
                    return SourceType.StandaloneTable;
                if (this._tableManager.Table is ILayer)
                    return SourceType.Layer;
                return SourceType.Unknown;
            }
        }

        /// <summary>Gets the kind of the grid headers</summary>
        public override SelectMode HeaderKind
        {
            get
            {
                SelectMode mode = SelectMode.Default;
                // Cadastral fabric sublayers get their own header mode; all other sources use the
                // default.
                if (this._tableManager.Table is ESRI.ArcGIS.Carto.ICadastralFabricSubLayer)
                    mode = SelectMode.CadastralFabric;
                return mode;
            }
        }

        /// <summary>Gets the object identifiers of the visible rows</summary>
        public override IList<int> PinnedColumns
        {
            // Returns the object identifiers of the rows currently visible in the grid.
            get { return this._selectionCache.GetVisibleOids(); }
        }

        /// <summary>Gets the view settings</summary>
        public override IThemeSettings DataSource
        {
            get { return this._tableManager.Characteristics; }
        }

        /// <summary>Executes a command of the grid</summary>
        /// <param name="command">The command to execute</param>
        public override bool CanEditRow(CommandId command)
        {
            // Find first opens the find window, creating the searcher if needed, and the command
            // is then executed like any other.
            if (command == CommandId.Find)
            {
                this.ShowFindReplace();
            }
            return this._commands.ExecuteCommand(command);
        }

        /// <summary>Gets or sets a value if sorting is allowed</summary>
        public override bool AllowSorting
        {
            get { return this._allowSorting; }
            // The same value is stored here and given to the commands as ShowAliasNames.
            set { this._commands.ShowAliasNames = this._allowSorting = value; }
        }

        /// <summary>Applies a changed cell state of the column</summary>
        /// <param name="column">An index of the column</param>
        /// <param name="info">The changed state</param>
        /// <param name="value">The new value of the state</param>
        public override void FormatCell(int column, CellInfo info, bool value)
        {
            // Keeps the searcher's column sets in step with grid column state; other states are
            // ignored.
            switch (info)
            {
                case CellInfo.ReadOnly:
                    if (this._searcher == null) return;
                    this._searcher.NeedsRefresh = true;
                    // A column turned read-only is removed from the searcher's editable set, and
                    // one made editable is added.
                    this._searcher.ApplyEditableColumnChange(this.Columns[column], value ? RequestKind.Removed : RequestKind.Added);
                    return;

                case CellInfo.Visible:
                    // Visibility is written both to the layer's field info and to the column
                    // before the searcher is told.
                    this.GetFieldInfo(column).Visible = value;
                    this.Columns[column].Visible = value;
                    if (this._searcher == null) return;
                    this._searcher.NeedsRefresh = true;
                    this._searcher.ApplyVisibleColumnChange(this.Columns[column], value ? RequestKind.Added : RequestKind.Removed);
                    return;

                default:
                    return;
            }
        }

        /// <summary>Gets the context menu of the cell</summary>
        public override ContextMenuStrip GetContextMenu(int column, int row, DataGridViewTextBoxEditingControl control = null)
        {
            return this._menus.CreateContextMenu(column, row, control);
        }

        /// <summary>Gets or sets current sorting</summary>
        public override IList<SortingOption> SortingOptions
        {
            get { return base.SortingOptions; }
            set
            {
                // Only options on sortable columns are kept; geometry, blob, raster, XML and
                // custom columns are dropped before the rows are reloaded.
                base.SortingOptions = value.Where(new Func<SortingOption, bool>(this.IsSortable)).ToList();
                this.ReloadRows();
                this.OnClosing();
            }
        }

        /// <summary>Gets the names of the joined tables</summary>
        public override IList<string> ColumnNames
        {
            get
            {
                // Only a relationship (joined) table has join names; anything else yields an empty
                // list.
                if (!this._tableManager.IsRelationshipTable) return new List<string>();

                int _count = this._tableManager.RelQueryTableCount;
                var _list = new List<string>(_count);
                for (int _index = 0; _index < _count; _index++)
                {
                    _list.Add(this._tableManager.GetJoinName(_index));
                }
                return (_list);
            }
        }

        #endregion
        #region Implementation of IPresenter

        /// <summary>A list of relations</summary>
        public override IList<NamedFlag> Relates
        {
            get
            {
                // Sources without relationships return an empty list rather than null.
                if (!this._tableManager.HasRelationships) return new List<NamedFlag>();
                return this._tableManager.GetRelationshipKeys();
            }
        }

        /// <summary>Applies the join type by index</summary>
        public override void OnRowChanged(int index)
        {
            // Forwards the chosen index to the table manager, which applies the matching join
            // type.
            this._tableManager.ApplyJoinType(index);
        }

        /// <summary>Removes the relationship from the table</summary>
        public override void AddRelation(NamedFlag relate)
        {
            // Despite the method's name, the call removes the given relationship from the table.
            this._tableManager.RemoveRelationship(relate);
        }

        /// <summary>Selects the related records in the opened related tables</summary>
        /// <param name="relate">The relationship to follow</param>
        public override void RemoveRelation(NamedFlag relate)
        {
            // Selects, in other open tables, the records related to this grid's rows; IsEnabled
            // picks the destination class, otherwise the origin class.
            IRelationshipClass _rel = this._tableManager.GetRelationship(relate);
            IObjectClass _targetClass = relate.IsEnabled ? _rel.DestinationClass : _rel.OriginClass;

            ISet targetSet = new SetClass();
            // In show-selected mode every visible row is used; otherwise only the selected rows
            // are.
            int _count = this.IsBusy ? this.Count : this.SelectedRows.Count;
            for (int i = 0; i < _count; i++)
            {
                targetSet.Add(this.GetRow(this.IsBusy ? i : this.SelectedRows[i]));
            }

            // Get set of related objects(rows)
            ISet resultSet = _rel.GetObjectsRelatedToObjectSet(targetSet);

            // Related rows are reduced to object identifiers, which each open table of the target
            // class turns into its own row indexes.
            var _selectedRows = new List<int>(resultSet.Count);
            _selectedRows.AddRange(EnumExtensionMethods.AsEnumerable(resultSet).OfType<IRow>().Select(row => row.OID));

            foreach (var presenter in this._attributeTableManager.EnumerateOpenedTables(_targetClass, (IAttributeTable)this._tableManager.Table))
            {
                presenter.SetSelectedRows(_selectedRows);
            }
        }

        /// <summary>Determines whether the column can be edited and sorted</summary>
        /// <param name="index">An index of the column</param>
        internal bool IsColumnEditable(int index)
        {
            // Custom, geometry, blob, raster and XML columns are neither edited nor sorted; every
            // other type is.
            ColumnInfo info = this.Columns[index];
            if (info.IsCustom || info.EsriTypeCode == (int)esriFieldType.esriFieldTypeGeometry) return false;
            if (info.EsriTypeCode == (int)esriFieldType.esriFieldTypeBlob) return false;
            if (info.EsriTypeCode == (int)esriFieldType.esriFieldTypeRaster) return false;
            return !(info.EsriTypeCode == (int)esriFieldType.esriFieldTypeXML);
        }

        /// <summary>Zooms the map to the selected features or to the feature of the row</summary>
        /// <param name="useLayerSelection">True if the layer selection is used</param>
        /// <param name="row">An index of the row or -1</param>
        internal void RefreshSelection(bool useLayerSelection, int row = -1)
        {
            // Zooms only for feature layers; tables have nothing to show on the map.
            if (this._tableManager.FeatureLayer == null) return;

            ISelectionSet _selectionSet;
            // A single row, the layer's own selection, or the grid's active rows supply the
            // features to zoom to, checked in that order.
            if (row >= 0)
            {
                _selectionSet = this._tableManager.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
                    esriSelectionOption.esriSelectionOptionEmpty, null);
                _selectionSet.Add(this._selectionCache.ToOid(row));
            }
            else if (useLayerSelection)
            {
                _selectionSet = ((IFeatureSelection)this._tableManager.Table).SelectionSet;
            }
            else
            {
                _selectionSet = this._tableManager.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
                    esriSelectionOption.esriSelectionOptionEmpty, null);
                FieldTypeFormatter.AddIds(_selectionSet,
                    this._selectionCache.ActiveIndexes.Select(new Func<int, int>(this._selectionCache.ToOid)));
            }

            IEnvelope _envelope = SelectionCache.GetEnvelope(_selectionSet);
            // An empty or missing extent leaves the map unchanged.
            if (GeometryUtils.IsNullOrEmpty(_envelope)) return;

            double _tolerance = this.SearchTolerance;
            // A point-like extent, smaller than the spatial tolerance in both directions, is grown
            // by a fortieth of the layer extent, e.g. 100 units for a layer 4000 units wide;
            // larger extents are enlarged by 10 percent.
            if (Math.Abs(_envelope.Height) < _tolerance && Math.Abs(_envelope.Width) < _tolerance)
            {
                // A point-like extent is expanded by a part of the layer extent
                IEnvelope _layerExtent = ((IGeoDataset)this.Layer).Extent;
                _envelope.Expand(_layerExtent.Width / 40d, _layerExtent.Height / 40d, false);
            }
            else
            {
                _envelope.Expand(1.1, 1.1, true);
            }

            IActiveView _activeView = this._tableManager.ActiveView;
            IEnvelope _viewExtent = _activeView.Extent;
            // The extent is projected into the view's spatial reference before it is applied, so
            // layers in another coordinate system zoom correctly.
            _envelope.Project(_viewExtent.SpatialReference);
            _activeView.Extent = _envelope;
            _activeView.Refresh();
        }

        /// <summary>Centers the map at the feature of the row</summary>
        /// <param name="row">An index of the row</param>
        internal void ZoomToRow(int row)
        {
            // Keeps the current map scale and only moves the view centre to the feature's centre
            // point.
            if (this._tableManager.FeatureLayer == null) return;

            IFeature _feature = this._tableManager.FeatureClass.GetFeature(this._selectionCache.ToOid(row));
            IEnvelope _extent = this.ActiveView.Extent;
            _extent.CenterAt(FieldTypeFormatter.GetCenterPoint(_feature));
            this.ActiveView.Extent = _extent;
            this.ActiveView.Refresh();
        }

        /// <summary>Flashes the feature of the row on the map</summary>
        /// <param name="row">An index of the row</param>
        internal void FlashRow(int row)
        {
            if (this._tableManager.FeatureLayer == null) return;

            // Flashes the row's feature shape in green on the screen display with a duration
            // argument of 500.
            FieldTypeFormatter.FlashGeometry(this._tableManager.FeatureClass.GetFeature(this._selectionCache.ToOid(row)).Shape,
                ColorFontExtensions.ToRgbColor(System.Drawing.Color.Green),
                this.ActiveView.ScreenDisplay as IScreenDisplay2, 500);
        }

        /// <summary>Drops the fields of the columns from the table</summary>
        /// <param name="columns">Columns to drop</param>
        internal void DropSelectedFields(ICollection<ColumnInfo> columns)
        {
            // Null input is rejected and an empty collection does nothing; null and custom columns
            // are filtered out before their names are passed on.
            if (columns == null)
                throw new ArgumentNullException("Columns is required");

            if (columns.Count == 0)
                return;

            var processor = new DropMultipleFieldsExecutor();
            try
            {
                processor.Table = this._tableManager.BaseTable;
                processor.Fields = columns.Where(columnInfo => columnInfo != null && !columnInfo.IsCustom)
                    .Select(columnInfo => columnInfo.Name).ToList();
                processor.Execute(null);
            }
            finally
            {
                // The grid is rebuilt whenever at least one field was dropped, even if the
                // executor later failed.
                if (processor.DeletedFieldCount > 0) this.RefreshAfterFieldChange();
            }
        }

        /// <summary>Shows the drop fields tool for the current TOC item</summary>
        internal void ShowDropFields()
        {
            // Each tool launcher works on a TOC item; sources that are neither a layer nor a
            // standalone table open no tool.
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                // ColumnCount returns the application window handle, which serves as the tool's
                // owner window.
                XtToolLauncher.ShowDropFields((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the help topic of the attribute table</summary>
        internal void ShowHelp()
        {
            // Opens a help topic for the attribute table on the application.
            FieldTypeFormatter.ShowHelpTopic(this.Application, StringLookup.Decrypt("", 58288), -1);
        }

        /// <summary>Shows the add XYZ tool for the current TOC item</summary>
        internal void ShowAddXYZ()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowAddXYZ((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the table statistics tool for the current TOC item</summary>
        internal void ShowTableStatistics()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowTableStatistics((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the table to file tool for the current TOC item</summary>
        internal void ShowTable2File()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowTable2File((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the table to Excel tool for the current TOC item</summary>
        internal void ShowTable2Excel()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowTable2Excel((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the table to Excel template tool for the current TOC item</summary>
        internal void ShowTable2ExcelTemplate()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowTable2ExcelTemplate((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the split by attributes tool for the current TOC item</summary>
        internal void ShowSplitByAttributes()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowSplitByAttributes((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Shows the aggregate tool for the current TOC item</summary>
        internal void ShowAggregate()
        {
            var _tocItem = this.GetTocItem();

            if (_tocItem != null)
            {
                var _document = XtAoFactory.Instance.ConstructXtDocument(this._tableManager.MxDocumentSource as ESRI.ArcGIS.Framework.IDocument);
                XtToolLauncher.ShowAggregate((IntPtr)this.ColumnCount, _document, _tocItem);
            }
        }

        /// <summary>Exports the attribute table to Microsoft Excel for editing</summary>
        internal void EditInExcel()
        {
            #region Check preconditions

            // Without a supported Excel version the user is told and nothing is exported.
            if (!ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
            {
                MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources.ExportAttributesToExcelSupportedExcelVersionNotIstalled,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var cnnManager = ExcelDataTransferManager.Instance;
            if (cnnManager == null) return;

            #endregion

            try
            {
                var _table = this._tableManager.Table as IAttributeTable;

                // The manager decides whether this table can be exported; if not, the command ends
                // silently.
                if (!cnnManager.CanExportToExcel(_table)) return;

                // With UI enabled the edit-in-Excel tool is opened for the layer or standalone
                // table; otherwise the export runs at once behind a progress dialog.
                if (XtSingleton<XtEditInExcelTool>.Instance.UseUI)
                {
                    IXtTocItem tocItem = null;

                    ILayer _layer = _table as ILayer;
                    if (_layer != null)
                    {
                        tocItem = (IXtTocItem)XtAoFactory.Instance.ConstructLayer(_layer);
                    }
                    else
                    {
                        IStandaloneTable _standaloneTable = _table as IStandaloneTable;
                        if (_standaloneTable != null)
                            tocItem = (IXtTocItem)XtAoFactory.Instance.ConstructStandaloneTable(_standaloneTable);
                    }

                    var _document = XtAoFactory.Instance.ConstructXtDocument(this.Application.Document);
                    XtToolLauncher.ShowEditInExcel((IntPtr)this.ColumnCount, _document, tocItem);
                }
                else
                {
                    // Key presses and clicks do not cancel on their own; the tracker is handed to
                    // both the dialog and the export.
                    var _cancelTracker = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };

                    IProgressDialog2 _progressDialog = new ProgressDialogCreator
                    {
                        Animation = esriProgressAnimationTypes.esriProgressSpiral,
                        CancelEnabled = true,
                        HWnd = (IntPtr)this.ColumnCount,
                        ShowStepProgressor = false,
                        Title = SoldeVik.AttributeInfo.Properties.Resources.EditWithExcelCmd_Caption,
                        TrackCancel = _cancelTracker
                    }.ShowDialog();

                    try
                    {
                        try
                        {
                            cnnManager.ExportToExcel(_table, (ITrackCancel)_cancelTracker);
                        }
                        catch (OperationCanceledException)
                        {
                            // A cancelled export only shows a message; the progress dialog is
                            // hidden in every case by the finally block.
                            MessageBox.Show(Win32Window.From(Application),
                                SoldeVik.AttributeInfo.Properties.Resources.EditWithExcelCmd_OperationCanceled,
                                SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    finally
                    {
                        _progressDialog.HideDialog();
                    }
                }
            }
            catch (Exception _ex)
            {
                // Any other failure is logged and not rethrown, so the command never propagates an
                // error to the caller.
                Logger.Error(_ex, "Export Table To Excel");
            }
        }

        /// <summary>Import edits from Microsoft Excel</summary>
        internal void ImportEditsFromExcel()
        {
            // The flag records whether the import failed or was cancelled, and decides how the
            // editor operation scope is closed.
            bool isValidationException;
            CancelTrackerClass cancelTracker;
            IProgressDialog2 _progressDialog;

            var cnnManager = ExcelDataTransferManager.Instance;
            if (cnnManager == null) return;

            #region Check preconditions
            //
            // Check supported Excel version
            //
            if (!ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
            {
                MessageBox.Show(
                    Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources
                                .ExportAttributesToExcelSupportedExcelVersionNotIstalled,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var _mxDoc = this.Application.Document as IMxDocument;
            var _table = this._tableManager.Table as IAttributeTable;
            //
            // Check editability
            //
            if (!cnnManager.CanImportFromExcel(_table)) return;
            //
            // Check activity status
            //
            if (!cnnManager.IsBeingEditedInExcel(_table))
            {
                MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources
                                .ImportEditsFromExcelCmd_TableIsNotBeingEditedByExcel,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // A layer or table that is not itself a dataset is resolved through its attribute
            // table.
            var _dataset = _table as IDataset;
            if (!(_table is IDataset))
                _dataset = _table.AttributeTable as IDataset;

            var dataset = _dataset;
            if (dataset == null) return;
            //
            // Check edit state
            //
            var _editor = ArcGisUtils.FindEditorExtension(this.Application);
            if (_editor.EditState == esriEditState.esriStateNotEditing)
            {
                MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_EditSessionIsNotStarted,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            //
            // Check workspace
            //
            if (_editor.EditWorkspace != dataset.Workspace)
            {
                MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_AnotherWorkspaceIsBeingEdited,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            #endregion

            // The scope wraps the import in one editor operation on the dataset's workspace.
            var _importCtl = new EditorOperationScope(dataset.Workspace, _editor);

            isValidationException = false;
            cancelTracker = new CancelTrackerClass
            {
                CancelOnKeyPress = false,
                CancelOnClick = false
            };

            _progressDialog = new ProgressDialogCreator
            {
                Animation = esriProgressAnimationTypes.esriProgressSpiral,
                CancelEnabled = true,
                HWnd = (IntPtr)this.ColumnCount,
                ShowStepProgressor = false,
                Title = SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_Caption,
                TrackCancel = cancelTracker
            }.ShowDialog();

            int _tableIndex = -1;
            try
            {
                _importCtl.SetEditingState(true);
                // The table's grid position is remembered before the import and passed back to
                // FindAndShowTable after success.
                _tableIndex = this._attributeTableManager.FindAndShowTable(false, -1);
                cnnManager.ImportFromExcel(_table, cancelTracker);
                this.ReloadRows();
            }
            catch (OperationCanceledException)
            {
                // Cancellation and table export errors set the flag, show a message and return
                // without refreshing; any other exception sets the flag and is rethrown.
                isValidationException = true;
                MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_OperationCanceled,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (TableExportException)
            {
                isValidationException = true;
                MessageBox.Show(Win32Window.From(Application),
                            BriteTra.Resources.Resource.ExcelInEditStateError,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception)
            {
                isValidationException = true;
                throw;
            }
            finally
            {
                // The scope is closed with the failure flag and the operation caption, and the
                // progress dialog is hidden on every path.
                _importCtl.SetEditingState(isValidationException, SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_Caption);
                _progressDialog.HideDialog();
            }

            // After a successful import the contents view and active view are redrawn and the
            // table is shown again.
            if (_mxDoc != null)
            {
                _mxDoc.CurrentContentsView.Refresh(_table);
                _mxDoc.ActivatedView.Refresh();
            }

            this._attributeTableManager.FindAndShowTable(true, _tableIndex);

            MessageBox.Show(Win32Window.From(Application),
                            SoldeVik.AttributeInfo.Properties.Resources.ImportEditsFromExcelCmd_OpearationSuccessfullyCompleted,
                            SoldeVik.AttributeInfo.Properties.Resources.IxdaVanName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Gets the TOC item of the current layer or table</summary>
        private IXtTocItem GetTocItem()
        {
            // A layer is checked before a standalone table; any other source has no TOC item and
            // null is returned.
            ITable _table = this._tableManager.Table;

            ILayer _layer = _table as ILayer;
            if (_layer != null)
                return (IXtTocItem)XtAoFactory.Instance.ConstructLayer(_layer);

            IStandaloneTable _standaloneTable = _table as IStandaloneTable;
            if (_standaloneTable != null)
                return (IXtTocItem)XtAoFactory.Instance.ConstructStandaloneTable(_standaloneTable);

            return null;
        }

        /// <summary>Gets a value, which indicates if there are rows to process</summary>
        internal bool HasEditableRows
        {
            get
            {
                // Outside show-selected mode any selected row counts; in that mode more than one
                // visible row is needed when editable and more than zero when read-only.
                if (!this.IsBusy) return this.SelectedRows.Count > 0;
                return this.Count > (this.IsReadOnly ? 0 : 1);
            }
        }

        /// <summary>Selects the rows with the specified object identifiers</summary>
        /// <param name="rows">A list of object identifiers</param>
        internal void SetSelectedRows(IList<int> rows)
        {
            // Object identifiers are turned into row indexes and ones not loaded here (index -1)
            // are dropped, e.g. OIDs 5 and 99 with 99 absent select only 5's row.
            if (rows == null) return;

            // Show-selected is switched off first so the SelectedRows setter also writes the
            // selection to the map, then switched on so only those rows are listed.
            this.IsBusy = false;
            this.SelectedRows = rows.Select(new Func<int, int>(this._selectionCache.IndexOf)).Where(i => i >= 0).ToList();
            this.IsBusy = true;
            this.OnItemStateChanged(true);
        }

        /// <summary>Updates list of selected objects</summary>
        /// <param name="filter">QueryFilter for selected elements</param>
        /// <param name="mode">Selection result enum</param>
        internal void SelectByFilter(IQueryFilter filter, esriSelectionResultEnum mode)
        {
            // The scope names ArcMap as initiator, so SelectionChanged reloads the grid's
            // selection from the layer.
            using (this.Options.BeginAction(ActionType.ChangeSelectedRows, Initiator.ArcMap))
            {
                if (this._tableManager.FeatureLayer != null)
                {
                    // The selection layer is redrawn before and after the change so both old and
                    // new selected features are repainted.
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);
                    ((IFeatureSelection)this._tableManager.Table).SelectFeatures(filter, mode, false);
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);
                    this.RefreshOverlay();
                    return;
                }

                // Tables without a feature layer are selected without any map redraw.
                if (this._tableManager.Table != null)
                    ((ITableSelection)this._tableManager.Table).SelectRows(filter, mode, false);
            }
        }

        /// <summary>Updates list of selected objects by the row</summary>
        /// <param name="row">Index of the row</param>
        /// <param name="mode">Selection result enum</param>
        internal void SelectRowById(int row, esriSelectionResultEnum mode)
        {
            // Builds a clause such as OBJECTID = 42 from the table's OID field name and the row's
            // identifier.
            IQueryFilter _queryFilter = new QueryFilterClass
            {
                WhereClause = String.Format("{0} = {1}",
                this._tableManager.Table.OIDFieldName,
                this._selectionCache.ToOid(row))
            };

            this.SelectByFilter(_queryFilter, mode);
        }

        /// <summary>Combines the rows with the current selection</summary>
        /// <param name="rows">Indexes of the rows</param>
        /// <param name="operation">The set operation</param>
        internal void CombineSelection(IList<int> rows, esriSetOperation operation)
        {
            using (this.Options.BeginAction(ActionType.ChangeSelectedRows, Initiator.ArcMap))
            {
                if (this._tableManager.FeatureLayer != null)
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);

                // The chosen rows form a new ID set that is combined with the current selection by
                // the given set operation, then assigned back.
                ITableSelection _tableSelection = (ITableSelection)this._tableManager.Table;

                ISelectionSet _rowsSet = this._tableManager.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
                    esriSelectionOption.esriSelectionOptionEmpty, null);
                FieldTypeFormatter.AddIds(_rowsSet, rows.Select(new Func<int, int>(this._selectionCache.ToOid)));

                ISelectionSet _combined;
                _tableSelection.SelectionSet.Combine(_rowsSet, operation, out _combined);
                _tableSelection.SelectionSet = _combined;

                if (this._tableManager.FeatureLayer != null)
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);

                this.RefreshOverlay();
            }
        }

        /// <summary>Clears the selection of the layer or table</summary>
        internal void ClearSelection()
        {
            // Feature layers clear their feature selection with map redraws; other tables clear
            // the row selection; with no table the method throws.
            using (this.Options.BeginAction(ActionType.ChangeSelectedRows, Initiator.ArcMap))
            {
                if (this._tableManager.FeatureLayer != null)
                {
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);
                    ((IFeatureSelection)this._tableManager.Table).Clear();
                    this._tableManager.ActiveView.PartialRefresh(
                        esriViewDrawPhase.esriViewGeoSelection, this._tableManager.FeatureLayer, null);
                    this.RefreshOverlay();
                    return;
                }

                if (this._tableManager.Table != null)
                {
                    ((ITableSelection)this._tableManager.Table).Clear();
                    return;
                }

                throw new ApplicationException(StringLookup.Decrypt("", 61882));
            }
        }

        /// <summary>Gets string comparison flag for SQL queries</summary>
        internal bool UsesCaseSensitiveComparison
        {
            get
            {
                // Without SQL syntax information, comparisons are treated as case sensitive.
                if (this._tableManager.SqlSyntax == null) return (true);
                return this._tableManager.SqlSyntax.GetStringComparisonCase();
            }
        }

        /// <summary>Gets or sets the text to search</summary>
        internal string SearchText
        {
            get
            {
                return (this._searchText);
            }

            set
            {
                this._searchText = value;
            }
        }

        /// <summary>Gets or sets the replacement text</summary>
        internal string ReplaceText
        {
            get
            {
                return (this._replaceText);
            }

            set
            {
                this._replaceText = value;
            }
        }

        /// <summary>Removes a deleted object from the viewer</summary>
        /// <param name="row">The deleted object</param>
        private void OnObjectDeleted(IObject row)
        {
            // A deleted row of this class leaves the search results and the selection cache before
            // the grid is told.
            if (this._tableManager.IsSameClass(row.Class))
            {
                if (this._searcher != null)
                    this._searcher.ApplyRowChange(row.OID, RequestKind.Removed);
                this._selectionCache.RemoveOid(row.OID);
                this.OnSelectionChanged();
            }

            // Deletions the grid itself started need no further join handling.
            if (this.Options[ActionType.DeleteRows] == Initiator.AttributeGrid) return;

            // Directly joined rows only refresh the grid; rows reached through a relate reload all
            // rows in the background.
            ResultKind status = this._tableManager.GetJoinStatus(row);
            if (status == ResultKind.Direct)
            {
                this.OnSelectionChanged();
            }
            else if (status == ResultKind.Related)
            {
                BackgroundRunner.RunInBackground(new DoWorkEventHandler(this.OnObjectDeletedWork));
            }
        }

        /// <summary>Updates viewer on object's change</summary>
        /// <param name="row">The changed object</param>
        private void OnObjectChanged(IObject row)
        {
            // Rows of another class matter only if joined: related changes reload rows, in the
            // background when the grid is read-only; directly joined changes fall through like own
            // rows.
            if (!this._tableManager.IsSameClass(row.Class))
            {
                ResultKind status = this._tableManager.GetJoinStatus(row);
                if (status != ResultKind.Direct)
                {
                    if (status != ResultKind.Related) return;

                    if (this.IsReadOnly)
                    {
                        BackgroundRunner.RunInBackground(delegate(object sender, DoWorkEventArgs e) { this.ReloadRows(); });
                        return;
                    }
                    this.ReloadRows();
                    return;
                }
            }

            if (this._searcher != null)
            {
                // The OID is copied before the background update, so the work uses the value read
                // on this thread.
                int oid = row.OID;
                BackgroundRunner.RunInBackground(delegate(object sender, DoWorkEventArgs e)
                {
                    this._searcher.ApplyRowChange(oid, RequestKind.Changed);
                });
            }
            this.OnSelectionChanged();
        }

        /// <summary>Adds a created object to the viewer</summary>
        /// <param name="row">The created object</param>
        private void OnObjectAdded(IObject row)
        {
            // An added row of this class is put into the cache before the searcher is told, so the
            // new OID is already known.
            if (this._tableManager.IsSameClass(row.Class))
            {
                this._selectionCache.AddOid(row.OID);
                if (this._searcher != null)
                    this._searcher.ApplyRowChange(row.OID, RequestKind.Added);
                this.OnSelectionChanged();
            }

            // The join status is still checked afterwards, so a related insert also reloads the
            // rows.
            ResultKind status = this._tableManager.GetJoinStatus(row);
            if (status == ResultKind.Direct)
            {
                this.OnSelectionChanged();
                return;
            }

            if (status != ResultKind.Related) return;

            if (this.IsReadOnly)
            {
                BackgroundRunner.RunInBackground(new DoWorkEventHandler(this.OnObjectAddedWork));
                return;
            }
            this.ReloadRows();
        }

        /// <summary>Reloads the rows and refreshes the grid</summary>
        internal void ReloadRows()
        {
            // Sorting is reapplied before the grid is told the rows changed.
            this._selectionCache.ApplySorting();
            this.OnSelectionChanged();
        }

        /// <summary>Reloads the relationships of the source</summary>
        internal void CommitSource()
        {
            // Reloads relationships and then reports that the data loaded.
            this._tableManager.LoadRelationships();
            this.OnDataLoaded();
        }

        /// <summary>Reloads the domain values of all domain columns</summary>
        internal void ReloadDomainValues()
        {
            // Characteristics and subtype items are refreshed first, then every domain column gets
            // fresh combo items from its field's domain.
            this._tableManager.RefreshCharacteristics();
            this._domainLoader.LoadSubtypeItems();

            for (int _columnIndex = 0; _columnIndex < this.Columns.Count; _columnIndex++)
            {
                if (this.Columns[_columnIndex].ControlType != FieldType2.Domain) continue;

                var _domain = new DomainWrapper(this, this._tableManager.Table.Fields.get_Field(_columnIndex).Domain);
                this.Columns[_columnIndex].ComboBoxItems = _domain.GetComboBoxItems(this.Columns[_columnIndex].IsNullable);
            }

            this.OnSorting();
            this.OnSelectionChanged();
        }

        /// <summary>Reinitializes the grid after the fields of the table are changed</summary>
        internal void RefreshAfterFieldChange()
        {
            // The timer is stopped during the rebuild so no field check runs against a half-built
            // grid, and restarted afterwards.
            this._timer.Stop();
            this.SetGrid(false, this.Grid);
            this.OnValueChanged();
            this._timer.Start();
        }

        /// <summary>Makes the grid read-only when editing is stopped</summary>
        /// <param name="save">True if the edits are saved</param>
        private void OnStopEditing(bool save)
        {
            // Runs once per state change; a grid already read-only is left alone, and the save
            // flag is not used.
            if (this.IsReadOnly) return;

            this._selectionCache.ApplySorting();
            this.RefreshSearcher();
            this.IsReadOnly = true;
            this.OnReadOnlyChanged(true);
            if (this._searcher != null) this._searcher.ResetMatchLists(false);
        }

        /// <summary>Makes the grid editable when editing of the source workspace is started</summary>
        private void OnStartEditing()
        {
            // Becomes editable only if the editor is editing the same workspace as this table's
            // dataset.
            if (!this.IsReadOnly) return;
            if (this._tableManager.Editor.EditWorkspace != this._tableManager.Dataset.Workspace) return;

            this._selectionCache.ApplySorting();
            this.RefreshSearcher();
            this.IsReadOnly = false;
            this.OnReadOnlyChanged(false);
            if (this._searcher != null) this._searcher.ResetMatchLists(true);
        }

        /// <summary>Updates grid state on the map selection change</summary>
        private void SelectionChanged()
        {
            // Feature layers update the status bar with the map's selected feature count.
            if (this._tableManager.FeatureLayer != null)
            {
                this._application.StatusBar.set_Message(0, string.Format(
                    SoldeVik.AttributeInfo.Properties.Resources.ArcMap_StatusBar_NumberSelectedFeatures,
                    this._tableManager.ActiveView.FocusMap.SelectionCount));
            }

            // Selection changes the grid started itself are skipped; all others reload the
            // selection and revalidate the view.
            if (this.Options[ActionType.ChangeSelectedRows] != Initiator.AttributeGrid)
            {
                this._selectionCache.RefreshSelection();
                this.OnValidating();
            }
        }

        /// <summary>Reinitializes the grid on the change of the table schema</summary>
        private void OnSchemaChanged(object sender)
        {
            // A schema change rebuilds the grid the same way as a detected field change.
            this.RefreshAfterFieldChange();
        }

        /// <summary>Checks whether the fields of the table were changed and refreshes the grid</summary>
        public void RefreshFieldSet()
        {
            // Called by the timer and before every search; the timer is stopped for the check and
            // restarted in finally even on failure.
            this._timer.Stop();
            try
            {
                // If the join chain is not valid and the non-custom column count still equals the
                // field count, only column changes are applied, e.g. 3 custom plus 10 field
                // columns against 10 fields.
                if (!this._tableManager.IsJoinChainValid()
                    && this.Columns.Count(column => !column.IsCustom) == this._tableManager.Table.Fields.FieldCount)
                {
                    if (this._columnManager.ApplyColumnChanges()) return;
                    // When no column changes were applied, unjoined relationships cause the
                    // relationships to be reloaded.
                    if (this._tableManager.HasUnjoinedRelationships()) this.CommitSource();
                    return;
                }

                // Every other case rebuilds the whole grid through RefreshAfterFieldChange.
                this.RefreshAfterFieldChange();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a timer tick cannot throw into the UI.
                Logger.Error(ex, StringLookup.Decrypt("", 59386));
            }
            finally
            {
                this._timer.Start();
            }
        }

        #endregion
        #region Utility methods

        /// <summary>Gets row from table/class which captured by attribute grid</summary>
        /// <param name="row">An index of the row (0-based)</param>
        internal IRow GetRow(int row)
        {
            // Row indexes go through the selection cache, so they follow its sorting and
            // show-selected mode.
            return this._selectionCache.GetRow(row);
        }

        /// <summary>Gets the index of the row by the object identifier</summary>
        /// <param name="oid">An object identifier</param>
        internal int GetRowIndex(int oid)
        {
            // Returns -1 for an identifier the cache does not hold, which SetSelectedRows filters
            // out.
            return this._selectionCache.IndexOf(oid);
        }

        /// <summary>Stores the row values</summary>
        /// <param name="isNewRow">True if the row is added</param>
        /// <param name="row">An index of the row (0-based)</param>
        /// <param name="value">The values to store</param>
        internal void StoreRow(bool isNewRow, int row, RowItem value)
        {
            this._selectionCache.SaveRow(isNewRow, row, value);
        }

        /// <summary>Gets object identifiers of the active rows</summary>
        internal IList<int> SelectedRowIds
        {
            get { return this._selectionCache.ActiveOids; }
        }

        /// <summary>Gets object identifiers of the visible rows</summary>
        internal IEnumerable<int> SelectedRowSequence
        {
            get { return this._selectionCache.VisibleOids; }
        }

        /// <summary>Gets a value if an associated object is subtyped</summary>
        internal bool HasSubtypes
        {
            get { return this._domainLoader != null && this._domainLoader.HasSubtypes; }
        }

        /// <summary>Gets connected objects subtypes</summary>
        internal ISubtypes Subtypes
        {
            get { return (this._domainLoader == null) ? null : this._domainLoader.Subtypes; }
        }

        /// <summary>Gets the associated map</summary>
        internal IMap ActiveMap
        {
            get { return (this._tableManager.Map); }
        }

        /// <summary>Gets the associated active view</summary>
        internal IActiveView ActiveView
        {
            get { return this._tableManager.ActiveView; }
        }

        /// <summary>An associated source as layer</summary>
        internal ILayer Layer
        {
            get { return (this._tableManager.Layer); }
        }

        /// <summary>An associated source as standaloneTable</summary>
        public IStandaloneTable StandaloneTable
        {
            get { return (this._tableManager.StandaloneTable); }
        }

        /// <summary>An associated source as Featureclass</summary>
        internal IFeatureClass FeatureClass
        {
            get { return (this._tableManager.FeatureClass); }
        }

        /// <summary>An associated base table</summary>
        internal ITable SourceTable
        {
            get { return (this._tableManager.BaseTable); }
        }

        /// <summary>An associated source as ITable</summary>
        internal ITable LoadedTable
        {
            get { return (this._tableManager.Table); }
        }

        /// <summary>Gets FieldInfo from fieldInfos by index</summary>
        /// <param name="fieldIndex">Column index</param>
        internal IFieldInfo GetFieldInfo(int fieldIndex)
        {
            return this._tableManager.GetFieldInfo(fieldIndex);
        }

        /// <summary>Gets a value if domain descriptions are shown</summary>
        internal bool IsFilteredView
        {
            get { return (this._tableManager.Characteristics.ShowDomainDescriptions); }
        }

        /// <summary>Gets a root app handle</summary>
        internal ESRI.ArcGIS.Framework.IApplication Application { get { return (this._application); } }

        /// <summary>Gets a handle of the app window</summary>
        public override int ColumnCount { get { return (this._hWnd); } }

        /// <summary>Gets a value if the source is a relationship table</summary>
        internal bool HasGeometry
        {
            // Reports whether the source is a relationship table.
            get { return (this._tableManager.IsRelationshipTable); }
        }

        /// <summary>Gets associated object display table</summary>
        internal IDisplayTable DisplayTable
        {
            get { return (this._tableManager.DisplayTable); }
        }

        /// <summary>Gets the editor</summary>
        internal IEditor EditorExtension
        {
            get { return (this._tableManager.Editor); }
        }

        /// <summary>Starts an edit operation</summary>
        internal bool IsBusy2()
        {
            // Returns false when no edit operation could be started; callers should only end an
            // operation after a true result.
            return this._editSession.BeginOperation();
        }

        /// <summary>Finishes the edit operation</summary>
        /// <param name="abort">True if the operation is aborted</param>
        /// <param name="label">The operation label</param>
        internal void SetOperationHint(bool abort, string label)
        {
            this._editSession.EndOperation(abort, label);
        }
        #endregion
        #region Non-public methods

        /// <summary>Applies the selected rows to the table selection</summary>
        private void SyncMapSelection()
        {
            // Nothing is written while show-selected mode is on.
            if (this.IsBusy) return;

            ITable _table = this._tableManager.Table;
            ITableSelection _tableSelection = _table as ITableSelection;
            if (_table == null || _tableSelection == null) return;

            IActiveView _activeView = this._tableManager.ActiveView;
            IFeatureLayer _featureLayer = this._tableManager.FeatureLayer;
            if (_featureLayer != null && _activeView != null)
                _activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, _featureLayer, null);

            // An empty ID selection set is filled with the OIDs of the active rows and replaces
            // the table selection as a whole.
            ISelectionSet _selectionSet = _table.Select(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet,
                esriSelectionOption.esriSelectionOptionEmpty, null);
            FieldTypeFormatter.AddIds(_selectionSet,
                this._selectionCache.ActiveIndexes.Select(new Func<int, int>(this._selectionCache.ToOid)));
            _tableSelection.SelectionSet = _selectionSet;

            // Redraws the selection layer before and after the change so features leaving and
            // entering the selection both repaint.
            if (_featureLayer != null && _activeView != null)
                _activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, _featureLayer, null);
        }

        /// <summary>Redraws the highlighted features on the map</summary>
        private void RefreshOverlay()
        {
            IFeatureLayer _featureLayer = this._tableManager.FeatureLayer;
            if (_featureLayer == null) return;

            // Highlighted OIDs are drawn only in show-selected mode; otherwise the overlay is
            // emptied before the redraw.
            if (this.IsBusy)
                this._overlay.ObjectIds = this._selectionCache.GetHighlightedOids();
            else
                this._overlay.ObjectIds.Clear();

            this._tableManager.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, _featureLayer, null);
        }

        /// <summary>Gets the tolerance of the source spatial reference</summary>
        protected double SearchTolerance
        {
            get
            {
                // The tolerance comes from the source's spatial reference; a source without one
                // throws, which RefreshSelection does not catch.
                IGeoDataset _geoDataset = this.LoadedTable as IGeoDataset;
                if (_geoDataset != null)
                {
                    ISpatialReference _spatialReference = _geoDataset.SpatialReference;
                    if (_spatialReference != null)
                        return FieldTypeFormatter.GetTolerance(_spatialReference);
                }
                throw new ApplicationException(StringLookup.Decrypt("", 57668));
            }
        }

        /// <summary>Reloads the search context</summary>
        private void RefreshSearcher()
        {
            // Does nothing until the searcher exists; otherwise it is marked for refresh and its
            // context reloaded.
            if (this._searcher == null) return;

            this._searcher.NeedsRefresh = true;
            this._searcher.LoadSearchContext();
        }

        /// <summary>Shows the find and replace window</summary>
        private void ShowFindReplace()
        {
            // The dialog and searcher are created together on first use, and the dataset name is
            // appended to the dialog title once.
            if (this._findReplace == null)
            {
                this._findReplace = new FindReplace(this, this._tableManager);
                this._findReplace.Text += this._tableManager.DatasetName;
                this._searcher = new RowSearcher(this, this._tableManager);
            }

            // An open dialog is brought forward instead of being shown twice.
            if (this._findReplace.Visible)
            {
                this._findReplace.Activate();
                return;
            }
            this._findReplace.Show(Win32Window.From((IntPtr)this.ColumnCount));
        }

        /// <summary>Searches the rows with the options of the find window</summary>
        /// <param name="state">The search state</param>
        internal void Search(ViewState state)
        {
            // Options come from the find dialog, so Search requires ShowFindReplace to have run
            // first.
            var _options = new SearchOptions(state, this._findReplace.FindCaseSensitive, this._findReplace.SearchOnlySelected,
                this._findReplace.EntireWord, this._findReplace.SpecifiedLength, this._findReplace.UseRegex, this._findReplace.AllTypes);

            System.Drawing.Point _location = TableConstants.DefaultPoint;
            // The field set is checked before searching so the searcher works on current columns.
            this.RefreshFieldSet();
            // The starting location begins as the default point and is passed by reference so it
            // can be replaced before the search starts.
            this.OnCellEdit(ref _location);
            ProblemEventArgs _result = this._searcher.ExecuteSearch(_options, _location);
            this.OnColumnAdded(_result);
        }

        /// <summary>Checks the field set periodically</summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            this.RefreshFieldSet();
        }

        /// <summary>Removes the row from the search results</summary>
        /// <param name="oid">An object identifier</param>
        private void NotifyRowRemoved(int oid)
        {
            // Uses the searcher without a null test, so it may only be called once Find has
            // created the searcher.
            this._searcher.ApplyRowChange(oid, RequestKind.Removed);
        }

        /// <summary>Determines whether the sorting option can be applied</summary>
        private bool IsSortable(SortingOption option)
        {
            // Sortable columns are exactly those IsColumnEditable accepts.
            return this.IsColumnEditable(option.ColumnIndex);
        }

        /// <summary>Reloads the rows in the background after an object is deleted</summary>
        private void OnObjectDeletedWork(object sender, DoWorkEventArgs e)
        {
            // Background work item queued by OnObjectDeleted when a related row is removed.
            this.ReloadRows();
        }

        /// <summary>Reloads the rows in the background after an object is added</summary>
        private void OnObjectAddedWork(object sender, DoWorkEventArgs e)
        {
            // Background work item queued by OnObjectAdded for related rows while the grid is
            // read-only.
            this.ReloadRows();
        }

        #endregion
    }
}
