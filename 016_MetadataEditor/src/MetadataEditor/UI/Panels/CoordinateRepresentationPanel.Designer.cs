namespace MetadataEditor.UI.Panels
{
    partial class CoordinateRepresentationPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinateRepresentationPanel));
            this.orderResolution = new System.Windows.Forms.TextBox();
            this.absoluteResolution = new System.Windows.Forms.TextBox();
            this.OrderResolutionLabel = new System.Windows.Forms.Label();
            this.AbsoluteResolutionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // orderResolution
            // 
            resources.ApplyResources(this.orderResolution, "orderResolution");
            this.orderResolution.Name = "orderResolution";
            // 
            // absoluteResolution
            // 
            resources.ApplyResources(this.absoluteResolution, "absoluteResolution");
            this.absoluteResolution.Name = "absoluteResolution";
            // 
            // OrderResolutionLabel
            // 
            resources.ApplyResources(this.OrderResolutionLabel, "OrderResolutionLabel");
            this.OrderResolutionLabel.Name = "OrderResolutionLabel";
            // 
            // AbsoluteResolutionLabel
            // 
            resources.ApplyResources(this.AbsoluteResolutionLabel, "AbsoluteResolutionLabel");
            this.AbsoluteResolutionLabel.Name = "AbsoluteResolutionLabel";
            // 
            // CoordinateRepresentationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.orderResolution);
            this.Controls.Add(this.absoluteResolution);
            this.Controls.Add(this.OrderResolutionLabel);
            this.Controls.Add(this.AbsoluteResolutionLabel);
            this.Name = "CoordinateRepresentationPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox orderResolution;
        private System.Windows.Forms.TextBox absoluteResolution;
        private System.Windows.Forms.Label OrderResolutionLabel;
        private System.Windows.Forms.Label AbsoluteResolutionLabel;
    }
}
