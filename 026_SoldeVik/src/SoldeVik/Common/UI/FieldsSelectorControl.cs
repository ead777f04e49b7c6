/*
 * A WinForms user control that lists the fields of an ArcGIS attribute table as checkable rows
 * with name, alias and type columns, and exposes all listed fields or only the checked ones.
 * Assigning AttributeTable or FilterField rebuilds the rows through RefreshFieldsInfo, which walks
 * the FieldEntry wrappers produced by GetFieldInfo and skips fields the filter rejects. Bulk
 * actions from the buttons and the context menu run inside an UpdateScope, which detaches the
 * per-item ItemChecked handler, then raises a single FieldChecked and refreshes the status count.
 * ColumnSorter cycles each clicked column through ascending, descending and none, and with none it
 * orders rows by FieldEntry.Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace SoldeVik.Common.UI
{
  /// <summary>
  /// Makes the designer create an AttributeTableChanged handler when the control is double-clicked.
  /// </summary>
  [DefaultEvent("AttributeTableChanged")]
  public class FieldsSelectorControl : UserControl
  {
    /// <summary>
    /// Source of the listed fields; null, or a table whose AttributeTable is null, yields an empty
    /// list.
    /// </summary>
    private IAttributeTable attributeTable;
    /// <summary>
    /// Optional predicate; when set, only fields for which it returns true get a row.
    /// </summary>
    private Func<IField, bool> filterField;

    public FieldsSelectorControl()
    {
      InitializeComponent();

      // Any exception from DisableFlicker is ignored, so construction still completes without it.
      try
      {
        StyleHelper.DisableFlicker(fieldsListView);
      }
      catch
      {

      }
      
      // The sorter starts with SortColumn -1 and Order None, so comparisons use FieldEntry.Index
      // until a header is clicked.
      fieldsListView.ListViewItemSorter = new ColumnSorter();
      fieldsListView.KeyDown += FieldsListView_KeyDown;



    }

    #region Public Events

    /// <summary>
    /// Raised on every AttributeTable assignment, after the rows have been rebuilt.
    /// </summary>
    public event EventHandler AttributeTableChanged;

    /// <summary>
    /// Raised once per item for single checkbox changes, and once with a null Item after each bulk
    /// action, so handlers must accept a null Item.
    /// </summary>
    public event EventHandler<ItemCheckedEventArgs> FieldChecked;

    #endregion

    #region Public Properties

    /// <summary>
    /// Assigning, even the same table again, rebuilds every row, which leaves all fields unchecked,
    /// and then raises AttributeTableChanged.
    /// </summary>
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IAttributeTable AttributeTable
    {
      get
      {
        return attributeTable;
      }
      set
      {
        attributeTable = value;
        RefreshFieldsInfo();
        OnAttributeTableChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Returns the list of fields as IField objects.
    /// </summary>
    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<IField> Fields
    {
      get
      {
        // Returns a new list in the current display order, so a column sort changes the order;
        // fields rejected by FilterField are absent.
        return fieldsListView.Items
                             .Cast<ListViewItem>()
                             .Select(lvi => ((FieldEntry)lvi.Tag).Field)
                             .ToList();
      }
    }

    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public IList<IField> SelectedFields
    {
      get
      {
        // Holds only checked rows, in display order, read from each row's FieldEntry tag.
        return fieldsListView.CheckedItems
                             .Cast<ListViewItem>()
                             .Select(lvi => ((FieldEntry)lvi.Tag).Field)
                             .ToList();
      }
    }

    [DefaultValue(null)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public Func<IField, bool> FilterField
    {
      get
      {
        return filterField;
      }
      set
      {
        // Changing the filter rebuilds the rows and so clears every check.
        filterField = value;
        RefreshFieldsInfo();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public string FieldsListViewHelpString
    {
      set
      {
        // Write-only; sets the help text the help provider shows for the list view.
        _helpProvider.SetHelpString(fieldsListView, value);
      }
    }


    /// <summary>
    /// Read only in OnLoad, so a value set after the control has loaded has no effect.
    /// </summary>
    private bool withoutButtons;

    public bool WithoutButtons
    {
      get { return withoutButtons; }
      set { withoutButtons = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Checks each row whose field name matches any entry ignoring case and unchecks all others;
    /// names with no row are ignored, and each change fires ItemChecked separately because no
    /// UpdateScope is used.
    /// </summary>
    public void CheckFields(List<string> fieldNames)
    {
      for (int i = 0; i < fieldsListView.Items.Count; i++)
      {
        fieldsListView.Items[i].Checked = fieldNames.Any(name => string.Equals(((FieldEntry)fieldsListView.Items[i].Tag).Name, name, StringComparison.InvariantCultureIgnoreCase));
      }
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Shows the initial checked count and hides the buttons if requested; the finally block runs
    /// base.OnLoad, raising Load, even if these steps throw.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      try
      {
        // initially, count the checked fields.
        CountCheckedFields();

        if (WithoutButtons)
        {
          // Hides each Button placed directly in the layout panel; the context menu still offers
          // the same actions.
          foreach (Button b in fieldsTableLayoutPanel.Controls.OfType<Button>())
            b.Visible = false;
        }
        return;
      }
      finally
      {
        base.OnLoad(e);
      }
    }

    protected virtual void OnAttributeTableChanged(EventArgs e)
    {
      // Copying the delegate first means a subscriber removed between the null check and the call
      // cannot cause a null invocation.
      var handler = AttributeTableChanged;
      if (handler != null)
        handler(this, e);
    }

    protected virtual void OnFieldChecked(ItemCheckedEventArgs e)
    {
      var handler = FieldChecked;
      if (handler != null)
        handler(this, e);
    }

    protected override void Dispose(bool disposing)
    {
      // components owns the context menu strip, which was created with it as container.
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Validates both arguments, then applies the action to every item at once, unlike the lazy
    /// GetFieldInfo.
    /// </summary>
    private static void ForEach<T>(IEnumerable<T> items, Action<T> action)
    {
      if (items == null)
        throw new ArgumentNullException("items");

      if (action == null)
        throw new ArgumentNullException("action");

      foreach (var item in items)
        action(item);
    }

    /// <summary>
    /// A lazy iterator, so its exceptions surface while RefreshFieldsInfo enumerates it. With an
    /// ordered field set it follows that set's order, maps each name to its position with FindField
    /// and skips names not found; Index holds the position in the layer or table collection, not in
    /// the set. For example, a set listing B then A, with B at 3 and A at 1, yields B (Index 3),
    /// then A (Index 1).
    /// </summary>
    private static IEnumerable<FieldEntry> GetFieldInfo(IAttributeTable table)
    {
      if (table != null && table.AttributeTable != null)
      {
        IFieldInfoSet fieldInfoSet = null;

        var orderedLayerFields = table as IOrderedLayerFields;
        if (orderedLayerFields != null)
          fieldInfoSet = orderedLayerFields.FieldInfos;

        // ILayerFields is tested first, so an object implementing both interfaces takes this
        // branch.
        if (table is ILayerFields)
        {
          var layerFields = (ILayerFields)table;
          if (fieldInfoSet != null)
          {
            for (int i = 0; i < fieldInfoSet.Count; i++)
            {
              string fieldName = fieldInfoSet.get_FieldName(i);
              int layerFieldsIndex = layerFields.FindField(fieldName);
              if (layerFieldsIndex >= 0)
                yield return new FieldEntry(layerFields.get_Field(layerFieldsIndex),
                                            fieldInfoSet.get_FieldInfo(i))
                                              { Index = layerFieldsIndex };
            }
          }
          else
          {
            int fieldCount = layerFields.FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
              yield return new FieldEntry(layerFields.get_Field(i),
                                          layerFields.get_FieldInfo(i))
                                            { Index = i };
            }
          }
        }
        else if (table is ITableFields)
        {
          var tableFields = (ITableFields)table;
          if (fieldInfoSet != null)
          {
            for (int i = 0; i < fieldInfoSet.Count; i++)
            {
              string fieldName = fieldInfoSet.get_FieldName(i);
              int tableFieldsIndex = tableFields.FindField(fieldName);
              if (tableFieldsIndex >= 0)
                yield return new FieldEntry(tableFields.get_Field(tableFieldsIndex),
                                            fieldInfoSet.get_FieldInfo(i))
                                              { Index = tableFieldsIndex };
            }
          }
          else
          {
            int fieldCount = tableFields.FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
              yield return new FieldEntry(tableFields.get_Field(i),
                                          tableFields.get_FieldInfo(i))
                                            { Index = i };
            }
          }
        }
        else
        {
          // Neither interface: fields come from ITable when implemented, otherwise from
          // AttributeTable, with no field info, so aliases fall back to IField.AliasName.
          var table2 = table as ITable;
          var fields = table2 != null ? table2.Fields : null;
          if (fields == null)
            fields = table.AttributeTable.Fields;

          int fieldCount = fields.FieldCount;
          for (int i = 0; i < fieldCount; i++)
          {
            yield return new FieldEntry(fields.get_Field(i), null) { Index = i };
          }
        }
      }
    }

    /// <summary>
    /// Per-item checkbox handler; UpdateScope detaches it during bulk changes.
    /// </summary>
    private void OnCheckedChanged(object sender, ItemCheckedEventArgs e)
    {
      OnFieldChecked(e);
      CountCheckedFields();
    }

    private void OnColumnClick(object sender, ColumnClickEventArgs args)
    {
      ShowSortedColumn(args.Column);
    }

    private void FieldsListView_KeyDown(object sender, KeyEventArgs keyEventArgs)
    {
      var keyCode = keyEventArgs.KeyCode;
      // Ctrl+A selects, that is highlights, every row; it does not change check states.
      if (keyCode == Keys.A && keyEventArgs.Control)
      {
        foreach (ListViewItem lvi in fieldsListView.Items)
          lvi.Selected = true;
      }
    }

    private void FieldsListView_MouseClick(object sender, MouseEventArgs e)
    {
      // The menu opens only when the right-click point lies inside the focused item's bounds.
      if (e.Button == MouseButtons.Right && fieldsListView.FocusedItem != null && fieldsListView.FocusedItem.Bounds.Contains(e.Location))
        fieldsContextMenuStrip.Show(fieldsListView, e.X, e.Y);
    }

    private void showAllFields_Clicked(object sender, EventArgs e)
    {
      SelectAll();
    }

    private void hideAllFields_Clicked(object sender, EventArgs e)
    {
      HideAllFields();
    }

    private void toggleFields_Clicked(object sender, EventArgs e)
    {
      ToggleFields();
    }

    private void SelectAll()
    {
      // Also returns for an empty list (0 equals 0), so no FieldChecked is raised when nothing
      // would change.
      if (fieldsListView.Items.Count == fieldsListView.CheckedItems.Count)
        return;

      using (var updateScope = new UpdateScope(this))
      {
        ForEach(fieldsListView.Items.OfType<ListViewItem>(), lvi => lvi.Checked = true);
      }
    }

    private void HideAllFields()
    {
      // Returns when nothing is checked, so no empty change notification is raised.
      if (fieldsListView.CheckedItems.Count == 0)
        return;

      using (var updateScope = new UpdateScope(this))
      {
        ForEach(fieldsListView.Items.OfType<ListViewItem>(), lvi => lvi.Checked = false);
      }
    }

    private void ToggleFields()
    {
      // An empty list returns without raising FieldChecked.
      if (fieldsListView.Items.Count == 0)
        return;

      // Within the scope, N toggles raise no per-item events; disposing the scope raises one
      // FieldChecked.
      using (var updateScope = new UpdateScope(this))
      {
        ForEach(fieldsListView.Items.OfType<ListViewItem>(), lvi => lvi.Checked = !lvi.Checked);
      }
    }

    #region Context Menu Items

    private void ShowAllFields_Click(object sender, EventArgs e)
    {
      SelectAll();
    }

    private void HideAllFields_Click(object sender, EventArgs e)
    {
      HideAllFields();
    }

    private void ToggleFieldsMenuItem_Click(object sender, EventArgs e)
    {
      ToggleFields();
    }

    #endregion

    

    /// <summary>
    /// Counts the checked fields and reports them in the status label control.
    /// </summary>
    private void CountCheckedFields()
    {
      // Passes the checked count and the total row count as format arguments 0 and 1.
      fieldStatus.Text = String.Format(Resources.LocalizedString73,
        fieldsListView.CheckedItems.Count, fieldsListView.Items.Count);
    }

    /// <summary>
    /// Populates the list of fields with the fields of the attribute table.
    /// </summary>
    private void RefreshFieldsInfo()
    {
      // Removing the old rows first keeps stale entries out of the rebuilt list even if
      // enumeration throws.
      fieldsListView.Items.Clear();
      try
      {
        // BeginUpdate sits inside the try so EndUpdate in finally always resumes drawing,
        // including when GetFieldInfo throws.
        fieldsListView.BeginUpdate();
        foreach (var fieldInfo in GetFieldInfo(AttributeTable))
        {
          // The filter sees the raw IField, not the FieldEntry wrapper.
          if (FilterField != null && !FilterField(fieldInfo.Field))
            continue;

          ListViewItem item = new ListViewItem();

          item.Text = fieldInfo.Name;
          item.Name = fieldInfo.Name;
          // Column 0 holds the name, 1 the alias and 2 the type label; these positions are the
          // SubItems indexes ColumnSorter reads.
          item.SubItems.AddRange(new[] { fieldInfo.DisplayAlias, global::IxdaVan.GeodatabaseExtensions2.GetFieldTypeLabel(fieldInfo.Type) });
          item.Tag = fieldInfo;
          // Every rebuilt row starts unchecked, whatever was checked before.
          item.Checked = false;
          fieldsListView.Items.Add(item);
        }
      }
      finally
      {
        fieldsListView.EndUpdate();
      }
    }

    /// <summary>
    /// Displays the sort order indicator on the selected columns and sort the data according to the selecte column.
    /// </summary>
    /// <param name="ColumnIndex">the index of the column to sort by.</param>
    private void ShowSortedColumn(int ColumnIndex)
    {
      // Any other sorter type leaves the list and header arrows untouched.
      var lvwColumnSorter = fieldsListView.ListViewItemSorter as ColumnSorter;
      if (lvwColumnSorter == null) return;

      // Determine if clicked column is already the column that is being sorted.
      if (ColumnIndex == lvwColumnSorter.SortColumn)
      {
        // Reverse the current sort direction for this column.
        switch (lvwColumnSorter.Order)
        {
          // Repeated clicks on one column cycle ascending, descending, none, ascending; for
          // example, three clicks on Alias sort A to Z, Z to A, then back to Index order.
          case SortOrder.Ascending:
            lvwColumnSorter.Order = SortOrder.Descending;
            break;
          case SortOrder.Descending:
            lvwColumnSorter.Order = SortOrder.None;
            break;
          case SortOrder.None:
            lvwColumnSorter.Order = SortOrder.Ascending;
            break;
        }
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwColumnSorter.SortColumn = ColumnIndex;
        // Switching to another column always restarts at ascending.
        lvwColumnSorter.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      fieldsListView.Sort();

      // show image next to column header according to SortOrder
      foreach (ColumnHeader column in fieldsListView.Columns)
      {
        // Only the clicked column shows an arrow; all others are cleared, and with None the
        // clicked column's arrow is hidden too.
        if (ColumnIndex == column.Index)
        {
          var sortOrder = lvwColumnSorter.Order;
          if (sortOrder == SortOrder.Ascending)
          {
            ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(fieldsListView, column.Index);
          }
          else if (sortOrder == SortOrder.Descending)
          {
            ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(fieldsListView, column.Index);
          }
          else
          {
            ListViewColumnHeaderImageUtils.HideWindowsArrow(fieldsListView, column.Index);
          }
        }
        else
        {
          ListViewColumnHeaderImageUtils.HideWindowsArrow(fieldsListView, column.Index);
        }
      }
    }

    #endregion

    #region Component Designer generated code

    private IContainer components;
    private TableLayoutPanel fieldsTableLayoutPanel;
    private Button toggleFieldsButton;
    private Button hideAllFieldsButton;
    private Button showAllFieldsButton;
    /// <summary>
    /// Protected, so derived controls can attach help to their own controls.
    /// </summary>
    protected SmartHelpProvider _helpProvider;
    private ListView fieldsListView;
    private ColumnHeader nameColumnHeader;
    private ColumnHeader aliasColumnHeader;
    private ColumnHeader typeColumnHeader;
    private Label fieldStatus;
    private ContextMenuStrip fieldsContextMenuStrip;
    private ToolStripMenuItem showAllFieldsMenuItem;
    private ToolStripMenuItem hideAllFieldsMenuItem;
    private ToolStripMenuItem toggleFieldsMenuItem;

    /// <summary>
    /// Must run first in the constructor, since later setup uses fieldsListView. It creates the
    /// controls, applies localized resources and wires the handlers; the list and status label span
    /// three columns, with the show, hide and toggle buttons in row 2 at columns 0, 1 and 2.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(FieldsSelectorControl));
      fieldsTableLayoutPanel = new TableLayoutPanel();
      fieldsListView = new ListView();
      nameColumnHeader = new ColumnHeader();
      aliasColumnHeader = new ColumnHeader();
      typeColumnHeader = new ColumnHeader();
      fieldStatus = new Label();
      toggleFieldsButton = new Button();
      hideAllFieldsButton = new Button();
      showAllFieldsButton = new Button();
      _helpProvider = new SmartHelpProvider();
      fieldsContextMenuStrip = new ContextMenuStrip(components);
      showAllFieldsMenuItem = new ToolStripMenuItem();
      hideAllFieldsMenuItem = new ToolStripMenuItem();
      toggleFieldsMenuItem = new ToolStripMenuItem();
      fieldsTableLayoutPanel.SuspendLayout();
      fieldsContextMenuStrip.SuspendLayout();
      SuspendLayout();
      // 
      // fieldsTableLayoutPanel
      // 
      resources.ApplyResources(fieldsTableLayoutPanel, "fieldsTableLayoutPanel");
      fieldsTableLayoutPanel.Controls.Add(fieldsListView, 0, 0);
      fieldsTableLayoutPanel.Controls.Add(fieldStatus, 0, 1);
      fieldsTableLayoutPanel.Controls.Add(toggleFieldsButton, 2, 2);
      fieldsTableLayoutPanel.Controls.Add(hideAllFieldsButton, 1, 2);
      fieldsTableLayoutPanel.Controls.Add(showAllFieldsButton, 0, 2);
      _helpProvider.SetHelpKeyword(fieldsTableLayoutPanel, resources.GetString("fieldsTableLayoutPanel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(fieldsTableLayoutPanel, (HelpNavigator)resources.GetObject("fieldsTableLayoutPanel.HelpNavigator"));
      _helpProvider.SetHelpString(fieldsTableLayoutPanel, resources.GetString("fieldsTableLayoutPanel.HelpString"));
      fieldsTableLayoutPanel.Name = "fieldsTableLayoutPanel";
      // 
      // fieldsListView
      // 
      resources.ApplyResources(fieldsListView, "fieldsListView");
      fieldsListView.AllowColumnReorder = true;
      fieldsListView.CheckBoxes = true;
      fieldsListView.Columns.AddRange(new ColumnHeader[] { nameColumnHeader, aliasColumnHeader, typeColumnHeader });
      fieldsTableLayoutPanel.SetColumnSpan(fieldsListView, 3);
      fieldsListView.FullRowSelect = true;
      _helpProvider.SetHelpKeyword(fieldsListView, resources.GetString("fieldsListView.HelpKeyword"));
      _helpProvider.SetHelpNavigator(fieldsListView, (HelpNavigator)resources.GetObject("fieldsListView.HelpNavigator"));
      _helpProvider.SetHelpString(fieldsListView, resources.GetString("fieldsListView.HelpString"));
      fieldsListView.HideSelection = false;
      fieldsListView.Name = "fieldsListView";
      fieldsListView.UseCompatibleStateImageBehavior = false;
      fieldsListView.View = View.Details;
      fieldsListView.ColumnClick += OnColumnClick;
      fieldsListView.ItemChecked += OnCheckedChanged;
      fieldsListView.MouseClick += FieldsListView_MouseClick;
      // 
      // nameColumnHeader
      // 
      resources.ApplyResources(nameColumnHeader, "nameColumnHeader");
      // 
      // aliasColumnHeader
      // 
      resources.ApplyResources(aliasColumnHeader, "aliasColumnHeader");
      // 
      // typeColumnHeader
      // 
      resources.ApplyResources(typeColumnHeader, "typeColumnHeader");
      // 
      // fieldStatus
      // 
      resources.ApplyResources(fieldStatus, "fieldStatus");
      fieldStatus.AutoEllipsis = true;
      fieldsTableLayoutPanel.SetColumnSpan(fieldStatus, 3);
      _helpProvider.SetHelpKeyword(fieldStatus, resources.GetString("fieldStatus.HelpKeyword"));
      _helpProvider.SetHelpNavigator(fieldStatus, (HelpNavigator)resources.GetObject("fieldStatus.HelpNavigator"));
      _helpProvider.SetHelpString(fieldStatus, resources.GetString("fieldStatus.HelpString"));
      fieldStatus.Name = "fieldStatus";
      // 
      // toggleFieldsButton
      // 
      resources.ApplyResources(toggleFieldsButton, "toggleFieldsButton");
      _helpProvider.SetHelpKeyword(toggleFieldsButton, resources.GetString("toggleFieldsButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(toggleFieldsButton, (HelpNavigator)resources.GetObject("toggleFieldsButton.HelpNavigator"));
      _helpProvider.SetHelpString(toggleFieldsButton, resources.GetString("toggleFieldsButton.HelpString"));
      toggleFieldsButton.Name = "toggleFieldsButton";
      toggleFieldsButton.UseVisualStyleBackColor = true;
      toggleFieldsButton.Click += toggleFields_Clicked;
      // 
      // hideAllFieldsButton
      // 
      resources.ApplyResources(hideAllFieldsButton, "hideAllFieldsButton");
      _helpProvider.SetHelpKeyword(hideAllFieldsButton, resources.GetString("hideAllFieldsButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(hideAllFieldsButton, (HelpNavigator)resources.GetObject("hideAllFieldsButton.HelpNavigator"));
      _helpProvider.SetHelpString(hideAllFieldsButton, resources.GetString("hideAllFieldsButton.HelpString"));
      hideAllFieldsButton.Name = "hideAllFieldsButton";
      hideAllFieldsButton.UseVisualStyleBackColor = true;
      hideAllFieldsButton.Click += hideAllFields_Clicked;
      // 
      // showAllFieldsButton
      // 
      resources.ApplyResources(showAllFieldsButton, "showAllFieldsButton");
      _helpProvider.SetHelpKeyword(showAllFieldsButton, resources.GetString("showAllFieldsButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(showAllFieldsButton, (HelpNavigator)resources.GetObject("showAllFieldsButton.HelpNavigator"));
      _helpProvider.SetHelpString(showAllFieldsButton, resources.GetString("showAllFieldsButton.HelpString"));
      showAllFieldsButton.Name = "showAllFieldsButton";
      showAllFieldsButton.UseVisualStyleBackColor = true;
      showAllFieldsButton.Click += showAllFields_Clicked;
      // 
      // _helpProvider
      // 
      resources.ApplyResources(_helpProvider, "_helpProvider");
      // 
      // fieldsContextMenuStrip
      // 
      resources.ApplyResources(fieldsContextMenuStrip, "fieldsContextMenuStrip");
      _helpProvider.SetHelpKeyword(fieldsContextMenuStrip, resources.GetString("fieldsContextMenuStrip.HelpKeyword"));
      _helpProvider.SetHelpNavigator(fieldsContextMenuStrip, (HelpNavigator)resources.GetObject("fieldsContextMenuStrip.HelpNavigator"));
      _helpProvider.SetHelpString(fieldsContextMenuStrip, resources.GetString("fieldsContextMenuStrip.HelpString"));
      fieldsContextMenuStrip.Items.AddRange(new ToolStripItem[] { showAllFieldsMenuItem, hideAllFieldsMenuItem, toggleFieldsMenuItem });
      fieldsContextMenuStrip.Name = "fieldsContextMenuStrip";
      // 
      // showAllFieldsMenuItem
      // 
      resources.ApplyResources(showAllFieldsMenuItem, "showAllFieldsMenuItem");
      showAllFieldsMenuItem.Name = "showAllFieldsMenuItem";
      showAllFieldsMenuItem.Click += ShowAllFields_Click;
      // 
      // hideAllFieldsMenuItem
      // 
      resources.ApplyResources(hideAllFieldsMenuItem, "hideAllFieldsMenuItem");
      hideAllFieldsMenuItem.Name = "hideAllFieldsMenuItem";
      hideAllFieldsMenuItem.Click += HideAllFields_Click;
      // 
      // toggleFieldsMenuItem
      // 
      resources.ApplyResources(toggleFieldsMenuItem, "toggleFieldsMenuItem");
      toggleFieldsMenuItem.Name = "toggleFieldsMenuItem";
      toggleFieldsMenuItem.Click += ToggleFieldsMenuItem_Click;
      // 
      // FieldsSelectorControl
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Inherit;
      Controls.Add(fieldsTableLayoutPanel);
      _helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
      _helpProvider.SetHelpNavigator(this, (HelpNavigator)resources.GetObject("$this.HelpNavigator"));
      _helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
      Name = "FieldsSelectorControl";
      fieldsTableLayoutPanel.ResumeLayout(false);
      fieldsTableLayoutPanel.PerformLayout();
      fieldsContextMenuStrip.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Wraps a field with optional display info; Index stays -1 unless set, and GetFieldInfo sets
    /// it on every entry it yields.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, Type = {Type}")]
    private class FieldEntry
    {
      #region Data Members

      private readonly IField field;
      private readonly IFieldInfo fieldInfo;
      private int index;

      #endregion

      #region Constructors

      public FieldEntry(IField field)
      {
        // Rejected because every property but FieldInfo reads from the field.
        if (field == null)
          throw new ArgumentNullException("field");

        this.field = field;
        Index = -1;
      }

      public FieldEntry(IField field, IFieldInfo fieldInfo)
        : this(field)
      {
        this.fieldInfo = fieldInfo;
      }

      #endregion

      #region Public Properties

      public IFieldInfo FieldInfo
      {
        get
        {
          return fieldInfo;
        }
      }

      public IField Field
      {
        get
        {
          return field;
        }
      }

      public string Name
      {
        get
        {
          return field.Name;
        }
      }

      public esriFieldType Type
      {
        get
        {
          return field.Type;
        }
      }

      public bool IsEditable
      {
        get
        {
          return field.Editable;
        }
      }

      public bool IsRequired
      {
        get
        {
          return field.Required;
        }
      }

      public string DisplayAlias
      {
        get
        {
          // Without field info, the alias comes from the field itself.
          if (fieldInfo == null)
            return field.AliasName;
          return fieldInfo.Alias;
        }
      }

      public bool IsHighlighted
      {
        get
        {
          // True only when the info implements IFieldInfo3 and marks the field; otherwise false,
          // including when there is no info.
          return fieldInfo is IFieldInfo3 && ((IFieldInfo3)fieldInfo).Highlight;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return fieldInfo is IFieldInfo3 && ((IFieldInfo3)fieldInfo).Readonly;
        }
      }

      public bool Visible
      {
        get
        {
          // Fields without info count as visible.
          if (fieldInfo == null)
            return true;
          return fieldInfo.Visible;
        }
      }

      public int Index
      {
        get { return index; }
        set { index = value; }
      }

      #endregion
    }

    /// <summary>
    /// Meant for a using block: construction suspends drawing and detaches the ItemChecked handler,
    /// and Dispose restores both.
    /// </summary>
    private class UpdateScope : IDisposable
    {
      private FieldsSelectorControl _control;

      public UpdateScope(FieldsSelectorControl control)
      {
        _control = control;

        // disable event firing
        _control.fieldsListView.BeginUpdate();
        // Detached so bulk check changes do not call OnCheckedChanged once per row.
        _control.fieldsListView.ItemChecked -= _control.OnCheckedChanged;

      }

      #region IDisposable Members

      /// <summary>
      /// Ends the update, reattaches the handler, raises one FieldChecked with a null Item and
      /// refreshes the count, in that order.
      /// </summary>
      public void Dispose()
      {
        _control.fieldsListView.EndUpdate();

        // enable event firing
        _control.fieldsListView.ItemChecked += _control.OnCheckedChanged;

        // notify that something has changed
        _control.OnFieldChecked(new ItemCheckedEventArgs(null));

        // counts the number of selected fields.
        _control.CountCheckedFields();
      }

      #endregion
    }

    /// <summary>
    /// The ListView calls the non-generic Compare, which forwards to the typed one.
    /// </summary>
    private class ColumnSorter : IComparer, IComparer<ListViewItem>
    {
      /// <summary>
      /// The currently sorted column index, -1 if no sorting.
      /// </summary>
      private int column;

      private SortOrder order;

      public ColumnSorter()
      {
        SortColumn = -1;
        Order = SortOrder.None;
      }

      public int SortColumn
      {
        get { return column; }
        set { column = value; }
      }

      /// <summary>
      /// Gets or sets the sort order of the compared items.
      /// </summary>
      public SortOrder Order
      {
        get { return order; }
        set { order = value; }
      }

      #region IComparer Members

      int IComparer.Compare(object x, object y)
      {
        // Arguments that are not ListViewItem become null and are handled as null items.
        return Compare(x as ListViewItem, y as ListViewItem);
      }

      public int Compare(ListViewItem x, ListViewItem y)
      {
        // Null items sort before non-null ones; two nulls are equal.
        if (x == null && y == null)
          return 0;

        if (x == null)
          return -1;

        if (y == null)
          return 1;

        // SortColumn is -1 only while Order is None, which skips this branch, so SubItems is never
        // read at -1.
        if (Order != SortOrder.None)
        {
          // Culture-aware text comparison of the chosen column, for example the type labels in
          // column 2.
          int res = StringComparer.CurrentCulture.Compare(x.SubItems[SortColumn].Text, y.SubItems[SortColumn].Text);

          if (Order == SortOrder.Ascending)
            return res;

          // Descending negates the ascending result.
          return -res;
        }

        // With Order None rows are ordered by field index; rows without a FieldEntry tag come
        // first.
        var fieldInfo1 = x.Tag as FieldEntry;
        var fieldInfo2 = y.Tag as FieldEntry;

        if (fieldInfo1 == null)
        {
          if (fieldInfo2 == null)
            return 0;
        }

        if (fieldInfo1 == null)
          return -1;

        if (fieldInfo2 == null)
          return 1;

        int index = fieldInfo1.Index;

        // For example, Index 2 against Index 5 gives a negative result, so the field at position 2
        // sorts first.
        return index.CompareTo(fieldInfo2.Index);
      }

      #endregion
    }
  }
}
