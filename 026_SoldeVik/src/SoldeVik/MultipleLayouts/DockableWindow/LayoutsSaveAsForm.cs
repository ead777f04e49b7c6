/*
 * A dialog lists the given layouts in a grid where the user ticks which to save, edits each target
 * file name and picks a destination folder. The constructor wraps each non-null layout in a
 * LayoutSaveItem whose file name starts as the layout name with invalid characters replaced, and
 * binds those items to the grid. Cell validation rejects empty, invalid or duplicate names while
 * the user edits. OkClick turns the ticked rows into layout and full path pairs exposed through
 * PlannedSaves, while OnLoad and CancelClick empty that list, so it holds entries only after OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SoldeVik.MultipleLayouts.Properties;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
  internal class LayoutsSaveAsForm : CommandDialogBase
  {
    /// <summary>
    /// Extension to add when the user does not specify one in the filename 
    /// </summary>
    public const String DefaultExtension = ".mxd";

    #region Private Fields

    /// <summary>
    /// Filled only by OkClick; each pair holds a layout and its full target path, which always ends
    /// in DefaultExtension.
    /// </summary>
    List<KeyValuePair<Layout2, String>> _layoutsList = new List<KeyValuePair<Layout2, String>>();

    private IContainer components;

    private Label _layoutsLabel;

    private DataGridView _layoutsDataGridView;

    private Label _pathLabel;

    private TextBox _pathTextBox;

    private Button _selectPathButton;

    private FolderBrowserDialog _pathBrowserDialog;

    private BindingSource _layoutsBindingSource;

    private DataGridViewCheckBoxColumn _includedDataGridViewCheckBoxColumn;

    private DataGridViewTextBoxColumn _layoutDataGridViewTextBoxColumn;

    private DataGridViewTextBoxColumn _layoutNameDataGridViewTextBoxColumn;

    #endregion

    public LayoutsSaveAsForm(IList<Layout2> layouts)
      : base()
    {
      InitializeComponent();

      // Capacity only presizes the list; it stays empty until OkClick runs.
      _layoutsList.Capacity = layouts.Count;

      _layoutsDataGridView.AutoGenerateColumns = false;
      // These strings must match the LayoutSaveItem property names, because columns are not
      // generated automatically.
      _includedDataGridViewCheckBoxColumn.DataPropertyName = "Included";
      _layoutDataGridViewTextBoxColumn.DataPropertyName = "LayoutName";
      _layoutNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";

      // Null layouts are dropped, so the grid can have fewer rows than layouts.Count, and every
      // item starts ticked.
      _layoutsBindingSource.DataSource = layouts.Where((layout) =>
                                                       {
                                                         return layout != null;
                                                       }).Select((layout) =>
                                                                 {
                                                                   return new LayoutSaveItem(layout) {FileName=ToSafeFileName(layout)};
                                                                 }).ToList();

      _layoutsDataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
    }

    public override int HelpId
    {
      get { return 16649; }
    }

    protected override string StatisticsName
    {
      get { return "Save Layouts As"; }
    }

    protected override StatisticsPropertyType? DialogClosedByUserStatisticsProperty
    {
      get { return null; }
    }

    protected override StatisticsPropertyType? OpenTimeStatisticsProperty
    {
      get { return null; }
    }

    protected override StatisticsPropertyType? OpenStatisticsProperty
    {
      get { return null; }
    }

    protected override StatisticsPropertyType? HelpGeneralStatisticsProperty
    {
      get { return StatisticsPropertyType.SaveLayoutHelpGeneral; }
    }

    protected override void OnLoad(EventArgs e)
    {
      // The destination folder is reset to the user's documents folder every time the dialog
      // loads.
      _pathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

      _layoutsList.Clear();

      base.OnLoad(e);
    }

    /// <summary>
    /// Cancel the save operation if the user pressed the Escape key.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      // KeyPreview is set in InitializeComponent, so Escape reaches this handler even while a grid
      // cell or the text box has focus; keys the base already handled are left alone.
      if (!e.Handled)
      {
        if (e.KeyCode == Keys.Escape)
        {
          e.Handled = true;

          _cancelButton.PerformClick();
        }
      }
    }

    public override void OkClick(CancelEventArgs args)
    {
      // With nothing ticked a message is shown and args.Cancel keeps the dialog open, leaving the
      // list empty.
      bool atLeastOneSelected = _layoutsBindingSource.OfType<LayoutSaveItem>().Any((lsi) => lsi.Included);

      if (!atLeastOneSelected)
      {
        MessageBox.Show(this, Resources.TextResource22, Resources.TextResource30, MessageBoxButtons.OK, MessageBoxIcon.Information);

        args.Cancel = true;

        return;
      }

      _layoutsList.Clear();

      String basePath = _pathTextBox.Text;

      foreach (LayoutSaveItem item in _layoutsBindingSource)
      {
        if (item.Included)
        {
          // GetFileName strips any directory part the user typed, so every file lands directly in
          // basePath.
          var fileName = Path.Combine(basePath, Path.GetFileName(item.FileName));

          // The extension check ignores case: "Map.MXD" is kept, while "Map.v2" and "Map" both
          // become "Map.mxd".
          if ((!Path.HasExtension(fileName)) || (!String.Equals(Path.GetExtension(fileName), DefaultExtension, StringComparison.OrdinalIgnoreCase)))
          {
            fileName = Path.ChangeExtension(fileName, DefaultExtension);
          }

          _layoutsList.Add(new KeyValuePair<Layout2, string>(item.Layout, fileName));
        }
      }
    }

    public override void CancelClick(CancelEventArgs args)
    {
      _layoutsList.Clear();
    }

    public IList<KeyValuePair<Layout2, String>> PlannedSaves
    {
      // A new read-only wrapper over the live list is returned, so later OkClick or CancelClick
      // calls show through it.
      get { return new ReadOnlyCollection<KeyValuePair<Layout2, String>>(_layoutsList); }
    }

    private void OnSelectPathButtonClick(object sender, EventArgs e)
    {
      // The path text box is read-only, so this folder browser is the only way to change the
      // destination.
      _pathBrowserDialog.SelectedPath = _pathTextBox.Text;

      if (_pathBrowserDialog.ShowDialog(this) == DialogResult.OK)
      {
        _pathTextBox.Text = _pathBrowserDialog.SelectedPath;
      }
    }

    private void OnLayoutNameCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
      // Row index -1 is the header row and is never validated.
      if (e.RowIndex < 0)
      {
        return;
      }

      // Only the file name column is checked; the check box column passes without validation.
      if (e.ColumnIndex == _layoutNameDataGridViewTextBoxColumn.DisplayIndex)
      {
        String fileName = e.FormattedValue as string;

        // The trimmed text is used only for these checks, so "   " is rejected as empty, while a
        // valid value is stored as typed.
        if ((fileName == null) || (((fileName = fileName.Trim()).Length == 0))
            || (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1))
        {
          _layoutsDataGridView.Rows[e.RowIndex].ErrorText = Resources.TextResource12;

          e.Cancel = true;

          return;
        }

        // Names are compared without extension and ignoring case, so "plan" collides with
        // "Plan.mxd" because both would be saved as .mxd.
        var name = Path.GetFileNameWithoutExtension(fileName);

        foreach (DataGridViewRow row in _layoutsDataGridView.Rows)
        {
          // The edited row is skipped because its Value still holds the old, uncommitted name.
          if (row.Index == e.RowIndex)
          {
            continue;
          }

          fileName = row.Cells[e.ColumnIndex].Value as String;

          if (fileName != null)
          {
            fileName = Path.GetFileNameWithoutExtension(fileName);

            if (String.Equals(fileName, name, StringComparison.CurrentCultureIgnoreCase))
            {
              _layoutsDataGridView.Rows[e.RowIndex].ErrorText = Resources.TextResource13;

              e.Cancel = true;

              return;
            }
          }
        }

        // A valid name clears any error left by an earlier failed edit.
        _layoutsDataGridView.Rows[e.RowIndex].ErrorText = null;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // components owns the BindingSource created in InitializeComponent.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Converts name from a layout into a valid file name (changes invalid file name characters to underscores).
    /// </summary>
    /// <param name="layout">The layout to the the new name from.</param>
    /// <returns>A valid file name.</returns>
    public static String ToSafeFileName(Layout2 layout)
    {
      String filename = layout.Name;

      char[] invalid = Path.GetInvalidFileNameChars();

      StringBuilder sb = new StringBuilder(filename);

      // Each search starts one past the last hit, and replacing characters keeps the length, so
      // indices in filename match those in sb; "a/b:c" becomes "a_b_c".
      for (Int32 i = -1; ((i = filename.IndexOfAny(invalid, i + 1)) > -1); )
      {
        sb[i] = '_';
      }

      return sb.ToString();
    }

    /// <summary>
    /// The cancel button is set not to cause validation, so the dialog can be cancelled even while
    /// a cell holds a rejected name.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(LayoutsSaveAsForm));
      DataGridViewCellStyle alternatingRowsCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
      _layoutsLabel = new Label();
      _layoutsDataGridView = new DataGridView();
      _includedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
      _layoutDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
      _layoutNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
      _pathLabel = new Label();
      _pathTextBox = new TextBox();
      _selectPathButton = new Button();
      _pathBrowserDialog = new FolderBrowserDialog();
      _layoutsBindingSource = new BindingSource(components);
      ((ISupportInitialize)(_layoutsDataGridView)).BeginInit();
      ((ISupportInitialize)(_layoutsBindingSource)).BeginInit();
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
      // _layoutsLabel
      // 
      resources.ApplyResources(_layoutsLabel, "_layoutsLabel");
      _layoutsLabel.AutoEllipsis = true;
      _layoutsLabel.Name = "_layoutsLabel";
      // 
      // _layoutsDataGridView
      // 
      _layoutsDataGridView.AllowUserToAddRows = false;
      _layoutsDataGridView.AllowUserToDeleteRows = false;
      _layoutsDataGridView.AllowUserToResizeRows = false;
      alternatingRowsCellStyle.BackColor = Color.SeaShell;
      _layoutsDataGridView.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
      resources.ApplyResources(_layoutsDataGridView, "_layoutsDataGridView");
      _layoutsDataGridView.AutoGenerateColumns = false;
      _layoutsDataGridView.BackgroundColor = SystemColors.Window;
      columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      columnHeadersCellStyle.BackColor = SystemColors.Control;
      columnHeadersCellStyle.Font = new Font(DefaultFont.FontFamily, 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
      columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
      columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
      columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
      _layoutsDataGridView.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
      _layoutsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      _layoutsDataGridView.Columns.AddRange(new DataGridViewColumn[] {
        _includedDataGridViewCheckBoxColumn,
        _layoutDataGridViewTextBoxColumn,
        _layoutNameDataGridViewTextBoxColumn});
      _layoutsDataGridView.DataSource = _layoutsBindingSource;
      _layoutsDataGridView.Name = "_layoutsDataGridView";
      _layoutsDataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
      _layoutsDataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(OnLayoutNameCellValidating);
      // 
      // _includedDataGridViewCheckBoxColumn
      // 
      resources.ApplyResources(_includedDataGridViewCheckBoxColumn, "_includedDataGridViewCheckBoxColumn");
      _includedDataGridViewCheckBoxColumn.Name = "_includedDataGridViewCheckBoxColumn";
      // 
      // _layoutDataGridViewTextBoxColumn
      // 
      resources.ApplyResources(_layoutDataGridViewTextBoxColumn, "_layoutDataGridViewTextBoxColumn");
      _layoutDataGridViewTextBoxColumn.Name = "_layoutDataGridViewTextBoxColumn";
      _layoutDataGridViewTextBoxColumn.ReadOnly = true;
      // 
      // _layoutNameDataGridViewTextBoxColumn
      // 
      _layoutNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(_layoutNameDataGridViewTextBoxColumn, "_layoutNameDataGridViewTextBoxColumn");
      _layoutNameDataGridViewTextBoxColumn.Name = "_layoutNameDataGridViewTextBoxColumn";
      // 
      // _pathLabel
      // 
      resources.ApplyResources(_pathLabel, "_pathLabel");
      _pathLabel.Name = "_pathLabel";
      // 
      // _pathTextBox
      // 
      resources.ApplyResources(_pathTextBox, "_pathTextBox");
      _pathTextBox.Name = "_pathTextBox";
      _pathTextBox.ReadOnly = true;
      // 
      // _selectPathButton
      // 
      resources.ApplyResources(_selectPathButton, "_selectPathButton");
      _selectPathButton.Name = "_selectPathButton";
      _selectPathButton.UseVisualStyleBackColor = true;
      _selectPathButton.Click += new EventHandler(OnSelectPathButtonClick);
      // 
      // _pathBrowserDialog
      // 
      resources.ApplyResources(_pathBrowserDialog, "_pathBrowserDialog");
      // 
      // LayoutsSaveAsForm
      // 
      AcceptButton = _okButton;
      AutoScaleMode = AutoScaleMode.Inherit;
      CancelButton = _cancelButton;
      resources.ApplyResources(this, "$this");
      Controls.Add(_selectPathButton);
      Controls.Add(_pathTextBox);
      Controls.Add(_pathLabel);
      Controls.Add(_layoutsDataGridView);
      Controls.Add(_layoutsLabel);
      HelpButton = false;
      KeyPreview = true;
      Name = "LayoutsSaveAsForm";
      ShowInTaskbar = false;
      Controls.SetChildIndex(_cancelButton, 0);
      Controls.SetChildIndex(_layoutsLabel, 0);
      Controls.SetChildIndex(_layoutsDataGridView, 0);
      Controls.SetChildIndex(_pathLabel, 0);
      Controls.SetChildIndex(_pathTextBox, 0);
      Controls.SetChildIndex(_helpButton, 0);
      Controls.SetChildIndex(_okButton, 0);
      Controls.SetChildIndex(_selectPathButton, 0);
      ((ISupportInitialize)(_layoutsDataGridView)).EndInit();
      ((ISupportInitialize)(_layoutsBindingSource)).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Each grid row is bound to one item, where LayoutName is read from the layout, FileName is
    /// editable and Included starts true.
    /// </summary>
    private class LayoutSaveItem
    {
      #region Private Fields

      private Layout2 _layout;

      private String _fileName;

      private Boolean _included;

      #endregion

      #region Constructors

      public LayoutSaveItem(Layout2 layout)
      {
        Layout = layout;

        Included = true;
      }

      #endregion

      #region Public Properties

      public String LayoutName
      {
        // The constructor only receives non-null layouts, so this read of Name has a layout to
        // work on.
        get { return Layout.Name; }
      }

      public Layout2 Layout
      {
        get { return _layout; }
        private set { _layout = value; }
      }

      public String FileName
      {
        get { return _fileName; }
        set { _fileName = value; }
      }

      public Boolean Included
      {
        get { return _included; }
        set { _included = value; }
      }

      #endregion
    }
  }
}
