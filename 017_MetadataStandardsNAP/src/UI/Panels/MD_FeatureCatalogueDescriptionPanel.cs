/*
 * Edits a feature catalogue description in a WinForms panel: two checkboxes, a language grid, a
 * feature-type grid, and a list of citations chosen in a combo box and edited one at a time in a
 * nested citation panel. EditMetadata clears the editor and fills the controls from an object, and
 * GetMetadata builds a new object from the controls. The citation panel's Tag holds the combo item
 * being shown. Its edits are copied back into that item's citation before the selection changes or
 * the metadata is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_FeatureCatalogueDescriptionPanel : MD_ContentInformationPanel
    {
        /// <summary>
        /// Numbers the citation labels through Resources.ComboCitation and goes up by one for each
        /// citation added. EditMetadata resets it to 0, but ClearEditor does not. Loading two
        /// citations labels them with 0 and 1, so a citation created afterwards gets 2.
        /// </summary>
        private int _year;
        /// <summary>
        /// Set only by SubscribeToChangeData and null until then; CreateNewCitationRequested raises
        /// it after adding a citation.
        /// </summary>
        private EventHandler _changeHandler;

        #region UI

        public MD_FeatureCatalogueDescriptionPanel()
        {
            _year = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Passing handler.Invoke as a method group lets one EventHandler serve the grid events,
        /// whose delegate types differ, so added, removed and edited rows all count as changed
        /// data.
        /// </summary>
        private static void AttachRowsChanged(DataGridView grid, EventHandler handler)
        {
            grid.RowsAdded += handler.Invoke;
            grid.CellValueChanged += handler.Invoke;
            grid.RowsRemoved += handler.Invoke;
        }
        #endregion

        /// <summary>
        /// Sets the current metadata object for editing.
        /// </summary>
        public override void EditMetadataObject(object md)
        {
            // A non-matching type becomes null through the as cast, so EditMetadata then throws
            // ArgumentNullException.
            EditMetadata(md as MD_FeatureCatalogueDescription);
        }

        /// <summary>
        /// Returns the current metadata object from the editor's UI.
        /// </summary>
        public override object GetMetadataObject()
        {
            return GetMetadata();
        }

        /// <summary>
        /// Removes current metadata from the editor and clears it.
        /// </summary>
        public override void ClearEditor()
        {
            _complianceCode.Checked = false;
            _languageCodes.DataSource = null;
            _includedWithDataset.Checked = false;
            _featureTypes.DataSource = null;
            ((ComboBox)_spatialReferenceSystemCitations).Items.Clear();
            _panelCI.Cleanup();
            // The rows are cleared only after DataSource is set to null, because a data-bound
            // DataGridView does not allow its rows to be cleared directly.
            _languageCodes.Rows.Clear();
            _featureTypes.Rows.Clear();
        }

        /// <summary>
        /// Subscribes the provided handler to anything in the class that signifies changed data.
        /// </summary>
        /// <param name="handler">The handle to subscribe</param>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            _complianceCode.CheckedChanged += handler;
            AttachRowsChanged(_languageCodes, handler);
            _includedWithDataset.CheckedChanged += handler;
            AttachRowsChanged(_featureTypes, handler);
            ((ComboBox)_spatialReferenceSystemCitations).SelectedIndexChanged += handler;
            _panelCI.SubscribeToChangeData(handler);
            _changeHandler = handler;
        }

        #region INTERNAL
        public void EditMetadata(MD_FeatureCatalogueDescription data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Empties every control, including the citation combo, so loading never appends to
            // earlier data.
            ClearEditor();
            _year = 0;

            _complianceCode.Checked = (bool)data.ComplianceCode;

            foreach (NapString language in data.Language)
            {
                _languageCodes.Rows.Add(language.Value);
            }

            _includedWithDataset.Checked = (bool)data.IncludedWithDataset;

            foreach (string featureType in data.FeatureTypes)
            {
                _featureTypes.Rows.Add(featureType);
            }

            foreach (CI_Citation citation in data.FeatureCatalogueCitation)
            {
                ((ComboBox)_spatialReferenceSystemCitations).Items.Add(
                    new ComboBoxItem<CI_Citation>(citation,
                                                  string.Format(Resources.ComboCitation, _year++)));
            }

            // Selecting the first item raises SelectedIndexChanged, which loads that citation into
            // the citation panel and enables its group.
            if (((ComboBox)_spatialReferenceSystemCitations).Items.Count > 0)
            {
                ((ComboBox)_spatialReferenceSystemCitations).SelectedIndex = 0;
            }
        }

        public MD_FeatureCatalogueDescription GetMetadata()
        {
            MD_FeatureCatalogueDescription data = new MD_FeatureCatalogueDescription();

            // Flushes pending edits in the citation panel into the selected citation first;
            // otherwise the last edits would be missing from the citations read below.
            ApplyProfileChangeToCitations();

            data.ComplianceCode = new NapBoolean(_complianceCode.Checked);

            foreach (DataGridViewRow row in _languageCodes.Rows)
            {
                // Skips the grid's placeholder row for new entries, which holds no data.
                if (!row.IsNewRow)
                {
                    data.Language.Add(new NapString((string)row.Cells[0].Value));
                }
            }

            data.IncludedWithDataset = new NapBoolean(_includedWithDataset.Checked);

            foreach (DataGridViewRow row in _featureTypes.Rows)
            {
                if (!row.IsNewRow)
                {
                    data.FeatureTypes.Add(row.Cells[0].Value as string);
                }
            }

            foreach (ComboBoxItem<CI_Citation> item in ((ComboBox)_spatialReferenceSystemCitations).Items)
            {
                data.FeatureCatalogueCitation.Add(item.Value);
            }

            return data;
        }

        /// <summary>
        /// Saves any changes to the current item of the selected citations creatable combo box.
        /// </summary>
        private void ApplyProfileChangeToCitations()
        {
            // Tag is null until a citation has been shown, and then nothing is copied.
            ComboBoxItem<CI_Citation> item = _panelCI.Tag as ComboBoxItem<CI_Citation>;
            if (item != null)
            {
                // Fields are written into the existing citation object, so the combo item keeps
                // the same citation and only its content changes.
                CI_Citation target = item.Value;
                CI_Citation source = _panelCI.GetMetadata();
                target.Title = source.Title;
                target.AlternateTitle = source.AlternateTitle;
                target.Date = source.Date;
                target.Edition = source.Edition;
                target.EditionDate = source.EditionDate;
                target.Identifier = source.Identifier;
                target.CitedResponsibleParty = source.CitedResponsibleParty;
                target.PresentationForm = source.PresentationForm;
                target.Series = source.Series;
                target.OtherCitationDetails = source.OtherCitationDetails;
                target.CollectiveTitle = source.CollectiveTitle;
                target.ISBN = source.ISBN;
                target.ISSN = source.ISSN;
            }
        }
        #endregion

        #region Event Handlers
        private void OnSelectedCitationChanged(object sender, EventArgs e)
        {
            // Saves the edits of the citation that was shown before the panel is loaded with
            // another one; reversing these steps would lose them.
            ApplyProfileChangeToCitations();

            // The selection is null when the list is empty, for example after the last citation is
            // removed. The panel is then cleared and its group disabled.
            if (((ComboBox)_spatialReferenceSystemCitations).SelectedItem == null)
            {
                _panelCI.Cleanup();
                _CIGroup.Enabled = false;
                return;
            }

            _CIGroup.Enabled = true;
            ComboBoxItem<CI_Citation> item =
                (ComboBoxItem<CI_Citation>)((ComboBox)_spatialReferenceSystemCitations).SelectedItem;
            _panelCI.SetMetadata(item.Value);
            // Records which item the panel now edits, so the next ApplyProfileChangeToCitations
            // writes back to it.
            _panelCI.Tag = item;
        }

        private void CreateNewCitationRequested(object sender, EventArgs e)
        {
            CI_Citation citation = new CI_Citation();
            // Items.Add returns the new index, and selecting it runs OnSelectedCitationChanged,
            // which saves the prior citation's edits and shows the empty new citation.
            int index = ((ComboBox)_spatialReferenceSystemCitations)
                .Items.Add(new ComboBoxItem<CI_Citation>(citation,
                                                         string.Format(Resources.ComboCitation, _year++)));
            ((ComboBox)_spatialReferenceSystemCitations).SelectedIndex = index;

            // Reports the added citation to the subscriber, with this panel as sender.
            if (_changeHandler != null)
            {
                _changeHandler.Invoke(this, e);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, applies localized resources and wires the citation combo's
        /// new-item, removal and selection events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(MD_FeatureCatalogueDescriptionPanel));
            _complianceCode = new System.Windows.Forms.CheckBox();
            _includedWithDataset = new System.Windows.Forms.CheckBox();
            _languageCodes = new System.Windows.Forms.DataGridView();
            _gridColumnLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            _featureTypes = new System.Windows.Forms.DataGridView();
            _gridColumnFeatureType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            _spatialReferenceSystemCitations = new CreatableComboBox();
            _CIGroup = new System.Windows.Forms.GroupBox();
            _panelCI = new CI_CitationPanel();
            _labelCI = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._languageCodes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._featureTypes)).BeginInit();
            _CIGroup.SuspendLayout();
            SuspendLayout();
            // 
            // _complianceCode
            // 
            resources.ApplyResources(_complianceCode, "_complianceCode");
            _complianceCode.Name = "_complianceCode";
            _complianceCode.UseVisualStyleBackColor = true;
            // 
            // _includedWithDataset
            // 
            resources.ApplyResources(_includedWithDataset, "_includedWithDataset");
            _includedWithDataset.Name = "_includedWithDataset";
            _includedWithDataset.UseVisualStyleBackColor = true;
            // 
            // _languageCodes
            // 
            resources.ApplyResources(_languageCodes, "_languageCodes");
            _languageCodes.ColumnHeadersHeightSizeMode =
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _languageCodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]{
                                                _gridColumnLocation
                                            });
            _languageCodes.MultiSelect = false;
            _languageCodes.Name = "_languageCodes";
            // 
            // _gridColumnLocation
            // 
            _gridColumnLocation.AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_gridColumnLocation, "_gridColumnLocation");
            _gridColumnLocation.Name = "_gridColumnLocation";
            // 
            // _featureTypes
            // 
            resources.ApplyResources(_featureTypes, "_featureTypes");
            _featureTypes.ColumnHeadersHeightSizeMode =
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _featureTypes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]{
                                               _gridColumnFeatureType
                                           });
            _featureTypes.MultiSelect = false;
            _featureTypes.Name = "_featureTypes";
            // 
            // _gridColumnFeatureType
            // 
            _gridColumnFeatureType.AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_gridColumnFeatureType, "_gridColumnFeatureType");
            _gridColumnFeatureType.Name = "_gridColumnFeatureType";
            // 
            // _spatialReferenceSystemCitations
            // 
            resources.ApplyResources(_spatialReferenceSystemCitations, "m_cboSpatialRepresentationTypes");
            ((System.Windows.Forms.ComboBox)(_spatialReferenceSystemCitations)).DropDownHeight = 1;
            ((System.Windows.Forms.ComboBox)(_spatialReferenceSystemCitations)).DropDownStyle =
                System.Windows.Forms.ComboBoxStyle.DropDownList;
            ((System.Windows.Forms.ListControl)(_spatialReferenceSystemCitations)).FormattingEnabled = true;
            ((System.Windows.Forms.Control)(_spatialReferenceSystemCitations)).Name = "m_cboSpatialRepresentationTypes";
            _spatialReferenceSystemCitations.NewItemNeeded += CreateNewCitationRequested;
            _spatialReferenceSystemCitations.ItemRemoved += OnSelectedCitationChanged;
            ((System.Windows.Forms.ComboBox)(_spatialReferenceSystemCitations)).SelectedIndexChanged +=
                OnSelectedCitationChanged;
            // 
            // _CIGroup
            // 
            resources.ApplyResources(_CIGroup, "_CIGroup");
            _CIGroup.Controls.Add(_panelCI);
            _CIGroup.Name = "_CIGroup";
            _CIGroup.TabStop = false;
            // 
            // _panelCI
            // 
            resources.ApplyResources(_panelCI, "_panelCI.Appearance.BackColor2Disabled");
            _panelCI.Name = "_panelCI.Appearance.BackColor2Disabled";
            // 
            // _labelCI
            // 
            resources.ApplyResources(_labelCI, "_labelCI.Text");
            _labelCI.Name = "_labelCI.Text";
            // 
            // MD_FeatureCatalogueDescriptionPanel
            // 
            resources.ApplyResources(this, "$this.Text");
            Controls.Add(_spatialReferenceSystemCitations);
            Controls.Add(_CIGroup);
            Controls.Add(_featureTypes);
            Controls.Add(_languageCodes);
            Controls.Add(_includedWithDataset);
            Controls.Add(_complianceCode);
            Controls.Add(_labelCI);
            Name = "MD_FeatureCatalogueDescriptionPanel";
            ((System.ComponentModel.ISupportInitialize)(this._languageCodes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._featureTypes)).EndInit();
            _CIGroup.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #region Generated Code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox _complianceCode;
        private System.Windows.Forms.CheckBox _includedWithDataset;
        private System.Windows.Forms.DataGridView _languageCodes;
        private System.Windows.Forms.DataGridView _featureTypes;
        /// <summary>
        /// Holds one combo item per citation and is cast to ComboBox to reach its items and
        /// selection.
        /// </summary>
        private CreatableComboBox _spatialReferenceSystemCitations;
        /// <summary>
        /// Enabled only while a citation is selected.
        /// </summary>
        private System.Windows.Forms.GroupBox _CIGroup;
        /// <summary>
        /// Edits the selected citation; its Tag points to the combo item it was loaded from.
        /// </summary>
        private CI_CitationPanel _panelCI;
        private System.Windows.Forms.Label _labelCI;
        private System.Windows.Forms.DataGridViewTextBoxColumn _gridColumnLocation;
        private System.Windows.Forms.DataGridViewTextBoxColumn _gridColumnFeatureType;
        #endregion
    }
}
