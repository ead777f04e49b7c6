/*
 * Dialog for picking a feature layer and the options for finding multipart features: whether to
 * select the features found, and whether to write a label field whose name is typed in a text box.
 * The caller sets Map and may set FeatureLayer before showing the dialog; a layer set before the
 * window handle exists is held in _layer and applied in OnShown, which then runs UpdateForm.
 * UpdateForm runs again each time the selector moves to a different layer, and enables or disables
 * options from the layer's selectability, its current selection count and whether its workspace
 * allows adding a field. OkClick checks the choices through CheckData and cancels the OK when no
 * option is chosen or the check throws; the caller then reads the results through the properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using BriteTra.UI.Controls;

namespace BriteTra.UI.Dialogs
{
    internal class FindMultiPartForm : CommandDialogBase
    {
        public const string Id = nameof(FindMultiPartForm);
        /// <summary>
        /// Default text placed in the field name box by the constructor.
        /// </summary>
        private const string LabelFormat_Parts = "Parts";

        /// <summary>
        /// Layer waiting to be applied, and afterwards the last layer UpdateForm ran for; the
        /// selection handler compares against it to skip repeat refreshes.
        /// </summary>
        private IFeatureLayer _layer;
        private IMap _map;
        private IContainer components;

        #region Properties

        public IFeatureLayer FeatureLayer
        {
            get { return featureLayerComboBox.SelectedObject; }
            // Before the handle exists the selector cannot take the value yet, so it is parked in
            // _layer until OnShown.
            set
            {
                if (IsHandleCreated)
                    featureLayerComboBox.SelectedObject = value;
                else
                    _layer = value;
            }
        }

        public string FieldName
        {
            get { return txt_fieldName.Text.Trim(); }
            set { txt_fieldName.Text = value; }
        }

        public bool FilterSelectedFeatures
        {
            get { return chk_labelHoles.Checked; }
            set { chk_labelHoles.Checked = value; }
        }

        public bool LabelPartsAsHoles
        {
            get { return chk_useSelectedFeatures.Checked; }
        }

        public bool SelectMultiPartFeatures
        {
            get { return chk_selectFoundFeatures.Checked; }
        }

        public bool AddLabelField
        {
            get { return chk_addLabelField.Checked; }
        }

        public bool SelectSubPartCount
        {
            get { return chk_selectLayerParts.Checked; }
        }

        public IMap Map
        {
            get { return _map; }
            // The selector gets the same map, so Map must be set before a layer is chosen from it.
            set
            {
                _map = value;
                featureLayerComboBox.Map = _map;
            }
        }

        #endregion

        public FindMultiPartForm()
        {
            InitializeComponent();
            this.chk_selectLayerParts.DataBindings.Add("Text", this.chk_selectFoundFeatures, "Checked").DataSourceUpdateMode = DataSourceUpdateMode.Never;
            // The parts box mirrors the select-found box; DataSourceUpdateMode.Never keeps clicks
            // on the mirror from writing back to the source.
            this.chk_selectLayerParts.DataBindings.Add("Checked", this.chk_selectFoundFeatures, "Checked").DataSourceUpdateMode = DataSourceUpdateMode.Never;
            this.lbl_selectInfo.DataBindings.Add("Text", this.chk_useSelectedFeatures, "Text").DataSourceUpdateMode = DataSourceUpdateMode.Never;
            this.txt_fieldName.DataBindings.Add("Text", this.chk_addLabelField, "Checked");
            this.txt_fieldName.Text = LabelFormat_Parts;
        }
        public override int HelpId { get { return 0; } }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Applies the parked layer, then calls UpdateForm directly because the selection
            // handler returns early when _layer already equals the selected layer.
            featureLayerComboBox.SelectedObject = _layer;
            UpdateForm();
        }

        #region Form actions

        /// <summary>
        /// Setting args.Cancel refuses the OK; any exception from the checks is shown to the user
        /// and also cancels instead of escaping.
        /// </summary>
        public override void OkClick(CancelEventArgs args)
        {
            try
            {
                if (!CheckData())
                    args.Cancel = true;
            }
            catch(Exception ex)
            {
                args.Cancel = true;
                MessageBox.Show(this, 
                    ex.Message, 
                    Resources.Resource.IxdaVanName,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes "selected of total" into the label and lets the use-selected box be ticked only
        /// when something is selected; for 3 selected of 120 the label shows both numbers, the box
        /// is enabled and the result is true.
        /// </summary>
        private bool UpdateSelectionInfo()
        {
            IFeatureLayer layer = this.FeatureLayer;
            int selectionCount, featureCount;
            GetSelectionInfo(layer, out selectionCount, out featureCount);
            this.lbl_selectInfo.Text = string.Format(Resources.Resource.FindMultiPart_FeaturesSelected, selectionCount, featureCount);
            chk_useSelectedFeatures.Enabled = selectionCount > 0;
            return selectionCount > 0;
        }

        /// <summary>
        /// With a selection present and select-found ticked, asks whether the current selection may
        /// be replaced; answering No unticks select-found. Without a selection it only refreshes
        /// the label.
        /// </summary>
        private void HandleNoSelectionCheckChange()
        {
            if (!UpdateSelectionInfo() || !this.chk_selectFoundFeatures.Checked)
                return;
            if (MessageBox.Show(this, Resources.Resource.FindMultiPart_AskForChangeSelection,
                Resources.Resource.IxdaVanName, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.No)
                chk_selectFoundFeatures.Checked = false;
        }

        private bool CheckData()
        {
            // At least one output, selecting or labelling, must be chosen or there is nothing to
            // do.
            if (!this.chk_selectFoundFeatures.Checked
                && !this.chk_addLabelField.Checked)
            {
                MessageBox.Show(this, Resources.Resource.FindMultiPart_ChooseOptionMessage,
                    Resources.Resource.IxdaVanName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            IDataset ds = (IDataset)FeatureLayer.FeatureClass;
            return true;
        }

        /// <summary>
        /// Layers that are not attribute tables give null here, which the overload reports as zero
        /// and zero.
        /// </summary>
        private void GetSelectionInfo(ILayer layer, out int selectionCount, out int featureCount)
        {
            GetSelectionInfo(layer as IAttributeTable, out selectionCount, out featureCount);
        }

        private void GetSelectionInfo(IAttributeTable table, out int selectionCount, out int featureCount)
        {
            // Counts start at zero so early returns and swallowed failures still leave defined
            // values; if the selection read fails after RowCount, featureCount keeps its value and
            // selectionCount stays 0.
            selectionCount = featureCount = 0;
            if (table == null)
                return;
            try
            {
                var attTable = table.AttributeTable;
                if (attTable != null)
                    featureCount = attTable.RowCount(null);
                var selTable = table as ITableSelection;
                if (selTable != null)
                {
                    var selSet = selTable.SelectionSet;
                    if (selSet != null)
                        selectionCount = selSet.Count;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event wrapper for the select-found box's CheckedChanged, so ticking it raises the same
        /// prompt.
        /// </summary>
        private void HandleNoSelectionCheckChange(object sender, EventArgs e)
        {
            HandleNoSelectionCheckChange();
        }

        private void featureLayerComboBox_SelectedItemChanged(object sender, EventArgs e)
        {
            // Reference comparison stops a repeat notification for the same layer from rerunning
            // UpdateForm and its prompts.
            if (ReferenceEquals(_layer, FeatureLayer))
                return;
            _layer = FeatureLayer;
            UpdateForm();
        }

        private void UpdateForm()
        {
            var seleceted = FeatureLayer;
            // Non-selectable layers cannot have found features selected, so that option is
            // switched off and cleared.
            if (seleceted.Selectable)
            {
                chk_selectFoundFeatures.Enabled = true;
                // With nothing selected, selecting the found features disturbs no existing
                // selection, so the option is turned on by default.
                if (!UpdateSelectionInfo())
                    chk_selectFoundFeatures.Checked = true;
            }
            else
            {
                chk_selectFoundFeatures.Enabled = false;
                chk_selectFoundFeatures.Checked = false;
            }
            // Runs the prompt after the default above, so a layer that already has a selection
            // asks before select-found stays ticked.
            HandleNoSelectionCheckChange();
            var ds = seleceted.FeatureClass as IDataset;
            bool canAdd;
            // Labelling needs both a workspace that reports it can add fields and a dataset that
            // is not read-only; otherwise the option is cleared and locked.
            if (ds.Workspace.TryGetCanAddField(out canAdd)
                && canAdd
                && !DatasetUtils.IsReadOnly(ds))
            {
                chk_addLabelField.Checked = true;
                chk_addLabelField.Enabled = true;
            }
            else
            {
                chk_addLabelField.Checked = false;
                chk_addLabelField.Enabled = false;
            }
            // When neither option can be used the user is told, though the dialog stays open.
            if (!chk_addLabelField.Enabled
                && !chk_selectFoundFeatures.Enabled)
            {
                MessageBox.Show(this, Resources.Resource.FindMultiPart_NoAvailableOptions,
                    Resources.Resource.IxdaVanName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region Windows Forms Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, text and help keys come from the form's resource file; each SetChildIndex(…, 0)
        /// moves a control to the front, so the parameters group, moved last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindMultiPartForm));
            this.txt_fieldName = new System.Windows.Forms.TextBox();
            this.chk_labelHoles = new System.Windows.Forms.CheckBox();
            this.chk_selectFoundFeatures = new System.Windows.Forms.CheckBox();
            this.chk_selectLayerParts = new System.Windows.Forms.CheckBox();
            this.chk_addLabelField = new System.Windows.Forms.CheckBox();
            this.lbl_selectInfo = new System.Windows.Forms.Label();
            this.chk_useSelectedFeatures = new System.Windows.Forms.CheckBox();
            this.grp_parameters = new System.Windows.Forms.GroupBox();
            this.featureLayerComboBox = new BriteTra.UI.Controls.FeatureLayerSelector();
            this.checkboxesGroup = new System.Windows.Forms.GroupBox();
            var t_grp_parameters = this.grp_parameters;
            var t_checkboxesGroup = this.checkboxesGroup;
            t_grp_parameters.SuspendLayout();
            t_checkboxesGroup.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_helpButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_okButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_cancelButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            resources.ApplyResources(this.txt_fieldName, "txt_fieldName");
            this._helpProvider.SetHelpKeyword(this.txt_fieldName, resources.GetString("txt_fieldName.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.txt_fieldName, (System.Windows.Forms.HelpNavigator)resources.GetObject("txt_fieldName.HelpNavigator"));
            this._helpProvider.SetHelpString(this.txt_fieldName, resources.GetString("txt_fieldName.HelpString"));
            this.txt_fieldName.Name = "txt_fieldName";
            resources.ApplyResources(this.chk_labelHoles, "chk_labelHoles");
            this._helpProvider.SetHelpKeyword(this.chk_labelHoles, resources.GetString("chk_labelHoles.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.chk_labelHoles, (System.Windows.Forms.HelpNavigator)resources.GetObject("chk_labelHoles.HelpNavigator"));
            this._helpProvider.SetHelpString(this.chk_labelHoles, resources.GetString("chk_labelHoles.HelpString"));
            this.chk_labelHoles.Name = "chk_labelHoles";
            this.chk_labelHoles.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.chk_selectFoundFeatures, "chk_selectFoundFeatures");
            this._helpProvider.SetHelpKeyword(this.chk_selectFoundFeatures, resources.GetString("chk_selectFoundFeatures.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.chk_selectFoundFeatures, (System.Windows.Forms.HelpNavigator)resources.GetObject("chk_selectFoundFeatures.HelpNavigator"));
            this._helpProvider.SetHelpString(this.chk_selectFoundFeatures, resources.GetString("chk_selectFoundFeatures.HelpString"));
            this.chk_selectFoundFeatures.Name = "chk_selectFoundFeatures";
            this.chk_selectFoundFeatures.UseVisualStyleBackColor = true;
            this.chk_selectFoundFeatures.CheckedChanged += new System.EventHandler(this.HandleNoSelectionCheckChange);
            resources.ApplyResources(this.chk_selectLayerParts, "chk_selectLayerParts");
            this._helpProvider.SetHelpKeyword(this.chk_selectLayerParts, resources.GetString("chk_selectLayerParts.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.chk_selectLayerParts, (System.Windows.Forms.HelpNavigator)resources.GetObject("chk_selectLayerParts.HelpNavigator"));
            this._helpProvider.SetHelpString(this.chk_selectLayerParts, resources.GetString("chk_selectLayerParts.HelpString"));
            this.chk_selectLayerParts.Name = "chk_selectLayerParts";
            this.chk_selectLayerParts.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.chk_addLabelField, "chk_addLabelField");
            this._helpProvider.SetHelpKeyword(this.chk_addLabelField, resources.GetString("chk_addLabelField.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.chk_addLabelField, (System.Windows.Forms.HelpNavigator)resources.GetObject("chk_addLabelField.HelpNavigator"));
            this._helpProvider.SetHelpString(this.chk_addLabelField, resources.GetString("chk_addLabelField.HelpString"));
            this.chk_addLabelField.Name = "chk_addLabelField";
            this.chk_addLabelField.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.lbl_selectInfo, "lbl_selectInfo");
            this._helpProvider.SetHelpKeyword(this.lbl_selectInfo, resources.GetString("lbl_selectInfo.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.lbl_selectInfo, (System.Windows.Forms.HelpNavigator)resources.GetObject("lbl_selectInfo.HelpNavigator"));
            this._helpProvider.SetHelpString(this.lbl_selectInfo, resources.GetString("lbl_selectInfo.HelpString"));
            this.lbl_selectInfo.Name = "lbl_selectInfo";
            resources.ApplyResources(this.chk_useSelectedFeatures, "chk_useSelectedFeatures");
            this._helpProvider.SetHelpKeyword(this.chk_useSelectedFeatures, resources.GetString("chk_useSelectedFeatures.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.chk_useSelectedFeatures, (System.Windows.Forms.HelpNavigator)resources.GetObject("chk_useSelectedFeatures.HelpNavigator"));
            this._helpProvider.SetHelpString(this.chk_useSelectedFeatures, resources.GetString("chk_useSelectedFeatures.HelpString"));
            this.chk_useSelectedFeatures.Name = "chk_useSelectedFeatures";
            this.chk_useSelectedFeatures.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.grp_parameters, "grp_parameters");
            t_grp_parameters.Controls.Add(this.lbl_selectInfo);
            t_grp_parameters.Controls.Add(this.featureLayerComboBox);
            t_grp_parameters.Controls.Add(this.chk_useSelectedFeatures);
            t_grp_parameters.Controls.Add(this.chk_labelHoles);
            this._helpProvider.SetHelpKeyword(t_grp_parameters, resources.GetString("grp_parameters.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(t_grp_parameters, (System.Windows.Forms.HelpNavigator)resources.GetObject("grp_parameters.HelpNavigator"));
            this._helpProvider.SetHelpString(t_grp_parameters, resources.GetString("grp_parameters.HelpString"));
            t_grp_parameters.Name = "grp_parameters";
            t_grp_parameters.TabStop = false;
            resources.ApplyResources(this.featureLayerComboBox, "featureLayerComboBox");
            this.featureLayerComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._helpProvider.SetHelpKeyword(this.featureLayerComboBox, resources.GetString("featureLayerComboBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.featureLayerComboBox, (System.Windows.Forms.HelpNavigator)resources.GetObject("featureLayerComboBox.HelpNavigator"));
            this._helpProvider.SetHelpString(this.featureLayerComboBox, resources.GetString("featureLayerComboBox.HelpString"));
            this.featureLayerComboBox.Name = "featureLayerComboBox";
            this.featureLayerComboBox.SelectedItemChanged += new System.EventHandler(this.featureLayerComboBox_SelectedItemChanged);
            resources.ApplyResources(this.checkboxesGroup, "checkboxesGroup");
            t_checkboxesGroup.Controls.Add(this.chk_addLabelField);
            t_checkboxesGroup.Controls.Add(this.chk_selectLayerParts);
            t_checkboxesGroup.Controls.Add(this.txt_fieldName);
            t_checkboxesGroup.Controls.Add(this.chk_selectFoundFeatures);
            this._helpProvider.SetHelpKeyword(t_checkboxesGroup, resources.GetString("checkboxesGroup.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(t_checkboxesGroup, (System.Windows.Forms.HelpNavigator)resources.GetObject("checkboxesGroup.HelpNavigator"));
            this._helpProvider.SetHelpString(t_checkboxesGroup, resources.GetString("checkboxesGroup.HelpString"));
            t_checkboxesGroup.Name = "checkboxesGroup";
            t_checkboxesGroup.TabStop = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(t_grp_parameters);
            this.Controls.Add(t_checkboxesGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, (System.Windows.Forms.HelpNavigator)resources.GetObject("$this.HelpNavigator"));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.KeyPreview = true;
            this.Name = "FindMultiPartForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(checkboxesGroup, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(t_grp_parameters, 0);
            t_grp_parameters.ResumeLayout(false);
            t_grp_parameters.PerformLayout();
            checkboxesGroup.ResumeLayout(false);
            checkboxesGroup.PerformLayout();
            base.ResumeLayout(false);
        }

        #endregion

        private TextBox txt_fieldName;
        public CheckBox chk_labelHoles;
        private CheckBox chk_selectFoundFeatures;
        private CheckBox chk_selectLayerParts;
        private CheckBox chk_addLabelField;
        private Label lbl_selectInfo;
        /// <summary>
        /// Layer selector bound to Map; its SelectedItemChanged event drives UpdateForm.
        /// </summary>
        private FeatureLayerSelector featureLayerComboBox;
        private CheckBox chk_useSelectedFeatures;
        private GroupBox grp_parameters;
        private GroupBox checkboxesGroup;
    }
}
