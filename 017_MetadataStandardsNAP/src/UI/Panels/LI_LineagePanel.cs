/*
 * Edits a lineage record through a statement text box and two grids, one for sources and one for
 * process steps; each grid row keeps its domain object in the row Tag and shows that object's
 * ToString text. SetMetaData fills the controls from a lineage, and GetMetaData builds a new
 * lineage from the text box and the row tags. Clicking a grid cell opens a modal yes/no dialog
 * that hosts the matching sub-panel, and the edited object returned by that panel replaces the
 * row's Tag. The constructor creates both dialogs and their panels once, and every edit reuses
 * them. SubscribeToChangeData forwards text edits and grid row or cell changes to a caller's
 * handler.
 */
using ESRI.ArcGIS.Geodatabase;
using Metadata.Standards.NAP.AL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Provides a <see cref="UserControl"/> for <see cref="LI_Lineage"/> instances
    /// </summary>
    public class LI_LineagePanel : UserControl
    {
        /// <summary>
        /// Created once in InitializeLineageWindows and reused for every source edit; the click
        /// handler loads the clicked row's object into the panel before each ShowDialog, which
        /// replaces whatever the previous edit left there.
        /// </summary>
        private YesNoForm m_SourceForm; // Control for the bind of the useControl LI_Source.
        private LI_SourcePanel m_SourcePanel;
        private YesNoForm m_ProcessStepForm; // Control for the bind of the useControl LI_ProcessStep.
        private LI_ProcessStepPanel m_ProcessStepPanel;
        
        private IContainer components = null;
        private DataGridView m_SourceDataGridView;
        private DataGridViewTextButtonColumn dataGridViewTextButtonColumn1;
        private Label LBL_statement;
        private TextBox TB_statement;
        private Label LBL_source;
        private DataGridView m_ProcessStepDataGridView;
        private DataGridViewTextButtonColumn dataGridViewTextButtonColumn2;
        private Label LBL_processStep;

        /// <summary>
        /// Initializes and binds the panel and the datacontrols to the object LI_LineagePanel.
        /// </summary>
        public LI_LineagePanel()
        {
            this.InitializeComponent();
            this.InitializeLineageWindows();
        }

        /// <summary>
        /// Constructs the windows for the object LI_LineagePanel
        /// </summary>
        private void InitializeLineageWindows()
        {
            this.m_SourceForm = new YesNoForm();
            this.m_SourcePanel = new LI_SourcePanel();
            this.m_SourceForm.MinimizeBox = false;
            this.m_SourceForm.MaximizeBox = false;
            this.m_SourceForm.ShowIcon = false;
            this.m_SourceForm.HelpButton = true;
            // The dialog takes its size from the panel's designed size before the panel is docked
            // to fill it, so the dialog opens large enough for the panel's layout.
            this.m_SourceForm.SetSize(this.m_SourcePanel.Size);
            this.m_SourcePanel.Dock = DockStyle.Fill;
            this.m_SourceForm.AddManageControl(this.m_SourcePanel);

            this.m_ProcessStepForm = new YesNoForm();
            this.m_ProcessStepPanel = new LI_ProcessStepPanel();
            this.m_ProcessStepForm.MinimizeBox = false;
            this.m_ProcessStepForm.MaximizeBox = false;
            this.m_ProcessStepForm.ShowIcon = false;
            this.m_ProcessStepForm.HelpButton = true;
            this.m_ProcessStepForm.SetSize(this.m_ProcessStepPanel.Size);
            this.m_ProcessStepPanel.Dock = DockStyle.Fill;
            this.m_ProcessStepForm.AddManageControl(this.m_ProcessStepPanel);
        }

        /// <summary>
        /// Sets the datacontrols for the object LI_LineagePanel
        /// </summary>
        /// <param name="lineage">Object LI_Lineage(source and process step)</param>
        public void SetMetaData(LI_Lineage lineage)
        {
            // sets the statement of the LI_Lineage in the datacontrol named TB_statement
            this.TB_statement.Text = (string)lineage.Statement;

            // overwrites the values of the datacontrol named m_SourceDataGridView to the values of the LI_Source in lineage
            this.m_SourceDataGridView.Rows.Clear();
            // Each row's Tag holds the LI_Source object itself, and the cell shows only its text;
            // GetMetaData and the click handler read the object back from the Tag.
            foreach (LI_Source source in lineage.Source)
            {
                // Rows.Add returns the index of the appended row, which is used to reach that row
                // and attach the object.
                int row = this.m_SourceDataGridView.Rows.Add(new Object[] { source.ToString() });
                this.m_SourceDataGridView.Rows[row].Tag = source;
            }

            // overwrites the values of the datacontrol named m_ProcessStepDataGridView to the values of the LI_ProcessStep in lineage
            this.m_ProcessStepDataGridView.Rows.Clear();
            foreach (LI_ProcessStep proceccstep in lineage.ProcessStep)
            {
                int row = this.m_ProcessStepDataGridView.Rows.Add(new Object[]{ proceccstep.ToString() });
                this.m_ProcessStepDataGridView.Rows[row].Tag = proceccstep;
            }
        }

        /// <summary>
        /// Gets for the panel the edited metadata(object LI_Lineage)
        /// </summary>
        /// <returns>Object LI_Lineage(source and process step)</returns>
        public LI_Lineage GetMetaData()
        {
            // Builds a new lineage from the controls instead of changing the one given to
            // SetMetaData; the source and process step entries are whatever objects the row tags
            // hold at this moment.
            LI_Lineage lineage = new LI_Lineage();
            lineage.Statement = (NapString)this.TB_statement.Text;
            // The grid's placeholder new row at the bottom is skipped; for any other row, a Tag
            // that is not an LI_Source gives null through the as cast.
            foreach (DataGridViewRow row in this.m_SourceDataGridView.Rows)
                if (!row.IsNewRow)
                    lineage.Source.Add(row.Tag as LI_Source);
            foreach (DataGridViewRow row in this.m_ProcessStepDataGridView.Rows)
                if (!row.IsNewRow)
                    lineage.ProcessStep.Add(row.Tag as LI_ProcessStep);
            return lineage;
        }

        /// <summary>
        /// Eventhandler for clicking in the CellContent of the control named m_SourceDataGridView
        /// </summary>
        /// <param name="sender">Control in which the event is fired</param>
        /// <param name="e">Arguments of the event</param>
        private void SourceDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row or column index of -1 means a header was clicked, so nothing is edited.
            if (e.RowIndex < 0)
                return;
            if (e.ColumnIndex < 0)
                return;
            DataGridViewRow currentRow = this.m_SourceDataGridView.Rows[e.RowIndex];
            DataGridViewRow row = currentRow;
            DataGridViewCell cell = null;
            // Clicking the placeholder row appends a real row with an empty cell and a fresh
            // LI_Source, then selects only that row, so the dialog edits the new object; on cancel
            // the appended row stays with its unedited LI_Source and empty text.
            if (row.IsNewRow)
            {
                row = this.m_SourceDataGridView.Rows[this.m_SourceDataGridView.Rows.Add(new Object[] { "" })];
                row.Tag = new LI_Source();
                this.m_SourceDataGridView.ClearSelection();
                row.Selected = true;
            }
            cell = row.Cells[e.ColumnIndex];
            this.m_SourcePanel.SetMetadata(row.Tag as LI_Source);
            // Any result other than OK returns before the Tag or cell is touched, so the row keeps
            // its previous object and text.
            if (this.m_SourceForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The panel's returned object becomes the row's Tag, and the cell text is refreshed
            // from it, which raises CellValueChanged for any subscriber.
            row.Tag = this.m_SourcePanel.GetMetadata();
            cell.Value = row.Tag.ToString();
        }

        /// <summary>
        /// Eventhandler for clicking in the CellContent of the control named m_ProcessStepDataGridView
        /// </summary>
        /// <param name="sender">Control in which the event is fired</param>
        /// <param name="e">Arguments of the event</param>
        private void ProcessStepDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same flow as the source handler, applied to process steps and their dialog.
            if (e.RowIndex < 0)
                return;
            if (e.ColumnIndex < 0)
                return;
            DataGridViewRow currentRow = this.m_ProcessStepDataGridView.Rows[e.RowIndex];
            DataGridViewRow row = currentRow;
            DataGridViewCell cell = null;
            if (row.IsNewRow)
            {
                // Clicking the placeholder row appends a real row with an empty cell and a fresh
                // LI_ProcessStep, then selects only that row; if the dialog is not confirmed, the
                // appended row stays with its unedited step.
                row = this.m_ProcessStepDataGridView.Rows[this.m_ProcessStepDataGridView.Rows.Add(new Object[] { "" })];
                row.Tag = new LI_ProcessStep();
                this.m_ProcessStepDataGridView.ClearSelection();
                row.Selected = true;
            }
            cell = row.Cells[e.ColumnIndex];
            this.m_ProcessStepPanel.SetMetadata(row.Tag as LI_ProcessStep);
            if (this.m_ProcessStepForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Replaces the Tag with the step returned by the panel, and the new text raises
            // CellValueChanged.
            row.Tag = this.m_ProcessStepPanel.GetMetadata();
            cell.Value = row.Tag.ToString();
        }

        /// <summary>
        /// Subscribes the eventhandler to the changes of the datacontrols
        /// </summary>
        /// <param name="handler">Eventhandler</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            // Setting TB_statement.Text and adding rows in SetMetaData also raise these events, so
            // a handler subscribed before loading runs during the load.
            this.TB_statement.TextChanged += handler;
            // The grid events use their own delegate types, so the handler's Invoke method is
            // converted to each of them, and their specific event arguments reach the handler as
            // plain EventArgs.
            this.m_SourceDataGridView.RowsAdded += handler.Invoke;
            this.m_SourceDataGridView.RowsRemoved += handler.Invoke;
            this.m_ProcessStepDataGridView.CellValueChanged += handler.Invoke;
            this.m_SourceDataGridView.CellValueChanged += handler.Invoke;
            this.m_ProcessStepDataGridView.RowsAdded += handler.Invoke;
            this.m_ProcessStepDataGridView.RowsRemoved += handler.Invoke;
        }

        /// <summary>
        /// Dispose of the LI_LineagePanel and its elements
        /// </summary>
        /// <param name="disposing">True when managed resources are to be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when it exists and the call comes from Dispose
            // rather than from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calls the methods to construct the complete useControl + datacontrols
        /// </summary>
        private void InitializeComponent()
        {
            this.m_SourceDataGridView = new DataGridView();
            this.dataGridViewTextButtonColumn1 = new DataGridViewTextButtonColumn();
            this.LBL_statement = new Label();
            this.TB_statement = new TextBox();
            this.LBL_source = new Label();
            ((System.ComponentModel.ISupportInitialize)this.m_SourceDataGridView).BeginInit();
            this.m_ProcessStepDataGridView = new DataGridView();
            this.dataGridViewTextButtonColumn2 = new DataGridViewTextButtonColumn();
            this.LBL_processStep = new Label();
            ((System.ComponentModel.ISupportInitialize)this.m_ProcessStepDataGridView).BeginInit();
            this.SuspendLayout();
            //
            // m_SourceDataGridView
            //
            this.m_SourceDataGridView.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.m_SourceDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_SourceDataGridView.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextButtonColumn1 });
            this.m_SourceDataGridView.Location = new Point(3, 58);
            this.m_SourceDataGridView.MultiSelect = false;
            this.m_SourceDataGridView.Name = "DTP_table_control";
            this.m_SourceDataGridView.RowHeadersWidth = 21;
            this.m_SourceDataGridView.Size = new Size(378, 103);
            this.m_SourceDataGridView.TabIndex = 3;
            this.m_SourceDataGridView.CellContentClick += new DataGridViewCellEventHandler(this.SourceDataGridView_CellContentClick);
            //
            // dataGridViewTextButtonColumn1
            //
            this.dataGridViewTextButtonColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextButtonColumn1.HeaderText = "Beschrijving";
            this.dataGridViewTextButtonColumn1.Name = "Bronbeschrijving";
            //
            // LBL_statement
            //
            this.LBL_statement.AutoSize = true;
            this.LBL_statement.ImeMode = ImeMode.NoControl;
            this.LBL_statement.Location = new Point(6, 42);
            this.LBL_statement.Name = "LBL_statement";
            this.LBL_statement.Size = new Size(44, 13);
            this.LBL_statement.TabIndex = 2;
            this.LBL_statement.Text = "Statement";
            //
            // TB_statement
            //
            this.TB_statement.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.TB_statement.Location = new Point(3, 19);
            this.TB_statement.Name = "TC_statement";
            this.TB_statement.Size = new Size(378, 20);
            this.TB_statement.TabIndex = 1;
            //
            // LBL_source
            //
            this.LBL_source.AutoSize = true;
            this.LBL_source.Location = new Point(3, 3);
            this.LBL_source.Name = "LBL_source";
            this.LBL_source.Size = new Size(58, 13);
            this.LBL_source.TabIndex = 0;
            this.LBL_source.Text = "LI_Herkomst";
            //
            // m_ProcessStepDataGridView
            //
            this.m_ProcessStepDataGridView.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.m_ProcessStepDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ProcessStepDataGridView.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextButtonColumn2 });
            this.m_ProcessStepDataGridView.Location = new Point(3, 179);
            this.m_ProcessStepDataGridView.MultiSelect = false;
            this.m_ProcessStepDataGridView.Name = "DTP_table_control";
            this.m_ProcessStepDataGridView.RowHeadersWidth = 21;
            this.m_ProcessStepDataGridView.Size = new Size(378, 103);
            this.m_ProcessStepDataGridView.TabIndex = 5;
            this.m_ProcessStepDataGridView.CellContentClick += new DataGridViewCellEventHandler(this.ProcessStepDataGridView_CellContentClick);
            //
            // dataGridViewTextButtonColumn2
            //
            this.dataGridViewTextButtonColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextButtonColumn2.HeaderText = "Beschrijving";
            this.dataGridViewTextButtonColumn2.Name = "procesbeschrijving";
            //
            // LBL_processStep
            //
            this.LBL_processStep.AutoSize = true;
            this.LBL_processStep.ImeMode = ImeMode.NoControl;
            this.LBL_processStep.Location = new Point(6, 163);
            this.LBL_processStep.Name = "LBL_processStep";
            this.LBL_processStep.Size = new Size(69, 13);
            this.LBL_processStep.TabIndex = 4;
            this.LBL_processStep.Text = "LI_Verwerkingsstap";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_ProcessStepDataGridView);
            this.Controls.Add(this.LBL_processStep);
            this.Controls.Add(this.m_SourceDataGridView);
            this.Controls.Add(this.LBL_statement);
            this.Controls.Add(this.TB_statement);
            this.Controls.Add(this.LBL_source);
            this.Name = "LineageControl";
            this.Size = new Size(384, 289);
            ((System.ComponentModel.ISupportInitialize)this.m_SourceDataGridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.m_ProcessStepDataGridView).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
