namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class RobinsonPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
      
        private System.Windows.Forms.TextBox tb_Fnorth;
        private System.Windows.Forms.Label lbl_Robinson_fnorth;
        private System.Windows.Forms.TextBox tb_Feast;
        private System.Windows.Forms.Label lbl_Robinson_feast;
        private System.Windows.Forms.TextBox tb_Longpc;
        private System.Windows.Forms.Label lbl_Robinson_longpc;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RobinsonPanel));
            this.tb_Fnorth = new System.Windows.Forms.TextBox();
            this.lbl_Robinson_fnorth = new System.Windows.Forms.Label();
            this.tb_Feast = new System.Windows.Forms.TextBox();
            this.lbl_Robinson_feast = new System.Windows.Forms.Label();
            this.tb_Longpc = new System.Windows.Forms.TextBox();
            this.lbl_Robinson_longpc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tb_Fnorth
            // 
            resources.ApplyResources(this.tb_Fnorth, "tb_Fnorth");
            this.tb_Fnorth.Name = "tb_Fnorth";
            // 
            // lbl_Robinson_fnorth
            // 
            resources.ApplyResources(this.lbl_Robinson_fnorth, "lbl_Robinson_fnorth");
            this.lbl_Robinson_fnorth.Name = "lbl_Robinson_fnorth";
            // 
            // tb_Feast
            // 
            resources.ApplyResources(this.tb_Feast, "tb_Feast");
            this.tb_Feast.Name = "tb_Feast";
            // 
            // lbl_Robinson_feast
            // 
            resources.ApplyResources(this.lbl_Robinson_feast, "lbl_Robinson_feast");
            this.lbl_Robinson_feast.Name = "lbl_Robinson_feast";
            // 
            // tb_Longpc
            // 
            resources.ApplyResources(this.tb_Longpc, "tb_Longpc");
            this.tb_Longpc.Name = "tb_Longpc";
            // 
            // lbl_Robinson_longpc
            // 
            resources.ApplyResources(this.lbl_Robinson_longpc, "lbl_Robinson_longpc");
            this.lbl_Robinson_longpc.Name = "lbl_Robinson_longpc";
            // 
            // RobinsonPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tb_Longpc);
            this.Controls.Add(this.lbl_Robinson_longpc);
            this.Controls.Add(this.tb_Fnorth);
            this.Controls.Add(this.lbl_Robinson_fnorth);
            this.Controls.Add(this.tb_Feast);
            this.Controls.Add(this.lbl_Robinson_feast);
            this.Name = "RobinsonPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
