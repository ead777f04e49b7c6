namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_SecurityConstraintsPanel
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_SecurityConstraintsPanel));
            this.m_constraints = new Metadata.Standards.NAP.UI.Panels.MD_ConstraintsPanel();
            this.m_cbClassification = new System.Windows.Forms.ComboBox();
            this.m_lblClassification = new System.Windows.Forms.Label();
            this.m_txtHandlingDescription = new System.Windows.Forms.TextBox();
            this.m_lblHandlingDescription = new System.Windows.Forms.Label();
            this.m_txtUserNote = new System.Windows.Forms.TextBox();
            this.m_lblUserNote = new System.Windows.Forms.Label();
            this.m_txtClassificationSystem = new System.Windows.Forms.TextBox();
            this.m_lblClassificationSystem = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_constraints
            // 
            resources.ApplyResources(this.m_constraints, "m_constraints");
            this.m_constraints.Name = "m_constraints";
            // 
            // m_cbClassification
            // 
            resources.ApplyResources(this.m_cbClassification, "m_cbClassification");
            this.m_cbClassification.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_cbClassification.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_cbClassification.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbClassification.FormattingEnabled = true;
            this.m_cbClassification.Name = "m_cbClassification";
            this.m_cbClassification.Sorted = true;
            // 
            // m_lblClassification
            // 
            resources.ApplyResources(this.m_lblClassification, "m_lblClassification");
            this.m_lblClassification.Name = "m_lblClassification";
            // 
            // m_txtHandlingDescription
            // 
            resources.ApplyResources(this.m_txtHandlingDescription, "m_txtHandlingDescription");
            this.m_txtHandlingDescription.Name = "m_txtHandlingDescription";
            // 
            // m_lblHandlingDescription
            // 
            resources.ApplyResources(this.m_lblHandlingDescription, "m_lblHandlingDescription");
            this.m_lblHandlingDescription.Name = "m_lblHandlingDescription";
            // 
            // m_txtUserNote
            // 
            resources.ApplyResources(this.m_txtUserNote, "m_txtUserNote");
            this.m_txtUserNote.Name = "m_txtUserNote";
            // 
            // m_lblUserNote
            // 
            resources.ApplyResources(this.m_lblUserNote, "m_lblUserNote");
            this.m_lblUserNote.Name = "m_lblUserNote";
            // 
            // m_txtClassificationSystem
            // 
            resources.ApplyResources(this.m_txtClassificationSystem, "m_txtClassificationSystem");
            this.m_txtClassificationSystem.Name = "m_txtClassificationSystem";
            // 
            // m_lblClassificationSystem
            // 
            resources.ApplyResources(this.m_lblClassificationSystem, "m_lblClassificationSystem");
            this.m_lblClassificationSystem.Name = "m_lblClassificationSystem";
            // 
            // MD_SecurityConstraintsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_txtHandlingDescription);
            this.Controls.Add(this.m_lblHandlingDescription);
            this.Controls.Add(this.m_txtUserNote);
            this.Controls.Add(this.m_lblUserNote);
            this.Controls.Add(this.m_txtClassificationSystem);
            this.Controls.Add(this.m_lblClassificationSystem);
            this.Controls.Add(this.m_cbClassification);
            this.Controls.Add(this.m_lblClassification);
            this.Controls.Add(this.m_constraints);
            this.Name = "MD_SecurityConstraintsPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MD_ConstraintsPanel m_constraints;
        private System.Windows.Forms.ComboBox m_cbClassification;
        private System.Windows.Forms.Label m_lblClassification;
        private System.Windows.Forms.TextBox m_txtHandlingDescription;
        private System.Windows.Forms.Label m_lblHandlingDescription;
        private System.Windows.Forms.TextBox m_txtUserNote;
        private System.Windows.Forms.Label m_lblUserNote;
        private System.Windows.Forms.TextBox m_txtClassificationSystem;
        private System.Windows.Forms.Label m_lblClassificationSystem;
    }
}
