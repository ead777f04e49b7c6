namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_ConstraintsListPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_ConstraintsListPanel));
            this.lbTitle = new System.Windows.Forms.Label();
            this.cbxConstraints = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            this.gbxConstraint = new System.Windows.Forms.GroupBox();
            this.multipleConstraintsPanel = new Metadata.Standards.NAP.UI.Panels.MD_ConstraintsPanel();
            this.gbxConstraint.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            resources.ApplyResources(this.lbTitle, "lbTitle");
            this.lbTitle.Name = "lbTitle";
            // 
            // cbxConstraints
            // 
            resources.ApplyResources(this.cbxConstraints, "cbxConstraints");
            this.cbxConstraints.DropDownHeight = 1;
            this.cbxConstraints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxConstraints.FormattingEnabled = true;
            this.cbxConstraints.Name = "cbxConstraints";
            this.cbxConstraints.NewItemNeeded += new System.EventHandler(this.CbxConstraints_NewItemNeeded);
            this.cbxConstraints.SelectedIndexChanged += new System.EventHandler(this.CbxConstraints_SelectedIndexChanged);
            // 
            // gbxConstraint
            // 
            resources.ApplyResources(this.gbxConstraint, "gbxConstraint");
            this.gbxConstraint.Controls.Add(this.multipleConstraintsPanel);
            this.gbxConstraint.Name = "gbxConstraint";
            this.gbxConstraint.TabStop = false;
            // 
            // multipleConstraintsPanel
            // 
            resources.ApplyResources(this.multipleConstraintsPanel, "multipleConstraintsPanel");
            this.multipleConstraintsPanel.Name = "multipleConstraintsPanel";
            // 
            // MD_ConstraintsListPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbxConstraints);
            this.Controls.Add(this.gbxConstraint);
            this.Controls.Add(this.lbTitle);
            this.Name = "MD_ConstraintsListPanel";
            this.gbxConstraint.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbTitle;
        private SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox cbxConstraints;
        private System.Windows.Forms.GroupBox gbxConstraint;
        private MD_ConstraintsPanel multipleConstraintsPanel;
    }
}
