/*
 * Collects the settings for generating random sample points and validates them before the dialog
 * closes. Points go either into the features of a point, line or polygon target layer, or, with no
 * target layer, into the extent of a map or layer picked from a tree-style selector. Assigning Map
 * fills both layer selectors and the extent boxes, and OnLoad then builds the unit lists and the
 * save dialog. Map should therefore be set before the form is shown. Changing the target layer
 * rebuilds the field lists, the unit options, the selection counts and the constraining-layer
 * filter. OkClick checks the values, and callers read the result through the public properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.UI;
using SoldeVik.Common.AL;
using SoldeVik.Utils.UI;
using SoldeVik.Utils.AL;
using BriteTra.Executors;
using BriteTra.UI.Controls;
using BriteTra.Resources;
using ObriNo.UI.Controls;

namespace BriteTra.UI.Dialogs
{
  internal class CreateRandomSamplingPointsForm : CommandDialogBase
  {
    public const string Name_ = "CreateRandomSamplingPointsForm";
    private IContainer components;
    private CheckBox _checkIntersection;
    private CheckBox _useSelectedFeatures;
    private FeatureLayerSelector _targetLayer;
    private GroupBox _numbersGroupBox;
    private ComboBox _fixedPointNumberField;
    private RadioButton _fixedPointNumberAsField;
    private RadioButton _fixedPointNumberAsNumber;
    private Label _selectedFeaturesCountLabel;
    private GroupBox _constrainingExtentGroupBox;
    private GroupBox _targetLayerGroupBox;
    private GroupBox _minimumDistanceGroupBox;
    private ComboBox _minimumDistanceField;
    private ComboBox _distanceUnitsComboBox;
    private RadioButton _minimumDistanceAsFieldRadioButton;
    private RadioButton _minimumDistanceAsNumberRadioButton;
    private TableLayoutPanel _distanceGridLayout;
    private TableLayoutPanel _numbersGridLayout;
    private GroupBox _constrainingLayerGroupBox;
    private FeatureLayerSelector _constrainingLayer;
    private Label _constrainingLayerCountLabel;
    private CheckBox _useSelectedConstrainingFeatures;
    private ComboBox _pointNumberUnitsComboBox;
    private GroupBox _outputFeatureClassGroupBox;
    private CheckBox _overwriteOutput;
    private Button _saveOutputToolButton;
    private TextBox _outputTextBox;
    private NumericTextBox _yMax;
    private TableLayoutPanel _tableLayoutPanelExtent;
    private NumericTextBox _xMin;
    private NumericTextBox _xMax;
    private NumericTextBox _yMin;
    private Label label_yMax2Out;
    private Label label_xMin2Out;
    private Label label_xMax2Out;
    private Label label_yMin2Out;
    private SmartComboBox _constrainingLayerSelector;
    private NumericTextBox _minimumDistanceAsNumber;
    private NumericTextBox _fixedPointNumberAsNumberNumericTextBox;
    private IMap _map;
    /// <summary>
    /// Layer requested through SetConstrainingLayer; it is re-applied whenever Map is reassigned,
    /// because reloading the selector clears its items and with them the selection.
    /// </summary>
    private ILayer _selectedConstrainingLayer;
    /// <summary>
    /// Created once in OnLoad and reused on every browse, so the dialog can remember its last
    /// location between browses.
    /// </summary>
    private IGxDialog _saveOutputDialog;
    /// <summary>
    /// Empty or null until OnBrowseOutput accepts a name that does not yet exist in the chosen
    /// workspace.
    /// </summary>
    private string _outputDatasetName;
    /// <summary>
    /// Holds either an IWorkspace or an IFeatureDataset from GetWorkspaceOrDataset, and stays null
    /// until a save location opens successfully; OutputWorkspace and OutputDataset unwrap it.
    /// </summary>
    private object _outputDatasetSpace;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Builds the controls and applies their text, size and layout from the form's resource
    /// manager. It also wires four handlers: the constraining extent selector's index change, the
    /// target and constraining layer changes, and the browse button click.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager( typeof(CreateRandomSamplingPointsForm) );
      this._checkIntersection = new System.Windows.Forms.CheckBox();
      this._useSelectedFeatures = new System.Windows.Forms.CheckBox();
      this._numbersGroupBox = new GroupBox();
      this._numbersGridLayout = new TableLayoutPanel();
      this._fixedPointNumberAsNumberNumericTextBox = new NumericTextBox();
      this._fixedPointNumberField = new ComboBox();
      this._fixedPointNumberAsNumber = new RadioButton();
      this._fixedPointNumberAsField = new RadioButton();
      this._pointNumberUnitsComboBox = new ComboBox();
      this._selectedFeaturesCountLabel = new Label();
      this._constrainingExtentGroupBox = new GroupBox();
      this._constrainingLayerSelector = new SmartComboBox();
      this._tableLayoutPanelExtent = new TableLayoutPanel();
      this._yMax = new NumericTextBox();
      this._xMin = new NumericTextBox();
      this._xMax = new NumericTextBox();
      this._yMin = new NumericTextBox();
      this.label_yMax2Out = new Label();
      this.label_xMin2Out = new Label();
      this.label_xMax2Out = new Label();
      this.label_yMin2Out = new Label();
      this._targetLayerGroupBox = new GroupBox();
      this._targetLayer = new FeatureLayerSelector();
      this._minimumDistanceGroupBox = new GroupBox();
      this._distanceGridLayout = new TableLayoutPanel();
      this._minimumDistanceAsNumber = new NumericTextBox();
      this._distanceUnitsComboBox = new ComboBox();
      this._minimumDistanceField = new ComboBox();
      this._minimumDistanceAsNumberRadioButton = new RadioButton();
      this._minimumDistanceAsFieldRadioButton = new RadioButton();
      this._constrainingLayerGroupBox = new GroupBox();
      this._constrainingLayer = new FeatureLayerSelector();
      this._constrainingLayerCountLabel = new Label();
      this._useSelectedConstrainingFeatures = new CheckBox();
      this._outputFeatureClassGroupBox = new GroupBox();
      this._overwriteOutput = new CheckBox();
      this._saveOutputToolButton = new Button();
      this._outputTextBox = new TextBox();
      this._numbersGroupBox.SuspendLayout();
      this._numbersGridLayout.SuspendLayout();
      this._constrainingExtentGroupBox.SuspendLayout();
      this._tableLayoutPanelExtent.SuspendLayout();
      this._targetLayerGroupBox.SuspendLayout();
      this._minimumDistanceGroupBox.SuspendLayout();
      this._distanceGridLayout.SuspendLayout();
      this._constrainingLayerGroupBox.SuspendLayout();
      this._outputFeatureClassGroupBox.SuspendLayout();
      this.SuspendLayout();

      resources.ApplyResources( this._helpButton, "_helpButton" );
      resources.ApplyResources( this._okButton, "_okButton" );

      this._cancelButton.CausesValidation = false;
      resources.ApplyResources( this._cancelButton, "_cancelButton" );

      // _checkIntersection
      resources.ApplyResources( this._checkIntersection, "_checkIntersection" );
      this._checkIntersection.Name = "_checkIntersection";
      this._checkIntersection.UseVisualStyleBackColor = true;

      // _useSelectedFeatures
      resources.ApplyResources( this._useSelectedFeatures, "_useSelectedFeatures" );
      this._useSelectedFeatures.Name = "_useSelectedFeatures";
      this._useSelectedFeatures.UseVisualStyleBackColor = true;

      // _numbersGroupBox
      resources.ApplyResources( this._numbersGroupBox, "_numbersGroupBox" );
      this._numbersGroupBox.Controls.Add( this._numbersGridLayout );
      this._numbersGroupBox.Name = "_numbersGroupBox";
      this._numbersGroupBox.TabStop = false;

      // _numbersGridLayout
      resources.ApplyResources( this._numbersGridLayout, "_numbersGridLayout" );
      this._numbersGridLayout.Controls.Add( this._fixedPointNumberAsNumberNumericTextBox, 1, 0 );
      this._numbersGridLayout.Controls.Add( this._fixedPointNumberField, 1, 1 );
      this._numbersGridLayout.Controls.Add( this._fixedPointNumberAsNumber, 0, 0 );
      this._numbersGridLayout.Controls.Add( this._fixedPointNumberAsField, 0, 1 );
      this._numbersGridLayout.Controls.Add( this._pointNumberUnitsComboBox, 2, 0 );
      this._numbersGridLayout.Name = "_numbersGridLayout";

      // _fixedPointNumberAsNumberNumericTextBox
      resources.ApplyResources( this._fixedPointNumberAsNumberNumericTextBox, "_fixedPointNumberAsNumberNumericTextBox" );
      this._fixedPointNumberAsNumberNumericTextBox.MaxValue = 9.2233720368547758E+18D;
      this._fixedPointNumberAsNumberNumericTextBox.MinValue = 0;
      this._fixedPointNumberAsNumberNumericTextBox.Name = "_fixedPointNumberAsNumberNumericTextBox";
      this._fixedPointNumberAsNumberNumericTextBox.Value = 100;

      // _fixedPointNumberField
      this._fixedPointNumberField.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._fixedPointNumberField.AutoCompleteSource = AutoCompleteSource.ListItems;
      resources.ApplyResources( this._fixedPointNumberField, "_fixedPointNumberField" );
      this._fixedPointNumberField.DropDownStyle = ComboBoxStyle.DropDownList;
      this._fixedPointNumberField.FormattingEnabled = true;
      this._fixedPointNumberField.Name = "_fixedPointNumberField";
      this._fixedPointNumberField.Sorted = true;

      // _fixedPointNumberAsNumber
      resources.ApplyResources( this._fixedPointNumberAsNumber, "_fixedPointNumberAsNumber" );
      this._fixedPointNumberAsNumber.Checked = true;
      this._fixedPointNumberAsNumber.Name = "_fixedPointNumberAsNumber";
      this._fixedPointNumberAsNumber.TabStop = true;
      this._fixedPointNumberAsNumber.UseVisualStyleBackColor = true;

      // _fixedPointNumberAsField
      resources.ApplyResources( this._fixedPointNumberAsField, "_fixedPointNumberAsField" );
      this._fixedPointNumberAsField.Name = "_fixedPointNumberAsField";
      this._fixedPointNumberAsField.UseVisualStyleBackColor = true;

      // _pointNumberUnitsComboBox
      resources.ApplyResources( this._pointNumberUnitsComboBox, "_pointNumberUnitsComboBox" );
      this._pointNumberUnitsComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._pointNumberUnitsComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
      this._pointNumberUnitsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this._pointNumberUnitsComboBox.FormattingEnabled = true;
      this._pointNumberUnitsComboBox.Name = "_pointNumberUnitsComboBox";
      this._numbersGridLayout.SetRowSpan( this._pointNumberUnitsComboBox, 2 );

      // _selectedFeaturesCountLabel
      resources.ApplyResources( this._selectedFeaturesCountLabel, "_selectedFeaturesCountLabel" );
      this._selectedFeaturesCountLabel.Name = "_selectedFeaturesCountLabel";

      // _constrainingExtentGroupBox
      resources.ApplyResources( this._constrainingExtentGroupBox, "_constrainingExtentGroupBox" );
      this._constrainingExtentGroupBox.Controls.Add( this._constrainingLayerSelector );
      this._constrainingExtentGroupBox.Controls.Add( this._checkIntersection );
      this._constrainingExtentGroupBox.Controls.Add( this._tableLayoutPanelExtent );
      this._constrainingExtentGroupBox.Name = "_constrainingExtentGroupBox";
      this._constrainingExtentGroupBox.TabStop = false;

      // _constrainingLayerSelector
      resources.ApplyResources( this._constrainingLayerSelector, "_constrainingLayerSelector" );
      this._constrainingLayerSelector.DrawMode = DrawMode.OwnerDrawFixed;
      this._constrainingLayerSelector.DropDownStyle = ComboBoxStyle.DropDownList;
      this._constrainingLayerSelector.FormattingEnabled = true;
      this._constrainingLayerSelector.Name = "_constrainingLayerSelector";
      this._constrainingLayerSelector.UseLevel = true;
      this._constrainingLayerSelector.SelectedIndexChanged += this.OnConstrainingLayerSelected;

      // _tableLayoutPanelExtent
      resources.ApplyResources( this._tableLayoutPanelExtent, "_tableLayoutPanelExtent" );
      this._tableLayoutPanelExtent.Controls.Add( this._yMax, 1, 1 );
      this._tableLayoutPanelExtent.Controls.Add( this._xMin, 0, 3 );
      this._tableLayoutPanelExtent.Controls.Add( this._xMax, 2, 3 );
      this._tableLayoutPanelExtent.Controls.Add( this._yMin, 1, 5 );
      this._tableLayoutPanelExtent.Controls.Add( this.label_yMax2Out, 1, 0 );
      this._tableLayoutPanelExtent.Controls.Add( this.label_xMin2Out, 0, 2 );
      this._tableLayoutPanelExtent.Controls.Add( this.label_xMax2Out, 2, 2 );
      this._tableLayoutPanelExtent.Controls.Add( this.label_yMin2Out, 1, 4 );
      this._tableLayoutPanelExtent.Name = "_tableLayoutPanelExtent";

      // _yMax
      resources.ApplyResources( this._yMax, "_yMax" );
      this._yMax.Name = "_yMax";
      this._yMax.ReadOnly = true;
      this._yMax.Value = 0;

      // _xMin
      resources.ApplyResources( this._xMin, "_xMin" );
      this._xMin.Name = "_xMin";
      this._xMin.ReadOnly = true;
      this._xMin.Value = 0;

      // _xMax
      resources.ApplyResources( this._xMax, "_xMax" );
      this._xMax.Name = "_xMax";
      this._xMax.ReadOnly = true;
      this._xMax.Value = 0;

      // _yMin
      resources.ApplyResources( this._yMin, "_yMin" );
      this._yMin.Name = "_yMin";
      this._yMin.ReadOnly = true;
      this._yMin.Value = 0;

      // label_yMax2Out
      resources.ApplyResources( this.label_yMax2Out, "label_yMax2Out" );
      this.label_yMax2Out.Name = "label_yMax2Out";

      // label_xMin2Out
      resources.ApplyResources( this.label_xMin2Out, "label_xMin2Out" );
      this.label_xMin2Out.Name = "label_xMin2Out";

      // label_xMax2Out
      resources.ApplyResources( this.label_xMax2Out, "label_xMax2Out" );
      this.label_xMax2Out.Name = "label_xMax2Out";

      // label_yMin2Out
      resources.ApplyResources( this.label_yMin2Out, "label_yMin2Out" );
      this.label_yMin2Out.Name = "label_yMin2Out";

      // _targetLayerGroupBox
      resources.ApplyResources( this._targetLayerGroupBox, "_targetLayerGroupBox" );
      this._targetLayerGroupBox.Controls.Add( this._targetLayer );
      this._targetLayerGroupBox.Controls.Add( this._useSelectedFeatures );
      this._targetLayerGroupBox.Controls.Add( this._selectedFeaturesCountLabel );
      this._targetLayerGroupBox.Name = "_targetLayerGroupBox";
      this._targetLayerGroupBox.TabStop = false;

      // _targetLayer
      resources.ApplyResources( this._targetLayer, "_targetLayer" );
      this._targetLayer.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._targetLayer.Name = "_targetLayer";
      this._targetLayer.ShowEmptyLine = true;
      this._targetLayer.SelectedItemChanged += this.OnTargetFeatureLayerChanged;

      // _minimumDistanceGroupBox
      resources.ApplyResources( this._minimumDistanceGroupBox, "_minimumDistanceGroupBox" );
      this._minimumDistanceGroupBox.Controls.Add( this._distanceGridLayout );
      this._minimumDistanceGroupBox.Name = "_minimumDistanceGroupBox";
      this._minimumDistanceGroupBox.TabStop = false;

      // _distanceGridLayout
      resources.ApplyResources( this._distanceGridLayout, "_distanceGridLayout" );
      this._distanceGridLayout.Controls.Add( this._minimumDistanceAsNumber, 1, 0 );
      this._distanceGridLayout.Controls.Add( this._distanceUnitsComboBox, 2, 0 );
      this._distanceGridLayout.Controls.Add( this._minimumDistanceField, 1, 1 );
      this._distanceGridLayout.Controls.Add( this._minimumDistanceAsNumberRadioButton, 0, 0 );
      this._distanceGridLayout.Controls.Add( this._minimumDistanceAsFieldRadioButton, 0, 1 );
      this._distanceGridLayout.Name = "_distanceGridLayout";

      // _minimumDistanceAsNumber
      resources.ApplyResources( this._minimumDistanceAsNumber, "_minimumDistanceAsNumber" );
      this._minimumDistanceAsNumber.MinValue = 0;
      this._minimumDistanceAsNumber.Name = "_minimumDistanceAsNumber";
      this._minimumDistanceAsNumber.Value = 0;

      // _distanceUnitsComboBox
      resources.ApplyResources( this._distanceUnitsComboBox, "_distanceUnitsComboBox" );
      this._distanceUnitsComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._distanceUnitsComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
      this._distanceUnitsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this._distanceUnitsComboBox.FormattingEnabled = true;
      this._distanceUnitsComboBox.Name = "_distanceUnitsComboBox";
      this._distanceGridLayout.SetRowSpan( this._distanceUnitsComboBox, 2 );

      // _minimumDistanceField
      resources.ApplyResources( this._minimumDistanceField, "_minimumDistanceField" );
      this._minimumDistanceField.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._minimumDistanceField.AutoCompleteSource = AutoCompleteSource.ListItems;
      this._minimumDistanceField.DropDownStyle = ComboBoxStyle.DropDownList;
      this._minimumDistanceField.FormattingEnabled = true;
      this._minimumDistanceField.Name = "_minimumDistanceField";
      this._minimumDistanceField.Sorted = true;

      // _minimumDistanceAsNumberRadioButton
      resources.ApplyResources( this._minimumDistanceAsNumberRadioButton, "_minimumDistanceAsNumberRadioButton" );
      this._minimumDistanceAsNumberRadioButton.Checked = true;
      this._minimumDistanceAsNumberRadioButton.Name = "_minimumDistanceAsNumberRadioButton";
      this._minimumDistanceAsNumberRadioButton.TabStop = true;
      this._minimumDistanceAsNumberRadioButton.UseVisualStyleBackColor = true;

      // _minimumDistanceAsFieldRadioButton
      resources.ApplyResources( this._minimumDistanceAsFieldRadioButton, "_minimumDistanceAsFieldRadioButton" );
      this._minimumDistanceAsFieldRadioButton.Name = "_minimumDistanceAsFieldRadioButton";
      this._minimumDistanceAsFieldRadioButton.UseVisualStyleBackColor = true;

      // _constrainingLayerGroupBox
      resources.ApplyResources( this._constrainingLayerGroupBox, "_constrainingLayerGroupBox" );
      this._constrainingLayerGroupBox.Controls.Add( this._constrainingLayer );
      this._constrainingLayerGroupBox.Controls.Add( this._constrainingLayerCountLabel );
      this._constrainingLayerGroupBox.Controls.Add( this._useSelectedConstrainingFeatures );
      this._constrainingLayerGroupBox.Name = "_constrainingLayerGroupBox";
      this._constrainingLayerGroupBox.TabStop = false;

      // _constrainingLayer
      resources.ApplyResources( this._constrainingLayer, "_constrainingLayer" );
      this._constrainingLayer.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      this._constrainingLayer.Name = "_constrainingLayer";
      this._constrainingLayer.ShowEmptyLine = true;
      this._constrainingLayer.SelectedItemChanged += this.OnConstrainingFeatureLayerChanged;

      // _constrainingLayerCountLabel
      resources.ApplyResources( this._constrainingLayerCountLabel, "_constrainingLayerCountLabel" );
      this._constrainingLayerCountLabel.Name = "_constrainingLayerCountLabel";

      // _useSelectedConstrainingFeatures
      resources.ApplyResources( this._useSelectedConstrainingFeatures, "_useSelectedConstrainingFeatures" );
      this._useSelectedConstrainingFeatures.Name = "_useSelectedConstrainingFeatures";
      this._useSelectedConstrainingFeatures.UseVisualStyleBackColor = true;

      // _outputFeatureClassGroupBox
      resources.ApplyResources( this._outputFeatureClassGroupBox, "_outputFeatureClassGroupBox" );
      this._outputFeatureClassGroupBox.Controls.Add( this._overwriteOutput );
      this._outputFeatureClassGroupBox.Controls.Add( this._saveOutputToolButton );
      this._outputFeatureClassGroupBox.Controls.Add( this._outputTextBox );
      this._outputFeatureClassGroupBox.Name = "_outputFeatureClassGroupBox";
      this._outputFeatureClassGroupBox.TabStop = false;

      // _overwriteOutput
      resources.ApplyResources( this._overwriteOutput, "_overwriteOutput" );
      this._overwriteOutput.Checked = true;
      this._overwriteOutput.CheckState = CheckState.Checked;
      this._overwriteOutput.Name = "_overwriteOutput";
      this._overwriteOutput.UseVisualStyleBackColor = true;

      // _saveOutputToolButton
      resources.ApplyResources( this._saveOutputToolButton, "_saveOutputToolButton" );
      this._saveOutputToolButton.Cursor = Cursors.Default;
      this._saveOutputToolButton.Image = Properties.Resources.dcm;
      this._saveOutputToolButton.Name = "_saveOutputToolButton";
      this._saveOutputToolButton.UseVisualStyleBackColor = true;
      this._saveOutputToolButton.Click += this.OnBrowseOutput;

      // _outputTextBox
      resources.ApplyResources( this._outputTextBox, "_outputTextBox" );
      this._outputTextBox.Name = "_outputTextBox";
      this._outputTextBox.ReadOnly = true;

      // CreateRandomSamplingPointsForm
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.CancelButton = this._cancelButton;
      resources.ApplyResources( this, "$this" );
      this.Controls.Add( this._constrainingLayerGroupBox );
      this.Controls.Add( this._constrainingExtentGroupBox );
      this.Controls.Add( this._minimumDistanceGroupBox );
      this.Controls.Add( this._targetLayerGroupBox );
      this.Controls.Add( this._numbersGroupBox );
      this.Controls.Add( this._outputFeatureClassGroupBox );
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.HelpButton = false;
      this.Name = "CreateRandomSamplingPointsForm";
      this.Controls.SetChildIndex( this._outputFeatureClassGroupBox, 0 );
      this.Controls.SetChildIndex( this._numbersGroupBox, 0 );
      this.Controls.SetChildIndex( this._targetLayerGroupBox, 0 );
      this.Controls.SetChildIndex( this._minimumDistanceGroupBox, 0 );
      this.Controls.SetChildIndex( this._constrainingExtentGroupBox, 0 );
      this.Controls.SetChildIndex( this._cancelButton, 0 );
      this.Controls.SetChildIndex( this._okButton, 0 );
      this.Controls.SetChildIndex( this._helpButton, 0 );
      this.Controls.SetChildIndex( this._constrainingLayerGroupBox, 0 );
      this._numbersGroupBox.ResumeLayout( false );
      this._numbersGridLayout.ResumeLayout( false );
      this._numbersGridLayout.PerformLayout();
      this._constrainingExtentGroupBox.ResumeLayout( false );
      this._constrainingExtentGroupBox.PerformLayout();
      this._tableLayoutPanelExtent.ResumeLayout( false );
      this._tableLayoutPanelExtent.PerformLayout();
      this._targetLayerGroupBox.ResumeLayout( false );
      this._targetLayerGroupBox.PerformLayout();
      this._minimumDistanceGroupBox.ResumeLayout( false );
      this._distanceGridLayout.ResumeLayout( false );
      this._distanceGridLayout.PerformLayout();
      this._constrainingLayerGroupBox.ResumeLayout( false );
      this._constrainingLayerGroupBox.PerformLayout();
      this._outputFeatureClassGroupBox.ResumeLayout( false );
      this._outputFeatureClassGroupBox.PerformLayout();
      this.ResumeLayout( false );
    }

    public CreateRandomSamplingPointsForm() : base()
    {
      InitializeComponent();

      // Each binding enables an input only while its radio button is checked, so only one of the
      // number/field pair can be edited at a time.
      _fixedPointNumberAsNumberNumericTextBox.DataBindings.Add( "Enabled", _fixedPointNumberAsNumber, "Checked" );
      _fixedPointNumberField.DataBindings.Add( "Enabled", _fixedPointNumberAsField, "Checked" );
      _minimumDistanceAsNumber.DataBindings.Add( "Enabled", _minimumDistanceAsNumberRadioButton, "Checked" );
      _minimumDistanceField.DataBindings.Add( "Enabled", _minimumDistanceAsFieldRadioButton, "Checked" );

      // Layers whose shape type cannot be read get esriGeometryNull from GetShapeType, so invalid
      // layers and other geometry kinds are never offered as targets.
      _targetLayer.Filter = layer =>
      {
        var shapeType = GetShapeType( layer );
        return shapeType == esriGeometryType.esriGeometryPolygon ||
               shapeType == esriGeometryType.esriGeometryPoint ||
               shapeType == esriGeometryType.esriGeometryPolyline;
      };
      // Starting filter only; UpdateTargetLayerDependencies replaces it once a target layer is
      // known.
      _constrainingLayer.Filter = layer => layer.Valid;
    }

    public override int HelpId => 16656;

    /// <summary>
    /// The map containing reference layers
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public IMap Map
    {
      get => _map;
      set
      {
        _map = value;

        // Reload the items because the list of
        // layers may have been changed
        LoadSmartConstrainingLayers();

        // SetConstrainingExtent runs after the selector is reloaded, so the read-only extent boxes
        // show the first item, which is the map row.
        _targetLayer.Map = _map;
        _constrainingLayer.Map = _map;
        SetConstrainingExtent();

        // SetConstrainingLayer also moves the target layer, so the dependent refreshes are called
        // directly only when no layer was requested.
        if ( _selectedConstrainingLayer != null )
        {
          SetConstrainingLayer( _selectedConstrainingLayer );
        }
        else
        {
          UpdateIntersectionOption();
          UpdateTargetLayerDependencies();
          ShowConstrainingSelectedFeatureCount();
        }
      }
    }

    public bool OverwriteOutput
    {
      get => _overwriteOutput.Checked;
      set => _overwriteOutput.Checked = value;
    }

    [Browsable( false )]
    public string OutputDatasetName => _outputDatasetName;

    [Browsable( false )]
    public IWorkspace OutputWorkspace
    {
      get
      {
        // When a feature dataset was chosen, its owning workspace is returned; with no successful
        // browse both casts fail and the result is null.
        IWorkspace workspace = _outputDatasetSpace as IWorkspace;
        if ( workspace != null ) return workspace;
        IFeatureDataset dataset = _outputDatasetSpace as IFeatureDataset;
        return dataset?.Workspace;
      }
    }

    [Browsable( false )]
    public IFeatureDataset OutputDataset => _outputDatasetSpace as IFeatureDataset;

    [Browsable( false )]
    public IEnvelope SelectedRefLayerTotalExtent
    {
      get
      {
        // The map row yields the view extent captured when Map was assigned, and a layer row
        // yields that layer's area of interest. The result is null when nothing is selected.
        var selectedLayer = SelectedConstrainingItem;
        return selectedLayer?.Extent;
      }
    }

    [Browsable( false )]
    public ILayer SelectedConstrainingLayer
    {
      get
      {
        var selectedLayer = SelectedConstrainingItem;
        return selectedLayer?.Layer;
      }
    }

    public bool ReferenceLayerIntersectionCondition => _checkIntersection.Checked;

    [Browsable( false )]
    public IFeatureLayer TargetLayer => _targetLayer.SelectedObject;

    public bool UseSelectedTargetFeatures => _useSelectedFeatures.Checked;

    [Browsable( false )]
    public IFeatureLayer SelectedFeatureLayerName => _constrainingLayer.SelectedObject;

    public bool UseOnlySelectedConstrainigFeatures => _useSelectedConstrainingFeatures.Checked;

    /// <summary>
    /// Returns 0 in field mode, so OkClick reads "no field name and a value of 0 or less" as "no
    /// count given".
    /// </summary>
    public double FixedPointNumber => _fixedPointNumberAsNumber.Checked ? _fixedPointNumberAsNumberNumericTextBox.Value : 0;

    public string FixedPointNumberField
    {
      get
      {
        // Null unless the field radio button is checked and a field item is actually selected;
        // OkClick treats null as "use the typed number".
        if ( _fixedPointNumberAsField.Checked )
        {
          var fieldInfo = _fixedPointNumberField.SelectedItem as FieldItem;
          if ( fieldInfo != null && fieldInfo.Field != null )
            return fieldInfo.Field.Name;
        }

        return null;
      }
    }

    /// <summary>
    /// The unboxing cast relies on InitPointNumberUnits having bound the list, which first happens
    /// in OnLoad.
    /// </summary>
    public CreateRandomSamplingPointsExecutor.PointNumberUnits PointNumberUnits => (CreateRandomSamplingPointsExecutor.PointNumberUnits)_pointNumberUnitsComboBox.SelectedValue;

    public double MinimumDistance => _minimumDistanceAsNumberRadioButton.Checked ? Convert.ToDouble( _minimumDistanceAsNumber.Value ) : 0;

    public string MinimumDistanceField
    {
      get
      {
        if ( _minimumDistanceAsFieldRadioButton.Checked )
        {
          var fieldInfo = _minimumDistanceField.SelectedItem as FieldItem;
          if ( fieldInfo != null && fieldInfo.Field != null )
            return fieldInfo.Field.Name;
        }

        return null;
      }
    }

    public esriUnits MinimumDistanceUnits
    {
      get
      {
        // SelectedValue comes back as an object; any value that is not a defined esriUnits member
        // maps to esriUnknownUnits, which OkClick rejects whenever a distance is applied.
        var value = _distanceUnitsComboBox.SelectedValue;
        if ( Enum.IsDefined( typeof(esriUnits), value ) )
          return (esriUnits)value;
        return esriUnits.esriUnknownUnits;
      }
    }

    /// <summary>
    /// Remembers the layer, selects the selector row whose layer is the same reference, and also
    /// makes it the target layer. The 'as' cast gives null for a non-feature layer, which clears
    /// the target. The Cast call holds because LoadSmartConstrainingLayers adds only
    /// ComboBoxItem&lt;LayerInfo&gt; rows.
    /// </summary>
    public void SetConstrainingLayer( ILayer selectedRefLayer )
    {
      _selectedConstrainingLayer = selectedRefLayer;

      var foundItem = _constrainingLayerSelector.Items.Cast<SmartComboBox.ComboBoxItem<LayerInfo>>().FirstOrDefault( i => i.Value.Layer == selectedRefLayer );

      if ( foundItem != null )
      {
        _constrainingLayerSelector.SelectedItem = foundItem;
      }

      if ( _targetLayer != null )
        _targetLayer.SelectedObject = selectedRefLayer as IFeatureLayer;
    }

    /// <summary>
    /// Unwraps the LayerInfo behind the selector's current row; null when nothing is selected.
    /// </summary>
    private LayerInfo SelectedConstrainingItem
    {
      get
      {
        var item = _constrainingLayerSelector.SelectedItem as SmartComboBox.ComboBoxItem<LayerInfo>;
        return item?.Value;
      }
    }

    /// <summary>
    /// Loads the dialog when opened
    /// </summary>
    protected override void OnLoad( EventArgs e )
    {
      base.OnLoad( e );

      // Designer hosting stops here, so the runtime initialisation that creates geodatabase and
      // catalog objects never runs at design time.
      if ( DesignMode ) return;
      if ( ( Site != null ) && Site.DesignMode ) return;

      // InitMinimumDistance reads _map and InitPointNumberUnits reads the target layer, so both
      // reflect whatever was assigned before the form loaded.
      InitMinimumDistance();

      InitPointNumberUnits();

      InitSaveDialog();
    }

    /// <summary>
    /// Cancels the close through args.Cancel at the first failing check, shows a message and
    /// usually focuses the offending control. Once the output checks pass, validation splits into a
    /// target-layer branch and a constraining-extent branch.
    /// </summary>
    public override void OkClick( CancelEventArgs args )
    {
      // A location must exist and a name must be set; a failed browse clears the name, so either
      // check can fail.
      if ( _outputDatasetSpace == null )
      {
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidOutputFeatureClass, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _saveOutputToolButton.Select();
        _saveOutputToolButton.Focus();
        args.Cancel = true;
        return;
      }

      if ( string.IsNullOrEmpty( OutputDatasetName ) )
      {
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidOutputFeatureClass, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _saveOutputToolButton.Select();
        _saveOutputToolButton.Focus();
        args.Cancel = true;
        return;
      }

      // Add a sampling layer
      if ( TargetLayer != null )
      {
        // For point targets only the percentage mode is range-checked: 100 passes, while 0 or 150
        // is rejected. A Total count is not checked in this branch.
        var targetShapeType = GetShapeType( TargetLayer );
        if ( targetShapeType == esriGeometryType.esriGeometryPoint )
        {
          if ( PointNumberUnits == CreateRandomSamplingPointsExecutor.PointNumberUnits.Percentage && ( FixedPointNumber <= 0 || FixedPointNumber > 100 ) )
          {
            MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidPercentagePointNumber, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            _fixedPointNumberAsNumberNumericTextBox.Select();
            _fixedPointNumberAsNumberNumericTextBox.Focus();
            args.Cancel = true;
            return;
          }
        }
        else
        {
          // Line and polygon targets need a count field or a positive number. Example: field mode
          // checked but no field selected gives a null field name and FixedPointNumber 0, so the
          // dialog stays open.
          if ( string.IsNullOrEmpty( FixedPointNumberField ) && FixedPointNumber <= 0 )
          {
            MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidPointNumber, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            args.Cancel = true;
            return;
          }
        }

        // The typed distance is checked only when no distance field is chosen.
        if ( string.IsNullOrEmpty( MinimumDistanceField ) && MinimumDistance < 0 )
        {
          MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidDistance, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
          args.Cancel = true;
          return;
        }

        // A unit is needed whenever a distance will apply, either from a field or from a value
        // above 0. A distance of 0 with no field passes even with unknown units.
        if ( ( !string.IsNullOrEmpty( MinimumDistanceField ) || MinimumDistance > 0 ) && MinimumDistanceUnits == esriUnits.esriUnknownUnits )
        {
          MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidDistanceUnits, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
          _distanceUnitsComboBox.Select();
          _distanceUnitsComboBox.Focus();
          args.Cancel = true;
        }

        // Ends the target branch; args.Cancel stays false if every check above passed, and the
        // extent checks below are skipped.
        return;
      }

      // Add a random points layer within the constraining extent
      if ( GeometryUtils.IsNullOrEmpty( SelectedRefLayerTotalExtent ) )
      {
        // Without a target layer the points fill the constraining extent, so a null or empty
        // envelope for the selected row blocks OK.
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidConstrainingExtent, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _constrainingLayerSelector.Select();
        _constrainingLayerSelector.Focus();
        args.Cancel = true;
        return;
      }

      // Field mode makes FixedPointNumber return 0, so this branch effectively requires a typed
      // count above zero.
      if ( FixedPointNumber <= 0 )
      {
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidPointNumber, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _fixedPointNumberAsNumberNumericTextBox.Select();
        _fixedPointNumberAsNumberNumericTextBox.Focus();
        args.Cancel = true;
        return;
      }

      if ( MinimumDistance < 0 )
      {
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidDistance, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _minimumDistanceAsNumber.Select();
        _minimumDistanceAsNumber.Focus();
        args.Cancel = true;
        return;
      }

      // Same rule as the target branch, but here only the typed distance can trigger it.
      if ( ( MinimumDistance > 0 ) && MinimumDistanceUnits == esriUnits.esriUnknownUnits )
      {
        MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_InvalidDistanceUnits, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
        _distanceUnitsComboBox.Select();
        _distanceUnitsComboBox.Focus();
        args.Cancel = true;
        return;
      }
    }

    /// <summary>
    /// Builds the save dialog once. The first filter, for shapefiles, is added as the default, and
    /// personal and enterprise geodatabase feature class filters follow.
    /// </summary>
    private void InitSaveDialog()
    {
      _saveOutputDialog = new StylelessGxDialog();
      _saveOutputDialog.RememberLocation = true;
      _saveOutputDialog.AllowMultiSelect = false;
      _saveOutputDialog.ButtonCaption = Resource.CreateRandomSamplingPointsForm_SaveDialogButtonText;
      _saveOutputDialog.Title = Resource.CreateRandomSamplingPointsForm_SaveDialogTitle;

      // Set up filter
      var pFilterCollection = (IGxObjectFilterCollection)_saveOutputDialog;
      pFilterCollection.AddFilter( new GxFilterShapefilesClass(), true );
      pFilterCollection.AddFilter( new GxFilterPGDBFeatureClassesClass(), false );
      pFilterCollection.AddFilter( new GxFilterSDEFeatureClassesClass(), false );
    }

    private void InitMinimumDistance()
    {
      // Offers every esriUnits member except esriUnitsLast, each labelled with its plural name
      // text from the unit converter.
      var unitConverter = new UnitConverterClass();
      var distanceUnits = Enum.GetValues( typeof(esriUnits) ).Cast<esriUnits>()
                          .Where( s => s != esriUnits.esriUnitsLast )
                          .Select( s => new UnitItem( s, unitConverter.EsriUnitsAsString( s, esriCaseAppearance.esriCaseAppearanceUnchanged, true ) ) ).ToList();

      // Uses UnitItem's ordering: unknown units first, then the rest alphabetically by display
      // name.
      distanceUnits.Sort();
      _distanceUnitsComboBox.DataSource = distanceUnits;
      _distanceUnitsComboBox.DisplayMember = "Name";
      _distanceUnitsComboBox.ValueMember = "Unit";

      // set the current units to the map units if the map uses one of the listed units
      var theUnits = esriUnits.esriUnknownUnits;
      // Preselects the map's distance units only if they are in the list. With no map, the unknown
      // unit stays selected and OkClick will require a unit for any nonzero distance.
      if ( _map != null )
      {
        var mapUnits = _map.DistanceUnits;
        if ( distanceUnits.Any( dU => dU.Unit == mapUnits ) )
          theUnits = mapUnits;
      }
      _distanceUnitsComboBox.SelectedValue = theUnits;
      ComboBoxUtils.AdjustDropDownWidthByItems( _distanceUnitsComboBox );
    }

    /// <summary>
    /// Rebuilds the options for the current target's shape: Total and Percentage for points,
    /// MaxPerFeature for lines and polygons, and Total for no target. Running on every target
    /// change resets the unit to the first option.
    /// </summary>
    private void InitPointNumberUnits()
    {
      var pointNumberUnits = new List<PointNumberUnitItem>();

      CreateRandomSamplingPointsExecutor.PointNumberUnits selectedUnit;
      var shapeType = GetShapeType( TargetLayer );
      if ( shapeType == esriGeometryType.esriGeometryPoint )
      {
        pointNumberUnits.Add( new PointNumberUnitItem( CreateRandomSamplingPointsExecutor.PointNumberUnits.Total, Resource.CreateRandomSamplingPointsForm_PointNumberUnit_Total ) );
        pointNumberUnits.Add( new PointNumberUnitItem( CreateRandomSamplingPointsExecutor.PointNumberUnits.Percentage, Resource.CreateRandomSamplingPointsForm_PointNumberUnit_Percent ) );
        selectedUnit = CreateRandomSamplingPointsExecutor.PointNumberUnits.Total;
      }
      else if ( shapeType == esriGeometryType.esriGeometryPolygon || shapeType == esriGeometryType.esriGeometryPolyline )
      {
        pointNumberUnits.Add( new PointNumberUnitItem( CreateRandomSamplingPointsExecutor.PointNumberUnits.MaxPerFeature, Resource.CreateRandomSamplingPointsForm_PointNumberUnit_MaxPerFeature ) );
        selectedUnit = CreateRandomSamplingPointsExecutor.PointNumberUnits.MaxPerFeature;
      }
      else
      {
        pointNumberUnits.Add( new PointNumberUnitItem( CreateRandomSamplingPointsExecutor.PointNumberUnits.Total, Resource.CreateRandomSamplingPointsForm_PointNumberUnit_Total ) );
        selectedUnit = CreateRandomSamplingPointsExecutor.PointNumberUnits.Total;
      }

      _pointNumberUnitsComboBox.DataSource = pointNumberUnits;
      _pointNumberUnitsComboBox.DisplayMember = "Name";
      _pointNumberUnitsComboBox.ValueMember = "Unit";
      _pointNumberUnitsComboBox.SelectedValue = selectedUnit;
      ComboBoxUtils.AdjustDropDownWidthByItems( _pointNumberUnitsComboBox );
    }

    /// <summary>
    /// The loop body runs at most once and works as a guarded block. Null or invalid layers return
    /// esriGeometryNull; otherwise the layer's own shape type is preferred, with the feature
    /// class's shape type as fallback.
    /// </summary>
    private static esriGeometryType GetShapeType( IFeatureLayer layer )
    {
      while ( layer?.Valid == true )
      {
        if ( layer is IFeatureLayer2 featureLayer2 )
          return featureLayer2.ShapeType;
        var featureClass = GetFeatureClass( layer );
        if ( featureClass != null )
          return featureClass.ShapeType;
        break;
      }

      return esriGeometryType.esriGeometryNull;
    }

    /// <summary>
    /// Feature layers that also implement IGeoFeatureLayer return their display feature class; the
    /// rest return FeatureClass. Null or invalid layers return null.
    /// </summary>
    private static IFeatureClass GetFeatureClass( IFeatureLayer layer )
    {
      while ( layer?.Valid == true )
      {
        if ( layer is IGeoFeatureLayer geoFeatureLayer )
          return geoFeatureLayer.DisplayFeatureClass;
        return layer.FeatureClass;
      }

      return null;
    }

    /// <summary>
    /// EndUpdate is in the finally block so drawing resumes even on the early return for a null
    /// map, which leaves the list empty. Otherwise the map row is selected first, so an extent is
    /// always available.
    /// </summary>
    private void LoadSmartConstrainingLayers()
    {
      try
      {
        _constrainingLayerSelector.BeginUpdate();
        _constrainingLayerSelector.Items.Clear();

        var map = _map;
        if ( map == null )
          return;

        // Only valid layers that are geodatasets are kept. A group layer failing this test drops
        // its whole subtree, because recursion starts only from accepted layers.
        _constrainingLayerSelector.Items.AddRange( GetLayers( map, drLayer => drLayer.Valid && drLayer is IGeoDataset, 0 ).ToArray<object>() );
        ComboBoxUtils.AdjustDropDownWidthByItems( _constrainingLayerSelector );

        if ( _constrainingLayerSelector.Items.Count > 0 )
          _constrainingLayerSelector.SelectedIndex = 0;
      }
      finally
      {
        _constrainingLayerSelector.EndUpdate();
      }
    }

    /// <summary>
    /// Yields the map row first at the given level, then each accepted top-level layer and its
    /// subtree one level deeper. Example: map at 0, group layer at 1, its child at 2; the selector
    /// uses these levels for indentation.
    /// </summary>
    private static IEnumerable<SmartComboBox.ComboBoxItem<LayerInfo>> GetLayers( IMap map, Func<ILayer, bool> filter, int level )
    {
      yield return new SmartComboBox.ComboBoxItem<LayerInfo>( new LayerInfo( map ), string.Format( "{0} ({1})", map.Name, Resource.CreateRandomSamplingPointsForm_CurrentExtent ), Properties.Resources.dby, level );

      for ( var index = 0; index < map.LayerCount; index++ )
      {
        var layer = map.get_Layer( index );
        if ( !filter( layer ) )
          continue;

        foreach ( var item in GetLayers( layer, filter, level + 1 ) )
          yield return item;
      }
    }

    /// <summary>
    /// Depth-first: the layer itself comes before its children, so the flat list keeps tree order.
    /// </summary>
    private static IEnumerable<SmartComboBox.ComboBoxItem<LayerInfo>> GetLayers( ILayer root, Func<ILayer, bool> filter, int level )
    {
      yield return new SmartComboBox.ComboBoxItem<LayerInfo>( new LayerInfo( root ), root.Name, SoldeVik.Utils.UI.ImageUtils.GetSmallImage( root ), level );

      if ( root is ICompositeLayer composite )
      {
        for ( var index = 0; index < composite.Count; index++ )
        {
          var layer = composite.get_Layer( index );
          if ( !filter( layer ) )
            continue;

          foreach ( var item in GetLayers( layer, filter, level + 1 ) )
            yield return item;
        }
      }
    }

    private void OnConstrainingLayerSelected( object sender, EventArgs e )
    {
      UpdateIntersectionOption();
      SetConstrainingExtent();
    }

    /// <summary>
    /// Only raster layers enable the intersection option. The map row, vector layers or no
    /// selection also uncheck it, so ReferenceLayerIntersectionCondition then returns false.
    /// </summary>
    private void UpdateIntersectionOption()
    {
      var item = SelectedConstrainingItem;
      if ( item != null && item.Layer is IRasterLayer )
      {
        _checkIntersection.Enabled = true;
        return;
      }

      _checkIntersection.Enabled = _checkIntersection.Checked = false;
    }

    private void OnTargetFeatureLayerChanged( object sender, EventArgs e )
    {
      UpdateTargetLayerDependencies();
      InitPointNumberUnits();
    }

    /// <summary>
    /// Refreshes the target's selection count and field lists, then swaps the constraining-layer
    /// filter to match the new target.
    /// </summary>
    private void UpdateTargetLayerDependencies()
    {
      ShowSelectedFeatureCount();

      FillTargetFeatureLayerFields();

      // The current constraining layer is captured before the filter changes, because the new
      // filter may remove it.
      var constrainingLayer = _constrainingLayer.SelectedObject;
      var targetLayer = TargetLayer;
      var targetFeatureClass = GetFeatureClass( targetLayer );

      if ( targetLayer == null || targetFeatureClass == null )
      {
        _constrainingLayer.Filter = layer => layer.Valid;
      }
      else
      {
        // The target layer itself is not offered as a constraining layer
        _constrainingLayer.Filter = layer => layer.Valid && ( layer != targetLayer || GetFeatureClass( layer ) != targetFeatureClass );
      }

      // If the old constraining layer is now filtered out, for example because it is the new
      // target, the selection ends up different and the count label is refreshed here. Another
      // layer drawing from the same feature class stays available, since exclusion needs both the
      // same object and the same class.
      _constrainingLayer.SelectedObject = constrainingLayer;

      if ( _constrainingLayer.SelectedObject != constrainingLayer )
        ShowConstrainingSelectedFeatureCount();
    }

    /// <summary>
    /// DataSource is cleared first so fields from the previous target disappear even when the new
    /// target offers none.
    /// </summary>
    private void FillTargetFeatureLayerFields()
    {
      _fixedPointNumberField.DataSource = null;
      _minimumDistanceField.DataSource = null;

      List<FieldItem> pointNumberFields = null;
      List<FieldItem> distanceFields = null;

      var targetLayer = TargetLayer;
      var shapeType = GetShapeType( targetLayer );
      // Field-driven values apply only to line and polygon targets; points and no target leave
      // both lists null.
      if ( shapeType == esriGeometryType.esriGeometryPolygon || shapeType == esriGeometryType.esriGeometryPolyline )
      {
        var layerFields = targetLayer as ILayerFields;
        if ( layerFields != null )
        {
          distanceFields = new List<FieldItem>( layerFields.FieldCount );
          pointNumberFields = new List<FieldItem>( layerFields.FieldCount );
          for ( var index = 0; index < layerFields.FieldCount; index++ )
          {
            var field = layerFields.get_Field( index );
            switch ( field.Type )
            {
              case esriFieldType.esriFieldTypeSmallInteger:
              case esriFieldType.esriFieldTypeInteger:
              case esriFieldType.esriFieldTypeSingle:
              case esriFieldType.esriFieldTypeDouble:
              case esriFieldType.esriFieldTypeOID:
                break;
              default:
                continue;
            }

            // One FieldItem goes into both lists. Numeric and OID fields can give point counts,
            // while OID fields are left out of the distance candidates.
            var item = new FieldItem( field, layerFields.get_FieldInfo( index ), index );
            pointNumberFields.Add( item );
            if ( field.Type != esriFieldType.esriFieldTypeOID )
              distanceFields.Add( item );
          }
        }
      }

      // With no usable field, number mode is forced and the field option disabled, so
      // FixedPointNumberField stays null.
      if ( pointNumberFields == null || pointNumberFields.Count == 0 )
      {
        _fixedPointNumberAsNumber.Checked = true;
        _fixedPointNumberAsField.Enabled = false;
      }
      else
      {
        _fixedPointNumberAsField.Enabled = true;
        _fixedPointNumberField.ValueMember = "Index";
        _fixedPointNumberField.DataSource = pointNumberFields;
        _fixedPointNumberField.DisplayMember = "Name";
        ComboBoxUtils.AdjustDropDownWidthByItems( _fixedPointNumberField );
      }

      if ( distanceFields == null || distanceFields.Count == 0 )
      {
        _minimumDistanceAsNumberRadioButton.Checked = true;
        _minimumDistanceAsFieldRadioButton.Enabled = false;
        return;
      }

      _minimumDistanceAsFieldRadioButton.Enabled = true;
      _minimumDistanceField.ValueMember = "Index";
      _minimumDistanceField.DataSource = distanceFields;
      _minimumDistanceField.DisplayMember = "Name";
      ComboBoxUtils.AdjustDropDownWidthByItems( _minimumDistanceField );
    }

    /// <summary>
    /// If counting throws, the label keeps its old text and both counts stay 0. Example: 3 of 40
    /// features selected shows 3 and 40 and enables and checks the checkbox; 0 selected disables
    /// and unchecks it.
    /// </summary>
    private void ShowSelectedFeatureCount()
    {
      int totalCount = 0, selectedCount = 0;
      try
      {
        LayerUtils.CountLayerFeatures( _targetLayer.SelectedObject, out selectedCount, out totalCount );
        _selectedFeaturesCountLabel.Text = string.Format( Resource.CreateRandomSamplingPointsForm_Selected_Feature_Count_Template, selectedCount, totalCount );
      }
      catch ( Exception )
      {
        // ignore
      }
      _useSelectedFeatures.Checked = _useSelectedFeatures.Enabled = _selectedFeaturesCountLabel.Enabled = selectedCount > 0;
    }

    private void OnConstrainingFeatureLayerChanged( object sender, EventArgs e )
    {
      ShowConstrainingSelectedFeatureCount();
    }

    /// <summary>
    /// Same count display for the constraining layer and its selected-features checkbox.
    /// </summary>
    private void ShowConstrainingSelectedFeatureCount()
    {
      int totalCount = 0, selectedCount = 0;
      try
      {
        LayerUtils.CountLayerFeatures( _constrainingLayer.SelectedObject, out selectedCount, out totalCount );
        _constrainingLayerCountLabel.Text = string.Format( Resource.CreateRandomSamplingPointsForm_Selected_Feature_Count_Template, selectedCount, totalCount );
      }
      catch ( Exception )
      {
        // ignore
      }
      _useSelectedConstrainingFeatures.Checked = _useSelectedConstrainingFeatures.Enabled = _constrainingLayerCountLabel.Enabled = selectedCount > 0;
    }

    /// <summary>
    /// Reopens the save dialog until the user cancels or picks a valid, unused name. A rejected
    /// choice clears the stored name and text, so cancelling afterwards leaves OkClick failing;
    /// cancelling straight away keeps the previous choice.
    /// </summary>
    private void OnBrowseOutput( object sender, EventArgs e )
    {
      while ( _saveOutputDialog.DoModalSave( Handle.ToInt32() ) )
      {
        var saveLocation = _saveOutputDialog.FinalLocation;
        _outputDatasetSpace = GetWorkspaceOrDataset( saveLocation );
        if ( _outputDatasetSpace == null )
        {
          _outputDatasetName = string.Empty;
          _outputTextBox.Text = string.Empty;
          MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_FailedToSpecifyOutputFeatureClass, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand );
          continue;
        }

        var ws = _outputDatasetSpace as IWorkspace;
        if ( ws == null )
          ws = ( (IFeatureDataset)_outputDatasetSpace ).Workspace;
        // Checks existence against the whole workspace for any dataset type, even when a feature
        // dataset was chosen as the location.
        if ( DatasetUtils.NameExists( ws, esriDatasetType.esriDTAny, _saveOutputDialog.Name ) )
        {
          _outputDatasetName = string.Empty;
          _outputTextBox.Text = string.Empty;
          MessageBox.Show( this, Resource.CreateRandomSamplingPointsForm_OutputDatasetNameExists, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand );
          continue;
        }

        _outputDatasetName = _saveOutputDialog.Name;
        var fullName = string.Empty;
        // A trailing backslash is trimmed before joining: a location of C:\data\ and the name pts
        // show as C:\data\pts.
        if ( saveLocation != null )
        {
          fullName = saveLocation.FullName;
          if ( fullName.EndsWith( @"\" ) )
            fullName = fullName.Substring( 0, fullName.Length - 1 );
        }
        _outputTextBox.Text = $@"{fullName}\{_saveOutputDialog.Name}";

        break;
      }
    }

    /// <summary>
    /// Opens the chosen catalog location; a workspace or feature dataset is returned as is.
    /// Otherwise it builds a workspace name from the element's catalog path, picks a factory by
    /// workspace type (and, for local databases, by file extension), then opens it. It returns null
    /// when the location is not a data element or not a workspace element.
    /// </summary>
    private static object GetWorkspaceOrDataset( IGxObject saveLocation )
    {
      var name = saveLocation.InternalObjectName;
      var nameObj = name.Open();
      var wks = nameObj as IWorkspace;
      if ( wks != null )
        return wks;

      if ( nameObj is IFeatureDataset dataset )
        return dataset;

      var dataElement = saveLocation as IGxDataElement;
      if ( dataElement == null )
        return null;

      var catalogDataElement = dataElement.GetDataElement( null );
      if ( catalogDataElement == null )
        return null;

      var wname = new WorkspaceNameClass { PathName = catalogDataElement.CatalogPath };

      var ws = catalogDataElement as IDEWorkspace;
      if ( ws == null )
        return null;

      if ( ws.WorkspaceType == esriWorkspaceType.esriFileSystemWorkspace )
      {
        wname.WorkspaceFactoryProgID = "esriDataSourcesGDB.AccessWorkspaceFactory";
      }
      else if ( ws.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace && string.Equals( catalogDataElement.GetExtension(), "shp", StringComparison.InvariantCultureIgnoreCase ) )
      {
        wname.WorkspaceFactoryProgID = "esriDataSourcesFile.ShapefileWorkspaceFactory";
      }
      else if ( ws.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace && string.Equals( catalogDataElement.GetExtension(), "csv", StringComparison.InvariantCultureIgnoreCase ) )
      {
        wname.WorkspaceFactoryProgID = "esriDataSourcesFile.TextWorkspaceFactory";
      }
      else if ( ws.WorkspaceType == esriWorkspaceType.esriRemoteDatabaseWorkspace )
      {
        wname.WorkspaceFactoryProgID = "esriDataSourcesGDB.SdeWorkspaceFactory";
        // Remote workspaces need the element's connection properties as well as the factory; the
        // path alone is not enough.
        wname.ConnectionProperties = ws.ConnectionProperties;
      }

      return ( (IName)wname ).Open() as IWorkspace;
    }

    private void OnConstrainingExtentChanged( object sender, EventArgs e )
    {
      SetConstrainingExtent();
    }

    /// <summary>
    /// A missing or empty extent is shown as all zeros. The map row's envelope was captured when
    /// its LayerInfo was built, so panning afterwards does not change the shown values.
    /// </summary>
    private void SetConstrainingExtent()
    {
      IEnvelope extent = null;
      var item = SelectedConstrainingItem;
      if ( item != null )
        extent = item.Extent;
      if ( GeometryUtils.IsNullOrEmpty( extent ) )
      {
        extent = new EnvelopeClass();
        extent.PutCoords( 0, 0, 0, 0 );
      }
      _xMin.Value = extent.XMin;
      _yMax.Value = extent.YMax;
      _xMax.Value = extent.XMax;
      _yMin.Value = extent.YMin;
    }

    /// <summary>
    /// Binds a numeric field to the field combo boxes: the list shows Name and uses Index, the
    /// field's position in the layer's fields, as the value.
    /// </summary>
    private class FieldItem
    {
      public FieldItem( IField field, IFieldInfo fieldInfo, int index )
      {
        Field = field;
        FieldInfo = fieldInfo;
        Index = index;
      }

      public IField Field { get; private set; }

      public IFieldInfo FieldInfo { get; private set; }

      public string Alias => FieldInfo.Alias;

      public string Name => Field.Name;

      public int Index { get; private set; }
    }

    /// <summary>
    /// Binds one point-count unit option; Unit is the combo box value and Name the shown text.
    /// </summary>
    private class PointNumberUnitItem
    {
      public PointNumberUnitItem( CreateRandomSamplingPointsExecutor.PointNumberUnits unit, string name )
      {
        Unit = unit;
        Name = name;
      }

      public CreateRandomSamplingPointsExecutor.PointNumberUnits Unit { get; private set; }

      public string Name { get; private set; }
    }

    /// <summary>
    /// Binds one distance unit to the units combo box; the comparison keeps the unknown unit at the
    /// top of the sorted list.
    /// </summary>
    private class UnitItem : IComparable, IComparable<UnitItem>
    {
      public UnitItem( esriUnits unit, string name )
      {
        Unit = unit;
        Name = name;
      }

      public esriUnits Unit { get; private set; }

      public string Name { get; private set; }

      /// <summary>
      /// Delegates to the typed comparison; an argument that is not a UnitItem throws
      /// InvalidCastException.
      /// </summary>
      int IComparable.CompareTo( object obj )
      {
        return CompareTo( (UnitItem)obj );
      }

      public int CompareTo( UnitItem other )
      {
        // Unknown units always come first
        if ( Unit == esriUnits.esriUnknownUnits )
          return other.Unit != esriUnits.esriUnknownUnits ? -1 : 0;

        if ( other.Unit == esriUnits.esriUnknownUnits )
          return 1;

        // Example: Feet compared with Meters returns a negative value, and two unknown units
        // compare as equal.
        return StringComparer.CurrentCultureIgnoreCase.Compare( Name, other.Name );
      }
    }

    /// <summary>
    /// One row of the constraining extent selector, built from either a map or a layer, never both.
    /// Extent is captured at construction: the map's active view extent or the layer's area of
    /// interest. ToString gives the shown text and turns a null name into an empty string.
    /// </summary>
    private class LayerInfo
    {
      public LayerInfo()
      {
        Extent = new EnvelopeClass();
      }

      public LayerInfo( IMap map )
      {
        Map = map;
        Extent = ( (IActiveView)map ).Extent;
        Name = map.Name;
      }

      public LayerInfo( ILayer layer )
      {
        Layer = layer;
        Extent = layer.AreaOfInterest;
        Name = layer.Name;
      }

      public IMap Map { get; private set; }

      public ILayer Layer { get; private set; }

      public IEnvelope Extent { get; private set; }

      public string Name { get; private set; }

      public override string ToString()
      {
        return Name ?? string.Empty;
      }
    }
  }
}
