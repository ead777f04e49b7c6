/*
 * Edits the maintenance information part of a metadata record: maintenance frequency, a user
 * defined frequency, update scopes, date of next update, maintenance notes, contacts and update
 * scope descriptions. SetMetadata clears the controls and fills them from an
 * MD_MaintenanceInformation, and GetMetadata builds a new one from whatever the controls hold.
 * Contacts and scope descriptions are edited in two reusable modal dialogs, and each grid row
 * keeps its data object in its Tag. A note is edited in the text box beside the notes grid, which
 * writes back into the selected cell. Edits mark the panel dirty through ControlContentChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Linq;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.UI;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels {
    /// <summary>
    /// <para>Metadata maintenance information.</para>
    /// </summary>
    [MetadataPanel("Metadata maintenance information")]
    public class MD_MaintenanceInformationPanel : MetadataPanel {
        /// <summary>
        /// Dialog and panel for contacts are created once in InitializeForms and reused for every
        /// row, so each edit first loads the row's party into the panel.
        /// </summary>
        private YesNoForm responsiblePartyForm;
        private ResponsiblePartyTabPanel responsiblePartyTabPanel;
        private YesNoForm scopeDescriptionForm;
        private MD_ScopeDescriptionPanel scopeDescriptionTabPanel;
        /// <summary>
        /// Notes grid cell that the note text box writes into, or null when no note is selected or
        /// while the text box is being refilled.
        /// </summary>
        private DataGridViewCell currentNoteCell;

        public MD_MaintenanceInformationPanel() {
            InitializeComponent();
            InitializeForms();

            // Fill both lists before the change handlers are attached, so filling them and picking
            // index 0 does not mark the panel dirty.
            StringComposerBox.FillByEnum<MD_ScopeCode.Codes>(updateScopeComponent, MD_ScopeCode.GetName);
            ComboBoxItem<MD_MaintenanceFrequencyCode.Codes>.FillComboBox(maintenanceAndUpdateFrequencyComboBox, MD_MaintenanceFrequencyCode.GetName);
            // Starting with an item selected means GetMetadata always has a SelectedItem to cast.
            maintenanceAndUpdateFrequencyComboBox.SelectedIndex = 0;
            InitControlChangedEvents();
        }
        /// <summary>
        /// Cleanup content after populating a panel with metadata. You want to be able to reuse the panel
        /// so it can end up empty too if not fed with metadata and then asked to export its content
        /// </summary>
        public override void Cleanup() {
            // Resets every control to its empty state so a reused panel exports nothing stale;
            // index 0 rather than -1 keeps a frequency selected.
            maintenanceAndUpdateFrequencyComboBox.SelectedIndex = 0;
            userDefinedMaintenanceFrequencyTextBox.Text = string.Empty;
            updateScopeComponent.SetAllItemCheck(false);
            dateOfNextUpdateTextBox.Text = string.Empty;
            contactsGridView.Rows.Clear();
            maintenanceNotesGridView.Rows.Clear();
            updateScopeDescriptionGridView.Rows.Clear();
        }

        /// <summary>
        /// Record type this panel edits; it matches the type read and written through the manager
        /// below.
        /// </summary>
        public override Type DataType {
            get {
                return typeof(MD_MaintenanceInformation);
            }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager) {
            return manager.GetMD_MaintenanceInformation();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data) {
            manager.SetMD_MaintenanceInformation(data as MD_MaintenanceInformation);
        }

        /// <summary>
        /// Data that is not an MD_MaintenanceInformation, including null, leaves the panel as it
        /// is.
        /// </summary>
        public override void SetMetadata(AbstractData data) {
            MD_MaintenanceInformation maintenanceInformation = data as MD_MaintenanceInformation;
            if (maintenanceInformation == null) return;
            
            try {
                // prepare to start programmatically settings values on child controls???
                BeginInitMetadata();
                // Clearing happens inside the init bracket together with the refill below.
                Cleanup();

                // A new item is assigned, so the combo box picks the entry whose item compares
                // equal to it.
                maintenanceAndUpdateFrequencyComboBox.SelectedItem = new ComboBoxItem<MD_MaintenanceFrequencyCode.Codes>(maintenanceInformation.MaintenanceAndUpdateFrequency.Code);
                userDefinedMaintenanceFrequencyTextBox.Text = (string) maintenanceInformation.UserDefinedMaintenanceFrequency;
                foreach (MD_ScopeCode item in maintenanceInformation.UpdateScope) {
                    updateScopeComponent.SetItemChecked(new ComboBoxItem<MD_ScopeCode.Codes>(item.Code),true);
                }
                // Written as text; GetMetadata reads it back through the NapDateTime constructor.
                dateOfNextUpdateTextBox.Text = maintenanceInformation.DateOfNextUpdate.ToString();

                foreach (NapString item in maintenanceInformation.MaintenanceNote) {
                    maintenanceNotesGridView.Rows.Add(item.Value);
                }
                foreach (CI_ResponsibleParty item in maintenanceInformation.Contact) {
                    // The row shows a caption while its Tag holds the party object that
                    // GetMetadata exports.
                    int rowIdx = contactsGridView.Rows.Add(CI_ResponsibleParty.CreateCaption(item));
                    contactsGridView.Rows[rowIdx].Tag = item;
                }
                foreach (MD_ScopeDescription item in maintenanceInformation.UpdateScopeDescription) {
                    int rowIdx = updateScopeDescriptionGridView.Rows.Add(item.ToString());
                    updateScopeDescriptionGridView.Rows[rowIdx].Tag = item;
                }
            } finally {
                // Tell user interface that it can update on important events.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        /// <summary>
        /// Allows the component to generate metadata from the values in the user interface.
        /// </summary>
        /// <returns>A NAP namespace element filled with the values from the UI.</returns>
        public override AbstractData GetMetadata() {
            MD_MaintenanceInformation maintenanceInformation = new MD_MaintenanceInformation();

            // Relies on a selected item being present, which the constructor and Cleanup both
            // ensure.
            maintenanceInformation.MaintenanceAndUpdateFrequency = new MD_MaintenanceFrequencyCode(((ComboBoxItem<MD_MaintenanceFrequencyCode.Codes>) maintenanceAndUpdateFrequencyComboBox.SelectedItem).Value);
            // The text is wrapped as given, so an empty box still produces a TM_PeriodDuration.
            maintenanceInformation.UserDefinedMaintenanceFrequency = new TM_PeriodDuration(userDefinedMaintenanceFrequencyTextBox.Text);

            var checkedItems = updateScopeComponent.CheckedItems;
            for (int i = 0; i < checkedItems.Length; i++) {
                ComboBoxItem<MD_ScopeCode.Codes> item = (ComboBoxItem<MD_ScopeCode.Codes>) checkedItems[i];
                maintenanceInformation.UpdateScope.Add(new MD_ScopeCode(item.Value));
            }
                
            maintenanceInformation.DateOfNextUpdate = new NapDateTime(dateOfNextUpdateTextBox.Text);

            // Note text comes from the cells; a note row added but never typed into holds null,
            // which is passed on as is.
            foreach (DataGridViewRow row in maintenanceNotesGridView.Rows) {
                // The notes grid does not allow user-added rows, so this check matters mainly for
                // the contact and scope grids below, which keep a placeholder row.
                if (row.IsNewRow) continue;
                maintenanceInformation.MaintenanceNote.Add(new NapString((row.Cells[0].Value as string)));
            }

            foreach (DataGridViewRow row in contactsGridView.Rows) {
                if (row.IsNewRow) continue;
                // Exports the Tag objects, not the captions shown in the cells.
                maintenanceInformation.Contact.Add(row.Tag as CI_ResponsibleParty);
            }

            foreach (DataGridViewRow row in updateScopeDescriptionGridView.Rows) {
                if (row.IsNewRow) continue;
                maintenanceInformation.UpdateScopeDescription.Add(row.Tag as MD_ScopeDescription);
            }

            return maintenanceInformation;
        }

        public override void InitHelpProvider(HelpProvider helper) {
            // Each call binds a help text to a label and its control; the last two bind one to a
            // button only.
            if (helper == null) throw new ArgumentNullException(nameof(helper));
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.maintenanceAndUpdateFrequencyLabel, this.maintenanceAndUpdateFrequencyComboBox,Properties.Resources.naphdhp57peuyj6qzohrnmail04a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.maintenanceNoteLabel, this.maintenanceNoteTextBox,Properties.Resources.naphdhp57pg9u98ghgi75lotus13a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.contactLabel, this.contactsGridView,Properties.Resources.naphdhp57pft8u6vfbsq9lotus13a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.updateScopeDescriptionLabel, this.updateScopeDescriptionGridView, Properties.Resources.naphdhp57pvdd5vwj3xzm5arcgislink);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.dateOfNextUpdateLabel, this.dateOfNextUpdateTextBox, Properties.Resources.naphdhp57q0il7zc0tksdlotus13a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.UserDefinedMaintenanceFrequencyLabel, this.userDefinedMaintenanceFrequencyTextBox, Properties.Resources.naphdhp57oqpkdufffe9mlotus13a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.updateScopeLabel, this.updateScopeComponent, Properties.Resources.naphdhp57q08fb2n6zmqp7lotus13a);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.addValueButton, Properties.Resources.arcobj22731);
	        MetadataEditor.Common.Utils.Gui.InitHelpText(helper,this.removeValueButton, Properties.Resources.naphdhp47iplr339u2b3lotus13a);
        }

        /// <summary>
        /// Marks the panel content as changed whenever the user edits one of its values.
        /// </summary>
        private void InitControlChangedEvents() {
            // The update scope description grid has no handler here; its dialog handler marks the
            // panel dirty itself.
            maintenanceAndUpdateFrequencyComboBox.SelectedIndexChanged += ControlContentChanged;
            dateOfNextUpdateTextBox.TextChanged += ControlContentChanged;
            userDefinedMaintenanceFrequencyTextBox.TextChanged += ControlContentChanged;
            updateScopeComponent.ItemCheck += ControlContentChanged;
            // CellValueChanged fires when OnNoteTextAreaTextChanged writes into a note cell, so
            // typing a note marks the panel dirty.
            maintenanceNotesGridView.CellValueChanged += ControlContentChanged;
            maintenanceNotesGridView.RowsAdded += ControlContentChanged;
            maintenanceNotesGridView.RowsRemoved += ControlContentChanged;
            contactsGridView.RowsAdded += ControlContentChanged;
            contactsGridView.RowsRemoved += ControlContentChanged;
        }

        /// <summary>
        /// Creates the dialogs used to edit contacts and update scope descriptions.
        /// </summary>
        private void InitializeForms() {
            // Each dialog wraps its own panel so the click handlers can load and read that panel
            // around ShowDialog.
            responsiblePartyTabPanel = new ResponsiblePartyTabPanel();
            responsiblePartyForm = DialogFactory.Wrap(responsiblePartyTabPanel);
            responsiblePartyForm.Text = Properties.Resources.naphdhp59rx15ilx5784lotus13a;

            scopeDescriptionTabPanel = new MD_ScopeDescriptionPanel();
            scopeDescriptionForm = DialogFactory.Wrap(scopeDescriptionTabPanel);
            scopeDescriptionForm.Text = Properties.Resources.nap34d09ab9c81e4119861fed0c134d7e35;
        }

        /// <summary>
        /// Designer layout: the notes column is read only, so notes are typed in the text box,
        /// which starts disabled like the remove button until a note is selected.
        /// </summary>
        private void InitializeComponent() {

            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_MaintenanceInformationPanel));
            this.maintenanceAndUpdateFrequencyLabel = new System.Windows.Forms.Label();
            this.maintenanceAndUpdateFrequencyComboBox = new System.Windows.Forms.ComboBox();
            this.maintenanceNoteLabel = new System.Windows.Forms.Label();
            this.dateOfNextUpdateTextBox = new System.Windows.Forms.TextBox();
            this.userDefinedMaintenanceFrequencyTextBox = new System.Windows.Forms.TextBox();
            this.UserDefinedMaintenanceFrequencyLabel = new System.Windows.Forms.Label();
            this.dateOfNextUpdateLabel = new System.Windows.Forms.Label();
            this.updateScopeLabel = new System.Windows.Forms.Label();
            this.updateScopeComponent = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            this.contactLabel = new System.Windows.Forms.Label();
            this.updateScopeDescriptionLabel = new System.Windows.Forms.Label();
            this.contactsGridView = new System.Windows.Forms.DataGridView();
            this.contactsGridViewButtonColumn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.addValueButton = new System.Windows.Forms.Button();
            this.removeValueButton = new System.Windows.Forms.Button();
            this.maintenanceNotesGridView = new System.Windows.Forms.DataGridView();
            this.maintenanceNotesGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.maintenanceNoteTextBox = new System.Windows.Forms.TextBox();
            this.updateScopeDescriptionGridView = new System.Windows.Forms.DataGridView();
            this.updateScopeDescriptionGridViewButtonColumn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.contactsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maintenanceNotesGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updateScopeDescriptionGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // maintenanceAndUpdateFrequencyLabel
            // 
            this.maintenanceAndUpdateFrequencyLabel.AutoSize = true;
            this.maintenanceAndUpdateFrequencyLabel.Location = new System.Drawing.Point(5, 2);
            this.maintenanceAndUpdateFrequencyLabel.Name = "maintenanceAndUpdateFrequencyLabel";
            this.maintenanceAndUpdateFrequencyLabel.Size = new System.Drawing.Size(179, 13);
            this.maintenanceAndUpdateFrequencyLabel.TabIndex = 0;
            this.maintenanceAndUpdateFrequencyLabel.Text = "Maintenance and update frequency";
            // 
            // maintenanceAndUpdateFrequencyComboBox
            // 
            this.maintenanceAndUpdateFrequencyComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maintenanceAndUpdateFrequencyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.maintenanceAndUpdateFrequencyComboBox.FormattingEnabled = true;
            this.maintenanceAndUpdateFrequencyComboBox.Location = new System.Drawing.Point(5, 18);
            this.maintenanceAndUpdateFrequencyComboBox.Name = "maintenanceAndUpdateFrequencyComboBox";
            this.maintenanceAndUpdateFrequencyComboBox.Size = new System.Drawing.Size(368, 21);
            this.maintenanceAndUpdateFrequencyComboBox.TabIndex = 1;
            // 
            // maintenanceNoteLabel
            // 
            this.maintenanceNoteLabel.AutoSize = true;
            this.maintenanceNoteLabel.Location = new System.Drawing.Point(5, 42);
            this.maintenanceNoteLabel.Name = "maintenanceNoteLabel";
            this.maintenanceNoteLabel.Size = new System.Drawing.Size(104, 13);
            this.maintenanceNoteLabel.TabIndex = 2;
            this.maintenanceNoteLabel.Text = "Maintenance not(es)";
            // 
            // dateOfNextUpdateTextBox
            // 
            this.dateOfNextUpdateTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dateOfNextUpdateTextBox.Location = new System.Drawing.Point(5, 58);
            this.dateOfNextUpdateTextBox.Name = "dateOfNextUpdateTextBox";
            this.dateOfNextUpdateTextBox.Size = new System.Drawing.Size(368, 20);
            this.dateOfNextUpdateTextBox.TabIndex = 3;
            // 
            // userDefinedMaintenanceFrequencyTextBox
            // 
            this.userDefinedMaintenanceFrequencyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.userDefinedMaintenanceFrequencyTextBox.Location = new System.Drawing.Point(5, 97);
            this.userDefinedMaintenanceFrequencyTextBox.Name = "userDefinedMaintenanceFrequencyTextBox";
            this.userDefinedMaintenanceFrequencyTextBox.Size = new System.Drawing.Size(368, 20);
            this.userDefinedMaintenanceFrequencyTextBox.TabIndex = 5;
            // 
            // UserDefinedMaintenanceFrequencyLabel
            // 
            this.UserDefinedMaintenanceFrequencyLabel.AutoSize = true;
            this.UserDefinedMaintenanceFrequencyLabel.Location = new System.Drawing.Point(5, 81);
            this.UserDefinedMaintenanceFrequencyLabel.Name = "UserDefinedMaintenanceFrequencyLabel";
            this.UserDefinedMaintenanceFrequencyLabel.Size = new System.Drawing.Size(122, 13);
            this.UserDefinedMaintenanceFrequencyLabel.TabIndex = 4;
            this.UserDefinedMaintenanceFrequencyLabel.Text = "User defined frequency";
            // 
            // dateOfNextUpdateLabel
            // 
            this.dateOfNextUpdateLabel.AutoSize = true;
            this.dateOfNextUpdateLabel.Location = new System.Drawing.Point(5, 120);
            this.dateOfNextUpdateLabel.Name = "dateOfNextUpdateLabel";
            this.dateOfNextUpdateLabel.Size = new System.Drawing.Size(96, 13);
            this.dateOfNextUpdateLabel.TabIndex = 6;
            this.dateOfNextUpdateLabel.Text = "Date of next update";
            // 
            // updateScopeLabel
            // 
            this.updateScopeLabel.AutoSize = true;
            this.updateScopeLabel.Location = new System.Drawing.Point(5, 378);
            this.updateScopeLabel.Name = "updateScopeLabel";
            this.updateScopeLabel.Size = new System.Drawing.Size(77, 13);
            this.updateScopeLabel.TabIndex = 13;
            this.updateScopeLabel.Text = "Update scope(s)";
            // 
            // updateScopeComponent
            // 
            this.updateScopeComponent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updateScopeComponent.DropDownHeight = 1;
            this.updateScopeComponent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.updateScopeComponent.FormattingEnabled = true;
            this.updateScopeComponent.IntegralHeight = false;
            this.updateScopeComponent.Location = new System.Drawing.Point(5, 394);
            this.updateScopeComponent.Name = "updateScopeComponent";
            this.updateScopeComponent.Separator = ", ";
            this.updateScopeComponent.Size = new System.Drawing.Size(368, 21);
            this.updateScopeComponent.TabIndex = 14;
            // 
            // contactLabel
            // 
            this.contactLabel.AutoSize = true;
            this.contactLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.contactLabel.Location = new System.Drawing.Point(5, 279);
            this.contactLabel.Name = "contactLabel";
            this.contactLabel.Size = new System.Drawing.Size(52, 13);
            this.contactLabel.TabIndex = 11;
            this.contactLabel.Text = "Contact(s)";
            // 
            // updateScopeDescriptionLabel
            // 
            this.updateScopeDescriptionLabel.AutoSize = true;
            this.updateScopeDescriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.updateScopeDescriptionLabel.Location = new System.Drawing.Point(5, 418);
            this.updateScopeDescriptionLabel.Name = "updateScopeDescriptionLabel";
            this.updateScopeDescriptionLabel.Size = new System.Drawing.Size(131, 13);
            this.updateScopeDescriptionLabel.TabIndex = 15;
            this.updateScopeDescriptionLabel.Text = "Update scope description(s)";
            // 
            // contactsGridView
            // 
            this.contactsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.contactsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.contactsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.contactsGridViewButtonColumn});
            this.contactsGridView.Location = new System.Drawing.Point(5, 295);
            this.contactsGridView.MultiSelect = false;
            this.contactsGridView.Name = "contactsGridView";
            this.contactsGridView.RowHeadersWidth = 21;
            this.contactsGridView.Size = new System.Drawing.Size(368, 80);
            this.contactsGridView.TabIndex = 12;
            this.contactsGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.contactsGridView_CellContentClick);
            // 
            // contactsGridViewButtonColumn
            // 
            this.contactsGridViewButtonColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.contactsGridViewButtonColumn.HeaderText = "Contact";
            this.contactsGridViewButtonColumn.Name = "contactsGridViewButtonColumn";
            // 
            // addValueButton
            // 
            this.addValueButton.BackColor = System.Drawing.SystemColors.Control;
            this.addValueButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("addValueButton.BackgroundImage")));
            this.addValueButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.addValueButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.addValueButton.Location = new System.Drawing.Point(5, 244);
            this.addValueButton.Name = "addValueButton";
            this.addValueButton.Size = new System.Drawing.Size(32, 32);
            this.addValueButton.TabIndex = 9;
            this.addValueButton.UseVisualStyleBackColor = false;
            this.addValueButton.Click += new System.EventHandler(this.OnInsertNoteButtonClick);
            // 
            // removeValueButton
            // 
            this.removeValueButton.BackColor = System.Drawing.SystemColors.Control;
            this.removeValueButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("removeValueButton.BackgroundImage")));
            this.removeValueButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.removeValueButton.Enabled = false;
            this.removeValueButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.removeValueButton.Location = new System.Drawing.Point(43, 244);
            this.removeValueButton.Name = "removeValueButton";
            this.removeValueButton.Size = new System.Drawing.Size(32, 32);
            this.removeValueButton.TabIndex = 10;
            this.removeValueButton.UseVisualStyleBackColor = false;
            this.removeValueButton.Click += new System.EventHandler(this.OnRemoveNoteButtonClick);
            // 
            // maintenanceNotesGridView
            // 
            this.maintenanceNotesGridView.AllowUserToAddRows = false;
            this.maintenanceNotesGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maintenanceNotesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.maintenanceNotesGridView.ColumnHeadersVisible = false;
            this.maintenanceNotesGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.maintenanceNotesGridViewTextBoxColumn});
            this.maintenanceNotesGridView.Location = new System.Drawing.Point(5, 136);
            this.maintenanceNotesGridView.MultiSelect = false;
            this.maintenanceNotesGridView.Name = "maintenanceNotesGridView";
            this.maintenanceNotesGridView.RowHeadersWidth = 21;
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.maintenanceNotesGridView.RowsDefaultCellStyle = dataGridViewCellStyle;
            this.maintenanceNotesGridView.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.maintenanceNotesGridView.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.maintenanceNotesGridView.RowTemplate.Height = 50;
            this.maintenanceNotesGridView.Size = new System.Drawing.Size(181, 102);
            this.maintenanceNotesGridView.TabIndex = 7;
            this.maintenanceNotesGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // maintenanceNotesGridViewTextBoxColumn
            // 
            this.maintenanceNotesGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.maintenanceNotesGridViewTextBoxColumn.HeaderText = "";
            this.maintenanceNotesGridViewTextBoxColumn.Name = "maintenanceNotesGridViewTextBoxColumn";
            this.maintenanceNotesGridViewTextBoxColumn.ReadOnly = true;
            // 
            // maintenanceNoteTextBox
            // 
            this.maintenanceNoteTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maintenanceNoteTextBox.Enabled = false;
            this.maintenanceNoteTextBox.Location = new System.Drawing.Point(192, 136);
            this.maintenanceNoteTextBox.Multiline = true;
            this.maintenanceNoteTextBox.Name = "maintenanceNoteTextBox";
            this.maintenanceNoteTextBox.Size = new System.Drawing.Size(181, 102);
            this.maintenanceNoteTextBox.TabIndex = 8;
            this.maintenanceNoteTextBox.TextChanged += new System.EventHandler(this.OnNoteTextAreaTextChanged);
            // 
            // updateScopeDescriptionGridView
            // 
            this.updateScopeDescriptionGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updateScopeDescriptionGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.updateScopeDescriptionGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.updateScopeDescriptionGridViewButtonColumn});
            this.updateScopeDescriptionGridView.Location = new System.Drawing.Point(5, 434);
            this.updateScopeDescriptionGridView.MultiSelect = false;
            this.updateScopeDescriptionGridView.Name = "updateScopeDescriptionGridView";
            this.updateScopeDescriptionGridView.RowHeadersWidth = 21;
            this.updateScopeDescriptionGridView.Size = new System.Drawing.Size(368, 80);
            this.updateScopeDescriptionGridView.TabIndex = 16;
            this.updateScopeDescriptionGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.updateScopeDescriptionGridView_CellContentClick);
            // 
            // updateScopeDescriptionGridViewButtonColumn
            // 
            this.updateScopeDescriptionGridViewButtonColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.updateScopeDescriptionGridViewButtonColumn.HeaderText = "Update scope description";
            this.updateScopeDescriptionGridViewButtonColumn.Name = "updateScopeDescriptionGridViewButtonColumn";
            // 
            // maintenanceMetadataUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.updateScopeDescriptionGridView);
            this.Controls.Add(this.updateScopeDescriptionLabel);
            this.Controls.Add(this.removeValueButton);
            this.Controls.Add(this.addValueButton);
            this.Controls.Add(this.maintenanceNotesGridView);
            this.Controls.Add(this.maintenanceNoteTextBox);
            this.Controls.Add(this.contactsGridView);
            this.Controls.Add(this.contactLabel);
            this.Controls.Add(this.updateScopeComponent);
            this.Controls.Add(this.updateScopeLabel);
            this.Controls.Add(this.dateOfNextUpdateLabel);
            this.Controls.Add(this.UserDefinedMaintenanceFrequencyLabel);
            this.Controls.Add(this.userDefinedMaintenanceFrequencyTextBox);
            this.Controls.Add(this.dateOfNextUpdateTextBox);
            this.Controls.Add(this.maintenanceNoteLabel);
            this.Controls.Add(this.maintenanceAndUpdateFrequencyComboBox);
            this.Controls.Add(this.maintenanceAndUpdateFrequencyLabel);
            this.Name = "maintenanceMetadataUserControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(378, 518);
            ((System.ComponentModel.ISupportInitialize)(this.contactsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maintenanceNotesGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updateScopeDescriptionGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Code for contact copy of the generic component

        /// <summary>
        /// Clicking a contact cell opens the contact dialog for that row; clicking the placeholder
        /// row first turns it into a real row with a blank party.
        /// </summary>
        private void contactsGridView_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            // Header clicks report index -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            DataGridViewRow row = contactsGridView.Rows[e.RowIndex];
            if (row.IsNewRow) {
                // The empty caption is replaced only if the dialog returns OK.
                row = contactsGridView.Rows[contactsGridView.Rows.Add("")];
                row.Tag = new CI_ResponsibleParty();
                contactsGridView.ClearSelection();
                row.Selected = true;
            }
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            // Loads this row's party into the shared panel, overwriting whatever the previous edit
            // left there.
            responsiblePartyTabPanel.SetMetadata(row.Tag as CI_ResponsibleParty);
            if (responsiblePartyForm.ShowDialog()==DialogResult.OK) {
                CI_ResponsibleParty tmp = responsiblePartyTabPanel.GetMetadata();
                cell.Value = CI_ResponsibleParty.CreateCaption(tmp);
                row.Tag = tmp;

                // Changing a cell value here raises no handler, so the panel is marked dirty
                // explicitly.
                ControlContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same flow as the contact grid, using the scope description dialog and the description's
        /// ToString as the caption.
        /// </summary>
        private void updateScopeDescriptionGridView_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            DataGridViewRow row = updateScopeDescriptionGridView.Rows[e.RowIndex];
            if (row.IsNewRow) {
                row = updateScopeDescriptionGridView.Rows[updateScopeDescriptionGridView.Rows.Add("")];
                row.Tag = new MD_ScopeDescription();
                updateScopeDescriptionGridView.ClearSelection();
                row.Selected = true;
            }
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            // Loads this row's description into the shared panel before showing it.
            scopeDescriptionTabPanel.SetMetadata(row.Tag as MD_ScopeDescription);
            if (scopeDescriptionForm.ShowDialog() == DialogResult.OK) {
                MD_ScopeDescription tmp = scopeDescriptionTabPanel.GetMetadata();
                cell.Value = tmp.ToString();
                row.Tag = tmp;

                // Raised explicitly because this grid has no change handlers attached.
                ControlContentChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Keeps the note text box and remove button in step with the notes grid selection.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e) {
            if (maintenanceNotesGridView.SelectedCells.Count>0) {
                // Cleared first so that setting the text below raises OnNoteTextAreaTextChanged
                // without writing into the previously selected cell.
                currentNoteCell = null;
                removeValueButton.Enabled = true;
                maintenanceNoteTextBox.Enabled = true;
                maintenanceNoteTextBox.Text = maintenanceNotesGridView.SelectedCells[0].Value as string;
                // Set only after the text is loaded; from now on typing writes into this cell.
                currentNoteCell = maintenanceNotesGridView.SelectedCells[0];
            } else {
                // With nothing selected the text box is emptied and disabled, and nothing is
                // written back.
                currentNoteCell = null;
                maintenanceNoteTextBox.Text = string.Empty;
                maintenanceNoteTextBox.Enabled = false;
                removeValueButton.Enabled = false;
            }
        }

        private void OnInsertNoteButtonClick(object sender, EventArgs e) {
            // Adding raises RowsAdded, which marks the panel dirty; selecting the new cell
            // triggers OnSelectionChanged, which enables the text box for it.
            int idx = maintenanceNotesGridView.Rows.Add();
            maintenanceNotesGridView.Rows[idx].Cells[0].Selected = true;
        }

        private void OnRemoveNoteButtonClick(object sender, EventArgs e) {
            if (maintenanceNotesGridView.SelectedCells.Count <= 0) return;
            // MultiSelect is off, so the first selected cell identifies the single row to remove;
            // removal raises RowsRemoved and marks the panel dirty.
            maintenanceNotesGridView.Rows.Remove(maintenanceNotesGridView.SelectedCells[0].OwningRow);
        }

        private void OnNoteTextAreaTextChanged(object sender, EventArgs e) {
            // Writes the whole text into the tracked cell on each change, keeping the grid and the
            // text box equal.
            if (currentNoteCell!=null) currentNoteCell.Value = maintenanceNoteTextBox.Text;
        }

        /**
         * Below are interface controls needed by the panel to function. If they are not here, VS designer will not be able to parse the panel
         * and render it as a UserControl.
         */

        #region Windows Form Designer generated fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label maintenanceAndUpdateFrequencyLabel;
        private System.Windows.Forms.ComboBox maintenanceAndUpdateFrequencyComboBox;
        private System.Windows.Forms.Label maintenanceNoteLabel;
        private System.Windows.Forms.TextBox dateOfNextUpdateTextBox;
        private System.Windows.Forms.TextBox userDefinedMaintenanceFrequencyTextBox;
        private System.Windows.Forms.Label UserDefinedMaintenanceFrequencyLabel;
        private System.Windows.Forms.Label dateOfNextUpdateLabel;
        private System.Windows.Forms.Label updateScopeLabel;
        private System.Windows.Forms.Label contactLabel;
        private StringComposerBox updateScopeComponent;
        private System.Windows.Forms.Label updateScopeDescriptionLabel;
        private DataGridView contactsGridView;
        private DataGridViewTextButtonColumn contactsGridViewButtonColumn;
        private Button addValueButton;
        private Button removeValueButton;
        private DataGridView maintenanceNotesGridView;
        private DataGridViewTextBoxColumn maintenanceNotesGridViewTextBoxColumn;
        private TextBox maintenanceNoteTextBox;
        private DataGridViewTextButtonColumn updateScopeDescriptionGridViewButtonColumn;
        private DataGridView updateScopeDescriptionGridView;
        #endregion
        #region Dispose
        /// <summary>
        /// The two dialogs are created in code rather than added to components, so they are
        /// disposed here explicitly.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing && (responsiblePartyForm != null)) {
                responsiblePartyForm.Dispose();
            }
            if (disposing && (scopeDescriptionForm != null)) {
                scopeDescriptionForm.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
