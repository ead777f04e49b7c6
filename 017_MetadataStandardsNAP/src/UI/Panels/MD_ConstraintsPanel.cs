/*
 * Edits the list of use-limitation texts of an MD_Constraints in a one-column, read-only grid.
 * SetMetadata fills the grid, and GetMetadata builds a new object from its rows in grid order.
 * Selecting a cell copies its text into editValueText, and typing there writes back into that cell
 * through _editNode. SubscribeToChangeData forwards cell edits, row additions and row removals to
 * a caller's handler.
 */
using Metadata.Standards.NAP.AL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Control for a MD_Constraints
    /// </summary>
    public class MD_ConstraintsPanel : UserControl
    {
        /// <summary>
        /// Cell that edits in editValueText write into. It is null while nothing is selected and
        /// while a newly selected cell's text is being loaded.
        /// </summary>
        private System.Windows.Forms.DataGridViewCell _editNode;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.DataGridView useLimitationDataGrid;
        private System.Windows.Forms.TextBox editValueText;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnText;

        /// <summary>
        /// New instance
        /// </summary>
        public MD_ConstraintsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the GUI from MD_Constraints object
        /// </summary>
        /// <param name="data">Metadata section</param>
        public void SetMetadata(MD_Constraints data)
        {
            // A null argument leaves the grid and its current rows unchanged.
            if (data == null) return;

            //Clear data grid
            DataGridViewRowCollection rows = useLimitationDataGrid.Rows;
            rows.Clear();
            useLimitationDataGrid.ClearSelection();

            List<NapString> items = data.UseLimitation;
            // The foreach casts each NapString item to string, so that conversion must exist for
            // the loop to compile.
            foreach (string item in items)
            {
                useLimitationDataGrid.Rows.Add(item);
            }

            // Select the first row
            if (useLimitationDataGrid.Rows.Count > 0)
            {
                // Selecting row 0 raises SelectionChanged, which loads that row's text into
                // editValueText.
                useLimitationDataGrid.Rows[0].Selected = true;
            }

        }

        /// <summary>
        /// Gets a MD_Constraints object from the GUI
        /// </summary>
        /// <returns></returns>
        public MD_Constraints GetMetadata()
        {
            MD_Constraints md_con = new MD_Constraints();

            foreach (DataGridViewRow item in useLimitationDataGrid.Rows)
            {
                if (!item.IsNewRow)
                {
                    // A row added by addButton keeps a null Value until something is typed, so it
                    // becomes an empty string; every row therefore yields one entry.
                    md_con.UseLimitation.Add((NapString)(item.Cells[0].Value as string ?? string.Empty));
                }
            }
            return md_con;
        }

        /// <summary>
        /// Initialize tooltips
        /// </summary>
        /// <param name="helper"></param>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, addButton, Properties.Resources.cam);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, label, editValueText, Properties.Resources.cef);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, removeButton, Properties.Resources.cjp);
        }

        /// <summary>
        /// Cleans up the GUI
        /// </summary>
        public void Cleanup()
        {
            useLimitationDataGrid.Rows.Clear();
        }

        /// <summary>
        /// Attach an EventHandler to changes
        /// </summary>
        /// <param name="handler">The event handler to be attached</param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            // handler.Invoke adapts the plain EventHandler to the grid's typed event delegates.
            // Calling this method twice makes the handler run twice per change.
            useLimitationDataGrid.CellValueChanged += new DataGridViewCellEventHandler(handler.Invoke);
            useLimitationDataGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
            useLimitationDataGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
        }

        private void useLimitationDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (useLimitationDataGrid.SelectedCells.Count > 0)
            {
                // Clearing _editNode before setting Text stops the TextChanged raised on the next
                // lines from writing the new cell's text into the previously selected cell.
                _editNode = null;
                removeButton.Enabled = true;
                editValueText.Enabled = true;
                editValueText.Text = (useLimitationDataGrid.SelectedCells[0].Value as string);
                _editNode = useLimitationDataGrid.SelectedCells[0];
            }
            else
            {
                // With no selection, text typed into the box is ignored by
                // editValueText_TextChanged.
                _editNode = null;
                removeButton.Enabled = false;
                editValueText.Enabled = false;
                editValueText.Text = string.Empty;
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // Rows.Add() returns the index of the new blank row. Because MultiSelect is off,
            // selecting its cell replaces the old selection, and SelectionChanged retargets the
            // text box to it.
            int index = useLimitationDataGrid.Rows.Add();
            useLimitationDataGrid.Rows[index].Cells[0].Selected = true;
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            if (useLimitationDataGrid.SelectedCells.Count <= 0) return;

            // Removes the whole row that owns the selected cell. The resulting selection change
            // updates the text box and button states.
            useLimitationDataGrid.Rows.Remove(useLimitationDataGrid.SelectedCells[0].OwningRow);
        }

        private void editValueText_TextChanged(object sender, EventArgs e)
        {
            if (_editNode == null) return;

            // The grid column is read-only, so this line is how cell text changes. Setting Value
            // raises CellValueChanged for any handlers added by SubscribeToChangeData.
            _editNode.Value = editValueText.Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Control
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_ConstraintsPanel));
            this.label = new System.Windows.Forms.Label();
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.useLimitationDataGrid = new System.Windows.Forms.DataGridView();
            this.columnText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.editValueText = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.useLimitationDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // removeButton
            // 
            this.removeButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = false;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // addButton
            // 
            this.addButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.Name = "addButton";
            this.addButton.UseVisualStyleBackColor = false;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // useLimitationDataGrid
            // 
            this.useLimitationDataGrid.AllowUserToAddRows = false;
            resources.ApplyResources(this.useLimitationDataGrid, "useLimitationDataGrid");
            this.useLimitationDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.useLimitationDataGrid.ColumnHeadersVisible = false;
            this.useLimitationDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnText});
            this.useLimitationDataGrid.MultiSelect = false;
            this.useLimitationDataGrid.Name = "useLimitationDataGrid";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.useLimitationDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.useLimitationDataGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.useLimitationDataGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.useLimitationDataGrid.RowTemplate.Height = 50;
            this.useLimitationDataGrid.SelectionChanged += new System.EventHandler(this.useLimitationDataGrid_SelectionChanged);
            // 
            // columnText
            // 
            this.columnText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnText.HeaderText = "";
            this.columnText.Name = "columnText";
            this.columnText.ReadOnly = true;
            // 
            // editValueText
            // 
            resources.ApplyResources(this.editValueText, "editValueText");
            this.editValueText.Name = "editValueText";
            this.editValueText.TextChanged += new System.EventHandler(this.editValueText_TextChanged);
            // 
            // MD_ConstraintsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.useLimitationDataGrid);
            this.Controls.Add(this.editValueText);
            this.Controls.Add(this.label);
            this.Name = "MD_ConstraintsPanel";
            ((System.ComponentModel.ISupportInitialize)(this.useLimitationDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
