using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;

namespace SoldeVik.Common.UI
{
  /// <summary>
  /// This user control provides the functionality to choose an arbitrary layer from the current ArcMap document.
  /// It can be configurated to search only for feature layers, only for graphic layers or both.
  /// </summary>
  public class LayerSelectorControl : UserControl
  {
    #region Member variables
    private bool selectGraphicLayers = true;
    private bool selectFeatureLayers = true;

    private string selectionCaption;

    private SmartComboBox.ComboBoxItem<ILayer> selectedLayerItem;

    private EventHandler selectedLayerChangedHandler;
    #endregion


    #region Constructor
    public LayerSelectorControl()
    {
      InitializeComponent();
      // The format text starts as the designer label's localized text until SelectionCaption is
      // set.
      selectionCaption = selectionDescription.Text;
    }
    #endregion


    #region Public properties
    /// <summary>
    /// The grouping box's caption of the user control.
    /// </summary>
    [Localizable(true)]
    public string Caption
    {
      get { return groupingBox.Text; }
      set { groupingBox.Text = value; }
    }

    /// <summary>
    /// The checkbox's caption.
    /// </summary>
    [Localizable(true)]
    public string CheckBoxCaption
    {
      get { return checkBox.Text; }
      set { checkBox.Text = value; }
    }

    /// <summary>
    /// The label's text used when displaying collected informations about the selected layer.
    /// It needs 2 format parameters {0} and {1} which represents the overall feature count and the number of selected features 
    /// in the selected layer. 
    /// </summary>
    [Localizable(true)]
    public string SelectionCaption
    {
      get { return selectionCaption; }
      set
      {
        // Setting the caption refreshes the label at once, which also resets the checkbox state.
        selectionCaption = value;
        UpdateDescription();
      }
    }

    /// <summary>
    /// Set this to true if the user control should search for graphic layers in the current ArcMap document.
    /// </summary>
    [DefaultValue(true)]
    public bool SelectGraphicLayers
    {
      get { return selectGraphicLayers; }
      set { selectGraphicLayers = value; }
    }

    /// <summary>
    /// Set this to true if the user control should search for feature layers in the current ArcMap document.
    /// </summary>
    [DefaultValue(true)]
    public bool SelectFeatureLayers
    {
      get { return selectFeatureLayers; }
      set { selectFeatureLayers = value; }
    }

    /// <summary>
    /// The layer that was chosen by the user. Returns null if no layer is available. 
    /// </summary>
    public ILayer SelectedLayer
    {
      get
      {
        SmartComboBox.ComboBoxItem<ILayer> item = layersComboBox.SelectedItem as SmartComboBox.ComboBoxItem<ILayer>;
        if (item != null) return item.Value;

        return null;
      }
    }

    /// <summary>
    /// Returns true, if the user wants to work only with the selected features of the selected layer.
    /// </summary>
    public bool UseSelectedFeatures
    {
      // A disabled checkbox always yields false, whatever its checked state.
      get { return checkBox.Enabled && checkBox.Checked; }
    }
    #endregion


    #region Public methods
    /// <summary>
    /// The user control wants to know about the current ArcMap document. It initializes the list of graphic and feature layers 
    /// that are available in the active data frame.
    /// </summary>
    /// <param name="document"></param>
    public void Initialize(IMxDocument document)
    {
      Initialize(document, null);
    }

    /// <summary>
    /// The user control wants to know about the current ArcMap document and searches for layers that fulfill
    /// the specified condition. It initializes the list of graphic and feature layers that are available in the active data frame.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="filter">A filter that is applied before a layer is added to the list of available layers.</param>
    public void Initialize(IMxDocument document, Predicate<ILayer> filter)
    {
      if (document == null) throw new ArgumentNullException("document");

      IMap map = document.FocusMap;
      // The document's selected layer is read before the list is rebuilt so it can be preselected
      // again.
      ILayer oldSelectedLayer = document.SelectedLayer;
      selectedLayerItem = null;
      layersComboBox.Items.Clear();
      // Graphics layers are listed before feature layers, and both flags are read only here, so
      // changing them takes effect on the next Initialize.
      if (SelectGraphicLayers)
      {
        foreach (ILayer layer in map.GetGraphicsLayers(filter))
        {
          AddLayer(layer, oldSelectedLayer);
        }
      }
      if (SelectFeatureLayers)
      {
        foreach (ILayer layer in map.GetLayers(null, true, filter))
        {
          AddLayer(layer, oldSelectedLayer);
        }
      }

      // The previously selected layer is preferred; otherwise the first entry is chosen. An empty
      // list leaves no selection.
      if (selectedLayerItem != null)
      {
        layersComboBox.SelectedItem = selectedLayerItem;
        // Cleared so the control keeps no layer reference between calls.
        selectedLayerItem = null;
      }
      else if (layersComboBox.Items.Count > 0)
      {
        layersComboBox.SelectedIndex = 0;
      }

      // Refreshes the label even when no selection change event was raised, for example when the
      // list stays empty.
      UpdateDescription();
    }
    #endregion


    #region Private methods
    /// <summary>
    /// Adds a new layer to the list of available layers.
    /// </summary>
    /// <param name="layer"></param>
    /// <param name="selectedLayer"></param>
    private void AddLayer(ILayer layer, ILayer selectedLayer)
    {
      // Every layer yielded by the layer queries must be non-null, or initialization stops here.
      if (layer == null) throw new ArgumentNullException("layer");

      Bitmap img = layer.GetSmallImage();
      SmartComboBox.ComboBoxItem<ILayer> cblItem = new SmartComboBox.ComboBoxItem<ILayer>(layer, layer.Name, img);
      layersComboBox.Items.Add(cblItem);
      // Matching is by reference, so only the same layer object as the document's selected layer
      // gets preselected.
      if (ReferenceEquals(layer, selectedLayer))
        selectedLayerItem = cblItem;
    }

    /// <summary>
    /// Updates the label that display some informations about the currently selected layer.
    /// </summary>
    private void UpdateDescription()
    {
      int overallFeaturesCount, selectedFeaturesCount;
      SelectedLayer.CountLayerFeatures(out selectedFeaturesCount, out overallFeaturesCount);
      UpdateDescription(selectedFeaturesCount, overallFeaturesCount);
    }

    /// <summary>
    /// Updates the label that displays some informations about the currently selected layer.
    /// </summary>
    /// <param name="selectedFeaturesCount"></param>
    /// <param name="overallFeaturesCount"></param>
    private void UpdateDescription(int overallFeaturesCount, int selectedFeaturesCount)
    {
      // The checkbox is enabled only when the first count is positive. Every refresh checks it
      // again, so an earlier unchecking is lost on each layer change.
      checkBox.Enabled = overallFeaturesCount > 0;
      checkBox.Checked = checkBox.Enabled;
      // {0} takes the first count and {1} the second. With "{0} features, {1} selected", 120 and 5
      // give "120 features, 5 selected". A placeholder beyond {1} throws FormatException.
      selectionDescription.Text = string.Format(selectionCaption, overallFeaturesCount, selectedFeaturesCount);
    }

    /// <summary>
    /// A layer was selected by the user.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void layersComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The label is refreshed before the event is raised, so handlers see the updated description
      // and checkbox.
      UpdateDescription();
      OnSelectedLayerChanged(e);
    }
    #endregion


    #region User control event handling
    /// <summary>
    /// The user has selected a new layer.
    /// </summary>
    public event EventHandler SelectedLayerChanged
    {
      add { selectedLayerChangedHandler += value; }
      remove { selectedLayerChangedHandler -= value; }
    }

    /// <summary>
    /// Raises the SelectedLayerChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnSelectedLayerChanged(EventArgs e)
    {
      if (selectedLayerChangedHandler != null)
        selectedLayerChangedHandler(this, e);
    }
    #endregion


    #region Dispose method
    protected override void Dispose(bool disposing)
    {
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


    #region Designer generated code
    private IContainer components;
    private Label selectionDescription;
    private CheckBox checkBox;

    private SmartComboBox layersComboBox;
    private Label groupingBox;

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoldeVik.Common.UI.LayerSelectorControl));
      this.selectionDescription = new System.Windows.Forms.Label();
      this.checkBox = new System.Windows.Forms.CheckBox();
      this.layersComboBox = new ObriNo.UI.Controls.SmartComboBox();
      this.groupingBox = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // selectionDescription
      // 
      resources.ApplyResources(this.selectionDescription, "selectionDescription");
      this.selectionDescription.Name = "selectionDescription";
      // 
      // checkBox
      // 
      resources.ApplyResources(this.checkBox, "checkBox");
      this.checkBox.Name = "checkBox";
      this.checkBox.UseVisualStyleBackColor = true;
      // 
      // layersComboBox
      // 
      resources.ApplyResources(this.layersComboBox, "layersComboBox");
      this.layersComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.layersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.layersComboBox.FormattingEnabled = true;
      this.layersComboBox.Name = "layersComboBox";
      this.layersComboBox.SelectedIndexChanged += new System.EventHandler(this.layersComboBox_SelectedIndexChanged);
      // 
      // groupingBox
      // 
      resources.ApplyResources(this.groupingBox, "groupingBox");
      this.groupingBox.Name = "groupingBox";
      // 
      // LayerSelectorControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.selectionDescription);
      this.Controls.Add(this.checkBox);
      this.Controls.Add(this.layersComboBox);
      this.Controls.Add(this.groupingBox);
      this.Name = "LayerSelectorControl";
      this.ResumeLayout(false);

    }
    #endregion
  }
}
