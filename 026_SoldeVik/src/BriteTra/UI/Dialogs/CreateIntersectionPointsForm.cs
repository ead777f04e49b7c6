/*
 * A dialog that collects the inputs for building intersection points between two line layers. It
 * gathers a "from" layer and an "against" layer, each optionally limited to its selected features,
 * plus an output storage with a name and options for adding the result to the map, creating a
 * spatial index and end snapping. Initialize must be called with the ArcMap application before the
 * dialog is shown; it fills both layer selectors through the IsLineLayer predicate and registers
 * the output filters. OkClick keeps the dialog open while a required input is missing.
 * SaveSettings and LoadSettings round-trip the three boolean options through the IGuiSettings
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using BriteTra.Executors;
using BriteTra.UI.Controls;
using SoldeVik.Utils.UI;

namespace BriteTra.UI.Dialogs {
    internal partial class CreateIntersectionPointsForm : CommandDialogBase, IGuiSettings {
        // help topic id in external help
        public const string _HELP_TOPIC_ID = "CreateIntersectionPointsForm";

        private IContainer components;
        private GroupBox InputGroupBox;
        /// <summary>
        /// Chooses the layer whose lines are tested against the "from" layer; the designer lets it
        /// offer both feature and graphic layers.
        /// </summary>
        private LayerSelectorControl AgainstLineLayerSelector;
        private LayerSelectorControl FromLineLayerSelector;
        private GroupBox OutputGroupBox;
        private SoldeVik.Common.UI.OutputStorageControl OutputStorageControl;
        /// <summary>
        /// Checked means line ends snap to a vertex; unchecked means they snap to an edge.
        /// </summary>
        private CheckBox PreferEndSnapCheckBox;

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(CreateIntersectionPointsForm));
            InputGroupBox = new GroupBox();
            AgainstLineLayerSelector = new LayerSelectorControl();
            FromLineLayerSelector = new LayerSelectorControl();
            OutputGroupBox = new GroupBox();
            PreferEndSnapCheckBox = new CheckBox();
            OutputStorageControl = new SoldeVik.Common.UI.OutputStorageControl();
            InputGroupBox.SuspendLayout();
            OutputGroupBox.SuspendLayout();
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
            resources.ApplyResources(_cancelButton, "_cancelButton");
            // 
            // InputGroupBox
            // 
            resources.ApplyResources(InputGroupBox, "InputGroupBox");
            InputGroupBox.Controls.Add(AgainstLineLayerSelector);
            InputGroupBox.Controls.Add(FromLineLayerSelector);
            InputGroupBox.Name = "InputGroupBox";
            InputGroupBox.TabStop = false;
            // 
            // AgainstLineLayerSelector
            // 
            resources.ApplyResources(AgainstLineLayerSelector, "AgainstLineLayerSelector");
            AgainstLineLayerSelector.Name = "AgainstLineLayerSelector";
            AgainstLineLayerSelector.SelectFeatureLayers = true;
            AgainstLineLayerSelector.SelectGraphicLayers = true;
            // 
            // FromLineLayerSelector
            // 
            resources.ApplyResources(FromLineLayerSelector, "FromLineLayerSelector");
            FromLineLayerSelector.Name = "FromLineLayerSelector";
            FromLineLayerSelector.SelectFeatureLayers = true;
            FromLineLayerSelector.SelectGraphicLayers = true;
            // 
            // OutputGroupBox
            // 
            resources.ApplyResources(OutputGroupBox, "OutputGroupBox");
            OutputGroupBox.Controls.Add(PreferEndSnapCheckBox);
            OutputGroupBox.Controls.Add(OutputStorageControl);
            OutputGroupBox.Name = "OutputGroupBox";
            OutputGroupBox.TabStop = false;
            // 
            // PreferEndSnapCheckBox
            // 
            resources.ApplyResources(PreferEndSnapCheckBox, "PreferEndSnapCheckBox");
            PreferEndSnapCheckBox.Name = "PreferEndSnapCheckBox";
            PreferEndSnapCheckBox.UseVisualStyleBackColor = true;
            // 
            // OutputStorageControl
            // 
            OutputStorageControl.AddToTheMap = true;
            resources.ApplyResources(OutputStorageControl, "OutputStorageControl");
            OutputStorageControl.CreateSpatialIndex = true;
            OutputStorageControl.Name = "OutputStorageControl";
            // 
            // CreateIntersectionPointsForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            Controls.Add(OutputGroupBox);
            Controls.Add(InputGroupBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "CreateIntersectionPointsForm";
            ShowInTaskbar = false;
            Controls.SetChildIndex(_cancelButton, 0);
            Controls.SetChildIndex(_okButton, 0);
            Controls.SetChildIndex(_helpButton, 0);
            Controls.SetChildIndex(InputGroupBox, 0);
            Controls.SetChildIndex(OutputGroupBox, 0);
            InputGroupBox.ResumeLayout(false);
            OutputGroupBox.ResumeLayout(false);
            OutputGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Constructor of the form.
        /// </summary>
        public CreateIntersectionPointsForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns help id to associate with this form in Html Help 1.0.
        /// </summary>
        public override int HelpId {
            get {
                return 16644;
            }
        }

        /// <summary>
        /// Gets a user-selected line layer.
        /// </summary>
        public ILayer LineLayer {
            // Null until a layer is chosen; OkClick relies on this to detect a missing input.
            get { return FromLineLayerSelector.SelectedLayer; }
        }

        /// <summary>
        /// Gets a value indicating whether to use selected features of the line layer.
        /// </summary>
        public bool UseSelectedFromFeatures {
            get {
                return FromLineLayerSelector.UseSelectedFeatures;
            }
        }

        /// <summary>
        /// Gets a user-selected against layer.
        /// </summary>
        public ILayer AgainstLineLayer {
            get { return AgainstLineLayerSelector.SelectedLayer; }
        }

        /// <summary>
        /// Gets a value indicating whether to use selected features of the against line layer.
        /// </summary>
        public bool UseSelectedAgainstFeatures {
            get {
                return AgainstLineLayerSelector.UseSelectedFeatures;
            }
        }

        /// <summary>
        /// Gets a user-selected output layer or a workspace.
        /// </summary>
        public object OutputStorage {
            // Either a layer or a workspace, as chosen in the output control; null means no
            // destination has been picked.
            get {
                return OutputStorageControl.OutputStorage;
            }
        }

        /// <summary>
        /// Gets a name of the user-selected shapefile or feature class.
        /// </summary>
        public string OutputName {
            get {
                return OutputStorageControl.OutputName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to add result to the display.
        /// </summary>
        public bool AddToTheMap {
            get {
                return OutputStorageControl.AddToTheMap;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to create a spatial index for the result feature class.
        /// </summary>
        public bool CreateSpatialIndex {
            get {
                return OutputStorageControl.CreateSpatialIndex;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to use line end snapping to vertex 
        /// (otherwize - snap to edge).
        /// </summary>
        public bool PreferEndSnap {
            get {
                return PreferEndSnapCheckBox.Checked;
            }
        }

        /// <summary>
        /// Initializes the layer selectors and output filters.
        /// </summary>
        public void Initialize(ESRI.ArcGIS.Framework.IApplication application) {
            // Fails early with ArgumentNullException, before the document is cast.
            if (application == null) {
                throw new ArgumentNullException("application");
            }

            // The direct cast throws InvalidCastException if the document is not an IMxDocument.
            // Both selectors use the same IsLineLayer predicate, so they offer the same set of
            // layers.
            FromLineLayerSelector.Initialize((ESRI.ArcGIS.ArcMapUI.IMxDocument)application.Document, IsLineLayer);
            AgainstLineLayerSelector.Initialize((ESRI.ArcGIS.ArcMapUI.IMxDocument)application.Document, IsLineLayer);
            // Registers filters for shapefiles, personal geodatabase feature classes and SDE
            // feature classes; only the shapefile filter is added with true.
            OutputStorageControl.AddFilter(new ESRI.ArcGIS.Catalog.GxFilterShapefilesClass(), true);
            OutputStorageControl.AddFilter(new ESRI.ArcGIS.Catalog.GxFilterPGDBFeatureClassesClass(), false);
            OutputStorageControl.AddFilter(new ESRI.ArcGIS.Catalog.GxFilterSDEFeatureClassesClass(), false);
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        public override void OkClick(CancelEventArgs args) {
            // The checks run in order and stop at the first missing input. For example, with both
            // layers missing, only ErrorMessage0 appears and focus moves to the "from" selector.
            if (LineLayer == null) {
                MessageBox.Show(this, Resources.Resource.CreateIntersectionPointsForm_ErrorMessage0, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // Setting Cancel keeps the dialog open so the user can correct the input.
                args.Cancel = true;
                FromLineLayerSelector.Focus();
                return;
            }

            if (AgainstLineLayer == null) {
                MessageBox.Show(this, Resources.Resource.CreateIntersectionPointsForm_ErrorMessage1, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                args.Cancel = true;
                AgainstLineLayerSelector.Focus();
                return;
            }

            if (OutputStorage == null) {
                MessageBox.Show(this, Resources.Resource.CreateIntersectionPointsForm_ErrorMessage2, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                args.Cancel = true;
                OutputStorageControl.Focus();
                return;
            }
        }

        /// <summary>
        /// Saves UI settings.
        /// </summary>
        public void SaveSettings(IDictionary<string, object> settings) {
            // Only the three boolean options are saved, not the layers or the output location.
            // IDictionary.Add throws ArgumentException if a key is already present, so the
            // dictionary must not contain these keys yet.
            settings.Add("AddToTheMap", OutputStorageControl.AddToTheMap);
            settings.Add("CreateSpatialIndex", OutputStorageControl.CreateSpatialIndex);
            settings.Add("PreferEndSnap", PreferEndSnapCheckBox.Checked);
        }

        /// <summary>
        /// Loads UI settings.
        /// </summary>
        public void LoadSettings(IDictionary<string, object> settings) {
            object item;
            // Each key is optional; a missing key keeps the designer default (true, true and
            // unchecked). Convert.ToBoolean accepts a bool or a "True"/"False" string and throws
            // FormatException on any other string.
            if (settings.TryGetValue("AddToTheMap", out item)) {
                OutputStorageControl.AddToTheMap = Convert.ToBoolean(item);
            }
            if (settings.TryGetValue("CreateSpatialIndex", out item)) {
                OutputStorageControl.CreateSpatialIndex = Convert.ToBoolean(item);
            }
            if (settings.TryGetValue("PreferEndSnap", out item)) {
                PreferEndSnapCheckBox.Checked = Convert.ToBoolean(item);
            }
        }
    }
}
