namespace MetadataEditor.UI.Panels
{
    using System.Windows.Forms;

    public partial class StatusPanel
    {
        /// <summary>
        /// Dispose of resources being used by the component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusPanel));
            this.cboProgress = new System.Windows.Forms.ComboBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.cboUpdate = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.errProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // cboProgress
            // 
            resources.ApplyResources(this.cboProgress, "cboProgress");
            this.cboProgress.FormattingEnabled = true;
            this.cboProgress.Items.AddRange(new object[] {
            resources.GetString("cboProgress.Items"),
            resources.GetString("cboProgress.Items1"),
            resources.GetString("cboProgress.Items2")});
            this.cboProgress.Name = "cboProgress";
            this.cboProgress.Sorted = true;
            this.cboProgress.Validating += new System.ComponentModel.CancelEventHandler(this.TextControlValidating);
            this.errProvider.SetIconAlignment(this.cboProgress, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboProgress.IconAlignment"))));
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // cboUpdate
            // 
            resources.ApplyResources(this.cboUpdate, "cboUpdate");
            this.cboUpdate.FormattingEnabled = true;
            this.cboUpdate.Items.AddRange(new object[] {
            resources.GetString("cboUpdate.Items"),
            resources.GetString("cboUpdate.Items1"),
            resources.GetString("cboUpdate.Items2"),
            resources.GetString("cboUpdate.Items3"),
            resources.GetString("cboUpdate.Items4"),
            resources.GetString("cboUpdate.Items5"),
            resources.GetString("cboUpdate.Items6"),
            resources.GetString("cboUpdate.Items7"),
            resources.GetString("cboUpdate.Items8")});
            this.cboUpdate.Name = "cboUpdate";
            this.cboUpdate.Sorted = true;
            this.cboUpdate.Validating += new System.ComponentModel.CancelEventHandler(this.TextControlValidating);
            this.errProvider.SetIconAlignment(this.cboUpdate, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboUpdate.IconAlignment"))));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // errProvider
            // 
            this.errProvider.ContainerControl = this;
            // 
            // StatusPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cboUpdate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboProgress);
            this.Controls.Add(this.lblStatus);
            this.Name = "StatusPanel";
            ((System.ComponentModel.ISupportInitialize)(this.errProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ComboBox cboProgress;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox cboUpdate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ErrorProvider errProvider;
    }
}
