/*
 * A Windows Forms panel that edits a list of distribution entries in a grid, one row per entry.
 * SetMetadata loads each entry into a row and keeps the entry object in the row's Tag. Text edits
 * are copied into that entry by CellValueChanged, and GetMetadata collects the Tags back into a
 * new data object. The three button columns open reusable modal forms that host child panels for
 * the time period, the distributor contact and the standard order process of the clicked row's
 * entry. Grid and child panel changes are routed to ControlContentChanged so the host can track
 * unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Distribution Information")]
    public class DistinfoPanel : MetadataPanel
    {
        /// <summary>
        /// Each child panel and its hosting form are built once in InitAdditionalForms and reused
        /// for every button click, so they keep their controls between dialogs and are disposed
        /// only in Dispose.
        /// </summary>
        private TimePeriodPanel timePeriodPanel;
        private Form timePeriodForm;
        private ContactInfoPanel contactInfoPanel;
        private Form contactInfoForm;
        private StandardOrderProcessPanel standardOrderProcessPanel;
        private Form standardOrderProcessForm;
        private IContainer components;
        /// <summary>
        /// Column order matters: CellValueChanged and CellClick pick the field by column index,
        /// with 0 to 3 as text fields and 4 to 6 as buttons, matching the AddRange order in
        /// InitializeComponent.
        /// </summary>
        private DataGridView distributionGrid;
        private DataGridViewTextBoxColumn resourceDescriptionColumn;
        private DataGridViewTextBoxColumn distributionLiabilityColumn;
        private DataGridViewTextBoxColumn customOrderProcessColumn;
        private DataGridViewTextBoxColumn technicalPrerequisitesColumn;
        private DataGridViewButtonColumn availableTimePeriodColumn;
        private DataGridViewButtonColumn distributorColumn;
        private DataGridViewButtonColumn standardOrderProcessColumn;

        public DistinfoPanel()
        {
            InitializeComponent();

            InitAdditionalForms();

            // These handlers are wired after InitializeComponent because the grid only exists once
            // it has run. Adding or removing rows, and typing that changes a value, all report a
            // content change.
            this.distributionGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(this.ControlContentChanged);
            this.distributionGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.ControlContentChanged);
            this.distributionGrid.CurrentCellDirtyStateChanged += new EventHandler(this.distributionGrid_CurrentCellDirtyStateChanged);
        }

        public override Type DataType { get { return typeof(DistinfoData); } }

        /// <summary>
        /// Each form is a fixed, non-resizable dialog hidden from the taskbar, sized to its panel's
        /// width and 28 pixels taller than the panel. The time period and contact panels report
        /// edits through MetadataChanged. The standard order panel uses SubscribeToChangeData and
        /// is also given this panel's BeginInitMetadata and EndInitMetadata as its before and after
        /// edit hooks.
        /// </summary>
        private void InitAdditionalForms()
        {
            this.timePeriodPanel = new TimePeriodPanel();
            this.timePeriodPanel.Dock = DockStyle.Fill;
            this.timePeriodPanel.MetadataChanged += ControlContentChanged;
            this.timePeriodForm = new Form();
            this.timePeriodForm.Size = new System.Drawing.Size(timePeriodPanel.Size.Width, timePeriodPanel.Size.Height + 28);
            this.timePeriodForm.Controls.Add(this.timePeriodPanel);
            this.timePeriodForm.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText11;
            this.timePeriodForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.timePeriodForm.MaximizeBox = false;
            this.timePeriodForm.MinimizeBox = false;
            this.timePeriodForm.ShowInTaskbar = false;
            this.timePeriodForm.HelpButton = true;

            this.contactInfoPanel = new ContactInfoPanel();
            this.contactInfoPanel.Dock = DockStyle.Fill;
            this.contactInfoPanel.MetadataChanged += ControlContentChanged;
            this.contactInfoForm = new Form();
            this.contactInfoForm.Size = new System.Drawing.Size(contactInfoPanel.Size.Width, contactInfoPanel.Size.Height + 28);
            this.contactInfoForm.Controls.Add(this.contactInfoPanel);
            this.contactInfoForm.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText12;
            this.contactInfoForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.contactInfoForm.MaximizeBox = false;
            this.contactInfoForm.MinimizeBox = false;
            this.contactInfoForm.ShowInTaskbar = false;
            this.contactInfoForm.HelpButton = true;

            this.standardOrderProcessPanel = new StandardOrderProcessPanel();
            this.standardOrderProcessForm = new Form();
            this.standardOrderProcessPanel.BeforeEdit = this.BeginInitMetadata;
            this.standardOrderProcessPanel.AfterEdit = this.EndInitMetadata;
            this.standardOrderProcessPanel.Dock = DockStyle.Fill;
            this.standardOrderProcessPanel.SubscribeToChangeData(this.ControlContentChanged);
            this.standardOrderProcessForm.Size = new System.Drawing.Size(standardOrderProcessPanel.Size.Width, standardOrderProcessPanel.Size.Height + 28);
            this.standardOrderProcessForm.Controls.Add(this.standardOrderProcessPanel);
            this.standardOrderProcessForm.Text = Metadata.Standards.FGDC.Properties.Resources.LocalizedText34;
            this.standardOrderProcessForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.standardOrderProcessForm.MaximizeBox = false;
            this.standardOrderProcessForm.MinimizeBox = false;
            this.standardOrderProcessForm.ShowInTaskbar = false;
            this.standardOrderProcessForm.HelpButton = true;
        }

        /// <summary>
        /// Data that is not a DistinfoData, including null, leaves the current rows in place and
        /// only re-tags the last row. Otherwise the grid is rebuilt, with values passed in column
        /// order 0 to 3.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            DistinfoData obj = data as DistinfoData;
            if (obj == null)
            {
                EnsureEmptyLastRow();
                return;
            }
            try
            {
                BeginInitMetadata();
                this.distributionGrid.Rows.Clear();
                foreach (var item in obj.Items)
                {
                    int index = this.distributionGrid.Rows.Add(item.Resdesc, item.Distliab, item.Custom, item.Techpreq);
                    // The row keeps the entry object itself, so later cell edits and dialog
                    // results change this entry in place.
                    this.distributionGrid.Rows[index].Tag = item;
                }
            }
            finally
            {
                // This runs in finally so a freshly loaded grid reads as unchanged, even though
                // each Rows.Add raises RowsAdded and even if loading throws.
                IsDataDirty = false;
                EndInitMetadata();
            }
            EnsureEmptyLastRow();
        }

        /// <summary>
        /// Only row Tags are read, not cell values, because CellValueChanged has already copied
        /// every text edit into its row's entry. The placeholder new row is skipped, so the blank
        /// entry EnsureEmptyLastRow gives it is never returned. Rows whose Tag is not an entry are
        /// also left out.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            DistinfoData obj = new DistinfoData();
            foreach (DataGridViewRow row in this.distributionGrid.Rows)
            {
                if (row.IsNewRow) continue;

                DistinfoData.Entry e = row.Tag as DistinfoData.Entry;
                if (e != null)
                {
                    obj.Items.Add(e);
                }
            }
            return obj;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            // The helper is passed to the three child panels first and then used for the grid's
            // help text.
            if (helper == null) throw new ArgumentNullException("helper");

            this.timePeriodPanel.InitHelpProvider(helper);
            this.contactInfoPanel.InitHelpProvider(helper);
            this.standardOrderProcessPanel.InitHelpProvider(helper);
            Gui.InitHelpText(helper, this.distributionGrid,
                Resources.LocalizedString17,
                Resources.LocalizedString18,
                Resources.LocalizedString19,
                Resources.LocalizedString20,
                Resources.LocalizedString21,
                Resources.LocalizedString22,
                Resources.LocalizedString23,
                Resources.LocalizedString24
            );
        }

        /// <summary>
        /// With no rows this does nothing. Otherwise it selects the first row and gives the last
        /// row a fresh entry. When that last row is the placeholder new row, CellValueChanged then
        /// finds an entry in its Tag instead of null.
        /// </summary>
        private void EnsureEmptyLastRow()
        {
            int rc = this.distributionGrid.Rows.Count;
            if (rc > 0)
            {
                this.distributionGrid.Rows[0].Selected = true;
                this.distributionGrid.Rows[distributionGrid.Rows.Count - 1].Tag = new DistinfoData.Entry();
            }
        }

        /// <summary>
        /// A row the user starts by typing in the placeholder gets its own blank entry, so the edit
        /// in progress has somewhere to be stored.
        /// </summary>
        void distributionGrid_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            e.Row.Tag = new DistinfoData.Entry();
        }

        /// <summary>
        /// Negative indexes come from header cells and are ignored. A null cell value is stored as
        /// an empty string. For example, clearing column 2 sets Custom to "" rather than null.
        /// Button columns 4 to 6 fall to default because their values are edited through CellClick.
        /// </summary>
        void distributionGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex < 0) return;

            DataGridViewRow gridrow = this.distributionGrid.Rows[e.RowIndex];
            // A direct cast, so a row whose Tag is not an entry throws here rather than being
            // skipped.
            DistinfoData.Entry itemdata = (DistinfoData.Entry)gridrow.Tag;

            switch (e.ColumnIndex)
            {
                case 0:
                    itemdata.Resdesc = (gridrow.Cells[0].Value as string) ?? "";
                    break;
                case 1:
                    itemdata.Distliab = (gridrow.Cells[1].Value as string) ?? "";
                    break;
                case 2:
                    itemdata.Custom = (gridrow.Cells[2].Value as string) ?? "";
                    break;
                case 3:
                    itemdata.Techpreq = (gridrow.Cells[3].Value as string) ?? "";
                    break;
                default:
                    break;
            }
        }

        void distributionGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex < 0) return;

            DataGridViewRow gridrow = this.distributionGrid.Rows[e.RowIndex];
            // The placeholder row has no saved entry, so its buttons do nothing until the row has
            // been added.
            if (gridrow.IsNewRow) return;
            DistinfoData.Entry itemdata = (DistinfoData.Entry)this.distributionGrid.Rows[e.RowIndex].Tag;

            switch (e.ColumnIndex)
            {
                case 4:
                    TimePeriodData avail = itemdata.Availabl;
                    // The child panel is loaded between BeginInitMetadata and EndInitMetadata, and
                    // EndInitMetadata runs even if loading throws.
                    try
                    {
                        BeginInitMetadata();
                        this.timePeriodPanel.SetMetadata(avail);
                    }
                    finally
                    {
                        EndInitMetadata();
                    }
                    // ShowDialog blocks until the form closes. Its result is not checked, so the
                    // panel's content is written back to the entry however the dialog was closed.
                    this.timePeriodForm.ShowDialog();
                    itemdata.Availabl = (TimePeriodData)this.timePeriodPanel.GetMetadata();
                    break;
                case 5:
                    ContactInfoData contact = itemdata.Distrib;
                    try
                    {
                        BeginInitMetadata();
                        this.contactInfoPanel.SetMetadata(contact);
                    }
                    finally
                    {
                        EndInitMetadata();
                    }
                    this.contactInfoForm.ShowDialog();
                    itemdata.Distrib = (ContactInfoData)this.contactInfoPanel.GetMetadata();
                    break;
                case 6:
                    StandardOrderProcessData standards = itemdata.Stdorder;
                    try
                    {
                        BeginInitMetadata();
                        this.standardOrderProcessPanel.SetMetadata(standards);
                    }
                    finally
                    {
                        EndInitMetadata();
                    }
                    this.standardOrderProcessForm.ShowDialog();
                    // Unlike the other two cases, no cast is applied here, because this panel's
                    // GetMetadata result is assigned to Stdorder as it is.
                    itemdata.Stdorder = this.standardOrderProcessPanel.GetMetadata();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only reports a change while the cell is being edited and its edited value differs from
        /// the stored one. Typing text and then restoring the original therefore does not mark the
        /// panel dirty. Object.Equals also covers null on either side.
        /// </summary>
        void distributionGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.distributionGrid.IsCurrentCellDirty && this.distributionGrid.CurrentCell != null &&
                !Object.Equals(this.distributionGrid.CurrentCell.EditedFormattedValue, this.distributionGrid.CurrentCell.Value))
            {
                base.ControlContentChanged(sender, e);
            }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetDistinfoData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // Anything that is not a DistinfoData is passed on as null.
            manager.SetDistinfoData(data as DistinfoData);
        }

        /// <summary>
        /// The three dialog forms are not in this panel's Controls, so the base Dispose does not
        /// reach them. They are disposed here, and each one disposes the child panel it hosts. The
        /// fields are nulled so a second call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
                if (this.timePeriodForm != null)
                {
                    this.timePeriodForm.Dispose();
                    this.timePeriodForm = null;
                }
                if (this.contactInfoForm != null)
                {
                    this.contactInfoForm.Dispose();
                    this.contactInfoForm = null;
                }
                if (this.standardOrderProcessForm != null)
                {
                    this.standardOrderProcessForm.Dispose();
                    this.standardOrderProcessForm = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid and its seven columns in the index order the handlers rely on. It also
        /// wires CellValueChanged, UserAddedRow and CellClick, and applies layout and text from the
        /// class's resources. The three button columns show their column text as the button caption
        /// on every row.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DistinfoPanel));
            this.distributionGrid = new DataGridView();
            this.resourceDescriptionColumn = new DataGridViewTextBoxColumn();
            this.distributionLiabilityColumn = new DataGridViewTextBoxColumn();
            this.customOrderProcessColumn = new DataGridViewTextBoxColumn();
            this.technicalPrerequisitesColumn = new DataGridViewTextBoxColumn();
            this.availableTimePeriodColumn = new DataGridViewButtonColumn();
            this.distributorColumn = new DataGridViewButtonColumn();
            this.standardOrderProcessColumn = new DataGridViewButtonColumn();
            ((ISupportInitialize)(this.distributionGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // distributionGrid
            // 
            resources.ApplyResources(this.distributionGrid, StringLookup.bkk("", 61112));
            this.distributionGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.distributionGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.resourceDescriptionColumn,
                this.distributionLiabilityColumn,
                this.customOrderProcessColumn,
                this.technicalPrerequisitesColumn,
                this.availableTimePeriodColumn,
                this.distributorColumn,
                this.standardOrderProcessColumn});
            this.distributionGrid.MultiSelect = false;
            this.distributionGrid.Name = StringLookup.bkk("", 61112);
            this.distributionGrid.CellValueChanged += new DataGridViewCellEventHandler(this.distributionGrid_CellValueChanged);
            this.distributionGrid.UserAddedRow += new DataGridViewRowEventHandler(this.distributionGrid_UserAddedRow);
            this.distributionGrid.CellClick += new DataGridViewCellEventHandler(this.distributionGrid_CellClick);
            // 
            // resourceDescriptionColumn
            // 
            resources.ApplyResources(this.resourceDescriptionColumn, StringLookup.bkk("", 61564));
            this.resourceDescriptionColumn.Name = StringLookup.bkk("", 61564);
            // 
            // distributionLiabilityColumn
            // 
            this.distributionLiabilityColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.distributionLiabilityColumn, StringLookup.bkk("", 62450));
            this.distributionLiabilityColumn.Name = StringLookup.bkk("", 62450);
            // 
            // customOrderProcessColumn
            // 
            resources.ApplyResources(this.customOrderProcessColumn, StringLookup.bkk("", 62385));
            this.customOrderProcessColumn.Name = StringLookup.bkk("", 62385);
            // 
            // technicalPrerequisitesColumn
            // 
            resources.ApplyResources(this.technicalPrerequisitesColumn, StringLookup.bkk("", 59546));
            this.technicalPrerequisitesColumn.Name = StringLookup.bkk("", 59546);
            // 
            // availableTimePeriodColumn
            // 
            resources.ApplyResources(this.availableTimePeriodColumn, StringLookup.bkk("", 60516));
            this.availableTimePeriodColumn.Name = StringLookup.bkk("", 60516);
            this.availableTimePeriodColumn.Text = StringLookup.bkk("", 61083);
            this.availableTimePeriodColumn.UseColumnTextForButtonValue = true;
            // 
            // distributorColumn
            // 
            resources.ApplyResources(this.distributorColumn, StringLookup.bkk("", 62525));
            this.distributorColumn.Name = StringLookup.bkk("", 62525);
            this.distributorColumn.Text = StringLookup.bkk("", 61083);
            this.distributorColumn.UseColumnTextForButtonValue = true;
            // 
            // standardOrderProcessColumn
            // 
            resources.ApplyResources(this.standardOrderProcessColumn, StringLookup.bkk("", 60852));
            this.standardOrderProcessColumn.Name = StringLookup.bkk("", 60852);
            this.standardOrderProcessColumn.Resizable = DataGridViewTriState.True;
            this.standardOrderProcessColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.standardOrderProcessColumn.Text = StringLookup.bkk("", 61083);
            this.standardOrderProcessColumn.UseColumnTextForButtonValue = true;
            // 
            // DistinfoPanel
            // 
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.distributionGrid);
            this.Name = StringLookup.bkk("", 59132);
            ((ISupportInitialize)(this.distributionGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
