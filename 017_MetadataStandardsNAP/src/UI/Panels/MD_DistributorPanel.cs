/*
 * Edits a distributor record in a WinForms panel. A read-only text box shows the distributor
 * contact's caption, and its Tag holds the contact object. Each grid row shows a standard order
 * process's fees, and its Tag holds the process object. SetMetadata clears the panel and fills it
 * from a record; GetMetadata builds a new record from those Tags. Edits go through two modal
 * yes/no dialogs that are created once in the constructor and reused. After an edit is confirmed
 * with OK, the handler registered by SubscribeToChangeData is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_DistributorPanel : UserControl
    {
        /// <summary>
        /// Each dialog wraps one editor panel, is reused for every edit and is released in Dispose.
        /// </summary>
        private YesNoForm _distributorContactForm;
        private ResponsiblePartyTabPanel _panelDistributorContact;
        private YesNoForm _standartOrderProcessForm;
        private MD_StandardOrderProcessPanel _standartOrderProcessPanel;

        /// <summary>
        /// Stays null until SubscribeToChangeData runs, so both edit handlers check it before
        /// calling it.
        /// </summary>
        private EventHandler _onChangeData;

        #region Constructors

        public MD_DistributorPanel()
        {
            InitializeComponent();
            InitializeYesNoFroms();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null Tag makes GetMetadata supply a new empty contact.
        /// </summary>
        public void Cleanup()
        {
            _gridStandardOrderProcess.Rows.Clear();
            textBoxDistributorContact.Text = string.Empty;
            textBoxDistributorContact.Tag = null;
        }

        public void SetMetadata(MD_Distributor data)
        {
            // Clearing first means a null argument leaves the panel empty rather than showing the
            // previous record.
            Cleanup();

            if (data == null)
                return;

            textBoxDistributorContact.Text = CI_ResponsibleParty.CreateCaption(data.DistributorContact);
            textBoxDistributorContact.Tag = data.DistributorContact;

            // Rows.Add returns the new row's index, which is used to store the whole order process
            // in that row's Tag while the single cell shows only Fees.
            foreach (var order in data.Version)
                _gridStandardOrderProcess.Rows[_gridStandardOrderProcess.Rows.Add(new object[] { order.Fees })].Tag = order;
        }

        public MD_Distributor GetMetadata()
        {
            var distributor = new MD_Distributor();
            // The returned contact is never null: a fresh empty party is used when no contact was
            // set.
            distributor.DistributorContact = (textBoxDistributorContact.Tag as CI_ResponsibleParty) ??
                                                new CI_ResponsibleParty();

            foreach (DataGridViewRow row in _gridStandardOrderProcess.Rows)
            {
                // The grid's trailing placeholder row has no Tag and is skipped.
                if (row.IsNewRow)
                    continue;

                var item = row.Tag as MD_StandardOrderProcess;
                distributor.Version.Add(item);
            }
            return distributor;
        }

        /// <summary>
        /// Throws ArgumentNullException when helper is null.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException(nameof(helper));

            Gui.InitHelpText(helper, labelDistributorContact, textBoxDistributorContact, Resources.datadistrib_tooltip);
            Gui.InitHelpText(helper, _gridStandardOrderProcess, Resources.metadata_version_tooltip,
                Resources.metadata_version_tooltip);
            Gui.InitHelpText(helper, _buttonEditMDDistributor, Resources.datadistrib_edit_tooltip);
        }

        /// <summary>
        /// The handler field is replaced on each call, but the grid subscriptions are added again
        /// each time. Once subscribed, rows added by SetMetadata also raise the handler.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            _onChangeData = handler;
            _gridStandardOrderProcess.RowsAdded+= handler.Invoke;
            _gridStandardOrderProcess.RowsRemoved+= handler.Invoke;
        }

        #endregion

        #region Private Methods

        private void InitializeYesNoFroms()
        {
            _panelDistributorContact = new ResponsiblePartyTabPanel();
            _distributorContactForm = DialogFactory.CreateAsYesNoForm(_panelDistributorContact);
            _distributorContactForm.Text = Resources.datadistrib_contact_title;

            _standartOrderProcessPanel = new MD_StandardOrderProcessPanel();
            _standartOrderProcessForm = DialogFactory.CreateAsYesNoForm(_standartOrderProcessPanel);
            _standartOrderProcessForm.Text = Resources.metadata_version_title;
        }

        private void GridStandardOrderProcessCellContentClick(object sender,
            DataGridViewCellEventArgs e)
        {
            // Header clicks report a negative index and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            var row = _gridStandardOrderProcess.Rows[e.RowIndex];
            // Clicking the placeholder row first creates a real row holding an empty order
            // process, selects only that row, and then edits it.
            if (row.IsNewRow)
            {
                row = _gridStandardOrderProcess.Rows[_gridStandardOrderProcess.Rows.Add("")];
                row.Tag = new MD_StandardOrderProcess();
                _gridStandardOrderProcess.ClearSelection();
                row.Selected = true;
            }

            // The cell is taken before the dialog opens and is updated only when the user confirms
            // with OK.
            var cell = row.Cells[e.ColumnIndex];
            _standartOrderProcessPanel.SetMetadata(row.Tag as MD_StandardOrderProcess);

            if (_standartOrderProcessForm.ShowDialog() != DialogResult.OK)
                return;

            var item = _standartOrderProcessPanel.GetMetadata();
            row.Tag = item;
            cell.Value = item.Fees.Value;
            if (_onChangeData != null)
                _onChangeData(this, EventArgs.Empty);
        }

        private void ButtonEditContactClick(object sender, EventArgs e)
        {
            // Creates an empty contact when none exists, so the dialog always has an object to
            // edit.
            if (textBoxDistributorContact.Tag == null)
                textBoxDistributorContact.Tag = new CI_ResponsibleParty();
            _panelDistributorContact.SetMetadata(textBoxDistributorContact.Tag as CI_ResponsibleParty);
            if (_distributorContactForm.ShowDialog() != DialogResult.OK) return;
            var md = _panelDistributorContact.GetMetadata();
            textBoxDistributorContact.Tag = md;
            textBoxDistributorContact.Text = CI_ResponsibleParty.CreateCaption(md);
            if (_onChangeData != null)
                _onChangeData(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// The two dialogs are not in components, so they are disposed separately here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            if (disposing && _distributorContactForm != null)
                _distributorContactForm.Dispose();

            if (disposing && _standartOrderProcessForm != null)
                _standartOrderProcessForm.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components = null;
        private DataGridView _gridStandardOrderProcess;
        private DataGridViewTextButtonColumn _gridColumnStandartOrderProcess;
        private Label labelDistributorContact;
        private TextBox textBoxDistributorContact;
        private Button _buttonEditMDDistributor;

        /// <summary>
        /// Builds the controls and applies their localized resources. It also connects the grid's
        /// cell-content click and the edit button to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MD_DistributorPanel));
            this._gridStandardOrderProcess = new DataGridView();
            this._gridColumnStandartOrderProcess = new DataGridViewTextButtonColumn();
            this.labelDistributorContact = new Label();
            this.textBoxDistributorContact = new TextBox();
            this._buttonEditMDDistributor = new Button();
            ((ISupportInitialize)(this._gridStandardOrderProcess)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridStandardOrderProcess
            // 
            resources.ApplyResources(this._gridStandardOrderProcess, "_gridStandardOrderProcess");
            this._gridStandardOrderProcess.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._gridStandardOrderProcess.Columns.AddRange(new DataGridViewColumn[] { this._gridColumnStandartOrderProcess});
            this._gridStandardOrderProcess.MultiSelect = false;
            this._gridStandardOrderProcess.Name = "_gridStandardOrderProcess";
            this._gridStandardOrderProcess.CellContentClick += new DataGridViewCellEventHandler(GridStandardOrderProcessCellContentClick);
            // 
            // _gridColumnStandartOrderProcess
            // 
            this._gridColumnStandartOrderProcess.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this._gridColumnStandartOrderProcess, "_gridColumnStandartOrderProcess");
            this._gridColumnStandartOrderProcess.Name = "_gridColumnStandartOrderProcess";
            // 
            // labelDistributorContact
            // 
            resources.ApplyResources(this.labelDistributorContact, "labelDistributorContact");
            this.labelDistributorContact.Name = "labelDistributorContact";
            // 
            // textBoxDistributorContact
            // 
            resources.ApplyResources(this.textBoxDistributorContact, "textBoxDistributorContact");
            this.textBoxDistributorContact.Name = "textBoxDistributorContact";
            this.textBoxDistributorContact.ReadOnly = true;
            // 
            // _buttonEditMDDistributor
            // 
            resources.ApplyResources(this._buttonEditMDDistributor, "_buttonEditMDDistributor");
            this._buttonEditMDDistributor.Name = "_buttonEditMDDistributor";
            this._buttonEditMDDistributor.UseVisualStyleBackColor = true;
            this._buttonEditMDDistributor.Click += new EventHandler(this.ButtonEditContactClick);
            // 
            // MD_DistributorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._buttonEditMDDistributor);
            this.Controls.Add(this.textBoxDistributorContact);
            this.Controls.Add(this.labelDistributorContact);
            this.Controls.Add(this._gridStandardOrderProcess);
            this.Name = "MD_DistributorPanel";
            ((ISupportInitialize)(this._gridStandardOrderProcess)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
