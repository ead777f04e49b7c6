/*
 * Shows a dialog in which the user picks one table or layer from a combo box and ticks its fields
 * in a checkable list view. Assigning AttributeTables fills the backing list, and
 * RefreshLayerCombo turns each valid layer or standalone table into a combo item. Changing the
 * selection calls RefreshFields, which walks GetFields, applies FilterField and lists each field's
 * name, alias and type, with a FieldEntry kept in the item's Tag. Checking items updates a count
 * label, except during the bulk buttons, which run inside ListViewSuspender so the label is
 * updated once. Column clicks cycle the sort order of ListViewItemComparer2, and OK is refused
 * while nothing is checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.Common.UI
{
    /// <summary>
    /// A dialog for selecting fields from a table/feature class/query result.
    /// </summary>
    public class SelectFieldsForm : CommandDialogBase
    {
        /// <summary>
        /// The name of the dialog.
        /// </summary>
        public const string NAME = "SelectFieldsForm";

        /// <summary>
        /// Gets or sets the context sensitive help ID for the dialog.
        /// </summary>
        private int _helpID;

        /// <summary>
        /// Created lazily by the AttributeTables getter as a read-only wrapper over
        /// _attributeTables, so later changes to that list show through it.
        /// </summary>
        private ReadOnlyCollection<IAttributeTable> _readOnlyAttributeTables;

        /// <summary>
        /// Predicate applied by RefreshFields to each field; null means every field is listed.
        /// </summary>
        private Func<IField, bool> _filterField;

        /// <summary>
        /// Table that the SelectedIndexChanged handler last refreshed fields for, used to skip a
        /// refresh when the index event fires but the table is unchanged.
        /// </summary>
        private IAttributeTable _prevLayer;

        private IContainer components;
        private GroupBox _optionsGroup;
        private GroupBox _fieldsGroup;
        private SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox _layersCombo;
        private ListView _fieldList;
        private ColumnHeader _nameColHdr;
        private ColumnHeader _typeColHdr;
        private TableLayoutPanel _fieldsGroupLayout;
        private Button _selectAllBtn;
        private Button _invertBtn;
        private Button _deselectAllBtn;
        private Label _info;
        private ColumnHeader _aliasColHdr;

        /// <summary>
        /// A list of options for selecting fields (tables, feature classes) to show fields for.
        /// </summary>
        private readonly List<IAttributeTable> _attributeTables = new List<IAttributeTable>();

        public SelectFieldsForm()
        {
            // Must run first, because the following lines use _fieldList and _layersCombo, which
            // are created there.
            InitializeComponent();

            // Not going to refresh_fields onLoad; instead, doing it every time a SelectedItem changes, as well as setting
            // the SelectedItem.

            try
            {
                // Any exception from the flicker tweak is swallowed so that construction still
                // completes.
                StyleHelper.DisableFlicker(_fieldList);
            }
            catch { }

            // The comparer starts with SortColumn -1 and SortOrder None, which orders items by
            // FieldEntry.Index rather than by any column text.
            _fieldList.ListViewItemSorter = new ListViewItemComparer2();

            // Suggestions for typed text come from the combo's own items, that is, the display
            // names added by RefreshLayerCombo.
            _layersCombo.AutoCompleteSource = AutoCompleteSource.ListItems;
            _layersCombo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        }

        public override int HelpId
        {
            get
            {
                // Returns whatever SetHelpId stored, or 0 if it was never called.
                return _helpID;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IAttributeTable"/>s to select fields from. Setting <c>null</c> or an empty
        /// sequence clears the list (<see cref="SelectedAttributeTable"/> will be <c>null</c> in that case).
        /// </summary>
        [Browsable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<IAttributeTable> AttributeTables
        {
            get
            {
                // The wrapper is built once and reused, since it stays a live view of
                // _attributeTables.
                if (_readOnlyAttributeTables == null)
                    _readOnlyAttributeTables = new ReadOnlyCollection<IAttributeTable>(_attributeTables);
                return _readOnlyAttributeTables;
            }
            set
            {
                IAttributeTable selected;
                // A null or empty value clears the backing list and the combo, leaving
                // SelectedAttributeTable null.
                if (value == null || value.Count == 0)
                {
                    _attributeTables.Clear();
                    selected = null;
                }
                else
                {
                    // The tables are appended to any already present rather than replacing them;
                    // Distinct removes duplicates only within value itself.
                    _attributeTables.AddRange(value.Distinct());
                    // The current selection is read before RefreshLayerCombo clears the combo
                    // items, because the rebuild loses SelectedItem.
                    selected = SelectedAttributeTable;
                }

                RefreshLayerCombo();
                // The previous table is reselected only if it survived the rebuild, since the
                // setter ignores tables it cannot find. Otherwise the fallback below picks the
                // first combo item, and because the combo is Sorted that is the alphabetically
                // first display name, not the first table passed in.
                SelectedAttributeTable = selected;

                // If nothing is selected, select the first item explicitly
                if (SelectedAttributeTable == null)
                    SelectedAttributeTable = _layersCombo.Items.Cast<IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable>>().Select(ati => ati.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets the selected <see cref="IAttributeTable"/> to show fields for.
        /// </summary>
        [Browsable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAttributeTable SelectedAttributeTable
        {
            get
            {
                // Null when nothing is selected or when the item is not a
                // ComboBoxItem<IAttributeTable>.
                var item = _layersCombo.SelectedItem as SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable>;
                return item == null ? null : item.Value;
            }
            set
            {
                // Matches with ==, which for this interface type is reference equality, so only
                // the same table object that was added is found.
                var selected = _layersCombo.Items.Cast<SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable>>().FirstOrDefault(ati => ati.Value == value);
                // A value with no matching item, such as null or a table skipped as invalid,
                // leaves both the selection and the field list unchanged.
                if (selected != null)
                {
                    // Changing SelectedItem raises SelectedIndexChanged, whose handler refreshes
                    // when the table differs from _prevLayer. The call below refreshes in every
                    // case, including when the same item is set again.
                    _layersCombo.SelectedItem = selected;

                    RefreshFields();
                }
            }
        }

        /// <summary>
        /// The complete list of fields (available when the dialog is closed with <see cref="DialogResult.OK"/>).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public IList<IField> Fields
        {
            // Built from the FieldEntry in each item's Tag, every one of which RefreshFields sets.
            // It covers only fields that passed FilterField, in current list order.
            get { return _fieldList.Items.Cast<ListViewItem>().Select(lvi => ((FieldEntry)lvi.Tag).Field).ToList(); }
        }

        /// <summary>
        /// The list of selected fields (available when the dialog is closed with <see cref="DialogResult.OK"/>).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public IList<IField> SelectedFields
        {
            // Same projection as Fields, restricted to the checked items.
            get { return _fieldList.CheckedItems.Cast<ListViewItem>().Select(lvi => ((FieldEntry)lvi.Tag).Field).ToList(); }
        }

        /// <summary>
        /// Filter deciding which fields are listed.
        /// </summary>
        [Browsable(false), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<IField, bool> FilterField
        {
            get
            {
                return _filterField;
            }
            set
            {
                _filterField = value;
                // The list is rebuilt immediately, so every existing check mark is lost whenever
                // the filter changes.
                RefreshFields();
            }
        }

        /// <summary>
        /// Gets or sets whether to show the help button.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(true)]
        public bool ShowHelpButton
        {
            // Forwards to the help button provided by the base dialog.
            get { return _helpButton.Visible; }
            set { _helpButton.Visible = value; }
        }

        /// <summary>
        /// Sets the context sensitive help ID for the dialog.
        /// </summary>
        public void SetHelpId(int helpId)
        {
            // Only stored; HelpId reads it back.
            _helpID = helpId;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The size grip is forced on only for the two sizable border styles and is left as it
            // is otherwise.
            if (this.FormBorderStyle == System.Windows.Forms.FormBorderStyle.Sizable || this.FormBorderStyle == System.Windows.Forms.FormBorderStyle.SizableToolWindow)
            {
                SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            }

            try
            {
                // Sets the count label before the form is shown, so it reflects the items listed
                // so far.
                UpdateTitle();
            }
            finally
            {
                // The finally ensures base.OnLoad, and with it the Load event, still runs if
                // UpdateTitle throws.
                base.OnLoad(e);
            }
        }

        public override void OkClick(CancelEventArgs args)
        {
            // With no checked field it shows a message and sets args.Cancel; with at least one
            // checked field args is left untouched.
            if (_fieldList.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, Resources.LocalizedString72, Resources.LocalizedString94, MessageBoxButtons.OK, MessageBoxIcon.Information);
                args.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Occurs when the selected layer changes.
        /// </summary>
        private void _layersCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the rebuild when the event fires for the table already shown, so existing
            // check marks are kept.
            if (SelectedAttributeTable == _prevLayer)
                return;

            // Recorded before refreshing, so a repeated event for this table is ignored.
            _prevLayer = SelectedAttributeTable;
            RefreshFields();
        }

        private void _fieldList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Sorting state and header arrows are managed in UpdateFieldsSorting.
            UpdateFieldsSorting(e.Column);
        }

        private void _selectAllBtn_Click(object sender, EventArgs e)
        {
            // Nothing to do when every item is already checked, which includes an empty list (0
            // equals 0).
            if (_fieldList.Items.Count == _fieldList.CheckedItems.Count)
                return;

            // The suspender detaches ItemChecked and stops redraws, so the label is updated once
            // on dispose instead of once per item.
            using (new ListViewSuspender(this))
            {
                SetChecked(_fieldList.Items.OfType<ListViewItem>(), lvi => lvi.Checked = true);
            }
        }

        private void _deselectAllBtn_Click(object sender, EventArgs e)
        {
            // Nothing to do when no item is checked.
            if (_fieldList.CheckedItems.Count == 0)
                return;

            using (new ListViewSuspender(this))
            {
                SetChecked(_fieldList.Items.OfType<ListViewItem>(), lvi => lvi.Checked = false);
            }
        }

        private void _invertBtn_Click(object sender, EventArgs e)
        {
            // Inverting an empty list would change nothing.
            if (_fieldList.Items.Count == 0)
                return;

            using (new ListViewSuspender(this))
            {
                // Flips each item on its own, so checked items become unchecked and the reverse.
                SetChecked(_fieldList.Items.OfType<ListViewItem>(), lvi => lvi.Checked = !lvi.Checked);
            }
        }

        private void _fieldList_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
        {
            // Fires for single check changes; the bulk buttons bypass it through
            // ListViewSuspender.
            UpdateTitle();
        }

        /// <summary>
        /// Refreshes the contents of the combo box of selectable layers to select layers from.
        /// </summary>
        private void RefreshLayerCombo()
        {
            // The combo is rebuilt from _attributeTables on every call, which drops the current
            // selection; the AttributeTables setter restores it afterwards.
            _layersCombo.Items.Clear();

            try
            {
                _layersCombo.BeginUpdate();

                foreach (IAttributeTable table in _attributeTables)
                {
                    // Layers must pass LayerChecker and are shown with the layer name and icon. A
                    // table that is neither a valid layer nor a valid IStandaloneTable gets no
                    // combo item at all.
                    ILayer layer = table as ILayer;
                    if (layer != null)
                    {
                        if (!Localization2.LayerChecker.IsLayerValid(layer, true))
                            continue;

                        _layersCombo.Items.Add(new SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable>(table, layer.Name, SoldeVik.Utils.UI.ImageUtils.GetSmallImage(layer)));
                    }
                    else
                    {
                        var standaloneTable = table as IStandaloneTable;
                        // Standalone tables are listed only when TableChecker accepts them, with
                        // the table name and icon.
                        if (standaloneTable != null && Localization2.TableChecker.IsTableValid(standaloneTable, true))
                        {
                            SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable> standaloneTableItem = new SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<IAttributeTable>(table, standaloneTable.Name, SoldeVik.Utils.UI.ImageUtils.GetSmallImage(standaloneTable));
                            _layersCombo.Items.Add(standaloneTableItem);
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate runs in finally to balance BeginUpdate even if an item fails. The
                // drop-down width is then fitted to the item texts.
                _layersCombo.EndUpdate();
                SoldeVik.Utils.UI.ComboBoxUtils.AdjustDropDownWidthByItems(_layersCombo);
            }
        }

        /// <summary>
        /// Refreshes the contents of the list view with the selectable fields to choose from.
        /// </summary>
        private void RefreshFields()
        {
            // Clearing first means every refresh drops all check marks. With no selected table,
            // GetFields yields nothing and the list stays empty.
            _fieldList.Items.Clear();

            try
            {
                _fieldList.BeginUpdate();

                foreach (FieldEntry fieldInfo in GetFields(SelectedAttributeTable))
                {
                    // A null filter lets every field through.
                    if (_filterField != null)
                    {
                        if (!_filterField(fieldInfo.Field))
                            continue;
                    }

                    var newItem = new ListViewItem();
                    // The FieldEntry in Tag is what Fields, SelectedFields and the comparer read
                    // back.
                    newItem.Name = fieldInfo.Name;
                    newItem.Text = fieldInfo.Name;
                    newItem.Tag = fieldInfo;
                    newItem.Checked = false;

                    // Subitems 1 and 2 hold alias and type, matching the column order name, alias,
                    // type set in InitializeComponent. The comparer indexes SubItems by the
                    // clicked column's index, so this order must stay aligned with the columns.
                    newItem.SubItems.AddRange(new[] { fieldInfo.Alias, GetFriendlyTypeName(fieldInfo.Type) });

                    _fieldList.Items.Add(newItem);
                }
            }
            finally
            {
                _fieldList.EndUpdate();
            }
        }

        private void UpdateFieldsSorting(int columnIndex)
        {
            // Does nothing if the sorter has been replaced by another comparer type.
            var comparer = _fieldList.ListViewItemSorter as ListViewItemComparer2;

            if (comparer == null)
                return;

            var prevColumnIndex = comparer.SortColumn;

            // Clicking the same column again cycles Ascending, Descending, None, then Ascending.
            // For example, three clicks on Name give A–Z, then Z–A, then field index order.
            if (columnIndex == prevColumnIndex)
            {
                SortOrder newSortOrder;
                switch (comparer.SortOrder)
                {
                    case SortOrder.Ascending:
                        newSortOrder = SortOrder.Descending;
                        break;
                    case SortOrder.Descending:
                        newSortOrder = SortOrder.None;
                        break;
                    case SortOrder.None:
                        newSortOrder = SortOrder.Ascending;
                        break;
                    // Any unexpected order value restarts at Ascending.
                    default:
                        newSortOrder = SortOrder.Ascending;
                        break;
                }

                comparer.SortOrder = newSortOrder;
            }
            else
            {
                // A different column always starts ascending.
                comparer.SortColumn = columnIndex;
                comparer.SortOrder = SortOrder.Ascending;
            }

            // Re-sorts the items with the updated comparer.
            _fieldList.Sort();

            // Only the sort column gets an arrow, up or down; with None every arrow is hidden.
            foreach (ColumnHeader columnHeader in _fieldList.Columns)
            {
                var sortOrder = comparer.SortOrder;
                if (sortOrder == SortOrder.Ascending && columnHeader.Index == comparer.SortColumn)
                {
                    ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(_fieldList, columnHeader.Index);
                }
                else if (sortOrder == SortOrder.Descending && columnHeader.Index == comparer.SortColumn)
                {
                    ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(_fieldList, columnHeader.Index);
                }
                else
                {
                    ListViewColumnHeaderImageUtils.HideWindowsArrow(_fieldList, columnHeader.Index);
                }
            }
        }

        private void UpdateTitle()
        {
            // The format receives the checked count as argument 0 and the total item count as
            // argument 1.
            _info.Text = String.Format(Resources.LocalizedString73, _fieldList.CheckedItems.Count, _fieldList.Items.Count);
        }

        /// <summary>
        /// Sets the <see cref="ListViewItem.Checked"/> property on each item in <paramref name="list"/> according to
        /// <paramref name="middleHandler"/>.</summary>
        /// <param name="list">Any LINQ sequence that can be cast to return <see cref="ListViewItem"/>s, such as
        /// <see cref="ListView.ListViewItemCollection"/> and <see cref="ListView.CheckedListViewItemCollection"/>.</param>
        /// <param name="middleHandler">An action to perform on each <see cref="ListViewItem"/>.</param>
        private static void SetChecked(IEnumerable<ListViewItem> list, Action<ListViewItem> middleHandler)
        {
            // Both arguments are validated before anything is changed.
            if (list == null)
                throw new ArgumentNullException("list");

            if (middleHandler == null)
                throw new ArgumentNullException("middleHandler");

            // The callers pass Items.OfType, and changing Checked does not alter Items, so the
            // enumeration stays valid.
            foreach (ListViewItem lvi in list)
                middleHandler(lvi);
        }

        /// <summary>
        /// Gets all fields from <paramref name="table"/>.
        /// </summary>
        private static IEnumerable<FieldEntry> GetFields(IAttributeTable table)
        {
            // A null table, or one whose AttributeTable is null, yields no fields.
            if (table != null && table.AttributeTable != null)
            {
                // When the table also implements IOrderedLayerFields, its field info set decides
                // which fields are yielded and in what sequence.
                ESRI.ArcGIS.Carto.IFieldInfoSet fieldInfoSet = null;
                IOrderedLayerFields orderedLayerFields = table as IOrderedLayerFields;
                if (orderedLayerFields != null)
                {
                    fieldInfoSet = orderedLayerFields.FieldInfos;
                }

                // ILayerFields is tested before ITableFields, so an object implementing both takes
                // this branch.
                if (table is ILayerFields)
                {
                    ILayerFields layerFields = (ILayerFields)table;

                    if (fieldInfoSet != null)
                    {
                        // Each name in the info set is looked up by FindField. Unknown names
                        // (index below 0) are skipped. Index holds the table's own field index, so
                        // the None sort order can differ from the info set's sequence.
                        for (int i = 0, n = fieldInfoSet.Count; i < n; i++)
                        {
                            string name = fieldInfoSet.get_FieldName(i);
                            int fieldIndex = layerFields.FindField(name);
                            if (fieldIndex >= 0)
                            {
                                yield return new FieldEntry(layerFields.get_Field(fieldIndex), fieldInfoSet.get_FieldInfo(i))
                                {
                                    Index = fieldIndex
                                };
                            }
                        }
                    }
                    else
                    {
                        // Without an info set, every field is yielded in index order together with
                        // its own field info.
                        for (int i = 0, n = layerFields.FieldCount; i < n; i++)
                        {
                            yield return new FieldEntry(layerFields.get_Field(i), layerFields.get_FieldInfo(i))
                            {
                                Index = i
                            };
                        }
                    }
                }
                else if (table is ITableFields)
                {
                    ITableFields tableFields = (ITableFields)table;

                    if (fieldInfoSet != null)
                    {
                        // Same name lookup as the layer branch, using the ITableFields lookups.
                        for (int i = 0, n = fieldInfoSet.Count; i < n; i++)
                        {
                            string name = fieldInfoSet.get_FieldName(i);
                            int fieldIndex = tableFields.FindField(name);
                            if (fieldIndex >= 0)
                            {
                                yield return new FieldEntry(tableFields.get_Field(fieldIndex), fieldInfoSet.get_FieldInfo(i))
                                {
                                    Index = fieldIndex
                                };
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0, n = tableFields.FieldCount; i < n; i++)
                        {
                            yield return new FieldEntry(tableFields.get_Field(i), tableFields.get_FieldInfo(i))
                            {
                                Index = i
                            };
                        }
                    }
                }
                else
                {
                    // fall back to Fields.get_Field, this is always available
                    var table2 = table as ITable;
                    // Prefers the ITable's own Fields and falls back to the AttributeTable's.
                    // Entries made here carry no field info, so Alias comes from AliasName and
                    // Visible is true.
                    var fields = (null != table2) ? table2.Fields : null;
                    if (null == fields)
                        fields = table.AttributeTable.Fields;
                    for (int i = 0, n = fields.FieldCount; i < n; i++)
                    {
                        yield return new FieldEntry(fields.get_Field(i))
                        {
                            Index = i
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Gets a user-friendly name for the datatype of a field.
        /// </summary>
        private static string GetFriendlyTypeName(esriFieldType type)
        {
            // Types not listed here map to an empty string, leaving the Type column blank.
            switch (type)
            {
                case esriFieldType.esriFieldTypeBlob: return Resources.LocalizedString18;
                case esriFieldType.esriFieldTypeDate: return Resources.LocalizedString19;
                case esriFieldType.esriFieldTypeDouble: return Resources.LocalizedString20;
                case esriFieldType.esriFieldTypeGeometry: return Resources.LocalizedString21;
                case esriFieldType.esriFieldTypeGlobalID: return Resources.LocalizedString22;
                case esriFieldType.esriFieldTypeGUID: return Resources.LocalizedString23;
                case esriFieldType.esriFieldTypeInteger: return Resources.LocalizedString24;
                case esriFieldType.esriFieldTypeOID: return Resources.LocalizedString25;
                case esriFieldType.esriFieldTypeRaster: return Resources.LocalizedString26;
                case esriFieldType.esriFieldTypeSingle: return Resources.LocalizedString27;
                case esriFieldType.esriFieldTypeSmallInteger: return Resources.LocalizedString28;
                case esriFieldType.esriFieldTypeString: return Resources.LocalizedString29;
                case esriFieldType.esriFieldTypeXML: return Resources.LocalizedString30;
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFieldsForm));
            this._optionsGroup = new System.Windows.Forms.GroupBox();
            this._layersCombo = new SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox();
            this._fieldsGroup = new System.Windows.Forms.GroupBox();
            this._fieldsGroupLayout = new System.Windows.Forms.TableLayoutPanel();
            this._info = new System.Windows.Forms.Label();
            this._invertBtn = new System.Windows.Forms.Button();
            this._selectAllBtn = new System.Windows.Forms.Button();
            this._deselectAllBtn = new System.Windows.Forms.Button();
            this._fieldList = new System.Windows.Forms.ListView();
            this._nameColHdr = new System.Windows.Forms.ColumnHeader();
            this._typeColHdr = new System.Windows.Forms.ColumnHeader();
            this._aliasColHdr = new System.Windows.Forms.ColumnHeader();
            this._optionsGroup.SuspendLayout();
            this._fieldsGroup.SuspendLayout();
            this._fieldsGroupLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            // 
            // _cancelButton
            // 
            this._cancelButton.CausesValidation = false;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            // 
            // _optionsGroup
            // 
            resources.ApplyResources(this._optionsGroup, "_optionsGroup");
            this._optionsGroup.Controls.Add(this._layersCombo);
            this._optionsGroup.Name = "_optionsGroup";
            this._optionsGroup.TabStop = false;
            // 
            // _layersCombo
            // 
            resources.ApplyResources(this._layersCombo, "_layersCombo");
            this._layersCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._layersCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._layersCombo.FormattingEnabled = true;
            this._layersCombo.Name = "_layersCombo";
            this._layersCombo.Sorted = true;
            this._layersCombo.SelectedIndexChanged += new System.EventHandler(this._layersCombo_SelectedIndexChanged);
            // 
            // _fieldsGroup
            // 
            resources.ApplyResources(this._fieldsGroup, "_fieldsGroup");
            this._fieldsGroup.Controls.Add(this._fieldsGroupLayout);
            this._fieldsGroup.Controls.Add(this._fieldList);
            this._fieldsGroup.Name = "_fieldsGroup";
            this._fieldsGroup.TabStop = false;
            // 
            // _fieldsGroupLayout
            // 
            resources.ApplyResources(this._fieldsGroupLayout, "_fieldsGroupLayout");
            this._fieldsGroupLayout.Controls.Add(this._info, 0, 0);
            this._fieldsGroupLayout.Controls.Add(this._deselectAllBtn, 1, 1);
            this._fieldsGroupLayout.Controls.Add(this._invertBtn, 2, 1);
            this._fieldsGroupLayout.Controls.Add(this._selectAllBtn, 0, 1);
            this._fieldsGroupLayout.Name = "_fieldsGroupLayout";
            // 
            // _info
            // 
            resources.ApplyResources(this._info, "_info");
            this._fieldsGroupLayout.SetColumnSpan(this._info, 3);
            this._info.Name = "_info";
            // 
            // _invertBtn
            // 
            this._invertBtn.Click += new System.EventHandler(this._invertBtn_Click);
            resources.ApplyResources(this._invertBtn, "_invertBtn");
            this._invertBtn.Name = "_invertBtn";
            this._invertBtn.UseVisualStyleBackColor = true;
            // 
            // _selectAllBtn
            // 
            this._selectAllBtn.Click += new System.EventHandler(this._selectAllBtn_Click);
            resources.ApplyResources(this._selectAllBtn, "_selectAllBtn");
            this._selectAllBtn.Name = "_selectAllBtn";
            this._selectAllBtn.UseVisualStyleBackColor = true;
            // 
            // _deselectAllBtn
            // 
            this._deselectAllBtn.Click += new System.EventHandler(this._deselectAllBtn_Click);
            resources.ApplyResources(this._deselectAllBtn, "_deselectAllBtn");
            this._deselectAllBtn.Name = "_deselectAllBtn";
            this._deselectAllBtn.UseVisualStyleBackColor = true;
            // 
            // _fieldList
            // 
            resources.ApplyResources(this._fieldList, "_fieldList");
            this._fieldList.AllowColumnReorder = true;
            this._fieldList.CheckBoxes = true;
            this._fieldList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColHdr,
            this._aliasColHdr,
            this._typeColHdr});
            this._fieldList.HideSelection = false;
            this._fieldList.Name = "_fieldList";
            this._fieldList.FullRowSelect = true;
            this._fieldList.UseCompatibleStateImageBehavior = false;
            this._fieldList.View = System.Windows.Forms.View.Details;
            this._fieldList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._fieldList_ColumnClick);
            this._fieldList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this._fieldList_ItemChecked);
            // 
            // _nameColHdr
            // 
            resources.ApplyResources(this._nameColHdr, "_nameColHdr");
            // 
            // _typeColHdr
            // 
            resources.ApplyResources(this._typeColHdr, "_typeColHdr");
            // 
            // _aliasColHdr
            // 
            resources.ApplyResources(this._aliasColHdr, "_aliasColHdr");
            // 
            // SelectFieldsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._fieldsGroup);
            this.Controls.Add(this._optionsGroup);
            this.Name = "SelectFieldsForm";
            this.HelpButton = false;
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this._fieldsGroup, 0);
            this.Controls.SetChildIndex(this._optionsGroup, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this._optionsGroup.ResumeLayout(false);
            this._fieldsGroup.ResumeLayout(false);
            this._fieldsGroupLayout.ResumeLayout(false);
            this._fieldsGroupLayout.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Pairs an IField with optional IFieldInfo display settings and the field's index in its
        /// source. RefreshFields stores one in each list item's Tag, and the comparer orders by
        /// Index when unsorted.
        /// </summary>
        [DebuggerDisplay("Name = {Name}, Type = {Type}")]
        private class FieldEntry
        {
            private readonly IField _field;
            private readonly IFieldInfo _fieldInfo;

            private int _index;

            public FieldEntry(IField field)
            {
                if (field == null)
                    throw new ArgumentNullException("field");

                _field = field;
                // -1 marks an entry with no known index; GetFields always overwrites it through an
                // initializer.
                this.Index = -1;
            }

            public FieldEntry(IField field, IFieldInfo fieldInfo)
                : this(field)
            {
                // fieldInfo may be null; the chained constructor has already validated field and
                // set Index.
                _fieldInfo = fieldInfo;
            }

            public IField Field
            {
                get { return _field; }
            }

            public IFieldInfo FieldInfo
            {
                get { return _fieldInfo; }
            }

            #region Routers

            public string Name
            {
                get
                {
                    return _field.Name;
                }
            }

            public esriFieldType Type
            {
                get
                {
                    return _field.Type;
                }
            }

            public bool IsEditable
            {
                get
                {
                    return _field.Editable;
                }
            }

            public bool IsRequired
            {
                get
                {
                    return _field.Required;
                }
            }

            public string Alias
            {
                get
                {
                    // Without field info the alias comes from the field itself; otherwise the
                    // display alias from the info is used.
                    if (_fieldInfo == null)
                        return _field.AliasName;
                    return _fieldInfo.Alias;
                }
            }

            public bool IsHighlighted
            {
                get
                {
                    // Highlighting is available only through IFieldInfo3, and false is returned
                    // otherwise.
                    if (_fieldInfo is IFieldInfo3)
                        return ((IFieldInfo3)_fieldInfo).Highlight;
                    return false;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    // Read-only status is available only through IFieldInfo3, and false is
                    // returned otherwise.
                    if (_fieldInfo is IFieldInfo3)
                        return ((IFieldInfo3)_fieldInfo).Readonly;
                    return false;
                }
            }

            #endregion

            public bool Visible
            {
                get
                {
                    // Fields without info count as visible.
                    if (_fieldInfo == null)
                        return true;
                    return _fieldInfo.Visible;
                }
            }

            public int Index
            {
                get
                {
                    return _index;
                }
                set
                {
                    _index = value;
                }
            }
        }

        /// <summary>
        /// Disables listview drawing during major set operations, restarting on disposal.
        /// </summary>
        private class ListViewSuspender : IDisposable
        {
            private SelectFieldsForm _dialog;

            public ListViewSuspender(SelectFieldsForm dialog)
            {
                _dialog = dialog;
                // Removing a new delegate instance works because delegates compare equal by target
                // and method. Each instance must be disposed exactly once, as the using blocks do,
                // or the handler stays detached or ends up attached twice.
                _dialog._fieldList.ItemChecked -= new ItemCheckedEventHandler(_dialog._fieldList_ItemChecked);
                _dialog._fieldList.BeginUpdate();
            }

            #region IDisposable Members

            public void Dispose()
            {
                // Redraw resumes before the handler is reattached, then the label is updated once
                // to reflect all the bulk changes.
                _dialog._fieldList.EndUpdate();
                _dialog._fieldList.ItemChecked += new ItemCheckedEventHandler(_dialog._fieldList_ItemChecked);
                _dialog.UpdateTitle();
            }

            #endregion

        }

        /// <summary>
        /// Orders list items by the sort column's text under the current culture, negating the
        /// result for Descending. With SortOrder None it orders by FieldEntry.Index instead. Null
        /// items, and items without a FieldEntry, sort first.
        /// </summary>
        private class ListViewItemComparer2 : IComparer, IComparer<ListViewItem>
        {
            private int _columnIndex;
            private SortOrder _sortOrder;

            public ListViewItemComparer2()
            {
                // Column -1 is never used as a SubItems index, because Compare takes the Index
                // path while the order is None.
                this.SortColumn = -1;
                this.SortOrder = SortOrder.None;
            }

            public int SortColumn
            {
                get
                {
                    return _columnIndex;
                }
                set
                {
                    _columnIndex = value;
                }
            }

            public SortOrder SortOrder
            {
                get
                {
                    return _sortOrder;
                }
                set
                {
                    _sortOrder = value;
                }
            }

            #region Compare

            int IComparer.Compare(object x, object y)
            {
                // Arguments that are not ListViewItems become null and therefore sort first.
                return Compare(x as ListViewItem, y as ListViewItem);
            }

            public int Compare(ListViewItem x, ListViewItem y)
            {
                // Two nulls are equal, and a null sorts before any item.
                if (x == null)
                {
                    if (y == null)
                        return 0;
                    return -1;
                }

                if (y == null)
                    return 1;

                if (_sortOrder == SortOrder.None)
                {
                    FieldEntry fieldX = null,
                               fieldY = null;

                    fieldX = x.Tag as FieldEntry;
                    fieldY = y.Tag as FieldEntry;

                    // Items without a FieldEntry tag sort before tagged ones.
                    if (fieldX == null && fieldY == null)
                        return 0;

                    if (fieldX == null)
                        return -1;

                    if (fieldY == null)
                        return 1;

                    int indX = fieldX.Index;
                    int indY = fieldY.Index;

                    // For example, indexes 3 and 1 give a positive result, so the field with index
                    // 1 comes first.
                    return indX.CompareTo(indY);
                }
                else
                {
                    // Compares the text of the chosen column. For example, "Area" against "Name"
                    // is negative, so "Area" comes first when ascending.
                    int result = StringComparer.CurrentCulture.Compare(x.SubItems[_columnIndex].Text, y.SubItems[_columnIndex].Text);
                    // Descending order negates the result rather than swapping the arguments.
                    return (_sortOrder != SortOrder.Ascending) ? -result : result;
                }
            }

            #endregion
        }
    }
}
