using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace MetadataEditor.UI.Panels {
  #region Class SourceInformationPanel

  /// <summary>
  /// Contains the appropriate controls to edit/view the content of
  /// FGDC metadata, source information section.
  /// </summary>
  public partial class SourceInformationPanel {
    #region Instance fields

    private IContainer components;
    private DataGridView _datasources;
    private Label _labelDatasources;
    private Button _addSrcButton;
    private Button _removeSrcButton;
    private Button _timePeriodButton;
    private ToolTip _toolTip;
    private Button _srcCitationButton;
    private DataGridViewTextBoxColumn Column1;
    private DataGridViewComboBoxColumn _cbSourceType;
    private DataGridViewTextBoxColumn Column2;
    private DataGridViewTextBoxColumn Column3;
    private DataGridViewButtonColumn Column4;
    private DataGridViewButtonColumn Column5;

    #endregion

    #region Windows Forms Designer generated code

    /// <summary>
    /// Initializes the content of this panel.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SourceInformationPanel));
      this.components = new Container();
      this._datasources = new DataGridView();
      this.Column1 = new DataGridViewTextBoxColumn();
      this._cbSourceType = new DataGridViewComboBoxColumn();
      this.Column2 = new DataGridViewTextBoxColumn();
      this.Column3 = new DataGridViewTextBoxColumn();
      this.Column4 = new DataGridViewButtonColumn();
      this.Column5 = new DataGridViewButtonColumn();
      this._labelDatasources = new Label();
      this._addSrcButton = new Button();
      this._removeSrcButton = new Button();
      this._timePeriodButton = new Button();
      this._toolTip = new ToolTip(this.components);
      this._srcCitationButton = new Button();
      ((System.ComponentModel.ISupportInitialize)(this._datasources)).BeginInit();
      this.SuspendLayout();
      // 
      // _datasources
      // 
      this._datasources.AllowUserToAddRows = false;
      this._datasources.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this._datasources.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this._cbSourceType,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5});
      resources.ApplyResources(this._datasources, "_datasources");
      this._datasources.MultiSelect = false;
      this._datasources.Name = "_datasources";
      this._datasources.CellValueChanged += new DataGridViewCellEventHandler(this.OnDataSourcesCellValueChanged);
      this._datasources.CellClick += new DataGridViewCellEventHandler(this.OnDataSourcesCellClick);
      this._datasources.SelectionChanged += new EventHandler(this.OnDataSourcesSelectionChanged);
      // 
      // Column1
      // 
      resources.ApplyResources(this.Column1, "Column1");
      this.Column1.Name = "Column1";
      // 
      // _cbSourceType
      // 
      this._cbSourceType.DisplayStyleForCurrentCellOnly = true;
      resources.ApplyResources(this._cbSourceType, "_cbSourceType");
      this._cbSourceType.Items.AddRange(new object[] {
            resources.GetString("_cbSourceType.Items"),
            resources.GetString("_cbSourceType.Items1"),
            resources.GetString("_cbSourceType.Items2"),
            resources.GetString("_cbSourceType.Items3"),
            resources.GetString("_cbSourceType.Items4"),
            resources.GetString("_cbSourceType.Items5"),
            resources.GetString("_cbSourceType.Items6"),
            resources.GetString("_cbSourceType.Items7"),
            resources.GetString("_cbSourceType.Items8"),
            resources.GetString("_cbSourceType.Items9"),
            resources.GetString("_cbSourceType.Items10"),
            resources.GetString("_cbSourceType.Items11"),
            resources.GetString("_cbSourceType.Items12"),
            resources.GetString("_cbSourceType.Items13"),
            resources.GetString("_cbSourceType.Items14"),
            resources.GetString("_cbSourceType.Items15"),
            resources.GetString("_cbSourceType.Items16"),
            resources.GetString("_cbSourceType.Items17"),
            resources.GetString("_cbSourceType.Items18"),
            resources.GetString("_cbSourceType.Items19"),
            resources.GetString("_cbSourceType.Items20"),
            resources.GetString("_cbSourceType.Items21")});
      this._cbSourceType.Name = "_cbSourceType";
      // 
      // Column2
      // 
      resources.ApplyResources(this.Column2, "Column2");
      this.Column2.Name = "Column2";
      // 
      // Column3
      // 
      resources.ApplyResources(this.Column3, "Column3");
      this.Column3.Name = "Column3";
      // 
      // Column4
      // 
      resources.ApplyResources(this.Column4, "Column4");
      this.Column4.Name = "Column4";
      this.Column4.Resizable = DataGridViewTriState.True;
      this.Column4.Text = "...";
      this.Column4.UseColumnTextForButtonValue = true;
      // 
      // Column5
      // 
      resources.ApplyResources(this.Column5, "Column5");
      this.Column5.Name = "Column5";
      this.Column5.Resizable = DataGridViewTriState.True;
      this.Column5.Text = "...";
      this.Column5.UseColumnTextForButtonValue = true;
      // 
      // _labelDatasources
      // 
      resources.ApplyResources(this._labelDatasources, "_labelDatasources");
      this._labelDatasources.Name = "_labelDatasources";
      // 
      // _addSrcButton
      // 
      resources.ApplyResources(this._addSrcButton, "_addSrcButton");
      this._addSrcButton.BackColor = SystemColors.Control;
      this._addSrcButton.Name = "_addSrcButton";
      this._toolTip.SetToolTip(this._addSrcButton, resources.GetString("_addSrcButton.ToolTip"));
      this._addSrcButton.UseVisualStyleBackColor = false;
      this._addSrcButton.Click += new System.EventHandler(this.OnAddSrcButtonClick);
      // 
      // _removeSrcButton
      // 
      this._removeSrcButton.BackColor = SystemColors.Control;
      resources.ApplyResources(this._removeSrcButton, "_removeSrcButton");
      this._removeSrcButton.Name = "_removeSrcButton";
      this._toolTip.SetToolTip(this._removeSrcButton, resources.GetString("_removeSrcButton.ToolTip"));
      this._removeSrcButton.UseVisualStyleBackColor = false;
      this._removeSrcButton.Click += new System.EventHandler(this.OnRemoveSrcButtonClick);
      // 
      // _timePeriodButton
      // 
      resources.ApplyResources(this._timePeriodButton, "_editSrcButton");
      this._timePeriodButton.BackColor = SystemColors.Control;
      this._timePeriodButton.Name = "_editSrcButton";
      this._toolTip.SetToolTip(this._timePeriodButton, resources.GetString("_editSrcButton.ToolTip"));
      this._timePeriodButton.UseVisualStyleBackColor = false;
      this._timePeriodButton.Click += new System.EventHandler(this.OnTimePeriodButtonClick);
      // 
      // _srcCitationButton
      // 
      resources.ApplyResources(this._srcCitationButton, "_srcCitationButton");
      this._srcCitationButton.BackColor = SystemColors.Control;
      this._srcCitationButton.Name = "_srcCitationButton";
      this._toolTip.SetToolTip(this._srcCitationButton, resources.GetString("_srcCitationButton.ToolTip"));
      this._srcCitationButton.UseVisualStyleBackColor = false;
      this._srcCitationButton.Click += new System.EventHandler(this.OnSrcCitationButtonClick);
      // 
      // SourceInformationPanel
      // 
      this.Controls.Add(this._timePeriodButton);
      this.Controls.Add(this._srcCitationButton);
      this.Controls.Add(this._removeSrcButton);
      this.Controls.Add(this._addSrcButton);
      this.Controls.Add(this._datasources);
      this.Controls.Add(this._labelDatasources);
      this.Name = "SourceInformationPanel";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this._datasources)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    #region Cleaning up the UI

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
          components = null;
        }
        if (_srcCitationDialog != null) {
          _srcCitationDialog.Dispose();
          _srcCitationDialog = null;
        }
        if (_timePeriodDialog != null) {
          _timePeriodDialog.Dispose();
          _timePeriodDialog = null;
        }
      }
      base.Dispose(disposing);
    }
    #endregion #Cleaning up the UI
  }

  #endregion
}
