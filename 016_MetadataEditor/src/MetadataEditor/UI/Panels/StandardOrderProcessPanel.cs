/*
 * Edits a list of standard order process entries. A grid shows fees, turnaround, ordering and a
 * format type for each entry, and the selected row is edited in detail by a nondigital or a
 * digital form panel placed in a group box. Each grid row's Tag holds its Entry, cell edits are
 * copied into that entry, and the group box's Tag holds a save action that writes the shown panel
 * back into its entry. SetMetadata fills the grid; GetMetadata runs the pending save action first
 * and then gathers the row entries.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels
{
    public class StandardOrderProcessPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Index of the row whose entry is loaded in the editor panel; -1 means none, so the next
        /// selection change always reloads the panel.
        /// </summary>
        private int _rowAboutToEdit = -1;
        /// <summary>
        /// Kept so the dirty-state handler can report changes after a cell commit.
        /// </summary>
        private EventHandler _changedHandler;
        private NonDigitalFormPanel _nondigPanel;
        private DigitalFormPanel _digPanel;
        private Action _beforeEdit;
        private Action _afterEdit;

        private IContainer components;
        private DataGridView dgvItems;
        private Label labelItems;
        private GroupBox groupBoxItemEdit;
        private DataGridViewTextBoxColumn _colFees;
        private DataGridViewTextBoxColumn _colTurnAround;
        private DataGridViewTextBoxColumn _colOrdering;
        /// <summary>
        /// Items[0] is the nondigital format and Items[1] the digital one; every index comparison
        /// in this class relies on that order.
        /// </summary>
        private DataGridViewComboBoxColumn _colFormatType;

        internal Action BeforeEdit
        {
            get { return this._beforeEdit; }
            set
            {
                this._beforeEdit = value;
                // Also forwarded to the digital panel, so this setter needs the panels created by
                // the constructor.
                this._digPanel.BeginInitMetadata = value;
            }
        }

        internal Action AfterEdit
        {
            get { return this._afterEdit; }
            set
            {
                this._afterEdit = value;
                this._digPanel.EndInitMetadata = value;
            }
        }

        public StandardOrderProcessPanel()
        {
            this.InitializeComponent();

            // Both editor panels are created once and reused for every row; Fill docking makes
            // whichever one is added fill the group box.
            this.CreatePanels();
            this._nondigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._digPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public void SetMetadata(StandardOrderProcessData data)
        {
            if (data == null)
                throw new ArgumentNullException();

            // Resetting the row index makes the next selection load the editor even if it lands on
            // the same index as before.
            this._rowAboutToEdit = -1;
            this.groupBoxItemEdit.Controls.Clear();
            this.dgvItems.Rows.Clear();
            foreach (StandardOrderProcessData.Entry entry in data.Items)
            {
                // An entry with IsNondig false is shown as the digital format, for example a false
                // flag selects Items[1].
                int row = entry.IsNondig == false ?
                    this.dgvItems.Rows.Add(entry.Fees, entry.Turnarnd, entry.Ordering, this._colFormatType.Items[1]) :
                    this.dgvItems.Rows.Add(entry.Fees, entry.Turnarnd, entry.Ordering, this._colFormatType.Items[0]);

                // Set after Add because the RowsAdded handler, once subscribed, puts a blank Entry
                // in the Tag of each added row; this replaces it with the real entry.
                this.dgvItems.Rows[row].Tag = entry;
            }
        }

        public StandardOrderProcessData GetMetadata()
        {
            // Runs the save action of the open editor panel so its unsaved values reach the row's
            // entry before collecting.
            if (this.groupBoxItemEdit.Tag != null)
                ((System.Action)this.groupBoxItemEdit.Tag)();

            StandardOrderProcessData data = new StandardOrderProcessData();

            foreach (DataGridViewRow row in this.dgvItems.Rows)
            {
                // The grid's new-row placeholder is skipped; every other row contributes its Tag
                // entry.
                if (row.IsNewRow == false)
                    data.Items.Add((StandardOrderProcessData.Entry)row.Tag);
            }

            return data;
        }

        /// <summary>
        /// Initializes the help provider which providers help information.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException();

            this._nondigPanel.InitHelpProvider(helper);
            Gui.InitHelpText(helper, this.labelItems, Resources.LocalizedText522);
            Gui.InitHelpText(helper, this.dgvItems, Resources.LocalizedText522, Resources.LocalizedText532, Resources.LocalizedText542, 
                                                                             Resources.LocalizedText552, Resources.LocalizedText562);
            this._digPanel.InitHelpProvider(helper);
        }

        /// <summary>
        /// Rows added by the user only receive an Entry in their Tag once this has been called.
        /// Calling it again attaches every handler a second time.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            this._changedHandler = handler;

            // The EventHandler is wrapped in the grid's event delegate types; it is attached
            // before the own RowsAdded handler below, so it runs first.
            this.dgvItems.RowsAdded += new DataGridViewRowsAddedEventHandler(handler);
            this.dgvItems.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler);
            this._digPanel.SubscribeToChangeData(handler);
            this._nondigPanel.SubscribeToChangeData(handler);

            // Add own handlers
            this.dgvItems.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgvCurrentItems_OnRowAdded);
            this.dgvItems.CurrentCellDirtyStateChanged += new EventHandler(this.dgvCurrentItems_OnCurDirtyChanged);
        }

        /// <summary>
        /// Hanlder for updating the list of items.
        /// </summary>
        void dgvCurrentItems_OnCurrentItemChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skip header cells
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewRow row = this.dgvItems.Rows[e.RowIndex];

            // Runs on CellValueChanged and writes the changed cell into the row's entry; the Tag
            // must already hold an Entry.
            StandardOrderProcessData.Entry entry = (StandardOrderProcessData.Entry)row.Tag;

            if (e.ColumnIndex == 0)
                entry.Fees = row.Cells[0].Value as string ?? "";
            else if (e.ColumnIndex == 1)
                entry.Turnarnd = row.Cells[1].Value as string ?? "";
            else if (e.ColumnIndex == 2)
                entry.Ordering = row.Cells[2].Value as string ?? "";
            else if (e.ColumnIndex == 3)
            {
                // Any value other than Items[0], including null, switches the entry to the digital
                // format.
                if (object.Equals(row.Cells[3].Value, this._colFormatType.Items[0]))
                {
                    entry.IsNondig = true;
                    entry.IsDigform = false;
                }
                else
                {
                    entry.IsNondig = false;
                    entry.IsDigform = true;
                }
            }
        }

        /// <summary>
        /// Handler for automaticaly creating new entry in the tag property.
        /// </summary>
        void dgvCurrentItems_OnRowAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Only the row at e.RowIndex receives a fresh Entry.
            if (e.RowCount <= 0 || e.RowIndex < 0)
                return;

            DataGridViewRow row = this.dgvItems.Rows[e.RowIndex];
            row.Tag = new StandardOrderProcessData.Entry();
        }

        /// <summary>
        /// Handler for notifing about data chnage and init value commit in combo box.
        /// </summary>
        void dgvCurrentItems_OnCurDirtyChanged(object sender, EventArgs e)
        {
            // A combo cell's change would only be committed when the cell is left; committing as
            // soon as it turns dirty makes CellValueChanged update the entry at once.
            if (this.dgvItems != null && this.dgvItems.IsCurrentCellDirty &&
                this.dgvItems.CurrentCell != null &&
                this.dgvItems.CurrentCell.ColumnIndex == 3)
            {
                if (object.Equals(this.dgvItems.CurrentCell.EditedFormattedValue, this.dgvItems.CurrentCell.Value) == false)
                {
                    this.dgvItems.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    // The format changed, so the editor must switch panels for the same row;
                    // clearing the index stops the selection handler from returning early.
                    this._rowAboutToEdit = -1;
                    this.dgvCurrentItems_OnSelectedIndexChanged(sender, e);
                }
                else
                {
                    this.dgvItems.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }

            // After the commit above, or once any cell is no longer dirty and its shown value
            // matches its stored value, the change is reported to the subscribed handler.
            if (this.dgvItems != null && this.dgvItems.IsCurrentCellDirty == false &&
                this.dgvItems.CurrentCell != null &&
                object.Equals(this.dgvItems.CurrentCell.EditedFormattedValue, this.dgvItems.CurrentCell.Value) &&
                this._changedHandler != null)
            {
                this._changedHandler(sender, e);
            }
        }

        /// <summary>
        /// Handler for modifing group box with editing controls.
        /// </summary>
        private void dgvCurrentItems_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            string orderType = default(string);
            StandardOrderProcessData.Entry entry = default(StandardOrderProcessData.Entry);
            int selCellsCnt = this.dgvItems.SelectedCells.Count;
            if (selCellsCnt <= 0)
            {
                this._rowAboutToEdit = -1;
                return;
            }

            DataGridViewRow row = this.dgvItems.SelectedCells[0].OwningRow;
            // Reselecting the row already in the editor, for example when moving to another cell
            // of it, keeps the panel and its unsaved values.
            if (row.Index == this._rowAboutToEdit)
                return;

            this._rowAboutToEdit = row.Index;

            // A new row's combo cell has a null Value, so orderType is null there.
            orderType = (string)row.Cells[3].Value;
            // Get current entry
            entry = (StandardOrderProcessData.Entry)row.Tag;
            this.groupBoxItemEdit.Text = orderType;
            this.groupBoxItemEdit.Controls.Clear();
            // The previous row's panel is saved into its entry before the save action is dropped;
            // the panel still holds its values although it was just removed.
            if (this.groupBoxItemEdit.Tag != null)
                ((System.Action)this.groupBoxItemEdit.Tag)();
            this.groupBoxItemEdit.Tag = null;

            this._nondigPanel.Tag = null;
            this._digPanel.Tag = null;

            if (row.IsNewRow)
            {
                this._rowAboutToEdit = -1;
                return;
            }

            // Any format other than Items[0] on a non-new row shows the digital panel.
            if (orderType == (string)this._colFormatType.Items[0])
            {
                this.groupBoxItemEdit.Controls.Add(this._nondigPanel);
                try
                {
                    // BeforeEdit and AfterEdit are invoked directly, so both must be set before a
                    // non-new row is selected; the finally block makes AfterEdit run even if
                    // loading the panel throws.
                    this.BeforeEdit();
                    this._nondigPanel.Nondig = entry.Nondig;
                }
                finally
                {
                    this.AfterEdit();
                }
                // Tagging the panel with the entry tells the save action where to write.
                this._nondigPanel.Tag = row.Tag;
                this.groupBoxItemEdit.Tag = new System.Action(this.OnSaveNondigPanel);
                return;
            }

            this.groupBoxItemEdit.Controls.Add(this._digPanel);
            try
            {
                this.BeforeEdit();
                this._digPanel.SetMetadata(entry.Digform);
            }
            finally
            {
                this.AfterEdit();
            }
            this._digPanel.Tag = row.Tag;
            this.groupBoxItemEdit.Tag = new System.Action(this.OnSaveDigPanel);
        }

        /// <summary>
        /// Initializes nondigital and digital forms controls.
        /// </summary>
        private void CreatePanels()
        {
            this._nondigPanel = new NonDigitalFormPanel();
            this._digPanel = new DigitalFormPanel();
        }

        /// <summary>
        /// Updates metadata are in digital forms panel.
        /// </summary>
        private void OnSaveDigPanel()
        {
            // With no tagged entry, for instance when no row is loaded, saving does nothing.
            var entry = this._digPanel.Tag as StandardOrderProcessData.Entry;
            if (entry == null)
                return;

            // Save metadata
            entry.IsNondig = false;
            entry.IsDigform = true;
            // The flags are set along with the data so the entry matches the panel that produced
            // it.
            entry.Digform = this._digPanel.GetMetadata();
        }

        /// <summary>
        /// Updates metadata are in nondigital forms panel.
        /// </summary>
        private void OnSaveNondigPanel()
        {
            var entry = this._nondigPanel.Tag as StandardOrderProcessData.Entry;
            if (entry == null)
                return;

            // Save metadata
            entry.IsNondig = true;
            entry.IsDigform = false;
            // Mirrors the digital save, marking the entry nondigital and copying the panel's data.
            entry.Nondig = this._nondigPanel.Nondig;
        }

        /// <summary>
        /// Releases the resources that are used by the panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

                // At most one panel sits in the group box at a time, so the other is not owned by
                // the control tree; both are disposed here.
                if (this._nondigPanel != null)
                {
                    this._nondigPanel.Dispose();
                    this._nondigPanel = null;
                }

                if (this._digPanel != null)
                {
                    this._digPanel.Dispose();
                    this._digPanel = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the controls of the panel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardOrderProcessPanel));
            this.dgvItems = new System.Windows.Forms.DataGridView();
            this._colFees = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colTurnAround = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colOrdering = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._colFormatType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.labelItems = new System.Windows.Forms.Label();
            this.groupBoxItemEdit = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvItems
            // 
            resources.ApplyResources(this.dgvItems, "dgvItems");
            this.dgvItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this._colFees,
                this._colTurnAround,
                this._colOrdering,
                this._colFormatType});
            this.dgvItems.MultiSelect = false;
            this.dgvItems.Name = "dgvItems";
            this.dgvItems.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCurrentItems_OnCurrentItemChanged);
            this.dgvItems.SelectionChanged += new System.EventHandler(this.dgvCurrentItems_OnSelectedIndexChanged);
            // 
            // _colFees
            // 
            resources.ApplyResources(this._colFees, "Fees");
            this._colFees.Name = "Fees";
            // 
            // _colTurnAround
            // 
            resources.ApplyResources(this._colTurnAround, "TurnArnd");
            this._colTurnAround.Name = "TurnArnd";
            // 
            // _colOrdering
            // 
            this._colOrdering.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this._colOrdering, "Ordering");
            this._colOrdering.Name = "Ordering";
            // 
            // _colFormatType
            // 
            this._colFormatType.DisplayStyleForCurrentCellOnly = true;
            resources.ApplyResources(this._colFormatType, "FormatType");
            this._colFormatType.Items.AddRange(new object[] {
            Resources.NondigForm,
            Resources.DigForm});
            this._colFormatType.Name = "FormatType";
            // 
            // labelItems
            // 
            resources.ApplyResources(this.labelItems, "labelItems");
            this.labelItems.Name = "labelItems";
            // 
            // groupBoxItemEdit
            // 
            resources.ApplyResources(this.groupBoxItemEdit, "groupBoxItemEdit");
            this.groupBoxItemEdit.Name = "groupBoxItemEdit";
            this.groupBoxItemEdit.TabStop = false;
            // 
            // StandardOrderProcessPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxItemEdit);
            this.Controls.Add(this.labelItems);
            this.Controls.Add(this.dgvItems);
            this.Name = "StandardOrderProcessPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
