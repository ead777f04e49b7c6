/*
 * A WinForms panel that shows and edits one CI_Citation across four tabs (title, identification,
 * edition, other) and a nested series panel. SetMetadata clears the controls and fills them from a
 * citation; GetMetadata builds a new citation from what the controls now hold. Grid rows for
 * identifiers and cited parties keep their model objects in the row Tag, so edits reach the same
 * objects. Cited parties are edited in a modal dialog that wraps one reused
 * ResponsiblePartyTabPanel. SubscribeToChangeData wires one handler to every edit event and keeps
 * it so the dialog path can raise it too.
 */
using IxdaVan;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.UI.Panels {
    public class CI_CitationPanel : UserControl {
        /// <summary>
        /// Created once and reused for every party edit; each edit loads it with SetMetadata before
        /// the dialog opens.
        /// </summary>
        private ResponsiblePartyTabPanel _responsiblePartyPanel;
        /// <summary>
        /// Modal dialog that hosts _responsiblePartyPanel; this control disposes it in Dispose.
        /// </summary>
        private SoldeVik.IxdaVan.UI.WinFormsControls.YesNoForm _dialogResponsibleParty;
        /// <summary>
        /// Holds a single handler: each call to SubscribeToChangeData replaces it rather than
        /// adding to it.
        /// </summary>
        private EventHandler ResourcesChanged;

        public CI_CitationPanel() {
            // Must run first, because it creates every control that the lines below fill.
            InitializeComponent();
            
            DialogFactory.FillComboBoxCode(_comboBoxDateCode, typeof(CI_DateTypeCode.Codes));
            SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox.FillByEnum<CI_PresentationFormCode.Codes>(_stringComposerBoxPresentationForm, CI_PresentationFormCode.GetName);
            // Initial check for a fresh panel only; Cleanup unchecks all items, so any later
            // SetMetadata call drops this default.
            _stringComposerBoxPresentationForm.SetItemChecked(new SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<CI_PresentationFormCode.Codes>(CI_PresentationFormCode.Codes.documentDigital), true);

            initResponsibleParty();
        }
        private void initResponsibleParty() {
            _responsiblePartyPanel= new ResponsiblePartyTabPanel();
            _dialogResponsibleParty = DialogFactory.Create(_responsiblePartyPanel);
            _dialogResponsibleParty.Text = Resources.ResponsibleParty;
        }
        /// <summary>
        /// Resets every field, including the nested series panel. Clearing the grids leaves their
        /// placeholder new rows, which GetMetadata skips.
        /// </summary>
        public void Cleanup() {
            _textBoxTitle.Text = string.Empty;
            _textBoxCollectiveTitle.Text = String.Empty;
            _gridAlternateTitles.Rows.Clear();
            _gridDate.Rows.Clear();
            _textBoxISSN.Text = String.Empty;
            _textBoxEdition.Text = String.Empty;
            _gridIdentifier.Rows.Clear();
            _textBoxEditionDate.Text = String.Empty;
            _gridCitedResponsibleParty.Rows.Clear();
            _textBoxISBN.Text = String.Empty;
            _stringComposerBoxPresentationForm.SetAllItemCheck(false);
            _textBoxOtherCitationDetails.Text = String.Empty;
            _ciSeriesPanel.Cleanup();
        }

        public void SetMetadata(CI_Citation data) {
            if (data == null) throw new ArgumentNullException("data");

            // Clearing first stops rows from an earlier citation piling up in the grids.
            Cleanup();

            _textBoxTitle.Text = (string)data.Title;
            _textBoxCollectiveTitle.Text = (string)data.CollectiveTitle;
            foreach (string item in data.AlternateTitle)
                _gridAlternateTitles.Rows.Add(item);
            foreach(var item in data.Date)
                _gridDate.Rows.Add(item.Date.ToString(), item.DateType.Code);
            foreach (var item in data.Identifier) {
                // The source identifier goes into the row Tag so that GetMetadata updates this
                // object and keeps its other properties.
                int i = _gridIdentifier.Rows.Add(item.Code.Value);
                _gridIdentifier.Rows[i].Tag = item;
            }
            foreach (var item in data.CitedResponsibleParty) {
                // The grid shows only the caption; the full party object rides in the Tag for the
                // dialog and for GetMetadata.
                int i = _gridCitedResponsibleParty.Rows.Add(CI_ResponsibleParty.CreateCaption(item));
                _gridCitedResponsibleParty.Rows[i].Tag = item;
            }
            _textBoxISBN.Text = (string)data.ISBN;
            _textBoxISSN.Text = (string)data.ISSN;
            _textBoxEdition.Text = (string)data.Edition;
            _textBoxEditionDate.Text = data.EditionDate.ToString();
            foreach (var item in data.PresentationForm)
                _stringComposerBoxPresentationForm.SetItemChecked(new SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<CI_PresentationFormCode.Codes>(item.Code), true);
            _textBoxOtherCitationDetails.Text = (string)data.OtherCitationDetails;
            _ciSeriesPanel.SetMetadata(data.Series);
        }
        /// <summary>
        /// Always returns a new CI_Citation. Rows marked IsNewRow are the grids' empty entry lines
        /// and are left out of every list.
        /// </summary>
        public CI_Citation GetMetadata() {
            var data = new CI_Citation();
            data.Title = (NapString)_textBoxTitle.Text;
            data.CollectiveTitle = (NapString)_textBoxCollectiveTitle.Text;
            foreach (var row in _gridAlternateTitles.Rows) {
                DataGridViewRow r = row as DataGridViewRow;
                if(!r.IsNewRow)
                    data.AlternateTitle.Add(new NapString(r.Cells[0].Value as string));
            }
            foreach (var row in _gridDate.Rows) {
                DataGridViewRow r = row as DataGridViewRow;
                if (!r.IsNewRow) {
                    CI_Date date = new CI_Date();
                    date.Date = new NapDateTime(r.Cells[0].Value as string);
                    // Column 1 holds the date type code; onCellValueChanging puts a value there
                    // when a row is validated without one.
                    date.DateType = new CI_DateTypeCode((CI_DateTypeCode.Codes)r.Cells[1].Value);
                    data.Date.Add(date);
                }
            }
            foreach (var row in _gridIdentifier.Rows) {
                DataGridViewRow r = row as DataGridViewRow;
                if (!r.IsNewRow) {
                    // Rows added by typing have no Tag, so a new identifier is made. Tagged rows
                    // reuse their object and only the Code changes.
                    MD_Identifier entity = r.Tag as MD_Identifier;
                    if (entity == null)
                        entity = new MD_Identifier();
                    entity.Code = (NapString)(r.Cells[0].Value as string);
                    data.Identifier.Add(entity);
                }
            }
            foreach (var row in _gridCitedResponsibleParty.Rows) {
                DataGridViewRow r = row as DataGridViewRow;
                if (!r.IsNewRow) {
                    // The grid cell holds only a caption, so the party object comes from the Tag
                    // that SetMetadata or onCellDoubleClick stored.
                    data.CitedResponsibleParty.Add(r.Tag as CI_ResponsibleParty);
                }
            }
            data.ISBN = (NapString)_textBoxISBN.Text;
            data.ISSN = (NapString)_textBoxISSN.Text;
            data.Edition = (NapString)_textBoxEdition.Text;
            data.EditionDate = new NapDateTime(_textBoxEditionDate.Text);
            // Only checked items become presentation forms, each built from the item's enum value.
            foreach (SoldeVik.IxdaVan.UI.WinFormsControls.ComboBoxItem<CI_PresentationFormCode.Codes> presentation in _stringComposerBoxPresentationForm.CheckedItems) {
                data.PresentationForm.Add(new CI_PresentationFormCode(presentation.Value));
            }
            data.OtherCitationDetails = (NapString)_textBoxOtherCitationDetails.Text;
            data.Series = _ciSeriesPanel.GetMetadata();
            return data;
        }
        /// <summary>
        /// Links each label and its control to a help text from the resources. Grids also get a
        /// text for each column; the date grid gets two, for date and type.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper) {
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelTitle, _textBoxTitle, Resources.CI_Title);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelCollectiveTitle, _textBoxCollectiveTitle, Resources.CI_CollectiveTitle);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _gridAlternateTitles, Resources.CI_AlternateTitle, Resources.CI_AlternateTitle);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _gridCitedResponsibleParty, Resources.CI_CitedResponsibleParty, Resources.CI_CitedResponsibleParty);
            _ciSeriesPanel.InitHelpProvider(helper);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _gridDate, Resources.CI_Date, Resources.CUSTOMODE_DATE, Resources.CUSTOMODE_DATETYPE);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelISSN, _textBoxISSN, Resources.CI_ISSN);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelISBN, _textBoxISBN, Resources.CI_ISBN);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _gridIdentifier, Resources.CI_Identifier, Resources.CI_Identifier);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelOtherCitationDetails, _textBoxOtherCitationDetails, Resources.CI_OtherCitationDetails);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelEdition, _textBoxEdition, Resources.CI_Edition);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelEditionDate, _textBoxEditionDate, Resources.CI_EditionDate);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _buttonAdd, Resources.CI_AddParty);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _labelPresentationForm, _stringComposerBoxPresentationForm, Resources.CI_PresentationForm);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _groupBoxIMPORTANT, Resources.CI_AtrributionGroup);
        }

        /// <summary>
        /// Wired to _buttonAdd.Click. It writes the current local time, in the default string form,
        /// into the edition date box.
        /// </summary>
        private void AddResponsibleParty(object sender, EventArgs e) {
            _textBoxEditionDate.Text = DateTime.Now.ToString();
        }

        /// <summary>
        /// Wired to CellContentClick of the cited party grid. Negative indexes come from header
        /// clicks and are ignored.
        /// </summary>
        private void onCellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
                return;

            DataGridViewRow row = _gridCitedResponsibleParty.Rows[e.RowIndex];
            // A click on the placeholder row first adds a real row with an empty caption and a
            // fresh party object, then selects it.
            if (row.IsNewRow) {
                row = _gridCitedResponsibleParty.Rows[_gridCitedResponsibleParty.Rows.Add("")];
                _gridCitedResponsibleParty.ClearSelection();
                row.Tag = new CI_ResponsibleParty();
                row.Selected = true;
            }

            // The grid has a single column, so this is the caption cell of that row.
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            _responsiblePartyPanel.SetMetadata(row.Tag as CI_ResponsibleParty);
            // On OK the caption and Tag are replaced with the edited party. On cancel a row added
            // above stays, holding its empty party.
            if (_dialogResponsibleParty.ShowDialog() == DialogResult.OK) {
                CI_ResponsibleParty ent = _responsiblePartyPanel.GetMetadata();
                cell.Value = CI_ResponsibleParty.CreateCaption(ent);
                row.Tag = ent;
                // Row and Tag changes done here may not raise the grid's subscribed events, so the
                // stored change handler is called directly.
                if (ResourcesChanged != null)
                    ResourcesChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Wired to _gridDate.RowValidating. A row without a type gets the first entry of the combo
        /// column, which the constructor fills from CI_DateTypeCode.Codes.
        /// </summary>
        private void onCellValueChanging(object sender, DataGridViewCellCancelEventArgs e) {
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
                return;

            if (_gridDate.Rows[e.RowIndex].Cells[1].Value == null)
                _gridDate.Rows[e.RowIndex].Cells[1].Value = _comboBoxDateCode.Items[0];
        }
        /// <summary>
        /// handler.Invoke takes (object, EventArgs), so it converts to these delegate types whose
        /// event-args classes derive from EventArgs.
        /// </summary>
        private static void SubscribeToRowEvents(DataGridView grid, EventHandler handler) {
            grid.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
            grid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
            grid.CellValueChanged += new DataGridViewCellEventHandler(handler.Invoke);
        }

        /// <summary>
        /// Hooks one handler to every field's change events, including the series panel's. Each
        /// call adds the handler again to the control events, so calling twice fires it twice per
        /// change.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler) {
            ResourcesChanged = handler;
            _textBoxTitle.TextChanged += handler;
            _textBoxCollectiveTitle.TextChanged += handler;
            SubscribeToRowEvents(_gridAlternateTitles, handler);
            SubscribeToRowEvents(_gridDate, handler);
            _textBoxISSN.TextChanged += handler;
            _textBoxEdition.TextChanged += handler;
            SubscribeToRowEvents(_gridIdentifier, handler);
            _textBoxEditionDate.TextChanged += handler;
            SubscribeToRowEvents(_gridCitedResponsibleParty, handler);
            _textBoxISBN.TextChanged += handler;
            _stringComposerBoxPresentationForm.ItemCheck += new ItemCheckEventHandler(handler.Invoke);
            _textBoxOtherCitationDetails.TextChanged += handler;
            _ciSeriesPanel.SubscribeToChangeData(handler);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            // The dialog is not in components, so it is disposed here.
            if (disposing)
                _dialogResponsibleParty.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout. It creates the controls, applies their localized resources,
        /// places them on the four tab pages and wires the grid and button events. The BeginInit
        /// and SuspendLayout calls are paired with EndInit and ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CI_CitationPanel));
            _textBoxTitle = new TextBox();
            _labelTitle = new Label();
            _gridAlternateTitles = new DataGridView();
            _columnAlternateTitle = new DataGridViewTextBoxColumn();
            _gridDate = new DataGridView();
            _columnDate = new DataGridViewTextBoxColumn();
            _comboBoxDateCode = new DataGridViewComboBoxColumn();
            _textBoxEdition = new TextBox();
            _labelEdition = new Label();
            _textBoxEditionDate = new TextBox();
            _labelEditionDate = new Label();
            _buttonAdd = new Button();
            _gridCitedResponsibleParty = new DataGridView();
            _columnCitedResponsibleParty = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            _groupBoxIMPORTANT = new GroupBox();
            _ciSeriesPanel = new CI_SeriesPanel();
            _textBoxOtherCitationDetails = new TextBox();
            _labelOtherCitationDetails = new Label();
            _textBoxCollectiveTitle = new TextBox();
            _labelCollectiveTitle = new Label();
            _textBoxISBN = new TextBox();
            _labelISBN = new Label();
            _textBoxISSN = new TextBox();
            _labelISSN = new Label();
            _gridIdentifier = new DataGridView();
            _columnIdentifier = new DataGridViewTextBoxColumn();
            _labelPresentationForm = new Label();
            _stringComposerBoxPresentationForm = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            _tabControl = new TabControl();
            _tabPageTitle = new TabPage();
            _tabPageIdentification = new TabPage();
            _tabPageEdition = new TabPage();
            _tabPageOther = new TabPage();
            ((ISupportInitialize)_gridAlternateTitles).BeginInit();
            ((ISupportInitialize)_gridDate).BeginInit();
            ((ISupportInitialize)_gridCitedResponsibleParty).BeginInit();
            _groupBoxIMPORTANT.SuspendLayout();
            ((ISupportInitialize)_gridIdentifier).BeginInit();
            _tabControl.SuspendLayout();
            _tabPageTitle.SuspendLayout();
            _tabPageIdentification.SuspendLayout();
            _tabPageEdition.SuspendLayout();
            _tabPageOther.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(_textBoxTitle, "_textBoxTitle");
            _textBoxTitle.Name = "_textBoxTitle";

            resources.ApplyResources(_labelTitle, "_labelTitle");
            _labelTitle.Name = "_labelTitle";

            resources.ApplyResources(_gridAlternateTitles, "_gridAlternateTitles");
            _gridAlternateTitles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _gridAlternateTitles.Columns.AddRange(new DataGridViewColumn[] { _columnAlternateTitle });
            _gridAlternateTitles.MultiSelect = false;
            _gridAlternateTitles.Name = "_gridAlternateTitles";

            _columnAlternateTitle.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_columnAlternateTitle, "_columnAlternateTitle");
            _columnAlternateTitle.Name = "_columnAlternateTitle";

            resources.ApplyResources(_gridDate, "_gridDate");
            _gridDate.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _gridDate.Columns.AddRange(new DataGridViewColumn[] { _columnDate, _comboBoxDateCode });
            _gridDate.MultiSelect = false;
            _gridDate.Name = "_gridDate";
            _gridDate.RowValidating += new DataGridViewCellCancelEventHandler(onCellValueChanging);

            _columnDate.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_columnDate, "_columnDate");
            _columnDate.Name = "_columnDate";

            _comboBoxDateCode.DisplayStyleForCurrentCellOnly = true;
            resources.ApplyResources(_comboBoxDateCode, "_comboBoxDateCode");
            _comboBoxDateCode.Name = "_comboBoxDateCode";

            resources.ApplyResources(_textBoxEdition, "_textBoxEdition");
            _textBoxEdition.Name = "_textBoxEdition";

            resources.ApplyResources(_labelEdition, "_labelEdition");
            _labelEdition.Name = "_labelEdition";

            resources.ApplyResources(_textBoxEditionDate, "_textBoxEditionDate");
            _textBoxEditionDate.Name = "_textBoxEditionDate";

            resources.ApplyResources(_labelEditionDate, "_labelEditionDate");
            _labelEditionDate.Name = "_labelEditionDate";

            resources.ApplyResources(_buttonAdd, "_buttonAdd");
            _buttonAdd.Name = "_buttonAdd";
            _buttonAdd.UseVisualStyleBackColor = true;
            _buttonAdd.Click += new EventHandler(AddResponsibleParty);

            resources.ApplyResources(_gridCitedResponsibleParty, "_gridCitedResponsibleParty");
            _gridCitedResponsibleParty.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _gridCitedResponsibleParty.Columns.AddRange(new DataGridViewColumn[] { _columnCitedResponsibleParty });
            _gridCitedResponsibleParty.MultiSelect = false;
            _gridCitedResponsibleParty.Name = "_gridCitedResponsibleParty";
            _gridCitedResponsibleParty.CellContentClick += new DataGridViewCellEventHandler(onCellDoubleClick);

            _columnCitedResponsibleParty.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_columnCitedResponsibleParty, "_columnCitedResponsibleParty");
            _columnCitedResponsibleParty.Name = "_columnCitedResponsibleParty";

            resources.ApplyResources(_groupBoxIMPORTANT, "_groupBoxIMPORTANT");
            _groupBoxIMPORTANT.Controls.Add(_ciSeriesPanel);
            _groupBoxIMPORTANT.Name = "_groupBoxIMPORTANT";
            _groupBoxIMPORTANT.TabStop = false;

            resources.ApplyResources(_ciSeriesPanel, "_ciSeriesPanel");
            _ciSeriesPanel.Name = "_ciSeriesPanel";

            resources.ApplyResources(_textBoxOtherCitationDetails, "_textBoxOtherCitationDetails");
            _textBoxOtherCitationDetails.Name = "_textBoxOtherCitationDetails";

            resources.ApplyResources(_labelOtherCitationDetails, "_labelOtherCitationDetails");
            _labelOtherCitationDetails.Name = "_labelOtherCitationDetails";

            resources.ApplyResources(_textBoxCollectiveTitle, "_textBoxCollectiveTitle");
            _textBoxCollectiveTitle.Name = "_textBoxCollectiveTitle";

            resources.ApplyResources(_labelCollectiveTitle, "_labelCollectiveTitle");
            _labelCollectiveTitle.Name = "_labelCollectiveTitle";

            resources.ApplyResources(_textBoxISBN, "_textBoxISBN");
            _textBoxISBN.Name = "_textBoxISBN";

            resources.ApplyResources(_labelISBN, "_labelISBN");
            _labelISBN.Name = "_labelISBN";

            resources.ApplyResources(_textBoxISSN, "_textBoxISSN");
            _textBoxISSN.Name = "_textBoxISSN";

            resources.ApplyResources(_labelISSN, "_labelISSN");
            _labelISSN.Name = "_labelISSN";

            resources.ApplyResources(_gridIdentifier, "_gridIdentifier");
            _gridIdentifier.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _gridIdentifier.Columns.AddRange(new DataGridViewColumn[] { _columnIdentifier });
            _gridIdentifier.MultiSelect = false;
            _gridIdentifier.Name = "_gridIdentifier";

            _columnIdentifier.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(_columnIdentifier, "_columnIdentifier");
            _columnIdentifier.Name = "_columnIdentifier";
            _columnIdentifier.Resizable = DataGridViewTriState.True;
            _columnIdentifier.SortMode = DataGridViewColumnSortMode.NotSortable;

            resources.ApplyResources(_labelPresentationForm, "_labelPresentationForm");
            _labelPresentationForm.Name = "_labelPresentationForm";

            resources.ApplyResources(_stringComposerBoxPresentationForm, "_stringComposerBoxPresentationForm");
            _stringComposerBoxPresentationForm.DropDownHeight = 1;
            _stringComposerBoxPresentationForm.DropDownStyle = ComboBoxStyle.DropDownList;
            _stringComposerBoxPresentationForm.FormattingEnabled = true;
            _stringComposerBoxPresentationForm.Name = "_stringComposerBoxPresentationForm";
            _stringComposerBoxPresentationForm.Separator = ", ";

            _tabControl.Controls.Add(_tabPageTitle);
            _tabControl.Controls.Add(_tabPageIdentification);
            _tabControl.Controls.Add(_tabPageEdition);
            _tabControl.Controls.Add(_tabPageOther);
            resources.ApplyResources(_tabControl, "_tabControl");
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;

            _tabPageTitle.Controls.Add(_textBoxTitle);
            _tabPageTitle.Controls.Add(_textBoxCollectiveTitle);
            _tabPageTitle.Controls.Add(_labelTitle);
            _tabPageTitle.Controls.Add(_gridAlternateTitles);
            _tabPageTitle.Controls.Add(_gridDate);
            _tabPageTitle.Controls.Add(_labelCollectiveTitle);
            resources.ApplyResources(_tabPageTitle, "_tabPageTitle");
            _tabPageTitle.Name = "_tabPageTitle";
            _tabPageTitle.UseVisualStyleBackColor = true;

            _tabPageIdentification.Controls.Add(_textBoxISSN);
            _tabPageIdentification.Controls.Add(_textBoxISBN);
            _tabPageIdentification.Controls.Add(_gridIdentifier);
            _tabPageIdentification.Controls.Add(_gridCitedResponsibleParty);
            _tabPageIdentification.Controls.Add(_labelISBN);
            _tabPageIdentification.Controls.Add(_labelISSN);
            resources.ApplyResources(_tabPageIdentification, "_tabPageIdentification");
            _tabPageIdentification.Name = "_tabPageIdentification";
            _tabPageIdentification.UseVisualStyleBackColor = true;

            _tabPageEdition.Controls.Add(_textBoxEdition);
            _tabPageEdition.Controls.Add(_textBoxEditionDate);
            _tabPageEdition.Controls.Add(_labelEdition);
            _tabPageEdition.Controls.Add(_labelEditionDate);
            _tabPageEdition.Controls.Add(_buttonAdd);
            resources.ApplyResources(_tabPageEdition, "_tabPageEdition");
            _tabPageEdition.Name = "_tabPageEdition";
            _tabPageEdition.UseVisualStyleBackColor = true;

            _tabPageOther.Controls.Add(_stringComposerBoxPresentationForm);
            _tabPageOther.Controls.Add(_textBoxOtherCitationDetails);
            _tabPageOther.Controls.Add(_labelPresentationForm);
            _tabPageOther.Controls.Add(_labelOtherCitationDetails);
            _tabPageOther.Controls.Add(_groupBoxIMPORTANT);
            resources.ApplyResources(_tabPageOther, "_tabPageOther");
            _tabPageOther.Name = "_tabPageOther";
            _tabPageOther.UseVisualStyleBackColor = true;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tabControl);
            Name = "CI_CitationPanel";
            ((ISupportInitialize)_gridAlternateTitles).EndInit();
            ((ISupportInitialize)_gridDate).EndInit();
            ((ISupportInitialize)_gridCitedResponsibleParty).EndInit();
            _groupBoxIMPORTANT.ResumeLayout(false);
            ((ISupportInitialize)_gridIdentifier).EndInit();
            _tabControl.ResumeLayout(false);
            _tabPageTitle.ResumeLayout(false);
            _tabPageTitle.PerformLayout();
            _tabPageIdentification.ResumeLayout(false);
            _tabPageIdentification.PerformLayout();
            _tabPageEdition.ResumeLayout(false);
            _tabPageEdition.PerformLayout();
            _tabPageOther.ResumeLayout(false);
            _tabPageOther.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Stays null unless set elsewhere; Dispose checks it before use.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TextBox _textBoxTitle;
        private Label _labelTitle;
        private DataGridView _gridAlternateTitles;
        private DataGridViewTextBoxColumn _columnAlternateTitle;
        /// <summary>
        /// Two columns: the date as text and a combo for its date type code.
        /// </summary>
        private DataGridView _gridDate;
        private TextBox _textBoxEdition;
        private Label _labelEdition;
        private TextBox _textBoxEditionDate;
        private Label _labelEditionDate;
        private Button _buttonAdd;
        /// <summary>
        /// Each row's Tag holds the CI_ResponsibleParty shown by its caption.
        /// </summary>
        private DataGridView _gridCitedResponsibleParty;
        private CI_SeriesPanel _ciSeriesPanel;
        private GroupBox _groupBoxIMPORTANT;
        private TextBox _textBoxOtherCitationDetails;
        private Label _labelOtherCitationDetails;
        private TextBox _textBoxCollectiveTitle;
        private Label _labelCollectiveTitle;
        private TextBox _textBoxISBN;
        private Label _labelISBN;
        private TextBox _textBoxISSN;
        private Label _labelISSN;
        /// <summary>
        /// Each row's Tag holds its MD_Identifier when it came from SetMetadata.
        /// </summary>
        private DataGridView _gridIdentifier;
        private Label _labelPresentationForm;
        /// <summary>
        /// Checked items are the citation's presentation forms, shown joined by the ", " separator.
        /// </summary>
        private SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox _stringComposerBoxPresentationForm;
        private TabControl _tabControl;
        private TabPage _tabPageTitle;
        private TabPage _tabPageIdentification;
        private TabPage _tabPageEdition;
        private TabPage _tabPageOther;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn _columnCitedResponsibleParty;
        private DataGridViewTextBoxColumn _columnDate;
        /// <summary>
        /// Date type column; its items are filled in the constructor, and item 0 is the default for
        /// rows left empty.
        /// </summary>
        private DataGridViewComboBoxColumn _comboBoxDateCode;
        private DataGridViewTextBoxColumn _columnIdentifier;
    }
}
