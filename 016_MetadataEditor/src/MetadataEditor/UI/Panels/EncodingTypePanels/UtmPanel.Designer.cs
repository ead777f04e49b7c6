namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class UtmPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UtmPanel));
            this.txtUtmzone = new System.Windows.Forms.TextBox();
            this.lblUtmzone = new System.Windows.Forms.Label();
            this.transmerPanel = new TransmerPanel();
            this.SuspendLayout();
            // 
            // txtUtmzone
            // 
            resources.ApplyResources(this.txtUtmzone, "txtUtmzone");
            this.txtUtmzone.Name = "txtUtmzone";
            // 
            // lblUtmzone
            // 
            resources.ApplyResources(this.lblUtmzone, "lblUtmzone");
            this.lblUtmzone.Name = "lblUtmzone";
            // 
            // transmerPanel
            // 
            resources.ApplyResources(this.transmerPanel, "transmerPanel");
            this.transmerPanel.Name = "transmerPanel";
            // 
            // UtmPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUtmzone);
            this.Controls.Add(this.transmerPanel);
            this.Controls.Add(this.txtUtmzone);
            this.Name = "UtmPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtUtmzone;
        private System.Windows.Forms.Label lblUtmzone;
        private TransmerPanel transmerPanel;
    }
}
