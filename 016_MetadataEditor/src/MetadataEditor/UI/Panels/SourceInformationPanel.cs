using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels {
  #region Class SourceInformationPanel

  /// <summary>
  /// Contains the appropriate controls to edit/view the content of
  /// FGDC metadata, source information section.
  /// </summary>
  [MetadataPanel("Source information")]
  public partial class SourceInformationPanel : MetadataPanel {
    #region Instance fields

    private CitationFullInfoPanel _srcCitationPanel;
    private Form _srcCitationDialog;
    private TimePeriodPanel _timePeriodPanel;
    private Form _timePeriodDialog;

    #endregion

    #region Constructors

    /// <summary>
    /// Instanciates a new SourceInformationPanel.
    /// </summary>
    public SourceInformationPanel() {
      this.InitializeComponent();
      this.InitDialogs();
      this.InitControlEvents();
    }

    #endregion

    #region Instance methods

    /// <summary>
    /// Initializes all events on controls.
    /// </summary>
    private void InitControlEvents() {
      //initialization of controls' events

      _datasources.RowsAdded += new DataGridViewRowsAddedEventHandler(base.ControlContentChanged);
      _datasources.RowsRemoved += new DataGridViewRowsRemovedEventHandler(base.ControlContentChanged);
      _datasources.CurrentCellDirtyStateChanged += new EventHandler(OnDataSourcesCurrentCellDirtyStateChanged);
    }

    /// <summary>
    /// Creates the dialogs used to edit the citation and the time period
    /// of a data source.
    /// </summary>
    private void InitDialogs() {
      _srcCitationPanel = new CitationFullInfoPanel();
      _srcCitationDialog = new Form();
      _srcCitationDialog.Size = new Size(_srcCitationPanel.Size.Width, _srcCitationPanel.Size.Height + 28);
      _srcCitationDialog.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText11;
      _srcCitationDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
      _srcCitationDialog.HelpButton = true;
      _srcCitationDialog.MinimizeBox = false;
      _srcCitationDialog.MaximizeBox = false;
      _srcCitationPanel.Dock = DockStyle.Fill;
      _srcCitationPanel.MetadataChanged += new EventHandler<MetadataChangedEventArgs>(base.ControlContentChanged);
      _srcCitationDialog.Controls.Add(_srcCitationPanel);

      _timePeriodPanel = new TimePeriodPanel();
      _timePeriodDialog = new Form();
      _timePeriodDialog.Size = new Size(_timePeriodPanel.Size.Width, _timePeriodPanel.Size.Height + 28);
      _timePeriodDialog.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText33;
      _timePeriodDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
      _timePeriodDialog.HelpButton = true;
      _timePeriodDialog.MinimizeBox = false;
      _timePeriodDialog.MaximizeBox = false;
      _timePeriodPanel.Dock = DockStyle.Fill;
      _timePeriodPanel.MetadataChanged += new EventHandler<MetadataChangedEventArgs>(base.ControlContentChanged);
      _timePeriodDialog.Controls.Add(_timePeriodPanel);
    }

    #endregion

    #region UI Events

    /// <summary>
    /// Open the source citation dialog for the current selected cell.
    /// </summary>
    void OnSrcCitationClick() {
      // Invoke dialog to fill data source citation.
      DataGridViewCell selectedCell = _datasources.SelectedCells[0];
      CitationFullInfoData citationData = ((SourceInformationData.Entry)selectedCell.OwningRow.Tag).Citeinfo;
      try {
        base.BeginInitMetadata();
        _srcCitationPanel.SetMetadata(citationData);
      }
      finally {
        this.EndInitMetadata();
      }
      _srcCitationDialog.ShowDialog();
      
      ((SourceInformationData.Entry)selectedCell.OwningRow.Tag).Citeinfo = (CitationFullInfoData)_srcCitationPanel.GetMetadata();
    }

    /// <summary>
    /// Open the time period dialog for the current selected cell.
    /// </summary>
    void OnTimePeriodClick() {
      // Invoke dialog to fill data source time period.
      DataGridViewCell selectedCell = _datasources.SelectedCells[0];
      TimePeriodData time = ((SourceInformationData.Entry)selectedCell.OwningRow.Tag).TimePeriodData;
      try {
        base.BeginInitMetadata();
        _timePeriodPanel.SetMetadata(time);
      }
      finally {
        this.EndInitMetadata();
      }
      _timePeriodDialog.ShowDialog();

      ((SourceInformationData.Entry)selectedCell.OwningRow.Tag).TimePeriodData= (TimePeriodData)_timePeriodPanel.GetMetadata();
    }

    /// <summary>
    /// Adds a new empty data source.
    /// </summary>
    void OnAddSrcButtonClick(object sender, EventArgs e) {
      this.AddDataSource(new SourceInformationData.Entry());
    }

    /// <summary>
    /// Removes selected rows.
    /// </summary>
    void OnRemoveSrcButtonClick(object sender, EventArgs e) {
      for (int i = _datasources.SelectedRows.Count - 1; i >= 0; i--) {
        _datasources.Rows.Remove(_datasources.SelectedRows[i]);
      }

      if (_datasources.Rows.Count > 0)
        _datasources.Rows[0].Selected = true;
    }

    /// <summary>
    /// Notifies a content change when the edited value of the current
    /// cell differs from its value.
    /// </summary>
    void OnDataSourcesCurrentCellDirtyStateChanged(object sender, EventArgs e) {
      if (_datasources.IsCurrentCellDirty &&
          _datasources.CurrentCell != null &&
          !object.Equals(_datasources.CurrentCell.EditedFormattedValue, _datasources.CurrentCell.Value)) {
        ControlContentChanged(sender,e);
      }
    }

    /// <summary>
    /// The selection in the data source grid changed: update the buttons
    /// accordingly.
    /// </summary>
    void OnDataSourcesSelectionChanged(object sender, EventArgs e) {
      if (_datasources.SelectedCells.Count > 0) {
        _srcCitationButton.Enabled = _datasources.SelectedCells[0].ColumnIndex == 4;
        _timePeriodButton.Enabled = _datasources.SelectedCells[0].ColumnIndex == 5;
      } else {
        _srcCitationButton.Enabled = false;
        _timePeriodButton.Enabled = false;
      }
      _removeSrcButton.Enabled = _datasources.SelectedRows.Count > 0;
    }

    /// <summary>
    /// Updates the data source entry with the new value.
    /// </summary>
    void OnDataSourcesCellValueChanged(object sender, DataGridViewCellEventArgs e) {
      int row = e.RowIndex;

      if (row < 0 || e.ColumnIndex < 0) {
        return;
      }

      DataGridViewRow rowObj = _datasources.Rows[e.RowIndex];
      SourceInformationData.Entry entry = (SourceInformationData.Entry)rowObj.Tag;
      if (entry == null) {
        entry = new SourceInformationData.Entry();
        rowObj.Tag = entry;
      }
      switch (e.ColumnIndex) {
        case 0: entry.Srcscale = rowObj.Cells[0].Value as string ?? ""; break;
        case 1: entry.Typesrc = rowObj.Cells[1].Value as string ?? ""; break;
        case 2: entry.Srccitea = rowObj.Cells[2].Value as string ?? ""; break;
        case 3: entry.Srccontr = rowObj.Cells[3].Value as string ?? ""; break;
      }
    }

    /// <summary>
    /// Called when a cell is clicked.
    /// We open a dialog if the cell clicked is one of the cel containing
    /// linked data (citation or time period).
    /// </summary>
    void OnDataSourcesCellClick(object sender, DataGridViewCellEventArgs e) {
      int row = e.RowIndex;
      //if the click is done outside a grid, it doesn't interest us
      if (row < 0 || e.ColumnIndex < 0)
        return;
      if (e.ColumnIndex == 4) {
        OnSrcCitationClick();
      } else if (e.ColumnIndex == 5) {
        OnTimePeriodClick();
      }
    }

    /// <summary>
    /// The citation button was clicked.
    /// </summary>
    private void OnSrcCitationButtonClick(object sender, EventArgs e) {
      if (_datasources.SelectedCells.Count > 0) {
        OnSrcCitationClick();
      }
    }

    /// <summary>
    /// The time period button was clicked.
    /// </summary>
    private void OnTimePeriodButtonClick(object sender, EventArgs e) {
      if (_datasources.SelectedCells.Count > 0) {
        OnTimePeriodClick();
      }
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Adds a data source to the grid.
    /// </summary>
    void AddDataSource(SourceInformationData.Entry source) {
      int index = _datasources.Rows.Add();
      _datasources.ClearSelection();
      DataGridViewRow row = _datasources.Rows[index];
      if (!_cbSourceType.Items.Contains(source.Typesrc))
        _cbSourceType.Items.Add(source.Typesrc);
      row.Tag = source;
      row.Cells[0].Value = source.Srcscale;
      row.Cells[1].Value = source.Typesrc;
      row.Cells[2].Value = source.Srccitea;
      row.Cells[3].Value = source.Srccontr;
      row.Selected = true;
    }

    #endregion

    #region Implementation of MetadataPanel

    /// <summary>
    /// Gets the type of data object this panel handles.
    /// </summary>
    public override Type DataType {
      get { return typeof(SourceInformationData); }
    }

    /// <summary>
    /// Gets the data object associated with this panel from the 
    /// given manager.
    /// </summary>
    /// <param name="manager">The metadata manager from which to
    /// get the data object.</param>
    /// <returns>The data object from the metadata manager.</returns>
    protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
      return manager.GetSourceInformationData();
    }

    /// <summary>
    /// Sets the given data object into the metadata manager.
    /// </summary>
    /// <param name="manager">The metadata manager where the 
    /// data object should be set.</param>
    /// <param name="data">The data object to set.</param>
    protected override void SetRelatedDataTo(MetadataManager manager,
        AbstractData data) {
      manager.SetSourceInformationData(data as SourceInformationData);
    }

    /// <summary>
    /// Sets the content of this panel with the content of the
    /// given data object which must be of type SourceInformationData.
    /// </summary>
    public override void SetMetadata(AbstractData data) {
      SourceInformationData sourceInfoData = data as SourceInformationData;
      if (data == null)
        return;

      try { //everytime this panel is loaded 
        BeginInitMetadata();
        _datasources.Rows.Clear();
        foreach (SourceInformationData.Entry item in
            sourceInfoData.Items) {
          AddDataSource(item);
        }
      } finally {
        IsDataDirty = false;
        EndInitMetadata();
      }
    }

    /// <summary>
    /// Gets a data object from the content of this panel.
    /// </summary>
    /// <returns>A data object representing the content of this
    /// panel.</returns>
    public override AbstractData GetMetadata() {
      SourceInformationData sourceInfoData = new SourceInformationData();
      foreach (DataGridViewRow rowObj in _datasources.Rows) {
        if (rowObj.Tag != null) sourceInfoData.Items.Add(rowObj.Tag as SourceInformationData.Entry);
      }
      return sourceInfoData;
    }

    /// <summary>
    /// Initialize help on the specified help provider for all
    /// controls on this panel.
    /// </summary>
    /// <remarks>
    /// If there is any custom panel included in this panel, do not forget
    /// to call the InitHelpProvider of each of them to be sure all controls
    /// are initialized.
    /// </remarks>
    /// <param name="helper"></param>
    public override void InitHelpProvider(HelpProvider helper) {
      if (helper == null)
        throw new ArgumentNullException();

      _srcCitationPanel.InitHelpProvider(helper);

      _timePeriodPanel.InitHelpProvider(helper);
      Gui.InitHelpText(helper, _labelDatasources, Metadata.Standards.FGDC.Properties.Resources.LocalizedText323);
      Gui.InitHelpText(helper, _datasources,
                       Metadata.Standards.FGDC.Properties.Resources.LocalizedText323,
                       new string[] {
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText333,
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText343,
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText353,
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText363,
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText373,
          Metadata.Standards.FGDC.Properties.Resources.LocalizedText383
        });
      Gui.InitHelpText(helper, _srcCitationButton,
                       Metadata.Standards.FGDC.Properties.Resources.LocalizedText303);
      Gui.InitHelpText(helper, _removeSrcButton,
                       Metadata.Standards.FGDC.Properties.Resources.LocalizedText233);
      Gui.InitHelpText(helper, _timePeriodButton,
                       Metadata.Standards.FGDC.Properties.Resources.LocalizedText313);
      Gui.InitHelpText(helper, _addSrcButton,
                       Metadata.Standards.FGDC.Properties.Resources.LocalizedText47);
    }
    #endregion
  }

  #endregion
}
