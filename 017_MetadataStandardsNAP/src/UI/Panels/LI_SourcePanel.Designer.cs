namespace Metadata.Standards.NAP.UI.Panels
{
    partial class LI_SourcePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_xDescriptionLabel = new System.Windows.Forms.Label();
            this.m_xDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_xScaleGroupBox = new System.Windows.Forms.GroupBox();
            this.m_xScalePanel = new MD_RepresentativeFractionPanel();
            this.m_xSourceReferenceSystemButton = new System.Windows.Forms.Button();
            this.m_xReferenceSystemTextBox = new System.Windows.Forms.TextBox();
            this.m_xReferenceSystemLabel = new System.Windows.Forms.Label();
            this.m_xCitationButton = new System.Windows.Forms.Button();
            this.m_xCitationTextBox = new System.Windows.Forms.TextBox();
            this.m_xCitationLabel = new System.Windows.Forms.Label();
            this.m_xExtentDataGridView = new System.Windows.Forms.DataGridView();
            this.m_xExtentColumn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.m_xExtentLabel = new System.Windows.Forms.Label();
            this.m_xXmlProcessStepDataGridView = new System.Windows.Forms.DataGridView();
            this.m_xXmlProcessStepColumn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.m_xXmlProcessStepLabel = new System.Windows.Forms.Label();
            this.m_xScaleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_xExtentDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_xXmlProcessStepDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_xDescriptionLabel
            // 
            this.m_xDescriptionLabel.AutoSize = true;
            this.m_xDescriptionLabel.Location = new System.Drawing.Point(3, 5);
            this.m_xDescriptionLabel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 60617);
            this.m_xDescriptionLabel.Size = new System.Drawing.Size(63, 13);
            this.m_xDescriptionLabel.TabIndex = 0;
            this.m_xDescriptionLabel.Text = global::IxdaVan.StringDecryptor.DecodeString("", 58739);
            // 
            // m_xDescriptionTextBox
            // 
            this.m_xDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xDescriptionTextBox.Location = new System.Drawing.Point(3, 21);
            this.m_xDescriptionTextBox.Name = global::IxdaVan.StringDecryptor.DecodeString("", 62704);
            this.m_xDescriptionTextBox.Size = new System.Drawing.Size(328, 20);
            this.m_xDescriptionTextBox.TabIndex = 1;
            // 
            // m_xScaleGroupBox
            // 
            this.m_xScaleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xScaleGroupBox.Controls.Add(this.m_xScalePanel);
            this.m_xScaleGroupBox.Location = new System.Drawing.Point(3, 47);
            this.m_xScaleGroupBox.Name = global::IxdaVan.StringDecryptor.DecodeString("", 62004);
            this.m_xScaleGroupBox.Size = new System.Drawing.Size(328, 61);
            this.m_xScaleGroupBox.TabIndex = 2;
            this.m_xScaleGroupBox.TabStop = false;
            this.m_xScaleGroupBox.Text = global::IxdaVan.StringDecryptor.DecodeString("", 63352);
            // 
            // m_xScalePanel
            // 
            this.m_xScalePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_xScalePanel.Location = new System.Drawing.Point(3, 16);
            this.m_xScalePanel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 58654);
            this.m_xScalePanel.Size = new System.Drawing.Size(322, 42);
            this.m_xScalePanel.TabIndex = 0;
            // 
            // m_xSourceReferenceSystemButton
            // 
            this.m_xSourceReferenceSystemButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xSourceReferenceSystemButton.AutoSize = true;
            this.m_xSourceReferenceSystemButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xSourceReferenceSystemButton.Location = new System.Drawing.Point(305, 125);
            this.m_xSourceReferenceSystemButton.Name = global::IxdaVan.StringDecryptor.DecodeString("", 57955);
            this.m_xSourceReferenceSystemButton.Size = new System.Drawing.Size(26, 23);
            this.m_xSourceReferenceSystemButton.TabIndex = 5;
            this.m_xSourceReferenceSystemButton.Text = global::IxdaVan.StringDecryptor.DecodeString("", 63183);
            this.m_xSourceReferenceSystemButton.UseVisualStyleBackColor = true;
            this.m_xSourceReferenceSystemButton.Click += new System.EventHandler(this.m_xSourceReferenceSystemButton_Click);
            // 
            // m_xReferenceSystemTextBox
            // 
            this.m_xReferenceSystemTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xReferenceSystemTextBox.Location = new System.Drawing.Point(3, 127);
            this.m_xReferenceSystemTextBox.Name = global::IxdaVan.StringDecryptor.DecodeString("", 57776);
            this.m_xReferenceSystemTextBox.ReadOnly = true;
            this.m_xReferenceSystemTextBox.Size = new System.Drawing.Size(296, 20);
            this.m_xReferenceSystemTextBox.TabIndex = 4;
            // 
            // m_xReferenceSystemLabel
            // 
            this.m_xReferenceSystemLabel.AutoSize = true;
            this.m_xReferenceSystemLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xReferenceSystemLabel.Location = new System.Drawing.Point(3, 111);
            this.m_xReferenceSystemLabel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 58480);
            this.m_xReferenceSystemLabel.Size = new System.Drawing.Size(134, 13);
            this.m_xReferenceSystemLabel.TabIndex = 3;
            this.m_xReferenceSystemLabel.Text = global::IxdaVan.StringDecryptor.DecodeString("", 58756);
            // 
            // m_xCitationButton
            // 
            this.m_xCitationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xCitationButton.AutoSize = true;
            this.m_xCitationButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xCitationButton.Location = new System.Drawing.Point(305, 164);
            this.m_xCitationButton.Name = global::IxdaVan.StringDecryptor.DecodeString("", 62433);
            this.m_xCitationButton.Size = new System.Drawing.Size(26, 23);
            this.m_xCitationButton.TabIndex = 8;
            this.m_xCitationButton.Text = global::IxdaVan.StringDecryptor.DecodeString("", 63183);
            this.m_xCitationButton.UseVisualStyleBackColor = true;
            this.m_xCitationButton.Click += new System.EventHandler(this.m_xCitationButton_Click);
            // 
            // m_xCitationTextBox
            // 
            this.m_xCitationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xCitationTextBox.Location = new System.Drawing.Point(3, 166);
            this.m_xCitationTextBox.Name = global::IxdaVan.StringDecryptor.DecodeString("", 61405);
            this.m_xCitationTextBox.ReadOnly = true;
            this.m_xCitationTextBox.Size = new System.Drawing.Size(296, 20);
            this.m_xCitationTextBox.TabIndex = 7;
            // 
            // m_xCitationLabel
            // 
            this.m_xCitationLabel.AutoSize = true;
            this.m_xCitationLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xCitationLabel.Location = new System.Drawing.Point(3, 150);
            this.m_xCitationLabel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 58934);
            this.m_xCitationLabel.Size = new System.Drawing.Size(82, 13);
            this.m_xCitationLabel.TabIndex = 6;
            this.m_xCitationLabel.Text = global::IxdaVan.StringDecryptor.DecodeString("", 59153);
            // 
            // m_xExtentDataGridView
            // 
            this.m_xExtentDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xExtentDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_xExtentDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_xExtentColumn});
            this.m_xExtentDataGridView.Location = new System.Drawing.Point(3, 205);
            this.m_xExtentDataGridView.MultiSelect = false;
            this.m_xExtentDataGridView.Name = global::IxdaVan.StringDecryptor.DecodeString("", 62636);
            this.m_xExtentDataGridView.RowHeadersWidth = 21;
            this.m_xExtentDataGridView.Size = new System.Drawing.Size(328, 103);
            this.m_xExtentDataGridView.TabIndex = 10;
            this.m_xExtentDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_xExtentDataGridView_CellContentClick);
            // 
            // m_xExtentColumn
            // 
            this.m_xExtentColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_xExtentColumn.HeaderText = global::IxdaVan.StringDecryptor.DecodeString("", 58328);
            this.m_xExtentColumn.Name = global::IxdaVan.StringDecryptor.DecodeString("", 61593);
            // 
            // m_xExtentLabel
            // 
            this.m_xExtentLabel.AutoSize = true;
            this.m_xExtentLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xExtentLabel.Location = new System.Drawing.Point(3, 189);
            this.m_xExtentLabel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 58459);
            this.m_xExtentLabel.Size = new System.Drawing.Size(77, 13);
            this.m_xExtentLabel.TabIndex = 9;
            this.m_xExtentLabel.Text = global::IxdaVan.StringDecryptor.DecodeString("", 57667);
            // 
            // m_xXmlProcessStepDataGridView
            // 
            this.m_xXmlProcessStepDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_xXmlProcessStepDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_xXmlProcessStepDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_xXmlProcessStepColumn});
            this.m_xXmlProcessStepDataGridView.Location = new System.Drawing.Point(3, 327);
            this.m_xXmlProcessStepDataGridView.MultiSelect = false;
            this.m_xXmlProcessStepDataGridView.Name = global::IxdaVan.StringDecryptor.DecodeString("", 63474);
            this.m_xXmlProcessStepDataGridView.RowHeadersWidth = 21;
            this.m_xXmlProcessStepDataGridView.Size = new System.Drawing.Size(328, 103);
            this.m_xXmlProcessStepDataGridView.TabIndex = 12;
            this.m_xXmlProcessStepDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_xXmlProcessStepDataGridView_CellContentClick);
            // 
            // m_xXmlProcessStepColumn
            // 
            this.m_xXmlProcessStepColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_xXmlProcessStepColumn.HeaderText = global::IxdaVan.StringDecryptor.DecodeString("", 58328);
            this.m_xXmlProcessStepColumn.Name = global::IxdaVan.StringDecryptor.DecodeString("", 61831);
            // 
            // m_xXmlProcessStepLabel
            // 
            this.m_xXmlProcessStepLabel.AutoSize = true;
            this.m_xXmlProcessStepLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xXmlProcessStepLabel.Location = new System.Drawing.Point(3, 311);
            this.m_xXmlProcessStepLabel.Name = global::IxdaVan.StringDecryptor.DecodeString("", 63349);
            this.m_xXmlProcessStepLabel.Size = new System.Drawing.Size(69, 13);
            this.m_xXmlProcessStepLabel.TabIndex = 11;
            this.m_xXmlProcessStepLabel.Text = global::IxdaVan.StringDecryptor.DecodeString("", 59407);
            // 
            // LI_SourcePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_xXmlProcessStepDataGridView);
            this.Controls.Add(this.m_xXmlProcessStepLabel);
            this.Controls.Add(this.m_xExtentDataGridView);
            this.Controls.Add(this.m_xExtentLabel);
            this.Controls.Add(this.m_xCitationButton);
            this.Controls.Add(this.m_xCitationTextBox);
            this.Controls.Add(this.m_xCitationLabel);
            this.Controls.Add(this.m_xSourceReferenceSystemButton);
            this.Controls.Add(this.m_xReferenceSystemTextBox);
            this.Controls.Add(this.m_xReferenceSystemLabel);
            this.Controls.Add(this.m_xScaleGroupBox);
            this.Controls.Add(this.m_xDescriptionTextBox);
            this.Controls.Add(this.m_xDescriptionLabel);
            this.Name = global::IxdaVan.StringDecryptor.DecodeString("", 59287);
            this.Size = new System.Drawing.Size(334, 439);
            this.m_xScaleGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_xExtentDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_xXmlProcessStepDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label m_xDescriptionLabel;
        private System.Windows.Forms.TextBox m_xDescriptionTextBox;
        private System.Windows.Forms.GroupBox m_xScaleGroupBox;
        private MD_RepresentativeFractionPanel m_xScalePanel;
        private System.Windows.Forms.Button m_xSourceReferenceSystemButton;
        private System.Windows.Forms.TextBox m_xReferenceSystemTextBox;
        private System.Windows.Forms.Label m_xReferenceSystemLabel;
        private System.Windows.Forms.Button m_xCitationButton;
        private System.Windows.Forms.TextBox m_xCitationTextBox;
        private System.Windows.Forms.Label m_xCitationLabel;
        private System.Windows.Forms.DataGridView m_xExtentDataGridView;
        private System.Windows.Forms.Label m_xExtentLabel;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn m_xExtentColumn;
        private System.Windows.Forms.DataGridView m_xXmlProcessStepDataGridView;
        private SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn m_xXmlProcessStepColumn;
        private System.Windows.Forms.Label m_xXmlProcessStepLabel;
    }
}
