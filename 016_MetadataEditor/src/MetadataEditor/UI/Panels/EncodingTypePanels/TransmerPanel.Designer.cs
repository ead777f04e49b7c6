namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class TransmerPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransmerPanel));
            this.txtFnorth = new System.Windows.Forms.TextBox();
            this.lblFnorth = new System.Windows.Forms.Label();
            this.txtFeast = new System.Windows.Forms.TextBox();
            this.lblFeast = new System.Windows.Forms.Label();
            this.txtLongcm = new System.Windows.Forms.TextBox();
            this.lblLatprjo = new System.Windows.Forms.Label();
            this.txtSfctrmer = new System.Windows.Forms.TextBox();
            this.lblLongcm = new System.Windows.Forms.Label();
            this.txtLatprjo = new System.Windows.Forms.TextBox();
            this.lblSfctrmer = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtFnorth
            // 
            resources.ApplyResources(this.txtFnorth, "txtFnorth");
            this.txtFnorth.Name = "txtFnorth";
            // 
            // lblFnorth
            // 
            resources.ApplyResources(this.lblFnorth, "lblFnorth");
            this.lblFnorth.Name = "lblFnorth";
            // 
            // txtFeast
            // 
            resources.ApplyResources(this.txtFeast, "txtFeast");
            this.txtFeast.Name = "txtFeast";
            // 
            // lblFeast
            // 
            resources.ApplyResources(this.lblFeast, "lblFeast");
            this.lblFeast.Name = "lblFeast";
            // 
            // txtLongcm
            // 
            resources.ApplyResources(this.txtLongcm, "txtLongcm");
            this.txtLongcm.Name = "txtLongcm";
            // 
            // lblLatprjo
            // 
            resources.ApplyResources(this.lblLatprjo, "lblLatprjo");
            this.lblLatprjo.Name = "lblLatprjo";
            // 
            // txtSfctrmer
            // 
            resources.ApplyResources(this.txtSfctrmer, "txtSfctrmer");
            this.txtSfctrmer.Name = "txtSfctrmer";
            // 
            // lblLongcm
            // 
            resources.ApplyResources(this.lblLongcm, "lblLongcm");
            this.lblLongcm.Name = "lblLongcm";
            // 
            // txtLatprjo
            // 
            resources.ApplyResources(this.txtLatprjo, "txtLatprjo");
            this.txtLatprjo.Name = "txtLatprjo";
            // 
            // lblSfctrmer
            // 
            resources.ApplyResources(this.lblSfctrmer, "lblSfctrmer");
            this.lblSfctrmer.Name = "lblSfctrmer";
            // 
            // TransmerPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtLatprjo);
            this.Controls.Add(this.lblSfctrmer);
            this.Controls.Add(this.txtFnorth);
            this.Controls.Add(this.lblFnorth);
            this.Controls.Add(this.txtFeast);
            this.Controls.Add(this.lblFeast);
            this.Controls.Add(this.txtLongcm);
            this.Controls.Add(this.lblLatprjo);
            this.Controls.Add(this.txtSfctrmer);
            this.Controls.Add(this.lblLongcm);
            this.Name = "TransmerPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtFnorth;
        private System.Windows.Forms.Label lblFnorth;
        private System.Windows.Forms.TextBox txtFeast;
        private System.Windows.Forms.Label lblFeast;
        private System.Windows.Forms.TextBox txtLongcm;
        private System.Windows.Forms.Label lblLatprjo;
        private System.Windows.Forms.TextBox txtSfctrmer;
        private System.Windows.Forms.Label lblLongcm;
        private System.Windows.Forms.TextBox txtLatprjo;
        private System.Windows.Forms.Label lblSfctrmer;
    }
}
