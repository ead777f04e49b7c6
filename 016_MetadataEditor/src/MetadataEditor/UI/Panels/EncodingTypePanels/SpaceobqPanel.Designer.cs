namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class SpaceobqPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox tb_Fnorth;
        private System.Windows.Forms.Label lbl_Spaceobq_fnorth;
        private System.Windows.Forms.TextBox tb_Feast;
        private System.Windows.Forms.Label lbl_Spaceobq_feast;
        private System.Windows.Forms.TextBox tb_Pathnum;
        private System.Windows.Forms.Label lbl_Spaceobq_pathnum;
        private System.Windows.Forms.TextBox tb_Landsat;
        private System.Windows.Forms.Label lbl_Spaceobq_landsat;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpaceobqPanel));
            this.tb_Fnorth = new System.Windows.Forms.TextBox();
            this.lbl_Spaceobq_fnorth = new System.Windows.Forms.Label();
            this.tb_Feast = new System.Windows.Forms.TextBox();
            this.lbl_Spaceobq_feast = new System.Windows.Forms.Label();
            this.tb_Pathnum = new System.Windows.Forms.TextBox();
            this.lbl_Spaceobq_pathnum = new System.Windows.Forms.Label();
            this.tb_Landsat = new System.Windows.Forms.TextBox();
            this.lbl_Spaceobq_landsat = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tb_Fnorth
            // 
            resources.ApplyResources(this.tb_Fnorth, "tb_Fnorth");
            this.tb_Fnorth.Name = "tb_Fnorth";
            // 
            // lbl_Spaceobq_fnorth
            // 
            resources.ApplyResources(this.lbl_Spaceobq_fnorth, "lbl_Spaceобq_fnorth");
            this.lbl_Spaceobq_fnorth.Name = "lbl_Spaceобq_fnorth";
            // 
            // tb_Feast
            // 
            resources.ApplyResources(this.tb_Feast, "tb_Feast");
            this.tb_Feast.Name = "tb_Feast";
            // 
            // lbl_Spaceobq_feast
            // 
            resources.ApplyResources(this.lbl_Spaceobq_feast, "lbl_Spaceобq_feast");
            this.lbl_Spaceobq_feast.Name = "lbl_Spaceобq_feast";
            // 
            // tb_Pathnum
            // 
            resources.ApplyResources(this.tb_Pathnum, "tb_Pathnum");
            this.tb_Pathnum.Name = "tb_Pathnum";
            // 
            // lbl_Spaceobq_pathnum
            // 
            resources.ApplyResources(this.lbl_Spaceobq_pathnum, "lbl_Spaceобq_pathnum");
            this.lbl_Spaceobq_pathnum.Name = "lbl_Spaceобq_pathnum";
            // 
            // tb_Landsat
            // 
            resources.ApplyResources(this.tb_Landsat, "tb_Landsat");
            this.tb_Landsat.Name = "tb_Landsat";
            // 
            // lbl_Spaceobq_landsat
            // 
            resources.ApplyResources(this.lbl_Spaceobq_landsat, "lbl_Spaceобq_landsat");
            this.lbl_Spaceobq_landsat.Name = "lbl_Spaceобq_landsat";
            // 
            // SpaceobqPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tb_Fnorth);
            this.Controls.Add(this.lbl_Spaceobq_fnorth);
            this.Controls.Add(this.tb_Feast);
            this.Controls.Add(this.lbl_Spaceobq_feast);
            this.Controls.Add(this.tb_Pathnum);
            this.Controls.Add(this.lbl_Spaceobq_pathnum);
            this.Controls.Add(this.tb_Landsat);
            this.Controls.Add(this.lbl_Spaceobq_landsat);
            this.Name = "SpaceobqPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
