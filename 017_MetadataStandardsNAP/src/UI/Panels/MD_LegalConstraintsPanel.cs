/*
 * A WinForms panel that edits legal constraints: two check boxes of restriction codes, a
 * one-column grid of free-text "other" constraints, and a nested constraints panel that supplies
 * the use limitation. SetMetadata first resets every editor and then loads an object into it,
 * while GetMetadata builds a new object from whatever the editors currently show. The grid column
 * is read-only, so text is edited through a separate text box: selecting a cell copies its value
 * into the box, and typing writes back into the remembered cell. SubscribeToChangeData sends
 * change events from every editor to one handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MD_LegalConstraintsPanel : UserControl
    {
        /// <summary>
        /// Cell that the text box writes into. It is null while nothing is selected, which stops
        /// typing from changing any cell.
        /// </summary>
        private DataGridViewCell _selectedCell;

        public void SetMetadata(MD_LegalConstraints data)
        {
            // A null argument leaves the current contents as they are instead of clearing them.
            if (data == null)
                return;

            // Checking items only adds checks, so the reset keeps codes and rows from a previously
            // loaded object from carrying over.
            Cleanup();
            _constraintsPanel.SetMetadata(data);

            // Access constraints are shown in _useConstraintsBox and use constraints in
            // _limitationsBox, and GetMetadata reads them back the same way round.
            foreach( var constraint in data.AccessConstraints )
              _useConstraintsBox.SetItemChecked( new ComboBoxItem<MD_RestrictionCode.Codes>( constraint.Code ), true );

            foreach (var constraint in data.UseConstraints)
              _limitationsBox.SetItemChecked( new ComboBoxItem<MD_RestrictionCode.Codes>( constraint.Code ), true );

            foreach (string constraint in data.OtherConstraints)
              _otherConstraintsDataGrid.Rows.Add( constraint );

            // Selecting the first row raises SelectionChanged, which loads its text into the text
            // box and enables editing.
            if (_otherConstraintsDataGrid.Rows.Count > 0)
              _otherConstraintsDataGrid.Rows[0].Selected = true;
        }

        /// <summary>
        /// Returns a new object on each call. A cell whose value is null, such as a row added with
        /// the plus button and never typed into, comes back as an empty string.
        /// </summary>
        public MD_LegalConstraints GetMetadata()
        {
            MD_LegalConstraints constraints = new MD_LegalConstraints();

            var usageConstraints = _useConstraintsBox.CheckedItems;
            for (int i = 0; i < usageConstraints.Length; i++)
            {
                ComboBoxItem<MD_RestrictionCode.Codes> item = (ComboBoxItem<MD_RestrictionCode.Codes>)usageConstraints[i];
                constraints.AccessConstraints.Add(new MD_RestrictionCode(item.Value));
            }

            // Only UseLimitation is taken from the nested panel's result, and the rest of that
            // object is discarded.
            constraints.UseLimitation = _constraintsPanel.GetMetadata().UseLimitation;


            var limitations = _limitationsBox.CheckedItems;
            for (int i = 0; i < limitations.Length; i++)
            {
                ComboBoxItem<MD_RestrictionCode.Codes> item = (ComboBoxItem<MD_RestrictionCode.Codes>)limitations[i];
                constraints.UseConstraints.Add(new MD_RestrictionCode(item.Value));
            }

            // other
            foreach (DataGridViewRow row in _otherConstraintsDataGrid.Rows)
                if (!row.IsNewRow) constraints.OtherConstraints.Add( row.Cells[0].Value as string ?? string.Empty );

            return constraints;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            // A null helper throws instead of skipping help setup.
            if (helper == null)
                throw new ArgumentNullException("helper");

            // init the constraints panel
            _constraintsPanel.InitHelpProvider(helper);

            // buttons
            Gui.InitHelpText(helper, _plusButton, Resources.lblLimitationsPlus);
            Gui.InitHelpText(helper, _limitationsBoxLabel, _limitationsBox, Resources.lblRestrictions);
            Gui.InitHelpText(helper, _otherConstraintsDataGrid, Resources.lblOtherRestrictions, Resources.lblOtherRestrictions);
            Gui.InitHelpText(helper, _minusButton, Resources.lblRestrictionsMinus);
            Gui.InitHelpText(helper, _restrictionsBoxLabel, _useConstraintsBox, Resources.lblAccessRestrictions);
            Gui.InitHelpText(helper, _label3, _otherConstraintsText, Resources.lblOtherRestrictions);
        }

        /// <summary>
        /// Resets every editor. After the grid is emptied, the selection handler finds no selected
        /// cells and disables the minus button and the text box.
        /// </summary>
        public void Cleanup()
        {
            _constraintsPanel.Cleanup();
            _limitationsBox.SetAllItemCheck(false);
            _useConstraintsBox.SetAllItemCheck(false);
            _otherConstraintsDataGrid.Rows.Clear();
            _otherConstraintsDataGrid.ClearSelection();
        }

        /// <summary>
        /// SetMetadata and Cleanup also raise these events, because they check items and add or
        /// remove rows. Calling this method twice attaches the handler twice.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            _constraintsPanel.SubscribeToChangeData(handler);
            // handler.Invoke is wrapped in each event's own delegate type, which works because
            // every one of these event argument types derives from EventArgs.
            _limitationsBox.ItemCheck += new ItemCheckEventHandler(handler.Invoke);
            _useConstraintsBox.ItemCheck += new ItemCheckEventHandler(handler.Invoke);
            _otherConstraintsDataGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(handler.Invoke);
            _otherConstraintsDataGrid.CellValueChanged += new DataGridViewCellEventHandler(handler.Invoke);
            _otherConstraintsDataGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler.Invoke);
        }

        private void _otherConstraintsDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            // when there are no cells selected, we should disable the - button and the text box
            int count = _otherConstraintsDataGrid.SelectedCells.Count;
            if( count <= 0 )
            {
                _minusButton.Enabled = false;
                _selectedCell = null;
                _otherConstraintsText.Text = string.Empty;
                _otherConstraintsText.Enabled = false;
                return;
            }

            // Cleared before the text box is filled, so the TextChanged handler does not copy the
            // new cell's text into the previously selected cell.
            _selectedCell = null;

            // otherwise, enable both
            _minusButton.Enabled = true;
            _otherConstraintsText.Enabled = true;

            // MultiSelect is off and the grid has one column, so index 0 is the single selected
            // cell.
            _otherConstraintsText.Text = _otherConstraintsDataGrid.SelectedCells[0].Value as string;
            _selectedCell = _otherConstraintsDataGrid.SelectedCells[0];
        }

        private void _plusButton_Click(object sender, EventArgs e)
        {
            // Rows.Add returns the index of the new empty row. Selecting its cell makes it the
            // target of the text box, since the column cannot be edited in place.
            int index = _otherConstraintsDataGrid.Rows.Add();
            _otherConstraintsDataGrid.Rows[index].Cells[0].Selected = true;
        }

        private void _minusButton_Click(object sender, EventArgs e)
        {
            if (_otherConstraintsDataGrid.SelectedCells.Count <= 0)
                return;

            // With a single column, the owning row holds nothing but the selected cell.
            _otherConstraintsDataGrid.Rows.Remove( _otherConstraintsDataGrid.SelectedCells[0].OwningRow );
        }


        private void _disclaimerText_TextChanged(object sender, EventArgs e)
        {
            // This is the only way grid values change after loading, because the column is
            // read-only.
            if (_selectedCell != null)
                _selectedCell.Value = _otherConstraintsText.Text;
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_LegalConstraintsPanel));
            this._constraintsPanel = new MD_ConstraintsPanel();
            this._minusButton = new System.Windows.Forms.Button();
            this._plusButton = new System.Windows.Forms.Button();
            this._otherConstraintsDataGrid = new System.Windows.Forms.DataGridView();
            this._column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._otherConstraintsText = new System.Windows.Forms.TextBox();
            this._label3 = new System.Windows.Forms.Label();
            this._restrictionsBoxLabel = new System.Windows.Forms.Label();
            this._useConstraintsBox = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            this._limitationsBoxLabel = new System.Windows.Forms.Label();
            this._limitationsBox = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            ((System.ComponentModel.ISupportInitialize)(this._otherConstraintsDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // _constraintsPanel
            // 
            resources.ApplyResources(this._constraintsPanel, "_constraintsPanel");
            this._constraintsPanel.Name = "_constraintsPanel";
            // 
            // _minusButton
            // 
            this._minusButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._minusButton, "_minusButton");
            this._minusButton.Name = "_minusButton";
            this._minusButton.UseVisualStyleBackColor = false;
            this._minusButton.Click += new System.EventHandler(this._minusButton_Click);
            // 
            // _plusButton
            // 
            this._plusButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._plusButton, "_plusButton");
            this._plusButton.Name = "_plusButton";
            this._plusButton.UseVisualStyleBackColor = false;
            this._plusButton.Click += new System.EventHandler(this._plusButton_Click);
            // 
            // _otherConstraintsDataGrid
            // 
            this._otherConstraintsDataGrid.AllowUserToAddRows = false;
            resources.ApplyResources(this._otherConstraintsDataGrid, "_otherConstraintsDataGrid");
            this._otherConstraintsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._otherConstraintsDataGrid.ColumnHeadersVisible = false;
            this._otherConstraintsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._column1});
            this._otherConstraintsDataGrid.MultiSelect = false;
            this._otherConstraintsDataGrid.Name = "_otherConstraintsDataGrid";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._otherConstraintsDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this._otherConstraintsDataGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this._otherConstraintsDataGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._otherConstraintsDataGrid.RowTemplate.Height = 50;
            this._otherConstraintsDataGrid.SelectionChanged += new System.EventHandler(this._otherConstraintsDataGrid_SelectionChanged);
            // 
            // _column1
            // 
            this._column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this._column1, "_column1");
            this._column1.Name = "_column1";
            this._column1.ReadOnly = true;
            // 
            // _otherConstraintsText
            // 
            this._otherConstraintsText.AcceptsReturn = true;
            resources.ApplyResources(this._otherConstraintsText, "_otherConstraintsText");
            this._otherConstraintsText.Name = "_otherConstraintsText";
            this._otherConstraintsText.TextChanged += new System.EventHandler(this._disclaimerText_TextChanged);
            // 
            // _label3
            // 
            resources.ApplyResources(this._label3, "_label3");
            this._label3.Name = "_label3";
            // 
            // _restrictionsBoxLabel
            // 
            resources.ApplyResources(this._restrictionsBoxLabel, "_restrictionsBoxLabel");
            this._restrictionsBoxLabel.Name = "_restrictionsBoxLabel";
            // 
            // _useConstraintsBox
            // 
            resources.ApplyResources(this._useConstraintsBox, "_useConstraintsBox");
            this._useConstraintsBox.DropDownHeight = 1;
            this._useConstraintsBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._useConstraintsBox.FormattingEnabled = true;
            this._useConstraintsBox.Name = "_useConstraintsBox";
            this._useConstraintsBox.Separator = "|";
            // 
            // _limitationsBoxLabel
            // 
            resources.ApplyResources(this._limitationsBoxLabel, "_limitationsBoxLabel");
            this._limitationsBoxLabel.Name = "_limitationsBoxLabel";
            // 
            // _limitationsBox
            // 
            resources.ApplyResources(this._limitationsBox, "_limitationsBox");
            this._limitationsBox.DropDownHeight = 1;
            this._limitationsBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._limitationsBox.FormattingEnabled = true;
            this._limitationsBox.Name = "_limitationsBox";
            this._limitationsBox.Separator = "|";
            // 
            // MD_LegalConstraintsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._limitationsBox);
            this.Controls.Add(this._limitationsBoxLabel);
            this.Controls.Add(this._useConstraintsBox);
            this.Controls.Add(this._restrictionsBoxLabel);
            this.Controls.Add(this._minusButton);
            this.Controls.Add(this._plusButton);
            this.Controls.Add(this._otherConstraintsDataGrid);
            this.Controls.Add(this._otherConstraintsText);
            this.Controls.Add(this._label3);
            this.Controls.Add(this._constraintsPanel);
            this.Name = "MD_LegalConstraintsPanel";
            ((System.ComponentModel.ISupportInitialize)(this._otherConstraintsDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private MD_ConstraintsPanel _constraintsPanel;
        private System.Windows.Forms.Button _minusButton;
        private System.Windows.Forms.Button _plusButton;
        private System.Windows.Forms.DataGridView _otherConstraintsDataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _column1;
        /// <summary>
        /// Multi-line editor for the selected grid cell.
        /// </summary>
        private System.Windows.Forms.TextBox _otherConstraintsText;
        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.Label _restrictionsBoxLabel;
        /// <summary>
        /// Holds the access constraint codes.
        /// </summary>
        private StringComposerBox _useConstraintsBox;
        private System.Windows.Forms.Label _limitationsBoxLabel;
        /// <summary>
        /// Holds the use constraint codes.
        /// </summary>
        private StringComposerBox _limitationsBox;
    }
}
