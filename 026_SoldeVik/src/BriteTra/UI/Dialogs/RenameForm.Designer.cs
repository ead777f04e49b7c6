namespace BriteTra.UI.Dialogs
{
    partial class RenameForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameForm));
            this.listView1 = new System.Windows.Forms.ListView();
            this.btnBrowse = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.grpRenameMode = new System.Windows.Forms.GroupBox();
            this.radCharacterReplace = new System.Windows.Forms.Button();
            this.radSimpleReplace = new System.Windows.Forms.Button();
            this.radAddSuffix = new System.Windows.Forms.Button();
            this.radAddPrefix = new System.Windows.Forms.Button();
            this.txtSimpleText = new System.Windows.Forms.TextBox();
            this.grpSequence = new System.Windows.Forms.GroupBox();
            this.cbNameTypeSelect = new System.Windows.Forms.ComboBox();
            this.numStart = new System.Windows.Forms.NumericUpDown();
            this.lblStartValue = new System.Windows.Forms.Label();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.lblIncrement = new System.Windows.Forms.Label();
            this.cbPadding = new System.Windows.Forms.ComboBox();
            this.lblPadding = new System.Windows.Forms.Label();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.gpSearchandReplaceOptions = new System.Windows.Forms.GroupBox();
            this.txtNewText = new System.Windows.Forms.TextBox();
            this.lblNewText = new System.Windows.Forms.Label();
            this.txtOldText = new System.Windows.Forms.TextBox();
            this.lblOldText = new System.Windows.Forms.Label();
            this.grpRenameMode.SuspendLayout();
            this.grpSequence.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.grpOptions.SuspendLayout();
            this.gpSearchandReplaceOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this._helpButton.Location = new System.Drawing.Point(12, 532);
            // 
            // btnOK
            // 
            this._okButton.Location = new System.Drawing.Point(616, 532);
            // 
            // btnCancel
            // 
            this._cancelButton.Location = new System.Drawing.Point(697, 532);
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(12, 167);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(760, 330);
            this.listView1.TabIndex = 6;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Image = global::BriteTra.Properties.Resources.ddd;
            this.btnBrowse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBrowse.Location = new System.Drawing.Point(15, 137);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 24);
            this.btnBrowse.TabIndex = 9;
            this.btnBrowse.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.Location = new System.Drawing.Point(616, 503);
            this._btnOK.Name = "btnSave";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 10;
            this._btnOK.Text = "&Save";
            this._btnOK.UseVisualStyleBackColor = true;
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.Location = new System.Drawing.Point(697, 503);
            this._btnCancel.Name = "btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 11;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpRenameMode
            // 
            this.grpRenameMode.Controls.Add(this.radCharacterReplace);
            this.grpRenameMode.Controls.Add(this.radSimpleReplace);
            this.grpRenameMode.Controls.Add(this.radAddSuffix);
            this.grpRenameMode.Controls.Add(this.radAddPrefix);
            this.grpRenameMode.Controls.Add(this.txtSimpleText);
            this.grpRenameMode.Location = new System.Drawing.Point(12, 12);
            this.grpRenameMode.Name = "grpRenameMode";
            this.grpRenameMode.Size = new System.Drawing.Size(191, 120);
            this.grpRenameMode.TabIndex = 20;
            this.grpRenameMode.TabStop = false;
            this.grpRenameMode.Text = "Rename Features in file using";
            // 
            // radCharacterReplace
            // 
            this.radCharacterReplace.Location = new System.Drawing.Point(97, 75);
            this.radCharacterReplace.Name = "radCharacterReplace";
            this.radCharacterReplace.Size = new System.Drawing.Size(84, 23);
            this.radCharacterReplace.TabIndex = 25;
            this.radCharacterReplace.Text = "Character ";
            this.radCharacterReplace.UseVisualStyleBackColor = true;
            // 
            // radAddPrefix
            // 
            this.radAddPrefix.Location = new System.Drawing.Point(7, 46);
            this.radAddPrefix.Name = "radAddPrefix";
            this.radAddPrefix.Size = new System.Drawing.Size(84, 23);
            this.radAddPrefix.TabIndex = 20;
            this.radAddPrefix.Text = "Prefix";
            this.radAddPrefix.UseVisualStyleBackColor = true;
            // 
            // radAddSuffix
            // 
            this.radAddSuffix.Location = new System.Drawing.Point(97, 46);
            this.radAddSuffix.Name = "radAddSuffix";
            this.radAddSuffix.Size = new System.Drawing.Size(84, 23);
            this.radAddSuffix.TabIndex = 21;
            this.radAddSuffix.Text = "Suffix";
            this.radAddSuffix.UseVisualStyleBackColor = true;
            // 
            // radSimpleReplace
            // 
            this.radSimpleReplace.Location = new System.Drawing.Point(7, 75);
            this.radSimpleReplace.Name = "radSimpleReplace";
            this.radSimpleReplace.Size = new System.Drawing.Size(84, 23);
            this.radSimpleReplace.TabIndex = 24;
            this.radSimpleReplace.Text = "Replace All";
            this.radSimpleReplace.UseVisualStyleBackColor = true;
            // 
            // txtSimpleText
            // 
            this.txtSimpleText.Location = new System.Drawing.Point(6, 19);
            this.txtSimpleText.Name = "txtSimpleText";
            this.txtSimpleText.Size = new System.Drawing.Size(175, 20);
            this.txtSimpleText.TabIndex = 19;
            // 
            // grpSequence
            // 
            this.grpSequence.Controls.Add(this.lblPadding);
            this.grpSequence.Controls.Add(this.cbPadding);
            this.grpSequence.Controls.Add(this.numWidth);
            this.grpSequence.Controls.Add(this.lblIncrement);
            this.grpSequence.Controls.Add(this.numStart);
            this.grpSequence.Controls.Add(this.lblStartValue);
            this.grpSequence.Location = new System.Drawing.Point(209, 12);
            this.grpSequence.Name = "grpSequence";
            this.grpSequence.Size = new System.Drawing.Size(138, 120);
            this.grpSequence.TabIndex = 21;
            this.grpSequence.TabStop = false;
            this.grpSequence.Text = "Sequential";
            this.grpSequence.Enter += new System.EventHandler(this.grpSequential_Enter);
            // 
            // cbNameTypeSelect
            // 
            this.cbNameTypeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNameTypeSelect.FormattingEnabled = true;
            this.cbNameTypeSelect.Items.AddRange(new object[] {
            "Name",
            "Alias",
            "OID",
            "Attribute"});
            this.cbNameTypeSelect.Location = new System.Drawing.Point(6, 18);
            this.cbNameTypeSelect.Name = "cbNameTypeSelect";
            this.cbNameTypeSelect.Size = new System.Drawing.Size(175, 21);
            this.cbNameTypeSelect.TabIndex = 26;
            // 
            // numStart
            // 
            this.numStart.Location = new System.Drawing.Point(63, 23);
            this.numStart.Name = "numStart";
            this.numStart.Size = new System.Drawing.Size(69, 20);
            this.numStart.TabIndex = 2;
            // 
            // lblStartValue
            // 
            this.lblStartValue.AutoSize = true;
            this.lblStartValue.Location = new System.Drawing.Point(12, 28);
            this.lblStartValue.Name = "lblStartValue";
            this.lblStartValue.Size = new System.Drawing.Size(44, 13);
            this.lblStartValue.TabIndex = 1;
            this.lblStartValue.Text = "Start:";
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(64, 49);
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(69, 20);
            this.numWidth.TabIndex = 4;
            this.numWidth.ValueChanged += new System.EventHandler(this.numWidth_ValueChanged);
            // 
            // lblIncrement
            // 
            this.lblIncrement.AutoSize = true;
            this.lblIncrement.Location = new System.Drawing.Point(12, 51);
            this.lblIncrement.Name = "lblIncrement";
            this.lblIncrement.Size = new System.Drawing.Size(46, 13);
            this.lblIncrement.TabIndex = 3;
            this.lblIncrement.Text = "Width:";
            // 
            // cbPadding
            // 
            this.cbPadding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPadding.FormattingEnabled = true;
            this.cbPadding.Items.AddRange(new object[] {
            "None",
            "Leading",
            "Trailing",
            "Option 4",
            "Option 5",
            "Option 6",
            "Option 7",
            "Option 8",
            "Option 9",
            "Option 10"});
            this.cbPadding.Location = new System.Drawing.Point(63, 75);
            this.cbPadding.Name = "cbPadding";
            this.cbPadding.Size = new System.Drawing.Size(69, 21);
            this.cbPadding.TabIndex = 5;
            // 
            // lblPadding
            // 
            this.lblPadding.AutoSize = true;
            this.lblPadding.Location = new System.Drawing.Point(12, 78);
            this.lblPadding.Name = "lblPadding";
            this.lblPadding.Size = new System.Drawing.Size(36, 13);
            this.lblPadding.TabIndex = 6;
            this.lblPadding.Text = "Padding:";
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.cbNameTypeSelect);
            this.grpOptions.Location = new System.Drawing.Point(353, 87);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(189, 45);
            this.grpOptions.TabIndex = 28;
            this.grpOptions.TabStop = false;
            this.grpOptions.Text = "Name Type";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Enabled = false;
            this.buttonRefresh.Image = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.Image")));
            this.buttonRefresh.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonRefresh.Location = new System.Drawing.Point(45, 137);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(24, 24);
            this.buttonRefresh.TabIndex = 29;
            this.buttonRefresh.UseVisualStyleBackColor = true;
            // 
            // gpSearchandReplaceOptions
            // 
            this.gpSearchandReplaceOptions.Controls.Add(this.lblOldText);
            this.gpSearchandReplaceOptions.Controls.Add(this.txtOldText);
            this.gpSearchandReplaceOptions.Controls.Add(this.lblNewText);
            this.gpSearchandReplaceOptions.Controls.Add(this.txtNewText);
            this.gpSearchandReplaceOptions.Location = new System.Drawing.Point(353, 12);
            this.gpSearchandReplaceOptions.Name = "gpSearchandReplaceOptions";
            this.gpSearchandReplaceOptions.Size = new System.Drawing.Size(189, 69);
            this.gpSearchandReplaceOptions.TabIndex = 30;
            this.gpSearchandReplaceOptions.TabStop = false;
            this.gpSearchandReplaceOptions.Text = "gpSearchandReplaceOptions";
            // 
            // txtNewText
            // 
            this.txtNewText.Location = new System.Drawing.Point(81, 19);
            this.txtNewText.Name = "txtNewText";
            this.txtNewText.Size = new System.Drawing.Size(100, 20);
            this.txtNewText.TabIndex = 0;
            // 
            // lblNewText
            // 
            this.lblNewText.AutoSize = true;
            this.lblNewText.Location = new System.Drawing.Point(7, 22);
            this.lblNewText.Name = "lblNewText";
            this.lblNewText.Size = new System.Drawing.Size(59, 13);
            this.lblNewText.TabIndex = 1;
            this.lblNewText.Text = "New Text:";
            // 
            // txtOldText
            // 
            this.txtOldText.Location = new System.Drawing.Point(81, 43);
            this.txtOldText.Name = "txtOldText";
            this.txtOldText.Size = new System.Drawing.Size(100, 20);
            this.txtOldText.TabIndex = 2;
            // 
            // lblOldText
            // 
            this.lblOldText.AutoSize = true;
            this.lblOldText.Location = new System.Drawing.Point(7, 46);
            this.lblOldText.Name = "lblOldText";
            this.lblOldText.Size = new System.Drawing.Size(72, 13);
            this.lblOldText.TabIndex = 3;
            this.lblOldText.Text = "Search For:";
            // 
            // RenameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 567);
            this.Controls.Add(this.gpSearchandReplaceOptions);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.grpOptions);
            this.Controls.Add(this.grpSequence);
            this.Controls.Add(this.grpRenameMode);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.listView1);
            this.Name = "RenameForm";
            this.Text = "RenameForm";
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this.listView1, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this._btnOK, 0);
            this.Controls.SetChildIndex(this._btnCancel, 0);
            this.Controls.SetChildIndex(this.grpRenameMode, 0);
            this.Controls.SetChildIndex(this.grpSequence, 0);
            this.Controls.SetChildIndex(this.grpOptions, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.gpSearchandReplaceOptions, 0);
            this.grpRenameMode.ResumeLayout(false);
            this.grpRenameMode.PerformLayout();
            this.grpSequence.ResumeLayout(false);
            this.grpSequence.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.grpOptions.ResumeLayout(false);
            this.gpSearchandReplaceOptions.ResumeLayout(false);
            this.gpSearchandReplaceOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.GroupBox grpRenameMode;
        private System.Windows.Forms.Button radCharacterReplace;
        private System.Windows.Forms.Button radSimpleReplace;
        private System.Windows.Forms.Button radAddSuffix;
        private System.Windows.Forms.Button radAddPrefix;
        private System.Windows.Forms.TextBox txtSimpleText;
        private System.Windows.Forms.GroupBox grpSequence;
        private System.Windows.Forms.ComboBox cbNameTypeSelect;
        private System.Windows.Forms.NumericUpDown numStart;
        private System.Windows.Forms.Label lblStartValue;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label lblIncrement;
        private System.Windows.Forms.ComboBox cbPadding;
        private System.Windows.Forms.Label lblPadding;
        private System.Windows.Forms.GroupBox grpOptions;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.GroupBox gpSearchandReplaceOptions;
        private System.Windows.Forms.TextBox txtNewText;
        private System.Windows.Forms.Label lblNewText;
        private System.Windows.Forms.TextBox txtOldText;
        private System.Windows.Forms.Label lblOldText;
    }
}
