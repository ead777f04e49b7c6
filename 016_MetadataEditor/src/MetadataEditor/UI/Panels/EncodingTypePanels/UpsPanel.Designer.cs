namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class UpsPanel
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpsPanel));
            this.lblUpszone = new System.Windows.Forms.Label();
            this.txtUpszone = new System.Windows.Forms.TextBox();
            this.polarstPanel = new PolarstPanel();
            this.SuspendLayout();
            // 
            // lblUpszone
            // 
            resources.ApplyResources(this.lblUpszone, "lblUpszone");
            this.lblUpszone.Name = "lblUpszone";
            // 
            // txtUpszone
            // 
            resources.ApplyResources(this.txtUpszone, "txtUpszone");
            this.txtUpszone.Name = "txtUpszone";
            // 
            // polarstPanel
            // 
            resources.ApplyResources(this.polarstPanel, "polarstPanel");
            this.polarstPanel.Name = "polarstPanel";
            // 
            // UpsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.polarstPanel);
            this.Controls.Add(this.lblUpszone);
            this.Controls.Add(this.txtUpszone);
            this.Name = "UpsPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblUpszone;
        private System.Windows.Forms.TextBox txtUpszone;
        private PolarstPanel polarstPanel;
    }
}
