/*
 * Edits a list of overview entries, each holding one text and a list of citation strings, as a
 * master/detail form. SetMetadata loads the entries into overviewGrid and keeps each entry object
 * in its row Tag. When the row selection changes, the edits shown for the previous row are copied
 * back into its entry, then the text box and the citation grid are refilled from the new row's
 * entry. Both grid columns are read-only, so the text boxes write through to the cell held in
 * currentOverviewCell or currentCitationCell. GetMetadata flushes the shown entry first and then
 * collects the row tags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Overview Description")]
    public class OverviewDescriptionPanel : MetadataPanel
    {
        /// <summary>
        /// Cell whose entry the detail controls show; null means there is nothing to flush, and
        /// StoreCurrentEntry sets it back to null.
        /// </summary>
        private DataGridViewCell currentOverviewCell;
        /// <summary>
        /// Target of citationTextBox edits; reset on every citation selection change.
        /// </summary>
        private DataGridViewCell currentCitationCell;
        private IContainer components;
        private Label overviewLabel;
        private DataGridView overviewGrid;
        private GroupBox detailsGroupBox;
        private TextBox overviewTextBox;
        private DataGridView citationGrid;
        private TextBox citationTextBox;
        private Button removeOverviewButton;
        private Button addOverviewButton;
        private DataGridViewTextBoxColumn overviewColumn;
        private Button addCitationButton;
        private Button removeCitationButton;
        private DataGridViewTextBoxColumn citationColumn;

        public OverviewDescriptionPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the controls being hooked.
            WireContentChangedEvents();
        }

        public override Type DataType
        {
            get { return typeof(OverviewData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetOverviewData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetOverviewData(data as OverviewData);
        }

        public override void SetMetadata(AbstractData data)
        {
            OverviewData overviewData = data as OverviewData;
            if (overviewData == null)
            {
                return;
            }

            overviewGrid.Rows.Clear();
            overviewGrid.ClearSelection();
            try
            {
                BeginInitMetadata();
                foreach (OverviewData.Entry entry in overviewData.Items)
                {
                    int rowIndex = overviewGrid.Rows.Add(new object[] { entry.Eaover });
                    overviewGrid.Rows[rowIndex].Tag = entry;
                }

                if (overviewGrid.Rows.Count > 0)
                {
                    // Selecting the first row raises SelectionChanged, which fills the detail
                    // controls with that entry.
                    overviewGrid.Rows[0].Selected = true;
                }
            }
            finally
            {
                // Reset in finally so a load, even a failed one, never counts as a user edit.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            OverviewData overviewData = new OverviewData();
            // Flushes the shown entry's edits into its Tag, or they would be lost. It also clears
            // currentOverviewCell, so text box edits stop reaching the grid until the selection
            // changes.
            StoreCurrentEntry();
            foreach (DataGridViewRow row in overviewGrid.Rows)
            {
                if (!row.IsNewRow)
                {
                    // The Tag objects themselves are added, so the result shares its entries with
                    // the grid rows.
                    overviewData.Items.Add(row.Tag as OverviewData.Entry);
                }
            }
            return overviewData;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException(StringLookup.bkk("", 59098));
            }

            Gui.InitHelpText(helper, addOverviewButton, Resources.LocalizedText47);
            Gui.InitHelpText(helper, addCitationButton, Resources.LocalizedText47);
            Gui.InitHelpText(helper, removeOverviewButton, Resources.LocalizedText233);
            Gui.InitHelpText(helper, removeCitationButton, Resources.LocalizedText233);
            Gui.InitHelpText(helper, overviewLabel, overviewGrid, Resources.ResourceText58842);
            Gui.InitHelpText(helper, overviewTextBox, Resources.ResourceText58842);
            Gui.InitHelpText(helper, citationGrid, Resources.ResourceText60700);
            Gui.InitHelpText(helper, citationTextBox, Resources.ResourceText60700);
        }

        private void WireContentChangedEvents()
        {
            overviewTextBox.TextChanged += new EventHandler(ControlContentChanged);
            citationTextBox.TextChanged += new EventHandler(ControlContentChanged);
            citationGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
            overviewGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
        }

        /// <summary>
        /// Reads the citation grid as it stands, so it must run before the grid is refilled for
        /// another entry. The old citation list is replaced in row order, and a citation row that
        /// was never typed into adds a null string. The cast throws if the row Tag is not an Entry.
        /// </summary>
        private void StoreCurrentEntry()
        {
            if (currentOverviewCell == null)
            {
                return;
            }

            OverviewData.Entry entry = (OverviewData.Entry)currentOverviewCell.OwningRow.Tag;
            entry.Eaover = (string)currentOverviewCell.Value;
            currentOverviewCell = null;
            entry.Eadetcit.Clear();
            foreach (DataGridViewRow row in citationGrid.Rows)
            {
                entry.Eadetcit.Add((string)row.Cells[0].Value);
            }
        }

        private void OverviewGrid_SelectionChanged(object sender, EventArgs e)
        {
            // A selected row without a Tag is treated like no selection.
            if (overviewGrid.SelectedCells.Count > 0 && overviewGrid.SelectedCells[0].OwningRow.Tag != null)
            {
                try
                {
                    BeginInitMetadata();
                    StoreCurrentEntry();
                    detailsGroupBox.Enabled = true;
                    removeOverviewButton.Enabled = true;
                    overviewTextBox.Enabled = true;
                    // Runs while currentOverviewCell is still null after the flush, so this
                    // assignment's TextChanged writes nothing back. The new cell is only recorded
                    // on the next line.
                    overviewTextBox.Text = overviewGrid.SelectedCells[0].Value as string;
                    currentOverviewCell = overviewGrid.SelectedCells[0];
                    citationGrid.Rows.Clear();
                    foreach (string citation in ((OverviewData.Entry)currentOverviewCell.OwningRow.Tag).Eadetcit)
                    {
                        citationGrid.Rows.Add(new object[] { citation });
                    }
                }
                finally
                {
                    EndInitMetadata();
                }
                return;
            }

            detailsGroupBox.Enabled = false;
            removeOverviewButton.Enabled = false;
            overviewTextBox.Enabled = false;
            overviewTextBox.Text = string.Empty;
            citationGrid.Rows.Clear();
        }

        private void AddOverviewButton_Click(object sender, EventArgs e)
        {
            AddRow(overviewGrid);
        }

        private void AddCitationButton_Click(object sender, EventArgs e)
        {
            AddRow(citationGrid);
        }

        private void RemoveOverviewButton_Click(object sender, EventArgs e)
        {
            RemoveSelectedRow(overviewGrid);
        }

        private void RemoveCitationButton_Click(object sender, EventArgs e)
        {
            RemoveSelectedRow(citationGrid);
        }

        /// <summary>
        /// Every new row gets an Entry tag, including citation rows, whose tag StoreCurrentEntry
        /// never reads.
        /// </summary>
        private void AddRow(DataGridView grid)
        {
            int rowIndex = grid.Rows.Add();
            DataGridViewRow row = grid.Rows[rowIndex];
            row.Tag = new OverviewData.Entry();
            // Selecting the new cell raises SelectionChanged, so a new overview row becomes the
            // current entry with an empty citation list.
            row.Cells[0].Selected = true;
            // Rows.Add is not among the events wired to ControlContentChanged, so the change is
            // reported here.
            ControlContentChanged(this, EventArgs.Empty);
        }

        private static void RemoveSelectedRow(DataGridView grid)
        {
            // MultiSelect is off, so there is at most one selected cell. Removing its row raises
            // RowsRemoved, which reports the change.
            if (grid.SelectedCells.Count <= 0)
            {
                return;
            }
            grid.Rows.Remove(grid.SelectedCells[0].OwningRow);
        }

        private void CitationGrid_SelectionChanged(object sender, EventArgs e)
        {
            currentCitationCell = null;
            if (citationGrid.SelectedCells.Count > 0)
            {
                try
                {
                    BeginInitMetadata();
                    citationTextBox.Enabled = true;
                    removeCitationButton.Enabled = true;
                    citationTextBox.Text = citationGrid.SelectedCells[0].Value as string;
                    currentCitationCell = citationGrid.SelectedCells[0];
                }
                finally
                {
                    EndInitMetadata();
                }
                return;
            }

            citationTextBox.Enabled = false;
            removeCitationButton.Enabled = false;
            citationTextBox.Text = string.Empty;
        }

        private void OverviewTextBox_TextChanged(object sender, EventArgs e)
        {
            if (currentOverviewCell != null)
            {
                // The only way overview text reaches the grid, since the column is read-only.
                // StoreCurrentEntry later copies this cell value into the entry.
                currentOverviewCell.Value = overviewTextBox.Text;
            }
        }

        private void CitationTextBox_TextChanged(object sender, EventArgs e)
        {
            if (currentCitationCell != null)
            {
                // StoreCurrentEntry copies citation cell values into the entry's citation list.
                currentCitationCell.Value = citationTextBox.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both grids disallow user-added rows and multi-selection, wrap text in
        /// 50-pixel rows and use one read-only fill column.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OverviewDescriptionPanel));
            DataGridViewCellStyle overviewCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle citationCellStyle = new DataGridViewCellStyle();
            overviewLabel = new Label();
            overviewGrid = new DataGridView();
            overviewColumn = new DataGridViewTextBoxColumn();
            detailsGroupBox = new GroupBox();
            removeCitationButton = new Button();
            addCitationButton = new Button();
            citationTextBox = new TextBox();
            citationGrid = new DataGridView();
            citationColumn = new DataGridViewTextBoxColumn();
            overviewTextBox = new TextBox();
            removeOverviewButton = new Button();
            addOverviewButton = new Button();
            ((ISupportInitialize)overviewGrid).BeginInit();
            detailsGroupBox.SuspendLayout();
            ((ISupportInitialize)citationGrid).BeginInit();
            SuspendLayout();

            resources.ApplyResources(overviewLabel, StringLookup.bkk("", 58598));
            overviewLabel.Name = StringLookup.bkk("", 58598);

            overviewGrid.AllowUserToAddRows = false;
            resources.ApplyResources(overviewGrid, StringLookup.bkk("", 62672));
            overviewGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            overviewGrid.Columns.AddRange(new DataGridViewColumn[] { overviewColumn });
            overviewGrid.MultiSelect = false;
            overviewGrid.Name = StringLookup.bkk("", 62672);
            overviewCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            overviewCellStyle.WrapMode = DataGridViewTriState.True;
            overviewGrid.RowsDefaultCellStyle = overviewCellStyle;
            overviewGrid.RowTemplate.Height = 50;
            overviewGrid.SelectionChanged += new EventHandler(OverviewGrid_SelectionChanged);

            overviewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            overviewColumn.HeaderText = string.Empty;
            overviewColumn.Name = StringLookup.bkk("", 57892);
            overviewColumn.ReadOnly = true;

            resources.ApplyResources(detailsGroupBox, StringLookup.bkk("", 61550));
            detailsGroupBox.Controls.Add(removeCitationButton);
            detailsGroupBox.Controls.Add(addCitationButton);
            detailsGroupBox.Controls.Add(citationTextBox);
            detailsGroupBox.Controls.Add(citationGrid);
            detailsGroupBox.Name = StringLookup.bkk("", 61550);
            detailsGroupBox.TabStop = false;

            resources.ApplyResources(removeCitationButton, StringLookup.bkk("", 62441));
            removeCitationButton.BackColor = SystemColors.Control;
            removeCitationButton.Name = StringLookup.bkk("", 62441);
            removeCitationButton.UseVisualStyleBackColor = false;
            removeCitationButton.Click += new EventHandler(RemoveCitationButton_Click);

            resources.ApplyResources(addCitationButton, StringLookup.bkk("", 62384));
            addCitationButton.BackColor = SystemColors.Control;
            addCitationButton.Name = StringLookup.bkk("", 62384);
            addCitationButton.UseVisualStyleBackColor = false;
            addCitationButton.Click += new EventHandler(AddCitationButton_Click);

            resources.ApplyResources(citationTextBox, StringLookup.bkk("", 63600));
            citationTextBox.Name = StringLookup.bkk("", 63600);
            citationTextBox.TextChanged += new EventHandler(CitationTextBox_TextChanged);

            citationGrid.AllowUserToAddRows = false;
            resources.ApplyResources(citationGrid, StringLookup.bkk("", 58094));
            citationGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            citationGrid.Columns.AddRange(new DataGridViewColumn[] { citationColumn });
            citationGrid.MultiSelect = false;
            citationGrid.Name = StringLookup.bkk("", 58094);
            citationCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            citationCellStyle.WrapMode = DataGridViewTriState.True;
            citationGrid.RowsDefaultCellStyle = citationCellStyle;
            citationGrid.RowTemplate.Height = 50;
            citationGrid.SelectionChanged += new EventHandler(CitationGrid_SelectionChanged);

            citationColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            citationColumn.HeaderText = string.Empty;
            citationColumn.Name = StringLookup.bkk("", 61551);
            citationColumn.ReadOnly = true;

            resources.ApplyResources(overviewTextBox, StringLookup.bkk("", 59119));
            overviewTextBox.Name = StringLookup.bkk("", 59119);
            overviewTextBox.TextChanged += new EventHandler(OverviewTextBox_TextChanged);

            removeOverviewButton.BackColor = SystemColors.Control;
            resources.ApplyResources(removeOverviewButton, StringLookup.bkk("", 62472));
            removeOverviewButton.Name = StringLookup.bkk("", 62472);
            removeOverviewButton.UseVisualStyleBackColor = false;
            removeOverviewButton.Click += new EventHandler(RemoveOverviewButton_Click);

            addOverviewButton.BackColor = SystemColors.Control;
            resources.ApplyResources(addOverviewButton, StringLookup.bkk("", 59544));
            addOverviewButton.Name = StringLookup.bkk("", 59544);
            addOverviewButton.UseVisualStyleBackColor = false;
            addOverviewButton.Click += new EventHandler(AddOverviewButton_Click);

            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(removeOverviewButton);
            Controls.Add(addOverviewButton);
            Controls.Add(detailsGroupBox);
            Controls.Add(overviewGrid);
            Controls.Add(overviewLabel);
            Controls.Add(overviewTextBox);
            Name = StringLookup.bkk("", 59025);
            ((ISupportInitialize)overviewGrid).EndInit();
            detailsGroupBox.ResumeLayout(false);
            detailsGroupBox.PerformLayout();
            ((ISupportInitialize)citationGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
