namespace Metadata.Standards.NAP.UI.Panels {
    partial class MD_StandardOrderProcessPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer m_components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (m_components != null)) {
                m_components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_StandardOrderProcessPanel));
            this.m_lblFees = new System.Windows.Forms.Label();
            this.m_txtFees = new System.Windows.Forms.TextBox();
            this.m_txtPlanned = new System.Windows.Forms.TextBox();
            this.m_lblPlanned = new System.Windows.Forms.Label();
            this.m_txtOrderingInstructions = new System.Windows.Forms.TextBox();
            this.m_lblOrderingInstructions = new System.Windows.Forms.Label();
            this.m_txtTurnaround = new System.Windows.Forms.TextBox();
            this.m_lblTurnaround = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_lblFees
            // 
            resources.ApplyResources(this.m_lblFees, "m_lblFees");
            this.m_lblFees.Name = "m_lblFees";
            // 
            // m_txtFees
            // 
            resources.ApplyResources(this.m_txtFees, "m_txtFees");
            this.m_txtFees.Name = "m_txtFees";
            // 
            // m_txtPlanned
            // 
            this.m_txtPlanned.AcceptsTab = true;
            resources.ApplyResources(this.m_txtPlanned, "m_txtPlanned");
            this.m_txtPlanned.Name = "m_txtPlanned";
            // 
            // m_lblPlanned
            // 
            resources.ApplyResources(this.m_lblPlanned, "m_lblPlanned");
            this.m_lblPlanned.Name = "m_lblPlanned";
            // 
            // m_txtOrderingInstructions
            // 
            resources.ApplyResources(this.m_txtOrderingInstructions, "m_txtOrderingInstructions");
            this.m_txtOrderingInstructions.Name = "m_txtOrderingInstructions";
            // 
            // m_lblOrderingInstructions
            // 
            resources.ApplyResources(this.m_lblOrderingInstructions, "m_lblOrderingInstructions");
            this.m_lblOrderingInstructions.Name = "m_lblOrderingInstructions";
            // 
            // m_txtTurnaround
            // 
            resources.ApplyResources(this.m_txtTurnaround, "m_txtTurnaround");
            this.m_txtTurnaround.Name = "m_txtTurnaround";
            // 
            // m_lblTurnaround
            // 
            resources.ApplyResources(this.m_lblTurnaround, "m_lblTurnaround");
            this.m_lblTurnaround.Name = "m_lblTurnaround";
            // 
            // MD_StandardOrderProcessPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_txtTurnaround);
            this.Controls.Add(this.m_lblTurnaround);
            this.Controls.Add(this.m_txtOrderingInstructions);
            this.Controls.Add(this.m_lblOrderingInstructions);
            this.Controls.Add(this.m_txtPlanned);
            this.Controls.Add(this.m_lblPlanned);
            this.Controls.Add(this.m_txtFees);
            this.Controls.Add(this.m_lblFees);
            this.Name = "MD_StandardOrderProcessPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_lblFees;
        private System.Windows.Forms.TextBox m_txtFees;
        private System.Windows.Forms.TextBox m_txtPlanned;
        private System.Windows.Forms.Label m_lblPlanned;
        private System.Windows.Forms.TextBox m_txtOrderingInstructions;
        private System.Windows.Forms.Label m_lblOrderingInstructions;
        private System.Windows.Forms.TextBox m_txtTurnaround;
        private System.Windows.Forms.Label m_lblTurnaround;
    }
}
