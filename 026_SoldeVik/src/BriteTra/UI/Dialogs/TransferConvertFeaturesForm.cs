/*
 * Provides a dialog where the user picks an original feature layer and an output layer from one
 * map. The dialog shows how many original rows are selected, lets the user choose whether to keep
 * original OIDs, and offers an optional reference field of the output layer. Showing the form and
 * every change of original layer run InitOptions. InitOptions resets the options, installs a new
 * output-layer filter, and refreshes the count label and the field list. Changing the output layer
 * refreshes the field list alone. Callers read the choices through the properties, and OkClick
 * rejects the dialog when no output layer is chosen.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using BriteTra.Resources;
using BriteTra.UI.Controls;

namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// 面向对象信息转换窗体。
    /// </summary>
    internal class TransferConvertFeaturesForm : CommandDialogBase
    {
        /// <summary>
        /// Hides the inherited Control.Name member with a constant of the same text; the designer
        /// code therefore writes base.Name to set the control's actual name.
        /// </summary>
        public new const string Name = @"TransferConvertFeaturesForm";

        private IMap _map;
        /// <summary>
        /// 地图。
        /// </summary>
        public IMap Map
        {
            get { return _map; }
            // Forwards the map to both selectors; nothing else in this form sets their Map.
            set
            {
                _map = value;
                _outLayerSelector.Map = _map;
                _orgLayerSelector.Map = _map;
            }
        }

        /// <summary>
        /// 原始图层。
        /// </summary>
        public IFeatureLayer OrgLayer
        {
            // Read straight from the selector, so it always reflects the current choice rather
            // than a stored copy.
            get { return _orgLayerSelector.SelectedObject; }
            set { _orgLayerSelector.SelectedObject = value; }
        }

        /// <summary>
        /// 输出图层。
        /// </summary>
        public IFeatureLayer OutLayer
        {
            // There is no setter: the output layer can only be chosen through the selector, whose
            // filter InitOptions replaces.
            get { return _outLayerSelector.SelectedObject; }
        }

        /// <summary>
        /// 是否保留输出要素的原OID。
        /// </summary>
        public bool KeepOriginalFeatureOid
        {
            get
            {
                // InitOptions and UpdateSelectedLabel overwrite this box's state, so a user's
                // choice is lost whenever the form is shown or the original layer changes.
                return _keepOidCheckBox.Checked;
            }
        }

        /// <summary>
        /// 参考字段。
        /// </summary>
        public string ReferenceField
        {
            get
            {
                // SelectedItem is null right after UpdateFields rebuilds the list, so this returns
                // null until the user picks again, just as it does for the None entry; the None
                // sentinel is matched by reference.
                object obj = _fieldComboBox.SelectedItem;
                if (obj == null || obj == _FieldItem._NoneItem)
                    return null;

                _FieldItem item = obj as _FieldItem;
                if (item == null)
                    return null;

                return item.FieldName;
            }
        }

        /// <summary>
        /// 帮助文档编号。
        /// </summary>
        public override int HelpId
        {
            get
            {
                return 14500;
            }
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferConvertFeaturesForm"/> class.
        /// </summary>
        public TransferConvertFeaturesForm()
        {
            InitializeAssistant();
        }

        #endregion

        /// <summary>
        /// Running InitOptions on show means it sees whatever Map and OrgLayer the caller assigned
        /// after construction.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _orgLayerSelector.SelectedObject = OrgLayer;
            InitOptions();
        }

        /// <summary>
        /// A new original layer changes which output layers pass the filter, so the whole option
        /// set is rebuilt.
        /// </summary>
        private void _orgLayerSelector_SelectedItemChanged(object sender, EventArgs e)
        {
            InitOptions();
        }

        private void InitOptions()
        {
            // Clears the keep-OID box first; UpdateSelectedLabel below sets its final state from
            // the selection count.
            _keepOidCheckBox.Enabled = _keepOidCheckBox.Checked = false;
            // A new filter object captures the current original layer, and its Accept method is
            // passed as the delegate.
            _outLayerSelector.Filter = new _OutputLayerFilter(OrgLayer).Accept;
            IFeatureLayer layer = _outLayerSelector.SelectedObject;
            // Both controls are enabled only when the selector holds a layer after the new filter
            // is assigned; with no layer they stay disabled.
            _outLayerSelector.Enabled = _fieldComboBox.Enabled = layer != null;
            UpdateSelectedLabel();
            UpdateFields();
        }

        /// <summary>
        /// Only the field list depends on the output layer, so the other options are left as they
        /// are.
        /// </summary>
        private void _outLayerSelector_SelectedItemChanged(object sender, EventArgs e)
        {
            UpdateFields();
        }

        private void UpdateSelectedLabel()
        {
            int selected;
            int count;

            // Outputs the selected-row count and the total row count of the original layer, which
            // is passed as an attribute table and is null if it is not one.
            TableUtils.GetRowsCount(OrgLayer as IAttributeTable, out selected, out count);

            // For example, 3 selected rows out of 120 fill the resource template with 3 and 120,
            // in that order.
            _selectedLabel.Text = string.Format(Resource.TransferConvertForm_SelectedLabel, selected, count);

            // Keeping OIDs is offered, and ticked by default, only when at least one row is
            // selected; with 0 selected the box is disabled and unticked.
            _keepOidCheckBox.Enabled = _keepOidCheckBox.Checked = selected > 0;
        }

        private void UpdateFields()
        {
            try
            {
                // BeginUpdate stops the combo from redrawing while it is cleared and refilled; the
                // finally block pairs it with EndUpdate even if reading the fields throws.
                _fieldComboBox.BeginUpdate();
                _fieldComboBox.Items.Clear();

                // The None sentinel is always added first, so the list is never empty, even
                // without an output layer.
                _fieldComboBox.Items.Add(_FieldItem._NoneItem);

                IFeatureLayer layer = _outLayerSelector.SelectedObject;
                if (layer != null)
                {
                    foreach (IField field in layer.FeatureClass.Fields.GetFields())
                    {
                        // Only editable fields of type integer, single, double or string are
                        // offered; small-integer, date, OID, geometry and other types are skipped.
                        if (field.Editable && (field.Type == esriFieldType.esriFieldTypeInteger || field.Type == esriFieldType.esriFieldTypeSingle || field.Type == esriFieldType.esriFieldTypeDouble || field.Type == esriFieldType.esriFieldTypeString))
                            _fieldComboBox.Items.Add(new _FieldItem(field));
                    }
                }
            }
            finally
            {
                _fieldComboBox.EndUpdate();
                // Runs after each rebuild, including one that failed part way.
                _fieldComboBox.AdjustDropDownWidthByItems();
            }
        }

        /// <summary>
        /// Overridable Event-Handlers 
        /// Confirm user input when ok clicked
        /// </summary>
        /// <param name="args"></param>
        public override void OkClick(CancelEventArgs args)
        {
            // Setting Cancel tells the caller not to accept the dialog, and the warning explains
            // that an output layer is required.
            if (OutLayer == null)
            {
                args.Cancel = true;
                MessageBox.Show(this, Resource.TransferConvertCmd_ChooseOutputLayer, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only when disposing from code, then lets the base
            // dispose the form.
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Assistant Designer code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// 
        /// Manual changes post-Assistant have been made.  Do not regenerate with Assistant!
        /// </summary>
        private void InitializeAssistant()
        {
            // Layout, text and help values for each control are read from the form's localized
            // resources by control name.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferConvertFeaturesForm));
            this._gbOutLayer = new System.Windows.Forms.GroupBox();
            this._fieldLabel = new System.Windows.Forms.Label();
            this._fieldComboBox = new System.Windows.Forms.ComboBox();
            this._gbOrgLayer = new System.Windows.Forms.GroupBox();
            this._selectedLabel = new System.Windows.Forms.Label();
            this._keepOidCheckBox = new System.Windows.Forms.CheckBox();
            this._outLayerSelector = new BriteTra.UI.Controls.FeatureLayerSelector();
            this._orgLayerSelector = new BriteTra.UI.Controls.FeatureLayerSelector();
            // Layout is suspended for both group boxes and the form while the controls are built,
            // and resumed at the end.
            this._gbOutLayer.SuspendLayout();
            this._gbOrgLayer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            // Each control's help keyword, navigator and string come from resource entries named
            // after that control.
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            // Lets the Cancel button close the dialog without first validating the focused
            // control.
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            // 
            // _gbOutLayer
            // 
            resources.ApplyResources(this._gbOutLayer, "_gbOutLayer");
            this._gbOutLayer.Controls.Add(this._outLayerSelector);
            this._gbOutLayer.Controls.Add(this._fieldLabel);
            this._gbOutLayer.Controls.Add(this._fieldComboBox);
            this._helpProvider.SetHelpKeyword(this._gbOutLayer, resources.GetString("_gbOutLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._gbOutLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_gbOutLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._gbOutLayer, resources.GetString("_gbOutLayer.HelpString"));
            this._gbOutLayer.Name = "_gbOutLayer";
            this._gbOutLayer.TabStop = false;
            // 
            // _fieldLabel
            // 
            resources.ApplyResources(this._fieldLabel, "_fieldLabel");
            this._helpProvider.SetHelpKeyword(this._fieldLabel, resources.GetString("_fieldLabel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._fieldLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_fieldLabel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._fieldLabel, resources.GetString("_fieldLabel.HelpString"));
            this._fieldLabel.Name = "_fieldLabel";
            // 
            // _fieldComboBox
            // 
            resources.ApplyResources(this._fieldComboBox, "_fieldComboBox");
            this._fieldComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._fieldComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            // DropDownList restricts the choice to listed items, so ReferenceField only ever sees
            // a _FieldItem, the sentinel or nothing.
            this._fieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._fieldComboBox.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._fieldComboBox, resources.GetString("_fieldComboBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._fieldComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_fieldComboBox.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._fieldComboBox, resources.GetString("_fieldComboBox.HelpString"));
            this._fieldComboBox.Name = "_fieldComboBox";
            // 
            // _gbOrgLayer
            // 
            resources.ApplyResources(this._gbOrgLayer, "_gbOrgLayer");
            this._gbOrgLayer.Controls.Add(this._orgLayerSelector);
            this._gbOrgLayer.Controls.Add(this._selectedLabel);
            this._gbOrgLayer.Controls.Add(this._keepOidCheckBox);
            this._helpProvider.SetHelpKeyword(this._gbOrgLayer, resources.GetString("_gbOrgLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._gbOrgLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_gbOrgLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._gbOrgLayer, resources.GetString("_gbOrgLayer.HelpString"));
            this._gbOrgLayer.Name = "_gbOrgLayer";
            this._gbOrgLayer.TabStop = false;
            // 
            // _selectedLabel
            // 
            resources.ApplyResources(this._selectedLabel, "_selectedLabel");
            this._helpProvider.SetHelpKeyword(this._selectedLabel, resources.GetString("_selectedLabel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._selectedLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_selectedLabel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._selectedLabel, resources.GetString("_selectedLabel.HelpString"));
            this._selectedLabel.Name = "_selectedLabel";
            // 
            // _keepOidCheckBox
            // 
            resources.ApplyResources(this._keepOidCheckBox, "_keepOidCheckBox");
            this._helpProvider.SetHelpKeyword(this._keepOidCheckBox, resources.GetString("_keepOidCheckBox.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._keepOidCheckBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_keepOidCheckBox.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._keepOidCheckBox, resources.GetString("_keepOidCheckBox.HelpString"));
            this._keepOidCheckBox.Name = "_keepOidCheckBox";
            this._keepOidCheckBox.UseVisualStyleBackColor = true;
            // 
            // _outLayerSelector
            // 
            resources.ApplyResources(this._outLayerSelector, "_outLayerSelector");
            this._helpProvider.SetHelpKeyword(this._outLayerSelector, resources.GetString("_outLayerSelector.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._outLayerSelector, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_outLayerSelector.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._outLayerSelector, resources.GetString("_outLayerSelector.HelpString"));
            this._outLayerSelector.Name = "_outLayerSelector";
            // Changing the output layer only refreshes the field list.
            this._outLayerSelector.SelectedItemChanged += new System.EventHandler(this._outLayerSelector_SelectedItemChanged);
            // 
            // _orgLayerSelector
            // 
            resources.ApplyResources(this._orgLayerSelector, "_orgLayerSelector");
            this._helpProvider.SetHelpKeyword(this._orgLayerSelector, resources.GetString("_orgLayerSelector.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._orgLayerSelector, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_orgLayerSelector.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._orgLayerSelector, resources.GetString("_orgLayerSelector.HelpString"));
            this._orgLayerSelector.Name = "_orgLayerSelector";
            // Changing the original layer reruns InitOptions.
            this._orgLayerSelector.SelectedItemChanged += new System.EventHandler(this._orgLayerSelector_SelectedItemChanged);
            // 
            // TransferConvertFeaturesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            // Esc triggers the Cancel button.
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._gbOrgLayer);
            this.Controls.Add(this._gbOutLayer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            // KeyPreview lets the form see key presses before the focused control does.
            this.KeyPreview = true;
            base.Name = "TransferConvertFeaturesForm";
            this.ShowInTaskbar = false;
            // Each SetChildIndex call with index 0 moves its control to the front, so the last
            // call wins. Front to back, the final order is _gbOrgLayer, _gbOutLayer, _helpButton,
            // _cancelButton, _okButton.
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._gbOutLayer, 0);
            this.Controls.SetChildIndex(this._gbOrgLayer, 0);
            // Layout resumes for the inner group boxes first, then for the form.
            this._gbOutLayer.ResumeLayout(false);
            this._gbOutLayer.PerformLayout();
            this._gbOrgLayer.ResumeLayout(false);
            this._gbOrgLayer.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer _components;
        private System.Windows.Forms.ComboBox _fieldComboBox;
        private System.Windows.Forms.Label _fieldLabel;
        private BriteTra.UI.Controls.FeatureLayerSelector _outLayerSelector;
        private BriteTra.UI.Controls.FeatureLayerSelector _orgLayerSelector;
        private System.Windows.Forms.Label _selectedLabel;
        private System.Windows.Forms.CheckBox _keepOidCheckBox;
        private System.Windows.Forms.GroupBox _gbOrgLayer;
        private System.Windows.Forms.GroupBox _gbOutLayer;

        /// <summary>
        /// 字段项。
        /// </summary>
        private class _FieldItem
        {
            /// <summary>
            /// Null only for the None sentinel, which is built through the private constructor.
            /// </summary>
            private readonly IField _field;

            private _FieldItem()
            { }

            public _FieldItem(IField field)
            {
                // Real entries must wrap a field, so null is rejected and only the sentinel can
                // lack one.
                if (field == null)
                    throw new ArgumentNullException("field");

                _field = field;
            }

            public string FieldName
            {
                get
                {
                    // The sentinel shows as a blank entry because its FieldName is empty.
                    if (_field == null)
                        return string.Empty;

                    return _field.Name;
                }
            }

            public override string ToString()
            {
                return FieldName;
            }

            /// <summary>
            /// A single shared None entry; the code compares against it by reference.
            /// </summary>
            public static readonly _FieldItem _NoneItem = new _FieldItem();
        }

        /// <summary>
        /// 输出图层过滤器。
        /// </summary>
        private class _OutputLayerFilter
        {
            private readonly IFeatureLayer _orgLayer;

            public _OutputLayerFilter(IFeatureLayer orgLayer)
            {
                _orgLayer = orgLayer;
            }

            public bool Accept(IFeatureLayer layer)
            {
                // A layer passes only when it is the same object as the original layer and its
                // feature class reports that it can be edited; a null layer fails.
                return layer != null && layer == _orgLayer && CanEdit(layer.FeatureClass as IDataset);
            }

            private static bool CanEdit(IDataset dataset)
            {
                // Any exception while asking for edit information counts as not editable; a null
                // dataset, or one without IDatasetEditInfo, also gives false.
                try
                {
                    IDatasetEditInfo editInfo = dataset as IDatasetEditInfo;
                    if (editInfo == null)
                        return false;

                    return editInfo.CanEdit;
                }
                catch (Exception)
                {
                }
                return false;
            }
        }
    }
}
