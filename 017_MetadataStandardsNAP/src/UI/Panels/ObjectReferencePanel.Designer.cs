namespace Metadata.Standards.NAP.UI.Panels
{
    partial class ObjectReferencePanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectReferencePanel));
            this.tbUuidRef = new System.Windows.Forms.TextBox();
            this.tbType = new System.Windows.Forms.TextBox();
            this.tbTitle = new System.Windows.Forms.TextBox();
            this.tbArcRole = new System.Windows.Forms.TextBox();
            this.tbRole = new System.Windows.Forms.TextBox();
            this.tbHRef = new System.Windows.Forms.TextBox();
            this.comboBoxActuate = new System.Windows.Forms.ComboBox();
            this.cbShow = new System.Windows.Forms.ComboBox();
            this.labelCoupledResourceUuid = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelActuate = new System.Windows.Forms.Label();
            this.labelArcRole = new System.Windows.Forms.Label();
            this.labelRole = new System.Windows.Forms.Label();
            this.labelShow = new System.Windows.Forms.Label();
            this.labelReference = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbUuidRef
            // 
            resources.ApplyResources(this.tbUuidRef, "tbUuidRef");
            this.tbUuidRef.Name = "tbUuidRef";
            // 
            // tbType
            // 
            resources.ApplyResources(this.tbType, "tbType");
            this.tbType.Name = "tbType";
            // 
            // tbTitle
            // 
            resources.ApplyResources(this.tbTitle, "tbTitle");
            this.tbTitle.Name = "tbTitle";
            // 
            // tbArcRole
            // 
            resources.ApplyResources(this.tbArcRole, "tbArcRole");
            this.tbArcRole.Name = "tbArcRole";
            // 
            // tbRole
            // 
            resources.ApplyResources(this.tbRole, "tbRole");
            this.tbRole.Name = "tbRole";
            // 
            // tbHRef
            // 
            resources.ApplyResources(this.tbHRef, "tbHRef");
            this.tbHRef.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbHRef.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            this.tbHRef.Name = "tbHRef";
            // 
            // comboBoxActuate
            // 
            resources.ApplyResources(this.comboBoxActuate, "comboBoxActuate");
            this.comboBoxActuate.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxActuate.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxActuate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxActuate.FormattingEnabled = true;
            this.comboBoxActuate.Name = "comboBoxActuate";
            this.comboBoxActuate.Sorted = true;
            // 
            // cbShow
            // 
            resources.ApplyResources(this.cbShow, "cbShow");
            this.cbShow.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbShow.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbShow.FormattingEnabled = true;
            this.cbShow.Name = "cbShow";
            this.cbShow.Sorted = true;
            // 
            // labelCoupledResourceUuid
            // 
            resources.ApplyResources(this.labelCoupledResourceUuid, "labelCoupledResourceUuid");
            this.labelCoupledResourceUuid.Name = "labelCoupledResourceUuid";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelActuate
            // 
            resources.ApplyResources(this.labelActuate, "labelActuate");
            this.labelActuate.Name = "labelActuate";
            // 
            // labelArcRole
            // 
            resources.ApplyResources(this.labelArcRole, "labelArcRole");
            this.labelArcRole.Name = "labelArcRole";
            // 
            // labelRole
            // 
            resources.ApplyResources(this.labelRole, "labelRole");
            this.labelRole.Name = "labelRole";
            // 
            // labelShow
            // 
            resources.ApplyResources(this.labelShow, "labelShow");
            this.labelShow.Name = "labelShow";
            // 
            // labelReference
            // 
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            // 
            // ObjectReferencePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbShow);
            this.Controls.Add(this.comboBoxActuate);
            this.Controls.Add(this.tbHRef);
            this.Controls.Add(this.tbRole);
            this.Controls.Add(this.tbArcRole);
            this.Controls.Add(this.tbTitle);
            this.Controls.Add(this.tbType);
            this.Controls.Add(this.tbUuidRef);
            this.Controls.Add(this.labelReference);
            this.Controls.Add(this.labelShow);
            this.Controls.Add(this.labelActuate);
            this.Controls.Add(this.labelRole);
            this.Controls.Add(this.labelArcRole);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.labelCoupledResourceUuid);
            this.Name = "ObjectReferencePanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbUuidRef;
        private System.Windows.Forms.TextBox tbType;
        private System.Windows.Forms.TextBox tbTitle;
        private System.Windows.Forms.TextBox tbArcRole;
        private System.Windows.Forms.TextBox tbRole;
        private System.Windows.Forms.TextBox tbHRef;
        private System.Windows.Forms.ComboBox comboBoxActuate;
        private System.Windows.Forms.ComboBox cbShow;
        private System.Windows.Forms.Label labelCoupledResourceUuid;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelActuate;
        private System.Windows.Forms.Label labelArcRole;
        private System.Windows.Forms.Label labelRole;
        private System.Windows.Forms.Label labelShow;
        private System.Windows.Forms.Label labelReference;
    }
}
