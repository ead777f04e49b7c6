namespace MetadataEditor.UI.Panels
{
    partial class LocalHorizontalCSDefPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label localgeoLbl;
        private System.Windows.Forms.TextBox localdesTxt;
        private System.Windows.Forms.Label localdesLbl;
        private System.Windows.Forms.TextBox localgeoTxt;
        private System.Windows.Forms.ErrorProvider errorProvider;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.localgeoLbl = new System.Windows.Forms.Label();
            this.localdesTxt = new System.Windows.Forms.TextBox();
            this.localdesLbl = new System.Windows.Forms.Label();
            this.localgeoTxt = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // localgeoLbl
            // 
            this.localgeoLbl.AutoSize = true;
            this.localgeoLbl.Location = new System.Drawing.Point(4, 91);
            this.localgeoLbl.Margin = new System.Windows.Forms.Padding(2);
            this.localgeoLbl.Name = "localgeoLbl";
            this.localgeoLbl.Size = new System.Drawing.Size(110, 13);
            this.localgeoLbl.TabIndex = 14;
            this.localgeoLbl.Text = "Local Georeference Information:";
            // 
            // localdesTxt
            // 
            this.localdesTxt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider.SetIconAlignment(this.localdesTxt, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.localdesTxt.Location = new System.Drawing.Point(6, 23);
            this.localdesTxt.Margin = new System.Windows.Forms.Padding(4);
            this.localdesTxt.Multiline = true;
            this.localdesTxt.Name = "localdesTxt";
            this.localdesTxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.localdesTxt.Size = new System.Drawing.Size(364, 62);
            this.localdesTxt.TabIndex = 13;
            this.localdesTxt.Tag = "";
            this.localdesTxt.Validating += new System.ComponentModel.CancelEventHandler(this.GeneralInfoVal_Validating);
            // 
            // localdesLbl
            // 
            this.localdesLbl.AutoSize = true;
            this.localdesLbl.Location = new System.Drawing.Point(4, 4);
            this.localdesLbl.Margin = new System.Windows.Forms.Padding(2);
            this.localdesLbl.Name = "localdesLbl";
            this.localdesLbl.Size = new System.Drawing.Size(96, 13);
            this.localdesLbl.TabIndex = 12;
            this.localdesLbl.Text = "Local Description:";
            // 
            // localgeoTxt
            // 
            this.localgeoTxt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider.SetIconAlignment(this.localgeoTxt, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.localgeoTxt.Location = new System.Drawing.Point(6, 110);
            this.localgeoTxt.Margin = new System.Windows.Forms.Padding(4);
            this.localgeoTxt.Multiline = true;
            this.localgeoTxt.Name = "localgeoTxt";
            this.localgeoTxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.localgeoTxt.Size = new System.Drawing.Size(364, 62);
            this.localgeoTxt.TabIndex = 15;
            this.localgeoTxt.Tag = "";
            this.localgeoTxt.Validating += new System.ComponentModel.CancelEventHandler(this.GeneralInfoVal_Validating);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // LocalHorizontalCSDefPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.localgeoTxt);
            this.Controls.Add(this.localgeoLbl);
            this.Controls.Add(this.localdesTxt);
            this.Controls.Add(this.localdesLbl);
            this.Name = "LocalHorizontalCSDefPanel";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(376, 177);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
