/*
 * Shows a dialog where the user picks one attribute table (a layer or a standalone table) from a
 * combo box and checks fields of that table in a list view. Assigning AttributeTables fills the
 * combo and selects a table. Each change of table rebuilds the field list from GetFields, filtered
 * by FilterField. Checking items refreshes a "selected X of Y" label through Reset, and OkClick
 * refuses to close while nothing is checked. Column clicks cycle through ascending, descending and
 * unsorted order; unsorted restores the field order of the source table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using XResources = SoldeVik.Common.UI.Resources;

namespace SoldeVik.Common.UI {
  public class SelectFieldsForm : CommandDialogBase {
    private IContainer components = null;
    private GroupBox grp_AttributeTables;
    private GroupBox grp_Fields;
    private SmartComboBox combo_AttributeTables;
    private ListView lv_AvailableFields;
    private ColumnHeader col_Name;
    private ColumnHeader col_Type;
    private TableLayoutPanel tbl_Selection;
    private Button btn_SelectAll;
    private Button btn_SelectInverse;
    private Button btn_SelectNone;
    private Label lbl_Text;
    private ColumnHeader col_Alias;

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree and applies the localized layout from resources. It wires the combo,
    /// button and list-view events to the handlers below. The SetChildIndex calls fix the z-order
    /// of the groups and the inherited dialog buttons.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectFieldsForm));
      grp_AttributeTables = new GroupBox();
      combo_AttributeTables = new SmartComboBox();
      grp_Fields = new GroupBox();
      tbl_Selection = new TableLayoutPanel();
      lbl_Text = new Label();
      btn_SelectInverse = new Button();
      btn_SelectNone = new Button();
      btn_SelectAll = new Button();
      lv_AvailableFields = new ListView();
      col_Name = new ColumnHeader();
      col_Alias = new ColumnHeader();
      col_Type = new ColumnHeader();
      grp_AttributeTables.SuspendLayout();
      grp_Fields.SuspendLayout();
      tbl_Selection.SuspendLayout();
      SuspendLayout();
      //
      // _helpButton
      //
      resources.ApplyResources(_helpButton, "_helpButton");
      //
      // _okButton
      //
      resources.ApplyResources(_okButton, "_okButton");
      //
      // _cancelButton
      //
      _cancelButton.CausesValidation = false;
      resources.ApplyResources(_cancelButton, "_cancelButton");
      //
      // grp_AttributeTables
      //
      resources.ApplyResources(grp_AttributeTables, "grp_AttributeTables");
      grp_AttributeTables.Controls.Add(combo_AttributeTables);
      grp_AttributeTables.Name = "grp_AttributeTables";
      grp_AttributeTables.TabStop = false;
      //
      // combo_AttributeTables
      //
      resources.ApplyResources(combo_AttributeTables, "combo_AttributeTables");
      combo_AttributeTables.DrawMode = DrawMode.OwnerDrawFixed;
      combo_AttributeTables.DropDownStyle = ComboBoxStyle.DropDownList;
      combo_AttributeTables.FormattingEnabled = true;
      combo_AttributeTables.Name = "combo_AttributeTables";
      combo_AttributeTables.Sorted = true;
      combo_AttributeTables.SelectedIndexChanged += new EventHandler(AttributeTableChangedHandler);
      //
      // grp_Fields
      //
      resources.ApplyResources(grp_Fields, "grp_Fields");
      grp_Fields.Controls.Add(tbl_Selection);
      grp_Fields.Controls.Add(lv_AvailableFields);
      grp_Fields.Name = "grp_Fields";
      grp_Fields.TabStop = false;
      //
      // tbl_Selection
      //
      resources.ApplyResources(tbl_Selection, "tbl_Selection");
      tbl_Selection.Controls.Add(lbl_Text, 0, 0);
      tbl_Selection.Controls.Add(btn_SelectInverse, 2, 1);
      tbl_Selection.Controls.Add(btn_SelectNone, 1, 1);
      tbl_Selection.Controls.Add(btn_SelectAll, 0, 1);
      tbl_Selection.Name = "tbl_Selection";
      //
      // lbl_Text
      //
      resources.ApplyResources(lbl_Text, "lbl_Text");
      tbl_Selection.SetColumnSpan(lbl_Text, 3);
      lbl_Text.Name = "lbl_Text";
      //
      // btn_SelectInverse
      //
      resources.ApplyResources(btn_SelectInverse, "btn_SelectInverse");
      btn_SelectInverse.Name = "btn_SelectInverse";
      btn_SelectInverse.UseVisualStyleBackColor = true;
      btn_SelectInverse.Click += new EventHandler(SelectInverseHandler);
      //
      // btn_SelectNone
      //
      resources.ApplyResources(btn_SelectNone, "btn_SelectNone");
      btn_SelectNone.Name = "btn_SelectNone";
      btn_SelectNone.UseVisualStyleBackColor = true;
      btn_SelectNone.Click += new EventHandler(SelectNoneHandler);
      //
      // btn_SelectAll
      //
      resources.ApplyResources(btn_SelectAll, "btn_SelectAll");
      btn_SelectAll.Name = "btn_SelectAll";
      btn_SelectAll.UseVisualStyleBackColor = true;
      btn_SelectAll.Click += new EventHandler(SelectAllHandler);
      //
      // lv_AvailableFields
      //
      lv_AvailableFields.AllowColumnReorder = true;
      resources.ApplyResources(lv_AvailableFields, "lv_AvailableFields");
      lv_AvailableFields.CheckBoxes = true;
      lv_AvailableFields.Columns.AddRange(new ColumnHeader[] {col_Name, col_Alias, col_Type});
      lv_AvailableFields.FullRowSelect = true;
      lv_AvailableFields.HideSelection = false;
      lv_AvailableFields.Name = "lv_AvailableFields";
      lv_AvailableFields.UseCompatibleStateImageBehavior = false;
      lv_AvailableFields.View = View.Details;
      lv_AvailableFields.ColumnClick += new ColumnClickEventHandler(ColumnClickHandler);
      lv_AvailableFields.ItemChecked += new ItemCheckedEventHandler(ItemChekedHandler);
      //
      // col_Name
      //
      resources.ApplyResources(col_Name, "col_Name");
      //
      // col_Alias
      //
      resources.ApplyResources(col_Alias, "col_Alias");
      //
      // col_Type
      //
      resources.ApplyResources(col_Type, "col_Type");
      //
      // SelectFieldsForm
      //
      AutoScaleMode = AutoScaleMode.Inherit;
      CancelButton = _cancelButton;
      resources.ApplyResources(this, "$this");
      Controls.Add(grp_AttributeTables);
      Controls.Add(grp_Fields);
      HelpButton = false;
      Name = "SelectFieldsForm";
      ShowInTaskbar = false;
      Controls.SetChildIndex(grp_Fields, 0);
      Controls.SetChildIndex(grp_AttributeTables, 0);
      Controls.SetChildIndex(_helpButton, 0);
      Controls.SetChildIndex(_okButton, 0);
      Controls.SetChildIndex(_cancelButton, 0);
      grp_AttributeTables.ResumeLayout(false);
      grp_Fields.ResumeLayout(false);
      tbl_Selection.ResumeLayout(false);
      tbl_Selection.PerformLayout();
      ResumeLayout(false);
    }

    /// <summary>
    /// Flicker suppression is optional, so a failure there is swallowed. The sorter starts with
    /// Column -1 and Order None, so items stay in source field order until a header is clicked.
    /// </summary>
    public SelectFieldsForm() {
      InitializeComponent();
      try {
        StyleHelper.DisableFlicker(lv_AvailableFields);
      } catch { }
      lv_AvailableFields.ListViewItemSorter = new Comparer();
      combo_AttributeTables.AutoCompleteSource = AutoCompleteSource.ListItems;
      combo_AttributeTables.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
    }

    public const string NAME = "SelectFieldsForm";

    /// <summary>
    /// Holds every table handed to AttributeTables, including ones the combo later skips. A
    /// non-empty assignment appends to what is already here. A null or empty assignment clears it.
    /// </summary>
    private readonly List<IAttributeTable> attributeTablesForPopup = new List<IAttributeTable>();
    private int helpId = 0;
    /// <summary>
    /// Created on first read as a read-only wrapper over attributeTablesForPopup, so it reflects
    /// later changes to that list.
    /// </summary>
    private ReadOnlyCollection<IAttributeTable> attributeTables;
    private Func<IField, bool> filterField;
    /// <summary>
    /// Lets AttributeTableChangedHandler ignore selection events that do not change the table, so
    /// the user's check marks survive.
    /// </summary>
    private IAttributeTable previousAttributeTable;

    public override int HelpId {
      get { return helpId; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    public IList<IAttributeTable> AttributeTables {
      get {
        if (this.attributeTables == null)
          this.attributeTables = new ReadOnlyCollection<IAttributeTable>(this.attributeTablesForPopup);

        return this.attributeTables;
      }
      // The current selection is read before the combo is rebuilt so it can be restored if that
      // table is still listed. If it is no longer listed, the SelectedAttributeTable setter
      // ignores it and the first item in the combo's order is chosen. With no items, nothing is
      // selected.
      set {
        IAttributeTable selectedAttributeTable = null;
        if (value != null && value.Count > 0) {
          attributeTablesForPopup.AddRange(value.Distinct());
          selectedAttributeTable = this.SelectedAttributeTable;
        } else
          attributeTablesForPopup.Clear();
        PopulateAttributeTablesComboBox();
        this.SelectedAttributeTable = selectedAttributeTable;
        if (this.SelectedAttributeTable == null) {
          IAttributeTable firstAttributeTable = combo_AttributeTables.Items.Cast<SmartComboBox.ComboBoxItem<IAttributeTable>>().Select(i => i.Value).FirstOrDefault();
          this.SelectedAttributeTable = firstAttributeTable;
        }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(null)]
    public IAttributeTable SelectedAttributeTable {
      get {
        SmartComboBox.ComboBoxItem<IAttributeTable> item = combo_AttributeTables.SelectedItem as SmartComboBox.ComboBoxItem<IAttributeTable>;
        return item != null ? item.Value : null;
      }
      set {
        // Matching uses reference equality on the table objects. A value not present in the combo,
        // including null, leaves the selection and the list unchanged.
        SmartComboBox.ComboBoxItem<IAttributeTable> itemToSelect = combo_AttributeTables.Items.Cast<SmartComboBox.ComboBoxItem<IAttributeTable>>().FirstOrDefault(i => i.Value == value);
        if (itemToSelect != null) {
          combo_AttributeTables.SelectedItem = itemToSelect;
          // The list is rebuilt even when this table was already selected, so any previous check
          // marks are cleared.
          PopulateAvailableFields();
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    public IList<IField> Fields {
      // Returns only the fields that passed the filter, in the list's current display order. The
      // cast relies on every item's Tag holding a FieldItem, as PopulateAvailableFields sets it.
      get { return lv_AvailableFields.Items.Cast<ListViewItem>().Select(lvi => ((FieldItem) lvi.Tag).Field).ToList(); }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(null)]
    public IList<IField> SelectedFields {
      // Returns the checked fields in display order. The result is empty until the user checks
      // something.
      get { return lv_AvailableFields.CheckedItems.Cast<ListViewItem>().Select(lvi => ((FieldItem) lvi.Tag).Field).ToList(); }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(null)]
    public Func<IField, bool> FilterField {
      get { return filterField; }
      // The list is rebuilt at once, which clears all checks. A null filter shows every field.
      set {
        filterField = value;
        PopulateAvailableFields();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(true)]
    public bool ShowHelpButton {
      get { return _helpButton.Visible; }
      set { _helpButton.Visible = value; }
    }

    public void SetHelpId(int helpId) {
      this.helpId = helpId;
    }

    /// <summary>
    /// A size grip is shown only for resizable borders. Reset runs inside try so that base.OnLoad
    /// still runs even if formatting the label throws.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
      switch (FormBorderStyle) {
        case FormBorderStyle.Sizable:
        case FormBorderStyle.SizableToolWindow:
          SizeGripStyle = SizeGripStyle.Show;
          break;
      }
      try {
        Reset();
      } finally {
        base.OnLoad(e);
      }
    }

    /// <summary>
    /// When no field is checked, it informs the user and sets args.Cancel. Otherwise it leaves args
    /// untouched.
    /// </summary>
    public override void OkClick(CancelEventArgs args) {
      // ensure at least one field is selected
      if (lv_AvailableFields.CheckedItems.Count == 0) {
        MessageBox.Show(this, XResources.MustSelectAtLeastOneField, XResources.SelectFields, MessageBoxButtons.OK, MessageBoxIcon.Information);
        args.Cancel = true;
        return;
      }
    }

    // user selected a new attribute table
    private void AttributeTableChangedHandler(object sender, EventArgs e) {
      // Selection events can fire without a real change of table. Comparing against the last seen
      // table avoids rebuilding the list and losing checks.
      IAttributeTable newValue = SelectedAttributeTable;
      if (newValue != previousAttributeTable) {
        previousAttributeTable = SelectedAttributeTable;
        PopulateAvailableFields();
      }
    }

    // user either clicked on column header or a context menu
    private void ColumnClickHandler(object sender, ColumnClickEventArgs e) {
      SortColumn(e.Column);
    }

    // user clicked select all
    private void SelectAllHandler(object sender, EventArgs e) {
      // If every item is already checked, there is nothing to change, so the update is skipped.
      if (lv_AvailableFields.Items.Count == lv_AvailableFields.CheckedItems.Count)
        return;
      // Suspending the ItemChecked handler avoids one label update per item. Disposing the
      // suspender reattaches the handler and updates the label once.
      using (new checkboxes_Suspend(this))
        ForEach(lv_AvailableFields.Items.OfType<ListViewItem>(), item => item.Checked = true);
    }

    // user clicked select none
    private void SelectNoneHandler(object sender, EventArgs e) {
      // performance
      if (lv_AvailableFields.CheckedItems.Count == 0)
        return;
      using (new checkboxes_Suspend(this))
        ForEach(lv_AvailableFields.Items.OfType<ListViewItem>(), item => item.Checked = false);
    }

    // user clicked select inverse
    private void SelectInverseHandler(object sender, EventArgs e) {
      // performance
      if (lv_AvailableFields.Items.Count == 0)
        return;
      // Toggles each item individually, so three checked of ten becomes seven checked of ten.
      using (new checkboxes_Suspend(this))
        ForEach(lv_AvailableFields.Items.OfType<ListViewItem>(), delegate(ListViewItem item) { item.Checked = !item.Checked; });
    }

    // item was checked or unchecked
    private void ItemChekedHandler(object sender, ItemCheckedEventArgs e) {
      // Keeps the "selected X of Y" label in step with each single check or uncheck.
      Reset();
    }

    /// <summary>
    /// Lists only layers and standalone tables whose Valid is true, showing each with its name and
    /// small image. Any other kind of table is skipped from the combo but stays in
    /// attributeTablesForPopup. EndUpdate and the drop-down width adjustment sit in finally so the
    /// combo never stays frozen.
    /// </summary>
    private void PopulateAttributeTablesComboBox() {
      combo_AttributeTables.Items.Clear();
      try {
        combo_AttributeTables.BeginUpdate();
        foreach (IAttributeTable at in attributeTablesForPopup) {
          ILayer layer = at as ILayer;
          if (layer != null) {
            if (layer.Valid) {
              SmartComboBox.ComboBoxItem<IAttributeTable> newItem = new SmartComboBox.ComboBoxItem<IAttributeTable>(at, layer.Name, SoldeVik.Utils.UI.ImageUtils.GetSmallImage(layer));
              combo_AttributeTables.Items.Add(newItem);
            }
          } else {
            IStandaloneTable table = at as IStandaloneTable;
            if (table != null) {
              if (table.Valid) {
                SmartComboBox.ComboBoxItem<IAttributeTable> newItem = new SmartComboBox.ComboBoxItem<IAttributeTable>(at, table.Name, SoldeVik.Utils.UI.ImageUtils.GetSmallImage(table));
                combo_AttributeTables.Items.Add(newItem);
              }
            }
          }
        }
      } finally {
        combo_AttributeTables.EndUpdate();
        SoldeVik.Utils.UI.ComboBoxUtils.AdjustDropDownWidthByItems(combo_AttributeTables);
      }
    }

    /// <summary>
    /// Rebuilds the list from the selected table, with every item unchecked. Text is the field
    /// name, and the subitems are the alias and the type text, matching the Name, Alias and Type
    /// columns. The Tag keeps the FieldItem for Fields, SelectedFields and the comparer.
    /// </summary>
    private void PopulateAvailableFields() {
      lv_AvailableFields.Items.Clear();
      try {
        lv_AvailableFields.BeginUpdate();
        foreach (FieldItem fei in GetFields(SelectedAttributeTable)) {
          // default case we just add
          if (filterField == null || filterField(fei.Field)) {
            ListViewItem lvi = new ListViewItem();
            lvi.Name = fei.Name;
            lvi.Text = fei.Name;
            lvi.Checked = false;
            lvi.Tag = fei;
            lvi.SubItems.AddRange(new string[] {fei.Alias, GetFieldTypeText(fei.Type)});
            lv_AvailableFields.Items.Add(lvi);
          }
        }
      } finally {
        lv_AvailableFields.EndUpdate();
      }
    }

    /// <summary>
    /// Clicking the same column cycles its order. For example, clicking column 0 three times gives
    /// ascending, then descending, then None, and None means source field order. Clicking a
    /// different column starts it at ascending.
    /// </summary>
    private void SortColumn(int index) {
      Comparer comparer = lv_AvailableFields.ListViewItemSorter as Comparer;
      if (comparer == null)
        return;
      if (index == comparer.Column) {
        switch (comparer.Order) {
          case SortOrder.None:
            comparer.Order = SortOrder.Ascending;
            break;
          case SortOrder.Ascending:
            comparer.Order = SortOrder.Descending;
            break;
          case SortOrder.Descending:
            comparer.Order = SortOrder.None;
            break;
        }
      } else {
        comparer.Column = index;
        comparer.Order = SortOrder.Ascending;
      }
      lv_AvailableFields.Sort();
      // Every header is visited so that the arrow appears only on the sorted column and is removed
      // from all the others, including when the order is None.
      foreach (ColumnHeader ch in lv_AvailableFields.Columns) {
        if (ch.Index == comparer.Column && comparer.Order != SortOrder.None) {
          switch (comparer.Order) {
            case SortOrder.Ascending:
              SoldeVik.Utils.UI.ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(lv_AvailableFields, ch.Index, SoldeVik.Utils.UI.ListViewColumnHeaderImageUtils.HorizontalImageAlignment.Right);
              break;
            case SortOrder.Descending:
              SoldeVik.Utils.UI.ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(lv_AvailableFields, ch.Index, SoldeVik.Utils.UI.ListViewColumnHeaderImageUtils.HorizontalImageAlignment.Right);
              break;
          }
        } else {
          SoldeVik.Utils.UI.ListViewColumnHeaderImageUtils.HideWindowsArrow(lv_AvailableFields, ch.Index);
        }
      }
    }

    private void Reset() {
      lbl_Text.Text = String.Format(
        CultureInfo.CurrentCulture,
        XResources.Selected_0_of_1,
        lv_AvailableFields.CheckedItems.Count,
        lv_AvailableFields.Items.Count);
    }

    /// <summary>
    /// Wraps an IField together with an optional IFieldInfo. Alias and Visible prefer the field
    /// info when it is present. OrdinalPosition stays -1 until GetFields sets it to the field's
    /// index.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, Type = {Type}")]
    private sealed class FieldItem {
      private readonly IField field;
      private readonly IFieldInfo fieldInfo;
      private int ordinalPosition;

      public FieldItem(IField field) {
        // The localized resource text is passed as the exception's parameter name.
        if (field == null)
          throw new ArgumentNullException(Resources.Field);
        this.field = field;
        this.ordinalPosition = -1;
      }

      public FieldItem(IField field, IFieldInfo fieldInfo)
        : this(field) {
        this.fieldInfo = fieldInfo;
      }

      public IField Field {
        get { return field; }
      }

      public IFieldInfo FieldInfo {
        get { return fieldInfo; }
      }

      public string Name {
        get { return field.Name; }
      }

      public esriFieldType Type {
        get { return field.Type; }
      }

      public bool Editable {
        get { return field.Editable; }
      }

      public bool Required {
        get { return field.Required; }
      }

      public string Alias {
        get { return fieldInfo == null ? field.AliasName : fieldInfo.Alias; }
      }

      public bool IsReadOnly {
        get { return false; }
      }

      public bool IsSpatial {
        get { return false; }
      }

      public bool Visible {
        get {
          return fieldInfo == null
                   ? true
                   : fieldInfo.Visible;
        }
      }

      public int OrdinalPosition {
        get { return ordinalPosition; }
        set { ordinalPosition = value; }
      }
    }

    /// <summary>
    /// Null items sort before non-null ones. With Order None, items compare by
    /// FieldItem.OrdinalPosition. Otherwise they compare by the text of subitem Column using
    /// current-culture rules, and the result is negated for descending.
    /// </summary>
    private sealed class Comparer : IComparer<ListViewItem>, System.Collections.IComparer {
      private int column;
      private SortOrder order;

      public Comparer() {
        this.column = -1;
        this.order = SortOrder.None;
      }

      public int Column {
        get { return this.column; }
        set { this.column = value; }
      }

      public SortOrder Order {
        get { return this.order; }
        set { this.order = value; }
      }

      /// <summary>
      /// ListView.ListViewItemSorter takes the non-generic IComparer, so this bridges to the typed
      /// Compare.
      /// </summary>
      int System.Collections.IComparer.Compare(object x, object y) {
        return this.Compare(x as ListViewItem, y as ListViewItem);
      }

      public int Compare(ListViewItem x, ListViewItem y) {
        if (x == null)
          return y == null ? 0 : -1;
        if (y == null)
          return 1;
        // order by item index
        if (this.order == SortOrder.None) {
          FieldItem xItem = x.Tag as FieldItem;
          FieldItem yItem = y.Tag as FieldItem;
          if (xItem == null && yItem == null)
            return 0;
          if (xItem == null)
            return -1;
          if (yItem == null)
            return 1;
          return xItem.OrdinalPosition.CompareTo(yItem.OrdinalPosition);
        }
        // order by subitem
        int compareResult = StringComparer.CurrentCulture.Compare(x.SubItems[column].Text, y.SubItems[column].Text);
        return order == SortOrder.Ascending ? compareResult : -compareResult;
      }
    }

    /// <summary>
    /// Detaches the ItemChecked handler and freezes list repaints for the length of a using block.
    /// Dispose restores both and calls Reset once. Removal with a new delegate works because
    /// delegate equality compares target and method.
    /// </summary>
    private sealed class checkboxes_Suspend : IDisposable {
      private readonly SelectFieldsForm dialog;

      public checkboxes_Suspend(SelectFieldsForm dialog) {
        this.dialog = dialog;
        dialog.lv_AvailableFields.ItemChecked -= new ItemCheckedEventHandler(dialog.ItemChekedHandler);
        dialog.lv_AvailableFields.BeginUpdate();
      }

      public void Dispose() {
        dialog.lv_AvailableFields.EndUpdate();
        dialog.lv_AvailableFields.ItemChecked += new ItemCheckedEventHandler(dialog.ItemChekedHandler);
        dialog.Reset();
      }
    }

    /// <summary>
    /// Applies the action to each item in turn. Null arguments throw at once rather than during the
    /// loop.
    /// </summary>
    private static void ForEach(IEnumerable<ListViewItem> source, Action<ListViewItem> action) {
      if (source == null)
        throw new ArgumentNullException("source");
      if (action == null)
        throw new ArgumentNullException("action");
      foreach (ListViewItem item in source)
        action(item);
    }

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Value created on the fly.")]
    private static IEnumerable<FieldItem> GetFields(IAttributeTable classOrTable) {
      if (classOrTable != null && classOrTable.AttributeTable != null) {
        // case Layer
        ILayerFields fields1 = classOrTable as ILayerFields;
        if (fields1 != null) {
          for (int ordinalPosition = 0, count = fields1.FieldCount; ordinalPosition < count; ordinalPosition++) {
            FieldItem fei = new FieldItem(fields1.get_Field(ordinalPosition), fields1.get_FieldInfo(ordinalPosition));
            // The index in the source collection is what the unsorted order compares, so the list
            // returns to this order when the sort is cleared.
            fei.OrdinalPosition = ordinalPosition;
            yield return fei;
          }
        } else {
          ITableFields fields2 = classOrTable as ITableFields;
          if (fields2 != null) {
            for (int ordinalPosition = 0, count = fields2.FieldCount; ordinalPosition < count; ordinalPosition++) {
              FieldItem fei = new FieldItem(fields2.get_Field(ordinalPosition), fields2.get_FieldInfo(ordinalPosition));
              fei.OrdinalPosition = ordinalPosition;
              yield return fei;
            }
          } else {
            ITable esriTable = classOrTable as ITable;
            // A table whose ITable.Fields is null falls back to the fields of its AttributeTable.
            IFields fields3 = esriTable == null ? null : esriTable.Fields;
            if (fields3 == null)
              fields3 = classOrTable.AttributeTable.Fields;
            for (int ordinalPosition = 0, count = fields3.FieldCount; ordinalPosition < count; ordinalPosition++) {
              FieldItem fei = new FieldItem(fields3.get_Field(ordinalPosition));
              fei.OrdinalPosition = ordinalPosition;
              yield return fei;
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps each known field type to localized text. Any type not listed returns an empty string,
    /// which leaves the Type column blank.
    /// </summary>
    private static string GetFieldTypeText(esriFieldType fieldType) {
      switch (fieldType) {
        case esriFieldType.esriFieldTypeBlob:
          return XResources.FieldType_Blob;
        case esriFieldType.esriFieldTypeDate:
          return XResources.FieldType_Date;
        case esriFieldType.esriFieldTypeDouble:
          return XResources.FieldType_Double;
        case esriFieldType.esriFieldTypeGUID:
          return XResources.FieldType_GUID;
        case esriFieldType.esriFieldTypeGeometry:
          return XResources.FieldType_Geometry;
        case esriFieldType.esriFieldTypeGlobalID:
          return XResources.FieldType_GlobalID;
        case esriFieldType.esriFieldTypeInteger:
          return XResources.FieldType_Integer;
        case esriFieldType.esriFieldTypeOID:
          return XResources.FieldType_OID;
        case esriFieldType.esriFieldTypeRaster:
          return XResources.FieldType_Raster;
        case esriFieldType.esriFieldTypeSingle:
          return XResources.FieldType_Single;
        case esriFieldType.esriFieldTypeSmallInteger:
          return XResources.FieldType_ShortInteger;
        case esriFieldType.esriFieldTypeString:
          return XResources.FieldType_Text;
        case esriFieldType.esriFieldTypeXML:
          return XResources.FieldType_Xml;
      }
      return String.Empty;
    }
  }
}
