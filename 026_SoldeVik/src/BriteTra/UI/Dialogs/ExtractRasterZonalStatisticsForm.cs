/*
 * Dialog that collects the inputs for zonal statistics extraction: a polygon feature layer, a
 * raster layer or band, where the results go, a zone field, and a grid of statistics with output
 * field names. Setting SelectedMap fills the layer selector and the raster list and refreshes the
 * feature count, zone fields and validation target. Later changes to the layer, the output option
 * and the table path rerun the relevant refresh steps. OnRefreshResultTableName runs before
 * OnValidateStatistics because it points the shared TemporaryResultGroup at the dataset whose
 * field rules each statistic name is checked against. OkClick keeps the dialog open until the
 * required choices are made and no checked statistic has a field error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.AL;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
  /// <summary>
  /// <para>
  /// Dialog with options for running the Extract Raster Zonal Statistics tool.
  /// </para>
  /// </summary>
  internal partial class ExtractRasterZonalStatisticsForm : SoldeVik.Common.UI.CommandDialogBase
  {
    #region Member Variables

    /// <summary>
    /// <para>
    /// Name of this form.
    /// </para>
    /// </summary>
    public new const string FormName = "ExtractRasterZonalStatisticsForm";

    /// <summary>
    /// <para>
    /// Layer type UID used to look up raster layers in the map.
    /// </para>
    /// </summary>
    private const string m_ToolName = "{D02371C7-35F7-11D2-B1F2-00C04F8EDEFF}";

    /// <summary>
    /// <para>
    /// Template for showing how many features are selected (and how many features exist in total).
    /// </para>
    /// </summary>
    private readonly string m_SelectedFeatureCountTemplate = Resource.ExtractRasterZonalStatisticsForm_Selected_Feature_Count_Template;

    /// <summary>
    /// <see cref="IMap"/> that current feature layers and rasters come from.
    /// </summary>
    private IMap m_Map;

    /// <summary>
    /// <para>
    /// Current result database workspace.
    /// </para>
    /// </summary>
    private IWorkspace m_ResultWorkspace;

    /// <summary>
    /// <para>
    /// Current result table name.
    /// </para>
    /// </summary>
    private string m_ResultDatabase;

    /// <summary>
    /// <para>
    /// Last selected feature layer.
    /// </para>
    /// </summary>
    private IFeatureLayer m_SelectedFeatureLayer;

    /// <summary>
    /// <para>
    /// Last value of <see cref="m_TemporaryResultTableCheckbox"/>, restored when temporary results are switched off.
    /// </para>
    /// </summary>
    private bool m_UseSelectionCheckBoxChecked;

    /// <summary>
    /// <para>
    /// Encapsulates values of <see cref="TemporaryResultGroup"/>.
    /// </para>
    /// </summary>
    private readonly TemporaryResultGroup m_TemporaryResult = new TemporaryResultGroup();

    /// <summary>
    /// <para>
    /// Required designer variable.
    /// </para>
    /// </summary>
    private IContainer components = null;

    private GroupBox m_Config;
    private Label m_SelectedFeatureCountLabel;
    private BriteTra.UI.Controls.FeatureLayerSelector m_TargetLayerSelector;
    private Label m_TargetLayerLabel;
    private CheckBox m_UseSelectedFeaturesCheckBox;
    private GroupBox m_Options;
    private Label m_ZoneFieldLabel;
    /// <summary>
    /// The two radio buttons choose between a separate result table and new fields in the input
    /// layer; m_ResultFieldsOption starts checked.
    /// </summary>
    private RadioButton m_ResultTableOption;
    private RadioButton m_ResultFieldsOption;
    private CheckBox m_StatisticsOption;
    private Button m_AddResultButton;
    private TextBox m_ResultTablePathTextBox;
    private GroupBox m_Result;
    private Label m_ZoneFieldSelectorLabel;
    private ComboBox m_ZoneFieldSelector;
    private DataGridView m_Statistic;
    private DataGridViewCheckBoxColumn m_StatisticSelected;
    private DataGridViewTextBoxColumn m_StatisticDescription;
    private DataGridViewTextBoxColumn m_StatisticFieldName;
    private Label m_ResultTableCaptionLabel;
    /// <summary>
    /// m_TemporaryResultTableCheckbox starts checked. While m_UseTemporaryResultForeverCheckBox is
    /// checked, it is forced on and disabled.
    /// </summary>
    private CheckBox m_TemporaryResultTableCheckbox;
    private CheckBox m_UseTemporaryResultForeverCheckBox;
    private ComboBox m_RasterSelector;
    #endregion

    #region Constructors

    /// <summary>
    /// <para>
    /// Default constructor.
    /// </para>
    /// </summary>
    public ExtractRasterZonalStatisticsForm()
    {
      InitializeComponent();

      // The count label follows the checkbox's Enabled state, so it greys out whenever the layer
      // has no selected features.
      m_SelectedFeatureCountLabel.DataBindings.Add("Enabled", m_UseSelectedFeaturesCheckBox, "Enabled");

      // The options group is enabled only while the result-table radio button is checked.
      m_Options.DataBindings.Add("Enabled", m_ResultTableOption, "Checked");

      // Only valid layers whose feature class holds polygons are offered as zones.
      m_TargetLayerSelector.Filter = (featureLayer) => featureLayer.Valid && featureLayer.FeatureClass != null && featureLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon;

      // Captures the designer's initial checked state, so clearing the forever checkbox has a
      // value to restore even before the user touches the temporary checkbox.
      RememberTemporaryResultTableChecked();
    }

    #endregion

    #region Properties

    /// <summary>
    /// <para>
    /// Cursent raster to extract values from.
    /// </para>
    /// </summary>
    private RasterLayerInfo SelectedRasterInfo
    {
      // Null when nothing is selected or the list is empty.
      get { return m_RasterSelector.SelectedItem as RasterLayerInfo; }
    }

    /// <summary>
    /// <para>
    /// Help topic Id.
    /// </para>
    /// </summary>
    public override int HelpId
    {
      get { return 16652; }
    }

    /// <summary>
    /// <para>
    /// Called when OK button is pressed.
    /// </para>
    /// </summary>
    /// <param name="args">Event handler arguments.</param>
    public override void OkClick(CancelEventArgs args)
    {
      // A layer entry whose raster has no bands carries BandIndex -1 and is refused here as well.
      if (SelectedRasterLayer == null || SelectedRasterBand < 0)
      {
        args.Cancel = true;
        MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Select_Raster_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      if (SelectedTargetLayer == null)
      {
        args.Cancel = true;
        MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Select_Feature_Layer_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // NewFieldsInInput needs no zone field or table, so it passes the switch without checks.
      switch (SelectedOutputOption)
      {
        case ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTemporaryTable:
        case ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTable:
          if (SelectedZoneField == null)
          {
            args.Cancel = true;
            MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Select_Zone_ID_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }
          // Only a new permanent table also needs a workspace and a table name; both gaps show the
          // same message.
          if (SelectedOutputOption == ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTable)
          {
            if (ResultTableWorkspace == null)
            {
              args.Cancel = true;
              MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Select_Result_Table_Path_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              return;
            }
            if (string.IsNullOrEmpty(ResultTableName))
            {
              args.Cancel = true;
              MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Select_Result_Table_Path_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              return;
            }
          }
          break;
      }

      // Only checked rows block OK. Unchecked rows get their errors cleared by
      // OnValidateStatistics, and OnCellContentChanged leaves them without one.
      foreach (DataGridViewRow row in m_Statistic.Rows)
      {
        if (Convert.ToBoolean(row.Cells[m_StatisticSelected.Name].Value))
          if (!string.IsNullOrEmpty(row.Cells[m_StatisticFieldName.Name].ErrorText))
          {
            args.Cancel = true;
            MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Invalid_Field_Name_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }
      }
    }

    /// <summary>
    /// <para>
    /// Called when cancel button is pressed.
    /// </para>
    /// </summary>
    /// <param name="args">Event handler arguments.</param>
    public override void CancelClick(CancelEventArgs args)
    {
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Runs once the designer state is final: it first points the validation group at the current
      // output dataset, then marks invalid field names in every row.
      OnRefreshResultTableName();

      OnValidateStatistics(null);
    }

    /// <summary>
    /// <para>
    /// Gets or sets current <see cref="IMap"/> that current Feature Layers and Raster Layers come from.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)]
    public IMap SelectedMap
    {
      get { return m_Map; }
      // The order matters. The selector gets the map before the counts and zone fields are read
      // from it, and the result table name runs after OnRefreshZoneFields because it reads the
      // selected zone field.
      set { m_Map = value; m_TargetLayerSelector.Map = value; OnRefreshFeatureCount(); OnRefreshZoneFields(); OnRefreshResultTableName(); OnRefreshRasters(); }
    }

    /// <summary>
    /// <para>
    /// Gets or sets current list of statistics to calculate.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)]
    public IList<ExtractRasterZonalStatisticsExecutor.StatisticsInfo> SelectedStatistics
    {
      get
      {
        // Returns only checked rows that carry a StatisticsInfo tag, as a read-only list; a row
        // without a tag is skipped.
        var result = new List<ExtractRasterZonalStatisticsExecutor.StatisticsInfo>(m_Statistic.Rows.Count);
        foreach (DataGridViewRow statisticRow in m_Statistic.Rows)
        {
          if (!Convert.ToBoolean(statisticRow.Cells[m_StatisticSelected.Name].Value))
            continue ;
          var statisticInfo = statisticRow.Tag as ExtractRasterZonalStatisticsExecutor.StatisticsInfo;
          if (statisticInfo == null)
            continue ;
          result.Add(statisticInfo);
        }
        return result.AsReadOnly();
      }

      set
      {
        // Null entries are dropped, and a null list simply clears the grid.
        var validStatistics = value == null ? null : value.Where(_ => _ != null).ToList();
        try
        {
          ((ISupportInitialize) m_Statistic).BeginInit();

          m_Statistic.ClearSelection();
          m_Statistic.Rows.Clear();

          if (validStatistics != null)
          {
            foreach (var statistic in validStatistics)
            {
              // Every row starts checked with the values in column order (selected, description,
              // field name). The Tag keeps the info object, so OnCellContentChanged can write
              // edited names back to it.
              var rowIndex = m_Statistic.Rows.Add(true, statistic.Name, statistic.FieldName);
              m_Statistic.Rows[rowIndex].Tag = statistic;
            }
          }
        }
        finally
        {
          ((ISupportInitialize) m_Statistic).EndInit();
        }
        // Revalidates all rows against the current target, since the new names have not been
        // checked yet.
        OnValidateStatistics(null);
      }
    }

    /// <summary>
    /// <para>
    /// Gets or sets current input layer with feature polygons.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)]
    public IFeatureLayer SelectedTargetLayer
    {
      get { return m_TargetLayerSelector.SelectedObject; }
      set { m_TargetLayerSelector.SelectedObject = value; }
    }

    /// <summary>
    /// <para>
    /// Gets current raster layer to calculate statistics from.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)]
    public IRasterLayer SelectedRasterLayer
    {
      get
      {
        var rasterInfo = SelectedRasterInfo;
        return rasterInfo == null ? null : rasterInfo.RasterLayer;
      }
    }

    /// <summary>
    /// <para>
    /// Gets current raster layer band index.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(-1)]
    [Browsable(false)]
    public int SelectedRasterBand
    {
      get
      {
        var rasterInfo = SelectedRasterInfo;
        return rasterInfo == null ? -1 : rasterInfo.BandIndex;
      }
    }

    /// <summary>
    /// <para>
    /// Tells if the operation should only process selected features.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    [Browsable(false)]
    public bool UseSelectionOnly
    {
      // The checkbox is disabled when the layer has no selection, so a stale Checked value cannot
      // turn selection-only processing on.
      get { return m_UseSelectedFeaturesCheckBox.Enabled && m_UseSelectedFeaturesCheckBox.Checked; }
    }

    /// <summary>
    /// <para>
    /// Gets currently selected result database.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// In case <see cref="SelectedOutputOption"/> is set to <see cref="ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTable"/>,
    /// result is created as a new table in this database with the name <see cref="ResultTableName"/>.
    /// </para>
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)] public IWorkspace ResultTableWorkspace
    {
      get { return m_ResultWorkspace; }
    }

    /// <summary>
    /// <para>
    /// Gets the result table name.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// See remarks for <see cref="ResultTableWorkspace"/>.
    /// </para>
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(null)]
    public string ResultTableName
    {
      get { return m_ResultDatabase; }
    }

    /// <summary>
    /// <para>
    /// Gets current option specifying what to do with results.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// See remarks for <see cref="ResultTableWorkspace"/>.
    /// </para>
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(null)]
    [Browsable(false)]
    public ExtractRasterZonalStatisticsExecutor.OutputOptions SelectedOutputOption
    {
      get
      {
        // The fields radio wins. Under the table radio, the forever checkbox selects
        // NewTemporaryTable; if neither radio is checked, the result is NewTable.
        if (m_ResultFieldsOption.Checked)
          return ExtractRasterZonalStatisticsExecutor.OutputOptions.NewFieldsInInput;
        else if (m_ResultTableOption.Checked)
        {
          if (m_UseTemporaryResultForeverCheckBox.Checked)
            return ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTemporaryTable;
          else
            return ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTable;
        }
        return ExtractRasterZonalStatisticsExecutor.OutputOptions.NewTable;
      }
    }

    /// <summary>
    /// <para>
    /// Gets current value specifying if statistics values should be calculated.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// See remarks for <see cref="ResultTableWorkspace"/>.
    /// </para>
    /// </remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(false)]
    [Browsable(false)]
    public bool CalculateStatistics
    {
      // The option is disabled while the forever checkbox is checked, so statistics then read as
      // off whatever the checkbox shows.
      get { return m_StatisticsOption.Enabled && m_StatisticsOption.Checked; }
      set { m_StatisticsOption.Checked = value; }
    }

    /// <summary>
    /// <para>
    /// Gets current zone ID field, based on which results will be calculated.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(null)]
    public IField SelectedZoneField
    {
      // Null when the zone list is empty or its data source has been cleared.
      get { return m_ZoneFieldSelector.SelectedItem as IField; }
    }

    /// <summary>
    /// <para>
    /// Gets or sets current value specifying if the results should be treated as temporary.
    /// </para>
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [DefaultValue(false)]
    public bool UseTemporaryResult
    {
      get { return m_TemporaryResultTableCheckbox.Checked; }
      set { m_TemporaryResultTableCheckbox.Checked = value; }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// <para>
    /// Called when the selected feature layer changes.
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    private void OnSelectFeatureLayer(object sender, EventArgs e)
    {
      // Refreshes run only when the layer really differs from the last one handled.
      if (m_SelectedFeatureLayer != m_TargetLayerSelector.SelectedObject)
      {
        m_SelectedFeatureLayer = m_TargetLayerSelector.SelectedObject;
        OnRefreshFeatureCount();
        OnRefreshZoneFields();
        OnRefreshResultTableName();
      }
    }

    /// <summary>
    /// <para>
    /// Called when the button for specifying new result table path is clicked/
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    private void OnSelectResultTablePath(object sender, EventArgs e)
    {
      // A save dialog offering dBASE files as the default filter, plus personal geodatabase and
      // SDE tables.
      IGxDialog gxDialog = new StylelessGxDialog();
      gxDialog.AllowMultiSelect = false;
      gxDialog.Title = Resource.ExtractRasterZonalStatisticsForm_Create_Table_Dialog_Title;
      // Set filter.
      IGxObjectFilterCollection filter = (IGxObjectFilterCollection)gxDialog;
      filter.AddFilter(new GxFilterdBASEFilesClass(), true);
      filter.AddFilter(new GxFilterPGDBTablesClass(), false);
      filter.AddFilter(new GxFilterSDETablesClass(), false);
      gxDialog.RememberLocation = true;
      // DoModalSave takes the parent window handle as an int and returns false when the user
      // cancels.
      if (gxDialog.DoModalSave(this.Handle.ToInt32()))
      {
        try
        {
          // Any exception while opening the workspace is logged and handled like a missing
          // workspace.
          m_ResultWorkspace = GetWorkspaceFromDialog(gxDialog.FinalLocation, gxDialog.Name);
        }
        catch (Exception ex)
        {
          m_ResultWorkspace = null;
          Logger.Error(ex, "Could not get the result workspace");
        }
        if (m_ResultWorkspace == null)
        {
          // Clearing the workspace makes OkClick refuse a new table until a usable path is picked.
          m_ResultDatabase = string.Empty;
          m_ResultTablePathTextBox.Text = string.Empty;
          MessageBox.Show(this, Resource.ExtractRasterZonalStatisticsForm_Wrong_Workspace_ErrorMessage, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          // The dialog name becomes the table name. The text box then shows the path, the
          // validation target moves to the new workspace, and the grid is revalidated.
          m_ResultDatabase = gxDialog.Name;
          OnPopulateResultsDatabaseName(gxDialog.FinalLocation, gxDialog.Name);
          OnRefreshResultTableName();
          OnValidateStatistics(null);
        }
      }
    }

    /// <summary>
    /// <para>
    /// Called when <see cref="m_TemporaryResultTableCheckbox"/> value changed.
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    /// <remarks>
    /// <para>
    /// The value of this check-box is remembered in <see cref="m_UseSelectionCheckBoxChecked"/>.
    /// </para>
    /// </remarks>
    private void OnUseSelectedFeaturesOnlyChanged(object sender, EventArgs e)
    {
      RememberTemporaryResultTableChecked();
    }

    /// <summary>
    /// <para>
    /// Called when <see cref="m_UseTemporaryResultForeverCheckBox"/> value changed.
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    /// <remarks>
    /// <para>
    /// We need to put the value from <see cref="m_UseSelectionCheckBoxChecked"/> variable for consistent behaviour.
    /// </para>
    /// </remarks>
    private void OnUseTemporaryResultCheckedChanged(object sender, EventArgs e)
    {
      try
      {
        // The handler is detached so the Checked changes below do not overwrite the remembered
        // user choice; finally reattaches it even if something throws.
        m_TemporaryResultTableCheckbox.CheckedChanged -= OnUseSelectedFeaturesOnlyChanged;
        var temporaryResult = m_UseTemporaryResultForeverCheckBox.Checked;
        if (temporaryResult)
        {
          m_TemporaryResultTableCheckbox.Enabled = false;
          // Forever-temporary output forces the temporary flag on and disables the path controls
          // and the statistics option.
          m_TemporaryResultTableCheckbox.Checked = true;

          m_ResultTableCaptionLabel.Enabled = false;
          m_ResultTablePathTextBox.Enabled = false;
          m_AddResultButton.Enabled = false;
          m_StatisticsOption.Enabled = false;
        }
        else
        {
          m_TemporaryResultTableCheckbox.Enabled = true;
          // Restores the choice the user last made, which was remembered before the checkbox was
          // forced on.
          m_TemporaryResultTableCheckbox.Checked = m_UseSelectionCheckBoxChecked;

          m_ResultTableCaptionLabel.Enabled = true;
          m_ResultTablePathTextBox.Enabled = true;
          m_AddResultButton.Enabled = true;
          m_StatisticsOption.Enabled = true;
        }
      }
      finally
      {
        m_TemporaryResultTableCheckbox.CheckedChanged += OnUseSelectedFeaturesOnlyChanged;
      }
    }

    /// <summary>
    /// <para>
    /// Called when output option is changed.
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    private void OnOutputOptionChanged(object sender, EventArgs e)
    {
      // Switching radio buttons changes which dataset names are validated against, so the target
      // is updated before revalidating.
      OnRefreshResultTableName();
      OnValidateStatistics(null);
    }

    /// <summary>
    /// <para>
    /// Called when zone field selection changed.
    /// </para>
    /// </summary>
    /// <param name="sender"><para>Not used.</para></param>
    /// <param name="e"><para>Not used.</para></param>
    private void OnZoneFieldChanged(object sender, EventArgs e)
    {
      // Ignored until there is a validation target; the Dataset setter and
      // OnRefreshResultTableName set Name once one exists.
      if (!m_TemporaryResult.IsValid)
        return;

      var zoneField = SelectedZoneField;
      // The zone name feeds new-table validation, so a statistic named like the zone field is
      // reported as a duplicate.
      m_TemporaryResult.Name = zoneField == null ? null : zoneField.Name;
      OnValidateStatistics(null);
    }

    private void OnCellContentChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Header cells report a row index of -1.
      if (e.RowIndex < 0)
        return;

      var statisticRow = m_Statistic.Rows[e.RowIndex];

      // Every other row is revalidated through the shared routine. The edited row is handled
      // below, so its result can also be written back to the tag.
      OnValidateStatistics(_ => !ReferenceEquals(statisticRow, _));

      var fieldNameCell = statisticRow.Cells[m_StatisticFieldName.Name];

      var fieldName = Convert.ToString(fieldNameCell.Value);
      string errorText = null;
      // A checked row is validated only when a target exists; otherwise errorText stays null,
      // which clears the cell's error.
      if (Convert.ToBoolean(statisticRow.Cells[m_StatisticSelected.Name].Value))
      {
        if (m_TemporaryResult.IsValid)
          m_TemporaryResult.ValidateField(fieldName, out errorText);
      }
      else
      {
        // An unchecked statistic stores a null field name in its tag.
        fieldName = null;
      }
      fieldNameCell.ErrorText = errorText;

      var statisticInfo = statisticRow.Tag as ExtractRasterZonalStatisticsExecutor.StatisticsInfo;
      if (statisticInfo == null)
        return;

      statisticInfo.FieldName = fieldName;
    }

    private void OnDrawItem(object sender, DrawItemEventArgs e)
    {
      // The background is drawn first and the focus rectangle in finally, so even early returns
      // leave a properly painted item.
      e.DrawBackground();
      try
      {
        if (e.Index < 0)
          return;

        var comboBox = (ComboBox) sender;
        var raster = comboBox.Items[e.Index] as RasterLayerInfo;
        if (raster == null)
          return;

        var text = raster.Caption;
        var textBounds = e.Bounds;

        // If this is a band, add offset.
        if (!raster.IsRaster)
        {
          // Bands are indented 14 pixels in the open list. In the closed edit box, the caption
          // instead combines the band caption and layer name through _bandCaptionTemplate.
          if ((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
          {
            textBounds.Offset(14, 0);
          }
          else
          {
            text = string.Format(_bandCaptionTemplate, raster.Caption, raster.RasterLayer.Name);
          }
        }

        var graphics = e.Graphics;
        var itemHeight = comboBox.ItemHeight;
        
        var icon = raster.Icon;
        if (icon != null)
        {
          // The icon is clipped to an itemHeight-square at the text start; for example, with
          // ItemHeight 16, a 24-pixel image shows only its top-left 16×16 part.
          graphics.SetClip(new Rectangle(textBounds.Location, new Size(itemHeight, itemHeight)));
          graphics.DrawImageUnscaled(icon, textBounds.Location);
          graphics.ResetClip();
        }

        using (var brush = new System.Drawing.SolidBrush(e.ForeColor))
        {
          using (var stringFormat = new StringFormat
                                    {
                                      Alignment = StringAlignment.Near, 
                                      LineAlignment = StringAlignment.Center, 
                                      Trimming = StringTrimming.EllipsisCharacter
                                    })
          {
            // The text starts after an icon-sized square plus a 2-pixel gap, even when there is no
            // icon. GetMaximumStringWidth adds the same amount, but only for entries with an icon.
            textBounds.X += itemHeight+2;
            textBounds.Width -= itemHeight+2;
            graphics.DrawString(text, e.Font, brush, textBounds, stringFormat);
          }
        }
      }
      finally
      {
        e.DrawFocusRectangle();
      }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// <para>Clean up any resources being used.</para>
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only managed disposal releases the designer container; the base class handles the rest.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Designer Code

    /// <summary>
    /// <para>Required method for Designer support - do not modify the contents of this method with the code editor.</para>
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof (ExtractRasterZonalStatisticsForm));
      m_Config = new GroupBox();
      m_RasterSelector = new ComboBox();
      m_SelectedFeatureCountLabel = new Label();
      m_UseSelectedFeaturesCheckBox = new CheckBox();
      m_TargetLayerSelector = new BriteTra.UI.Controls.FeatureLayerSelector();
      m_TargetLayerLabel = new Label();
      m_ZoneFieldLabel = new Label();
      m_Result = new GroupBox();
      m_Options = new GroupBox();
      m_StatisticsOption = new CheckBox();
      m_AddResultButton = new Button();
      m_UseTemporaryResultForeverCheckBox = new CheckBox();
      m_ResultTablePathTextBox = new TextBox();
      m_TemporaryResultTableCheckbox = new CheckBox();
      m_ResultTableCaptionLabel = new Label();
      m_ZoneFieldSelectorLabel = new Label();
      m_ZoneFieldSelector = new ComboBox();
      m_ResultTableOption = new RadioButton();
      m_ResultFieldsOption = new RadioButton();
      m_Statistic = new DataGridView();
      m_StatisticSelected = new DataGridViewCheckBoxColumn();
      m_StatisticDescription = new DataGridViewTextBoxColumn();
      m_StatisticFieldName = new DataGridViewTextBoxColumn();
      m_Config.SuspendLayout();
      m_Result.SuspendLayout();
      m_Options.SuspendLayout();
      ((ISupportInitialize) (m_Statistic)).BeginInit();
      SuspendLayout();
      // 
      // _helpProvider
      // 
      resources.ApplyResources(_helpProvider, "m_HelpProvider");
      // 
      // _helpButton
      // 
      resources.ApplyResources(_helpButton, "m_HelpButton");
      _helpProvider.SetHelpKeyword(_helpButton, resources.GetString("m_HelpButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(_helpButton, ((HelpNavigator) (resources.GetObject("m_HelpButton.HelpNavigator"))));
      _helpProvider.SetHelpString(_helpButton, resources.GetString("m_HelpButton.HelpString"));
      // 
      // _okButton
      // 
      resources.ApplyResources(_okButton, "m_OkButton");
      _helpProvider.SetHelpKeyword(_okButton, resources.GetString("m_OkButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(_okButton, ((HelpNavigator) (resources.GetObject("m_OkButton.HelpNavigator"))));
      _helpProvider.SetHelpString(_okButton, resources.GetString("m_OkButton.HelpString"));
      // 
      // _cancelButton
      // 
      resources.ApplyResources(_cancelButton, "m_CancelButton");
      _cancelButton.CausesValidation = false;
      _helpProvider.SetHelpKeyword(_cancelButton, resources.GetString("m_CancelButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(_cancelButton, ((HelpNavigator) (resources.GetObject("m_CancelButton.HelpNavigator"))));
      _helpProvider.SetHelpString(_cancelButton, resources.GetString("m_CancelButton.HelpString"));
      // 
      // m_Config
      // 
      resources.ApplyResources(m_Config, "m_Config");
      m_Config.Controls.Add(m_RasterSelector);
      m_Config.Controls.Add(m_SelectedFeatureCountLabel);
      m_Config.Controls.Add(m_UseSelectedFeaturesCheckBox);
      m_Config.Controls.Add(m_TargetLayerSelector);
      m_Config.Controls.Add(m_TargetLayerLabel);
      m_Config.Controls.Add(m_ZoneFieldLabel);
      _helpProvider.SetHelpKeyword(m_Config, resources.GetString("m_Config.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_Config, ((HelpNavigator) (resources.GetObject("m_Config.HelpNavigator"))));
      _helpProvider.SetHelpString(m_Config, resources.GetString("m_Config.HelpString"));
      m_Config.Name = "m_Config";
      m_Config.TabStop = false;
      // 
      // m_RasterSelector
      // 
      resources.ApplyResources(m_RasterSelector, "m_RasterSelector");
      m_RasterSelector.DrawMode = DrawMode.OwnerDrawFixed;
      m_RasterSelector.DropDownStyle = ComboBoxStyle.DropDownList;
      m_RasterSelector.FormattingEnabled = true;
      _helpProvider.SetHelpKeyword(m_RasterSelector, resources.GetString("m_RasterSelector.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_RasterSelector, ((HelpNavigator) (resources.GetObject("m_RasterSelector.HelpNavigator"))));
      _helpProvider.SetHelpString(m_RasterSelector, resources.GetString("m_RasterSelector.HelpString"));
      m_RasterSelector.Name = "m_RasterSelector";
      m_RasterSelector.DrawItem += OnDrawItem;
      // 
      // m_SelectedFeatureCountLabel
      // 
      resources.ApplyResources(m_SelectedFeatureCountLabel, "m_SelectedFeatureCountLabel");
      _helpProvider.SetHelpKeyword(m_SelectedFeatureCountLabel, resources.GetString("m_SelectedFeatureCountLabel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_SelectedFeatureCountLabel, ((HelpNavigator) (resources.GetObject("m_SelectedFeatureCountLabel.HelpNavigator"))));
      _helpProvider.SetHelpString(m_SelectedFeatureCountLabel, resources.GetString("m_SelectedFeatureCountLabel.HelpString"));
      m_SelectedFeatureCountLabel.Name = "m_SelectedFeatureCountLabel";
      // 
      // m_UseSelectedFeaturesCheckBox
      // 
      resources.ApplyResources(m_UseSelectedFeaturesCheckBox, "m_UseSelectedFeaturesCheckBox");
      _helpProvider.SetHelpKeyword(m_UseSelectedFeaturesCheckBox, resources.GetString("m_UseSelectedFeaturesCheckBox.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_UseSelectedFeaturesCheckBox, ((HelpNavigator) (resources.GetObject("m_UseSelectedFeaturesCheckBox.HelpNavigator"))));
      _helpProvider.SetHelpString(m_UseSelectedFeaturesCheckBox, resources.GetString("m_UseSelectedFeaturesCheckBox.HelpString"));
      m_UseSelectedFeaturesCheckBox.Name = "m_UseSelectedFeaturesCheckBox";
      m_UseSelectedFeaturesCheckBox.UseVisualStyleBackColor = true;
      // 
      // m_TargetLayerSelector
      // 
      resources.ApplyResources(m_TargetLayerSelector, "m_TargetLayerSelector");
      _helpProvider.SetHelpKeyword(m_TargetLayerSelector, resources.GetString("m_TargetLayerSelector.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_TargetLayerSelector, ((HelpNavigator) (resources.GetObject("m_TargetLayerSelector.HelpNavigator"))));
      _helpProvider.SetHelpString(m_TargetLayerSelector, resources.GetString("m_TargetLayerSelector.HelpString"));
      m_TargetLayerSelector.Name = "m_TargetLayerSelector";
      m_TargetLayerSelector.SelectedItemChanged += OnSelectFeatureLayer;
      // 
      // m_TargetLayerLabel
      // 
      resources.ApplyResources(m_TargetLayerLabel, "m_TargetLayerLabel");
      _helpProvider.SetHelpKeyword(m_TargetLayerLabel, resources.GetString("m_TargetLayerLabel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_TargetLayerLabel, ((HelpNavigator) (resources.GetObject("m_TargetLayerLabel.HelpNavigator"))));
      _helpProvider.SetHelpString(m_TargetLayerLabel, resources.GetString("m_TargetLayerLabel.HelpString"));
      m_TargetLayerLabel.Name = "m_TargetLayerLabel";
      // 
      // m_ZoneFieldLabel
      // 
      resources.ApplyResources(m_ZoneFieldLabel, "m_ZoneFieldLabel");
      _helpProvider.SetHelpKeyword(m_ZoneFieldLabel, resources.GetString("m_ZoneFieldLabel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ZoneFieldLabel, ((HelpNavigator) (resources.GetObject("m_ZoneFieldLabel.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ZoneFieldLabel, resources.GetString("m_ZoneFieldLabel.HelpString"));
      m_ZoneFieldLabel.Name = "m_ZoneFieldLabel";
      // 
      // m_Result
      // 
      resources.ApplyResources(m_Result, "m_Result");
      m_Result.Controls.Add(m_Options);
      m_Result.Controls.Add(m_ResultTableOption);
      m_Result.Controls.Add(m_ResultFieldsOption);
      m_Result.Controls.Add(m_Statistic);
      _helpProvider.SetHelpKeyword(m_Result, resources.GetString("m_Result.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_Result, ((HelpNavigator) (resources.GetObject("m_Result.HelpNavigator"))));
      _helpProvider.SetHelpString(m_Result, resources.GetString("m_Result.HelpString"));
      m_Result.Name = "m_Result";
      m_Result.TabStop = false;
      // 
      // m_Options
      // 
      resources.ApplyResources(m_Options, "m_Options");
      m_Options.Controls.Add(m_StatisticsOption);
      m_Options.Controls.Add(m_AddResultButton);
      m_Options.Controls.Add(m_UseTemporaryResultForeverCheckBox);
      m_Options.Controls.Add(m_ResultTablePathTextBox);
      m_Options.Controls.Add(m_TemporaryResultTableCheckbox);
      m_Options.Controls.Add(m_ResultTableCaptionLabel);
      m_Options.Controls.Add(m_ZoneFieldSelectorLabel);
      m_Options.Controls.Add(m_ZoneFieldSelector);
      _helpProvider.SetHelpKeyword(m_Options, resources.GetString("m_Options.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_Options, ((HelpNavigator) (resources.GetObject("m_Options.HelpNavigator"))));
      _helpProvider.SetHelpString(m_Options, resources.GetString("m_Options.HelpString"));
      m_Options.Name = "m_Options";
      m_Options.TabStop = false;
      // 
      // m_StatisticsOption
      // 
      resources.ApplyResources(m_StatisticsOption, "m_StatisticsOption");
      _helpProvider.SetHelpKeyword(m_StatisticsOption, resources.GetString("m_StatisticsOption.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_StatisticsOption, ((HelpNavigator) (resources.GetObject("m_StatisticsOption.HelpNavigator"))));
      _helpProvider.SetHelpString(m_StatisticsOption, resources.GetString("m_StatisticsOption.HelpString"));
      m_StatisticsOption.Name = "m_StatisticsOption";
      m_StatisticsOption.UseVisualStyleBackColor = true;
      // 
      // m_AddResultButton
      // 
      resources.ApplyResources(m_AddResultButton, "m_AddResultButton");
      m_AddResultButton.BackgroundImage = Properties.Resources.create_table;
      m_AddResultButton.Cursor = Cursors.Default;
      _helpProvider.SetHelpKeyword(m_AddResultButton, resources.GetString("m_AddResultButton.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_AddResultButton, ((HelpNavigator) (resources.GetObject("m_AddResultButton.HelpNavigator"))));
      _helpProvider.SetHelpString(m_AddResultButton, resources.GetString("m_AddResultButton.HelpString"));
      m_AddResultButton.Name = "m_AddResultButton";
      m_AddResultButton.UseVisualStyleBackColor = true;
      m_AddResultButton.Click += OnSelectResultTablePath;
      // 
      // m_UseTemporaryResultForeverCheckBox
      // 
      resources.ApplyResources(m_UseTemporaryResultForeverCheckBox, "m_UseTemporaryResultForeverCheckBox");
      _helpProvider.SetHelpKeyword(m_UseTemporaryResultForeverCheckBox, resources.GetString("m_UseTemporaryResultForeverCheckBox.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_UseTemporaryResultForeverCheckBox, ((HelpNavigator) (resources.GetObject("m_UseTemporaryResultForeverCheckBox.HelpNavigator"))));
      _helpProvider.SetHelpString(m_UseTemporaryResultForeverCheckBox, resources.GetString("m_UseTemporaryResultForeverCheckBox.HelpString"));
      m_UseTemporaryResultForeverCheckBox.Name = "m_UseTemporaryResultForeverCheckBox";
      m_UseTemporaryResultForeverCheckBox.UseVisualStyleBackColor = true;
      m_UseTemporaryResultForeverCheckBox.CheckedChanged += OnUseTemporaryResultCheckedChanged;
      // 
      // m_ResultTablePathTextBox
      // 
      resources.ApplyResources(m_ResultTablePathTextBox, "m_ResultTablePathTextBox");
      _helpProvider.SetHelpKeyword(m_ResultTablePathTextBox, resources.GetString("m_ResultTablePathTextBox.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ResultTablePathTextBox, ((HelpNavigator) (resources.GetObject("m_ResultTablePathTextBox.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ResultTablePathTextBox, resources.GetString("m_ResultTablePathTextBox.HelpString"));
      m_ResultTablePathTextBox.Name = "m_ResultTablePathTextBox";
      m_ResultTablePathTextBox.ReadOnly = true;
      // 
      // m_TemporaryResultTableCheckbox
      // 
      resources.ApplyResources(m_TemporaryResultTableCheckbox, "m_TemporaryResultTableCheckbox");
      m_TemporaryResultTableCheckbox.Checked = true;
      m_TemporaryResultTableCheckbox.CheckState = CheckState.Checked;
      _helpProvider.SetHelpKeyword(m_TemporaryResultTableCheckbox, resources.GetString("m_TemporaryResultTableCheckbox.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_TemporaryResultTableCheckbox, ((HelpNavigator) (resources.GetObject("m_TemporaryResultTableCheckbox.HelpNavigator"))));
      _helpProvider.SetHelpString(m_TemporaryResultTableCheckbox, resources.GetString("m_TemporaryResultTableCheckbox.HelpString"));
      m_TemporaryResultTableCheckbox.Name = "m_TemporaryResultTableCheckbox";
      m_TemporaryResultTableCheckbox.UseVisualStyleBackColor = true;
      m_TemporaryResultTableCheckbox.CheckedChanged += OnUseSelectedFeaturesOnlyChanged;
      // 
      // m_ResultTableCaptionLabel
      // 
      resources.ApplyResources(m_ResultTableCaptionLabel, "m_ResultTableCaptionLabel");
      _helpProvider.SetHelpKeyword(m_ResultTableCaptionLabel, resources.GetString("m_ResultTableCaptionLabel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ResultTableCaptionLabel, ((HelpNavigator) (resources.GetObject("m_ResultTableCaptionLabel.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ResultTableCaptionLabel, resources.GetString("m_ResultTableCaptionLabel.HelpString"));
      m_ResultTableCaptionLabel.Name = "m_ResultTableCaptionLabel";
      // 
      // m_ZoneFieldSelectorLabel
      // 
      resources.ApplyResources(m_ZoneFieldSelectorLabel, "m_ZoneFieldSelectorLabel");
      _helpProvider.SetHelpKeyword(m_ZoneFieldSelectorLabel, resources.GetString("m_ZoneFieldSelectorLabel.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ZoneFieldSelectorLabel, ((HelpNavigator) (resources.GetObject("m_ZoneFieldSelectorLabel.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ZoneFieldSelectorLabel, resources.GetString("m_ZoneFieldSelectorLabel.HelpString"));
      m_ZoneFieldSelectorLabel.Name = "m_ZoneFieldSelectorLabel";
      // 
      // m_ZoneFieldSelector
      // 
      resources.ApplyResources(m_ZoneFieldSelector, "m_ZoneFieldSelector");
      m_ZoneFieldSelector.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      m_ZoneFieldSelector.AutoCompleteSource = AutoCompleteSource.ListItems;
      m_ZoneFieldSelector.DropDownStyle = ComboBoxStyle.DropDownList;
      m_ZoneFieldSelector.FormattingEnabled = true;
      _helpProvider.SetHelpKeyword(m_ZoneFieldSelector, resources.GetString("m_ZoneFieldSelector.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ZoneFieldSelector, ((HelpNavigator) (resources.GetObject("m_ZoneFieldSelector.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ZoneFieldSelector, resources.GetString("m_ZoneFieldSelector.HelpString"));
      m_ZoneFieldSelector.Name = "m_ZoneFieldSelector";
      m_ZoneFieldSelector.SelectedIndexChanged += OnZoneFieldChanged;
      // 
      // m_ResultTableOption
      // 
      resources.ApplyResources(m_ResultTableOption, "m_ResultTableOption");
      _helpProvider.SetHelpKeyword(m_ResultTableOption, resources.GetString("m_ResultTableOption.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ResultTableOption, ((HelpNavigator) (resources.GetObject("m_ResultTableOption.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ResultTableOption, resources.GetString("m_ResultTableOption.HelpString"));
      m_ResultTableOption.Name = "m_ResultTableOption";
      m_ResultTableOption.UseVisualStyleBackColor = true;
      m_ResultTableOption.CheckedChanged += OnOutputOptionChanged;
      // 
      // m_ResultFieldsOption
      // 
      resources.ApplyResources(m_ResultFieldsOption, "m_ResultFieldsOption");
      m_ResultFieldsOption.Checked = true;
      _helpProvider.SetHelpKeyword(m_ResultFieldsOption, resources.GetString("m_ResultFieldsOption.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_ResultFieldsOption, ((HelpNavigator) (resources.GetObject("m_ResultFieldsOption.HelpNavigator"))));
      _helpProvider.SetHelpString(m_ResultFieldsOption, resources.GetString("m_ResultFieldsOption.HelpString"));
      m_ResultFieldsOption.Name = "m_ResultFieldsOption";
      m_ResultFieldsOption.TabStop = true;
      m_ResultFieldsOption.UseVisualStyleBackColor = true;
      // 
      // m_Statistic
      // 
      resources.ApplyResources(m_Statistic, "m_Statistic");
      m_Statistic.AllowUserToAddRows = false;
      m_Statistic.AllowUserToDeleteRows = false;
      m_Statistic.AllowUserToResizeRows = false;
      m_Statistic.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      m_Statistic.Columns.AddRange(new DataGridViewColumn[] {m_StatisticSelected, m_StatisticDescription, m_StatisticFieldName});
      _helpProvider.SetHelpKeyword(m_Statistic, resources.GetString("m_Statistic.HelpKeyword"));
      _helpProvider.SetHelpNavigator(m_Statistic, ((HelpNavigator) (resources.GetObject("m_Statistic.HelpNavigator"))));
      _helpProvider.SetHelpString(m_Statistic, resources.GetString("m_Statistic.HelpString"));
      m_Statistic.Name = "m_Statistic";
      m_Statistic.RowHeadersVisible = false;
      m_Statistic.CellValueChanged += OnCellContentChanged;
      // 
      // m_StatisticSelected
      // 
      resources.ApplyResources(m_StatisticSelected, "m_StatisticSelected");
      m_StatisticSelected.Name = "m_StatisticSelected";
      // 
      // m_StatisticDescription
      // 
      resources.ApplyResources(m_StatisticDescription, "m_StatisticDescription");
      m_StatisticDescription.Name = "m_StatisticDescription";
      m_StatisticDescription.ReadOnly = true;
      // 
      // m_StatisticFieldName
      // 
      m_StatisticFieldName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(m_StatisticFieldName, "m_StatisticFieldName");
      m_StatisticFieldName.Name = "m_StatisticFieldName";
      // 
      // ExtractRasterZonalStatisticsForm
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Inherit;
      CancelButton = _cancelButton;
      Controls.Add(m_Config);
      Controls.Add(m_Result);
      HelpButton = false;
      _helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
      _helpProvider.SetHelpNavigator(this, ((HelpNavigator) (resources.GetObject("$this.HelpNavigator"))));
      _helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
      Name = "ExtractRasterZonalStatisticsForm";
      ShowInTaskbar = false;
      Controls.SetChildIndex(m_Result, 0);
      Controls.SetChildIndex(m_Config, 0);
      Controls.SetChildIndex(_cancelButton, 0);
      Controls.SetChildIndex(_okButton, 0);
      Controls.SetChildIndex(_helpButton, 0);
      m_Config.ResumeLayout(false);
      m_Config.PerformLayout();
      m_Result.ResumeLayout(false);
      m_Result.PerformLayout();
      m_Options.ResumeLayout(false);
      m_Options.PerformLayout();
      ((ISupportInitialize) (m_Statistic)).EndInit();
      ResumeLayout(false);
    }

    #endregion

    #region Methods


    private void OnRefreshRasters()
    {
      // The current entry is saved before clearing and is found again afterwards through
      // RasterLayerInfo.Equals.
      var selectedRaster = m_RasterSelector.SelectedItem as RasterLayerInfo;
      m_RasterSelector.Items.Clear();
      // With no map the list stays empty. This return comes before BeginUpdate, so no EndUpdate is
      // needed.
      if (m_Map == null)
        return;

      try
      {
        // Items are sorted by raster name.
        m_RasterSelector.BeginUpdate();

        using (var g = m_RasterSelector.CreateGraphics())
        {
          // Find maximum width for drop down items.
          var maxDropDownWidth = m_RasterSelector.DropDownWidth;
          // Layers of the m_ToolName layer type, kept only when valid and ordered by name.
          foreach (IRasterLayer rasterLayer in m_Map.GetLayers(new UIDClass {Value = m_ToolName}, true, _ => _.Valid).OrderBy(_ => _.Name))
          {
            // Each layer entry is followed by one entry per band, so the list reads: layer, band
            // 0, band 1, and so on.
            var layerItem = new RasterLayerInfo(rasterLayer) {Icon = ImageUtils.GetSmallImage(rasterLayer)};
            m_RasterSelector.Items.Add(layerItem);

            var maxSize = GetMaximumStringWidth(m_RasterSelector, g, layerItem);

            var rasterCollection = rasterLayer.Raster as IRasterBandCollection;
            if (rasterCollection != null)
            {
              for (var i = 0; i < rasterCollection.Count; i++)
              {
                // Add layer items for each band
                var bandItem = new RasterLayerInfo(rasterLayer, i) {Icon = Properties.Resources.raster_24};
                m_RasterSelector.Items.Add(bandItem);

                maxSize = Math.Max(maxSize, GetMaximumStringWidth(m_RasterSelector, g, bandItem));
              }
            }
            // A 5 percent margin on the widest text; for example, 200 pixels becomes 210.
            maxDropDownWidth = Math.Max(maxDropDownWidth, (int)(maxSize*1.05f));
          }
          // The drop-down width only ever grows, never shrinks below its current value.
          if (maxDropDownWidth > m_RasterSelector.DropDownWidth)
            m_RasterSelector.DropDownWidth = maxDropDownWidth;
        }

        // Select previously selected feature.
        m_RasterSelector.SelectedItem = selectedRaster;

        // If no feature layers exist, show that.
        if (m_RasterSelector.Items.Count == 0)
          return;

        // When the saved entry no longer exists, nothing is selected, so the first entry is
        // chosen.
        if (m_RasterSelector.SelectedIndex < 0)
          m_RasterSelector.SelectedIndex = 0;
      }
      finally
      {
        m_RasterSelector.EndUpdate();
      }
    }

    private static int GetMaximumStringWidth(ComboBox comboBox, Graphics g, RasterLayerInfo context)
    {
      var text = comboBox.GetItemText(context);

      // The measured text width is widened the same way OnDrawItem lays out the item. For example,
      // 120 pixels of band text with an icon at ItemHeight 16 gives 120 + 14 + 18 = 152, plus the
      // scrollbar width once the list holds more than MaxDropDownItems.
      var textWidth = (int) g.MeasureString(text, comboBox.Font).ToSize().Width;
      if (!context.IsRaster)
        textWidth += 14;
      if (context.Icon != null)
        textWidth += comboBox.ItemHeight + 2;

      if (comboBox.Items.Count > comboBox.MaxDropDownItems)
        textWidth += SystemInformation.VerticalScrollBarWidth;

      return textWidth;
    }

    /// <summary>
    /// <para>
    /// Refreshes number of selected items in <see cref="m_TargetLayerSelector"/>.
    /// </para>
    /// </summary>
    private void OnRefreshFeatureCount()
    {
      var totalFeatures = 0;
      var selectedFeatures = 0;

      try
      {
        // If counting throws, the exception is swallowed and the label keeps its previous text.
        LayerUtils.CountLayerFeatures(m_TargetLayerSelector.SelectedObject, out selectedFeatures, out totalFeatures);

        m_SelectedFeatureCountLabel.Text = string.Format(m_SelectedFeatureCountTemplate, selectedFeatures, totalFeatures);
      }
      catch (Exception)
      {
      }

      // The checkbox is enabled and checked together only when something is selected; for example,
      // 3 of 10 selected sets both to true, and 0 sets both to false.
      m_UseSelectedFeaturesCheckBox.Checked = m_UseSelectedFeaturesCheckBox.Enabled = selectedFeatures > 0;
    }

    /// <summary>
    /// <para>
    /// Refreshes the zone fields (aka <see cref="m_ZoneFieldSelector"/>).
    /// </para>
    /// </summary>
    private void OnRefreshZoneFields()
    {
      // Cleared first, so without a layer the list stays empty and SelectedZoneField returns null.
      m_ZoneFieldSelector.DataSource = null;

      var fields = (m_TargetLayerSelector.SelectedObject as ILayerFields);
      if (fields == null)
        return;

      var pieces = new List<IField>(fields.FieldCount);
      for (var i = 0; i < fields.FieldCount; i++)
      {
        var field = fields.get_Field(i);
        // Geometry, blob, raster and XML fields are left out as zone ID candidates.
        if (field.Type == esriFieldType.esriFieldTypeGeometry)
          continue;

        if (field.Type == esriFieldType.esriFieldTypeBlob)
          continue;

        if (field.Type == esriFieldType.esriFieldTypeRaster)
          continue;

        if (field.Type == esriFieldType.esriFieldTypeXML)
          continue;

        pieces.Add(field);
      }

      m_ZoneFieldSelector.DisplayMember = "Name";
      // DisplayMember is set before DataSource so the items show field names immediately.
      m_ZoneFieldSelector.DataSource = pieces;
    }

    /// <summary>
    /// <para>Attempts to get a workspace object from the location and name returned by a gx dialog.</para>
    /// </summary>
    /// <param name="finalLocation">The final location.</param>
    /// <param name="name">The name of a file.</param>
    /// <returns>The workspace object as an IWorkspace. Null if no workspace.</returns>
    private static IWorkspace GetWorkspaceFromDialog(IGxObject finalLocation, string name)
    {
      // When no child with that name is found, the containing location itself is searched for a
      // workspace.
      var entryName = GxObjectUtils.FindChild(finalLocation, name);
      return SearchForWorkspace(entryName ?? finalLocation);
    }

    /// <summary>
    /// <para>Finds the workspace behind the given gx object and opens it into a workspace object.</para>
    /// </summary>
    /// <param name="entryName">The selected gx object.</param>
    /// <returns>IWorkspace object.</returns>
    private static IWorkspace SearchForWorkspace(IGxObject entryName)
    {
      // Note: need to check name.Open() object BEFORE trying GetDataElement as with file geodatabases,
      // we need to set the scope of the possible search repsonse to workspace only by calling Open first. 
      // Otherwise we will get a return of the tables inside the file geodatabase instead of the 
      // actual file geodb itself.

      IName name = entryName.InternalObjectName;
      var returnedObject = name.Open();
      if (returnedObject is IWorkspace)
        return returnedObject as IWorkspace;

      // When the name does not open as a workspace, the data element is asked for its workspace
      // type instead.
      var gxDataElement = entryName as IGxDataElement;
      if (gxDataElement == null)
        return null;

      var dataElement = gxDataElement.GetDataElement(null);

      var workspaceDataElement = dataElement as IDEWorkspace;
      if (workspaceDataElement == null)
        return null;

      // Builds a workspace name from the catalog path; the switch picks the factory from the
      // workspace type, and unsupported types return null.
      var clsName = new WorkspaceNameClass {PathName = dataElement.CatalogPath};
      var workspaceName = (IWorkspaceName) clsName;
      switch (workspaceDataElement.WorkspaceType)
      {
      // File system workspaces open through Constants.IdShapefileFactory.
      case esriWorkspaceType.esriFileSystemWorkspace:
        workspaceName.WorkspaceFactoryProgID = Constants.IdShapefileFactory;
        break;

      // Local databases are told apart by file extension, ignoring case; any other extension
      // returns null.
      case esriWorkspaceType.esriLocalDatabaseWorkspace:
        var ext = dataElement.GetExtension();
        if (string.Equals(ext, Constants.ExtensionAccess, StringComparison.InvariantCultureIgnoreCase))
        {
          workspaceName.WorkspaceFactoryProgID = Constants.IdAccessFactory;
          break;
        }
        if (string.Equals(ext, Constants.ExtensionFileGd, StringComparison.InvariantCultureIgnoreCase))
        {
          workspaceName.WorkspaceFactoryProgID = Constants.IdFileGdbFactory;
          break;
        }
        return null;

      case esriWorkspaceType.esriRemoteDatabaseWorkspace:
        // Remote databases also need the element's connection properties to open.
        workspaceName.WorkspaceFactoryProgID = Constants.IdSdeFactory;
        workspaceName.ConnectionProperties = workspaceDataElement.ConnectionProperties;
        break;

      default:
        return null;
      }

      // Opening the name yields the workspace; a result that is not an IWorkspace comes back as
      // null.
      return ((IName) workspaceName).Open() as IWorkspace;
    }

    /// <summary>
    /// <para>
    /// Remembers the value of <see cref="m_TemporaryResultTableCheckbox"/>.
    /// </para>
    /// </summary>
    private void RememberTemporaryResultTableChecked()
    {
      // Stores the checked state of m_TemporaryResultTableCheckbox, which
      // OnUseTemporaryResultCheckedChanged restores.
      m_UseSelectionCheckBoxChecked = m_TemporaryResultTableCheckbox.Checked;
    }

    /// <summary>
    /// <para>
    /// Refreshes background table name based on the selected result database and feature layer name.
    /// </para>
    /// </summary>
    private void OnRefreshResultTableName()
    {
      IDataset dataset = null;
      // Result fields validate against the input layer's dataset and a result table against the
      // chosen workspace (null until chosen). With neither radio checked the dataset is null,
      // leaving the group invalid.
      if (m_ResultFieldsOption.Checked)
      {
        dataset = m_TargetLayerSelector.SelectedObject as IDataset;
      } 
      else if (m_ResultTableOption.Checked)
      {
        dataset = m_ResultWorkspace as IDataset;
      }

      // Assigning a different dataset clears Name, so Name must be set after this line.
      m_TemporaryResult.Dataset = dataset; 

      var zoneField = SelectedZoneField;
      m_TemporaryResult.Name = zoneField == null ? null : zoneField.Name;
    }

    /// <summary>
    /// <para>
    /// Shows the selected result table path in <see cref="m_ResultTablePathTextBox"/>.
    /// </para>
    /// </summary>
    private void OnPopulateResultsDatabaseName(IGxObject result, String name)
    {
      // A trailing backslash is trimmed so the join below does not double it; for example,
      // "D:\work\" and "zones.dbf" give "D:\work\zones.dbf".
      var path = string.Empty;
      if (result != null)
      {
        path = result.FullName;
        if (path.EndsWith(@"\"))
          path = path.Substring(0, path.Length - 1);
      }

      m_ResultTablePathTextBox.Text = string.Format(@"{0}\{1}", path, name);
    }

    /// <summary>
    /// <para>
    /// Validates statistic name.
    /// </para>
    /// </summary>
    private void OnValidateStatistics(Predicate<DataGridViewRow> shouldValidate)
    {
      // Without a target, existing error texts are left unchanged.
      if (!m_TemporaryResult.IsValid)
        return;

      foreach (DataGridViewRow row in m_Statistic.Rows)
      {
        // A null predicate means every row is checked.
        if (shouldValidate != null && !shouldValidate(row))
          continue;
        var fieldNameCell = row.Cells[m_StatisticFieldName.Name];
        if (!Convert.ToBoolean(row.Cells[m_StatisticSelected.Name].Value))
        {
          fieldNameCell.ErrorText = string.Empty; // disable validation
          continue;
        }
        string errorText;
        var fieldName = Convert.ToString(fieldNameCell.Value);
        // The return value is not used; an empty errorText on success clears the cell's marker.
        m_TemporaryResult.ValidateField(fieldName, out errorText);
        fieldNameCell.ErrorText = errorText;
      }
    }
    #endregion
  }
}
