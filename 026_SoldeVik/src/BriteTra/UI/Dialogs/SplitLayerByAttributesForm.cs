/*
 * Collects the settings for splitting a feature layer by attribute values: the input layer, the
 * checked attribute fields, an output name, an output storage and a choice between the main and
 * additional radio buttons. InitializeForm hands the layer selector a filter. Picking a layer
 * refills the field list, and checking fields makes fieldsBox_ItemCheck rearrange the two radio
 * buttons. The radio handlers store the user's own preference in _manualUpdatingMode, but only
 * while _updatingControls is clear. OkClick validates everything before the dialog closes, and
 * SaveSettings and LoadSettings carry two output options through a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.Common.AL;
using SoldeVik.Common.UI;
using System.ComponentModel;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Utils.UI;
using System.Text;
using ObriNo.UI.Controls;
using Utils;

namespace BriteTra.UI.Dialogs
{
    internal class SplitLayerByAttributesForm : CommandDialogBase, IGuiSettings
    {
        public const string Name = "SplitLayerByAttributesForm";

        private const string AddToTheMapKey = "AddToTheMap";
        private const string CreateSpatialIndexKey = "CreateSpatialIndex";

        /// <summary>
        /// Set only while fieldsBox_ItemCheck rewrites the radio buttons. This makes the
        /// CheckedChanged handlers ignore those programmatic changes, so _manualUpdatingMode keeps
        /// the user's last choice.
        /// </summary>
        private bool _updatingControls;

        private IContainer components;
        private GroupBox _layerGroup;
        private LayerSelectorControl _layerSelector;
        private GroupBox _fieldsGroup;
        private Label _fieldsLabel;
        private StringComposerBox _fieldsBox;
        private GroupBox _outputGroup;
        private OutputStorageControl _outputSelector;
        private ToolTip _toolTip;
        private GroupBox _fileNameGroup;
        private Button _composeNameButton;
        private TextBox _fileName;
        private Label _fileNameLabel;
        private RadioButton _radioAdditional;
        private RadioButton _radioMain;

        /// <summary>
        /// True means the user last preferred the main radio button. It starts true, matching the
        /// designer's _radioMain.Checked = true, and is copied back onto the radios whenever the
        /// field count allows a free choice again.
        /// </summary>
        private Boolean _manualUpdatingMode = true;

        #region Properties

        /// <summary>
        /// Null when no layer is selected; OkClick relies on that to reject the dialog.
        /// </summary>
        public ILayer InputLayer { get { return _layerSelector.SelectedLayer; } }

        /// <summary>
        /// Список полей исходного слоя
        /// </summary>
        public List<string> FieldNames
        {
            get
            {
                // Builds a fresh list on each read from the checked items. It returns each field's
                // Name, not the alias shown as the item caption.
                List<string> fieldlist = new List<string>();
                foreach (ComboBoxItem<IField> item in _fieldsBox.CheckedItems)
                    fieldlist.Add(item.Value.Name);
                return fieldlist;
            }
        }

        /// <summary>
        /// Получить выходную папку и имя файла
        /// </summary>
        public string OutputTableName { get { return _fileName.Text; } }

        /// <summary>
        /// Получить выбранное место хранения
        /// </summary>
        public object OutputStorage { get { return _outputSelector.OutputStorage; } }
        /// <summary>
        /// ID справки окна
        /// </summary>
        public override int HelpId
        { get { return 16645; } }

        /// <summary>
        /// Добавлять ли результат на карту
        /// </summary>
        public bool AddToTheMap
        {
            get { return _outputSelector.AddToTheMap; }
            set { _outputSelector.AddToTheMap = value; }
        }

        public bool CreateSpatialIndex
        {
            get { return _outputSelector.CreateSpatialIndex; }
            set { _outputSelector.CreateSpatialIndex = value; }
        }

        public bool UseSelectedFeatures { get { return _layerSelector.UseSelectedFeatures; } }

        /// <summary>
        /// Reads and writes the same text box as OutputTableName, so a caller can prefill the name.
        /// </summary>
        public string OutputTextFileName { get { return _fileName.Text; }
            set { _fileName.Text = value; }
        }

        public bool PriorityToMain
        {
            get {
                return _radioMain.Checked;
            }
        }

        public bool PriorityToAdditional
        {
            get {
                return _radioAdditional.Checked;
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent must run first because it creates every control used below. Both
        /// text boxes then refresh their tooltip on each text change.
        /// </summary>
        public SplitLayerByAttributesForm()
        {
            InitializeComponent();
            _radioMain.Checked = _manualUpdatingMode;

            _fieldsBox.TextChanged += ControlTextChanged;

            _fileName.TextChanged += ControlTextChanged;

            _outputSelector.SaveDialogTitle = Resources.Resource.SplitLayerByAttributesForm_SaveDialogTitle;
            this._fieldsBox.ItemCheck += fieldsBox_ItemCheck;
        }

        #region Methods
        /// <summary>
        /// Call before showing the dialog. CheckInputLayer is passed as the filter that decides
        /// which layers the selector offers.
        /// </summary>
        public void InitializeForm(IMxDocument mxDoc)
        {
            _outputSelector.AddFilter(new GxWorkspaceFilter(), true);
            _layerSelector.Initialize(mxDoc, CheckInputLayer);
        }

        /// <summary>
        /// Checks run in a fixed order: layer, fields, name, storage, priority. The first failure
        /// shows its message, sets args.Cancel so the dialog stays open, focuses that control where
        /// one exists and returns, so each click shows at most one message.
        /// </summary>
        public override void OkClick(CancelEventArgs args)
        {
            ILayer layer = InputLayer;
            if (layer == null)
            {
                MessageBox.Show(this, Resources.Resource.CreateIntersectionPointsForm_ErrorMessage0, Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                args.Cancel = true;
                _layerSelector.Focus();
                return;
            }
            if (FieldNames.Count <= 0)
            {
                MessageBox.Show(this, Resources.Resource.SplitLayerByAttributesForm_ErrorMessage1, Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                args.Cancel = true;
                _fieldsBox.Focus();
                return;
            }
            if (string.IsNullOrEmpty(OutputTableName))
            {
                MessageBox.Show(this, Resources.Resource.SplitLayerByAttributesForm_ErrorMessage3, Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                args.Cancel = true;
                _fileName.Focus();
                return;
            }
            if (OutputStorage == null)
            {
                MessageBox.Show(this, Resources.Resource.CreateIntersectionPointsForm_ErrorMessage2, Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                args.Cancel = true;
                _outputSelector.Focus();
                return;
            }
            // Both radios can end up unchecked. For example, the user chose additional
            // (_manualUpdatingMode false) and then the count-greater-than-two branch of
            // fieldsBox_ItemCheck unchecks additional and sets main to false.
            if (!PriorityToMain && !PriorityToAdditional)
            {
                MessageBox.Show(this, Resources.Resource.SplitLayerByAttributesForm_ErrorMessage2, Resources.Resource.IxdaVanName,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                args.Cancel = true;
                return;
            }
            return;
        }

        private void layerSelector_SelectedLayerChanged(object sender, EventArgs e)
        {
            UpdateAttributeList();
        }

        /// <summary>
        /// Clears the list first so a layer change never keeps the old layer's fields. It leaves
        /// the list empty when the layer is null, invalid, or lacks a feature class or field
        /// collection.
        /// </summary>
        private void UpdateAttributeList()
        {
            _fieldsBox.Clear();
             // В выпадающий список заносим атрибутивные поля исходного слоя
            IFeatureLayer layer = (IFeatureLayer)_layerSelector.SelectedLayer;
            if (layer == null || !layer.Valid || layer.FeatureClass == null || layer.FeatureClass.Fields == null)
                return;
            IFields fields = layer.FeatureClass.Fields;
            for (int i = 0; i < fields.FieldCount; i++)
            {
                IField field = fields.get_Field(i);
                esriFieldType type = field.Type;
                // Only string, numeric, date, object ID and GUID fields are offered; geometry and
                // other types are skipped. Items are added unchecked with the alias as caption.
                if (type == esriFieldType.esriFieldTypeString ||
                    type == esriFieldType.esriFieldTypeDouble ||
                    type == esriFieldType.esriFieldTypeOID ||
                    type == esriFieldType.esriFieldTypeInteger ||
                    type == esriFieldType.esriFieldTypeDate ||
                    type == esriFieldType.esriFieldTypeGlobalID ||
                    type == esriFieldType.esriFieldTypeGUID ||
                    type == esriFieldType.esriFieldTypeSingle ||
                    type == esriFieldType.esriFieldTypeSmallInteger)
                    _fieldsBox.AddItem(new ComboBoxItem<IField>(field, field.AliasName), false);
            }
        }

        /// <summary>
        /// Accepts only layers that are valid and implement IFeatureLayer.
        /// </summary>
        private static bool CheckInputLayer(ILayer layer)
        {
            return layer.Valid && layer is IFeatureLayer;
        }

        /// <summary>
        /// Runs on the compose button click and overwrites any typed name. It joins the layer name
        /// and the checked field captions with underscores, so layer "Wells" with fields "Zone" and
        /// "Year" gives "Wells_Zone_Year". Without a layer no leading underscore appears, because
        /// the separator is added only after existing text.
        /// </summary>
        private void UpdateOutputFilename(object sender, EventArgs e)
        {
            var buf = new StringBuilder();
            if (InputLayer != null)
                buf.Append(InputLayer.Name);
            foreach (ComboBoxItem<IField> field in _fieldsBox.CheckedItems)
            {
                if (buf.Length > 0)
                    buf.Append("_");
                buf.Append(field.Capture);
            }

            _fileName.Text = buf.ToString();
        }
        #endregion

        /// <summary>
        /// Keeps the tooltip equal to the control's current text, so the full value can be read on
        /// hover.
        /// </summary>
        private void ControlTextChanged(object sender, EventArgs e)
        {
            _toolTip.SetToolTip((Control)sender, ((Control)sender).Text);
        }

        /// <summary>
        /// With no fields counted, the additional radio is enabled and the user's preference is
        /// restored. Checking a field forces main and disables additional. When a field is
        /// unchecked, a count of one or two re-enables additional and restores the preference.
        /// Above two, additional stays disabled only if the count exceeds two, and it is unchecked.
        /// </summary>
        private void fieldsBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            _updatingControls = true;

            try
            {
                var checkedItemsCount = _fieldsBox.CheckedItemsCount;

                if (checkedItemsCount == 0)
                {
                    _radioAdditional.Enabled = true;
                    _radioMain.Checked = _manualUpdatingMode;
                    _radioAdditional.Checked = !_manualUpdatingMode;

                }
                else if (checkedItemsCount >= 1)
                {
                    if (e.NewValue == CheckState.Checked){
                        _radioAdditional.Enabled = false;
                        _radioMain.Checked = true;
                        _radioAdditional.Checked = false;
                    }
                    else
                    {
                            
                        if (checkedItemsCount == 1){
                            _radioAdditional.Enabled = true;
                            _radioMain.Checked = _manualUpdatingMode;
                            _radioAdditional.Checked = !_manualUpdatingMode;
                        }
                        else if (checkedItemsCount > 1){
                            _radioAdditional.Enabled = checkedItemsCount == 2;
                            _radioAdditional.Checked = checkedItemsCount == 2 ? !_manualUpdatingMode : false;
                            _radioMain.Checked = _manualUpdatingMode;
                        }
                    }
                }
            }
            finally
            {
                // Reset in finally so an exception while updating cannot leave the radio handlers
                // permanently muted.
                _updatingControls = false;
            }
        }

        private void RadioButtonChanged(object sender, EventArgs e)
        {
            if (_updatingControls) return;
            // The main radio's state becomes the preference directly.
            _manualUpdatingMode = ((RadioButton)sender).Checked;
        }

        private void RadioButtonAddchanged(object sender, EventArgs e)
        {
            if (_updatingControls) return;
            // Inverted because a checked additional radio means main is not preferred.
            _manualUpdatingMode = !((RadioButton)sender).Checked;
        }

        public void SaveSettings(IDictionary<string, object> settings)
        {
            // Keys match those read back in LoadSettings.
            settings.Add("AddToTheMap", _outputSelector.AddToTheMap);
            settings.Add("CreateSpatialIndex", _outputSelector.CreateSpatialIndex);
        }

        public void LoadSettings(IDictionary<string, object> settings)
        {
            object val;
            // A missing key leaves the designer default, which is true for both options.
            // Convert.ToBoolean accepts a stored bool or a string such as "True".
            if (settings.TryGetValue("AddToTheMap", out val)) _outputSelector.AddToTheMap = Convert.ToBoolean(val); 
            if (settings.TryGetValue("CreateSpatialIndex", out val)) _outputSelector.CreateSpatialIndex = Convert.ToBoolean(val);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup in which texts and layout come from the resource manager using
        /// names fetched from ResManager. It also wires the SelectedLayerChanged, radio
        /// CheckedChanged and compose button Click handlers and sets the defaults: main checked,
        /// and AddToTheMap and CreateSpatialIndex true.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SplitLayerByAttributesForm));
            this._layerGroup = new GroupBox();
            this._layerSelector = new LayerSelectorControl();
            this._fieldsGroup = new GroupBox();
            this._fileNameGroup = new GroupBox();
            this._radioAdditional = new RadioButton();
            this._radioMain = new RadioButton();
            this._composeNameButton = new Button();
            this._fileName = new TextBox();
            this._fileNameLabel = new Label();
            this._fieldsBox = new StringComposerBox();
            this._fieldsLabel = new Label();
            this._outputGroup = new GroupBox();
            this._outputSelector = new OutputStorageControl();
            this._toolTip = new ToolTip(this.components);
            this._layerGroup.SuspendLayout();
            this._fieldsGroup.SuspendLayout();
            this._fileNameGroup.SuspendLayout();
            this._outputGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, ResManager.ResManager.GetString(29999));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, ResManager.ResManager.GetString(29979));
            // 
            // _cancelButton
            // 
            this._cancelButton.CausesValidation = false;
            resources.ApplyResources(this._cancelButton, ResManager.ResManager.GetString(29969));
            // 
            // _layerGroup
            // 
            resources.ApplyResources(this._layerGroup, ResManager.ResManager.GetString(29955));
            this._layerGroup.Controls.Add(this._layerSelector);
            this._layerGroup.Name = ResManager.ResManager.GetString(29955);
            this._layerGroup.TabStop = false;
            // 
            // _layerSelector
            // 
            resources.ApplyResources(this._layerSelector, ResManager.ResManager.GetString(29939));
            this._layerSelector.Name = ResManager.ResManager.GetString(29939);
            this._layerSelector.SelectFeatureLayers = true;
            this._layerSelector.SelectGraphicLayers = false;
            this._layerSelector.SelectedLayerChanged += new EventHandler(this.layerSelector_SelectedLayerChanged);
            // 
            // _fieldsGroup
            // 
            resources.ApplyResources(this._fieldsGroup, ResManager.ResManager.GetString(29927));
            this._fieldsGroup.Controls.Add(this._fileNameGroup);
            this._fieldsGroup.Controls.Add(this._fieldsBox);
            this._fieldsGroup.Controls.Add(this._fieldsLabel);
            this._fieldsGroup.Name = ResManager.ResManager.GetString(29927);
            this._fieldsGroup.TabStop = false;
            // 
            // _fileNameGroup
            // 
            this._fileNameGroup.Controls.Add(this._radioAdditional);
            this._fileNameGroup.Controls.Add(this._radioMain);
            this._fileNameGroup.Controls.Add(this._composeNameButton);
            this._fileNameGroup.Controls.Add(this._fileName);
            this._fileNameGroup.Controls.Add(this._fileNameLabel);
            resources.ApplyResources(this._fileNameGroup, ResManager.ResManager.GetString(29897));
            this._fileNameGroup.Name = ResManager.ResManager.GetString(29897);
            this._fileNameGroup.TabStop = false;
            // 
            // _radioAdditional
            // 
            resources.ApplyResources(this._radioAdditional, ResManager.ResManager.GetString(29895));
            this._radioAdditional.Name = ResManager.ResManager.GetString(29895);
            this._radioAdditional.TabStop = true;
            this._radioAdditional.UseVisualStyleBackColor = true;
            this._radioAdditional.CheckedChanged += new EventHandler(this.RadioButtonAddchanged);
            // 
            // _radioMain
            // 
            resources.ApplyResources(this._radioMain, ResManager.ResManager.GetString(29857));
            this._radioMain.Checked = true;
            this._radioMain.Name = ResManager.ResManager.GetString(29857);
            this._radioMain.TabStop = true;
            this._radioMain.UseVisualStyleBackColor = true;
            this._radioMain.CheckedChanged += new EventHandler(this.RadioButtonChanged);
            // 
            // _composeNameButton
            // 
            resources.ApplyResources(this._composeNameButton, ResManager.ResManager.GetString(29824));
            this._composeNameButton.BackgroundImage = Properties.Resources.dcw;
            this._composeNameButton.Name = ResManager.ResManager.GetString(29824);
            this._toolTip.SetToolTip(this._composeNameButton, resources.GetString(ResManager.ResManager.GetString(29812)));
            this._composeNameButton.UseVisualStyleBackColor = true;
            this._composeNameButton.Click += new EventHandler(this.UpdateOutputFilename);
            // 
            // _fileName
            // 
            resources.ApplyResources(this._fileName, ResManager.ResManager.GetString(29776));
            this._helpProvider.SetHelpString(this._fileName, resources.GetString(ResManager.ResManager.GetString(29764)));
            this._fileName.Name = ResManager.ResManager.GetString(29776);
            // 
            // _fileNameLabel
            // 
            resources.ApplyResources(this._fileNameLabel, ResManager.ResManager.GetString(29735));
            this._fileNameLabel.Name = ResManager.ResManager.GetString(29735);
            // 
            // _fieldsBox
            // 
            resources.ApplyResources(this._fieldsBox, ResManager.ResManager.GetString(29726));
            this._fieldsBox.DropDownHeight = 1;
            this._fieldsBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._fieldsBox.FormattingEnabled = true;
            this._fieldsBox.Name = ResManager.ResManager.GetString(29726);
            this._fieldsBox.Separator = ResManager.ResManager.GetString(29698);
            // 
            // _fieldsLabel
            // 
            resources.ApplyResources(this._fieldsLabel, ResManager.ResManager.GetString(29697));
            this._fieldsLabel.Name = ResManager.ResManager.GetString(29697);
            // 
            // _outputGroup
            // 
            resources.ApplyResources(this._outputGroup, ResManager.ResManager.GetString(30712));
            this._outputGroup.Controls.Add(this._outputSelector);
            this._outputGroup.Name = ResManager.ResManager.GetString(30712);
            this._outputGroup.TabStop = false;
            // 
            // _outputSelector
            // 
            this._outputSelector.AddToTheMap = true;
            resources.ApplyResources(this._outputSelector, ResManager.ResManager.GetString(30696));
            this._outputSelector.CreateSpatialIndex = true;
            this._outputSelector.Name = ResManager.ResManager.GetString(30696);
            this._outputSelector.SelectWorkspace = true;
            // 
            // SplitLayerByAttributesForm
            // 
            resources.ApplyResources(this, ResManager.ResManager.GetString(30683));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._layerGroup);
            this.Controls.Add(this._fieldsGroup);
            this.Controls.Add(this._outputGroup);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Name = ResManager.ResManager.GetString(30685);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._outputGroup, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._fieldsGroup, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._layerGroup, 0);
            this._layerGroup.ResumeLayout(false);
            this._fieldsGroup.ResumeLayout(false);
            this._fieldsGroup.PerformLayout();
            this._fileNameGroup.ResumeLayout(false);
            this._fileNameGroup.PerformLayout();
            this._outputGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
