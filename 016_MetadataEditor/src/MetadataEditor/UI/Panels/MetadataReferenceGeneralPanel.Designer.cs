namespace MetadataEditor.UI.Panels
{
    partial class MetadataReferenceGeneralPanel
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
                if (this.contactForm != null)
                {
                    this.contactForm.Dispose();
                    this.contactForm = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataReferenceGeneralPanel));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMetadataDate = new System.Windows.Forms.TextBox();
            this.txtMetadataReviewDate = new System.Windows.Forms.TextBox();
            this.txtMetadataFutureReviewDate = new System.Windows.Forms.TextBox();
            this.txtLangMetadata = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtMetadataSecurityInfoCLassificationSystem = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.txtMetadataStandardName = new System.Windows.Forms.TextBox();
            this.txtMetadataStandardVersion = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtMetadataTimeConvention = new System.Windows.Forms.TextBox();
            this.txtMetadataUseConstraints = new System.Windows.Forms.TextBox();
            this.txtMetadataAccessConstraints = new System.Windows.Forms.TextBox();
            this.txtMetadataSecurityHandlingDescription = new System.Windows.Forms.TextBox();
            this.gbClassificationInformation = new System.Windows.Forms.GroupBox();
            this.cbxSecurityClassification = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnContact = new System.Windows.Forms.Button();
            this.txtContact = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.gbClassificationInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtMetadataDate
            // 
            resources.ApplyResources(this.txtMetadataDate, "txtMetadataDate");
            this.txtMetadataDate.Name = "txtMetadataDate";
            // 
            // txtMetadataReviewDate
            // 
            resources.ApplyResources(this.txtMetadataReviewDate, "txtMetadataReviewDate");
            this.txtMetadataReviewDate.Name = "txtMetadataReviewDate";
            // 
            // txtMetadataFutureReviewDate
            // 
            resources.ApplyResources(this.txtMetadataFutureReviewDate, "txtMetadataFutureReviewDate");
            this.txtMetadataFutureReviewDate.Name = "txtMetadataFutureReviewDate";
            // 
            // txtLangMetadata
            // 
            resources.ApplyResources(this.txtLangMetadata, "txtLangMetadata");
            this.errorProvider.SetIconAlignment(this.txtLangMetadata, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtLangMetadata.IconAlignment"))));
            this.txtLangMetadata.Name = "txtLangMetadata";
            this.txtLangMetadata.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // txtMetadataSecurityInfoCLassificationSystem
            // 
            resources.ApplyResources(this.txtMetadataSecurityInfoCLassificationSystem, "txtMetadataSecurityInfoCLassificationSystem");
            this.errorProvider.SetIconAlignment(this.txtMetadataSecurityInfoCLassificationSystem, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtMetadataSecurityInfoCLassificationSystem.IconAlignment"))));
            this.txtMetadataSecurityInfoCLassificationSystem.Name = "txtMetadataSecurityInfoCLassificationSystem";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // txtMetadataStandardName
            // 
            resources.ApplyResources(this.txtMetadataStandardName, "txtMetadataStandardName");
            this.errorProvider.SetIconAlignment(this.txtMetadataStandardName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtMetadataStandardName.IconAlignment"))));
            this.txtMetadataStandardName.Name = "txtMetadataStandardName";
            this.txtMetadataStandardName.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtMetadataStandardVersion
            // 
            resources.ApplyResources(this.txtMetadataStandardVersion, "txtMetadataStandardVersion");
            this.errorProvider.SetIconAlignment(this.txtMetadataStandardVersion, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtMetadataStandardVersion.IconAlignment"))));
            this.txtMetadataStandardVersion.Name = "txtMetadataStandardVersion";
            this.txtMetadataStandardVersion.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // txtMetadataTimeConvention
            // 
            resources.ApplyResources(this.txtMetadataTimeConvention, "txtMetadataTimeConvention");
            this.txtMetadataTimeConvention.Name = "txtMetadataTimeConvention";
            // 
            // txtMetadataUseConstraints
            // 
            resources.ApplyResources(this.txtMetadataUseConstraints, "txtMetadataUseConstraints");
            this.txtMetadataUseConstraints.Name = "txtMetadataUseConstraints";
            // 
            // txtMetadataAccessConstraints
            // 
            resources.ApplyResources(this.txtMetadataAccessConstraints, "txtMetadataAccessConstraints");
            this.txtMetadataAccessConstraints.Name = "txtMetadataAccessConstraints";
            // 
            // txtMetadataSecurityHandlingDescription
            // 
            resources.ApplyResources(this.txtMetadataSecurityHandlingDescription, "txtMetadataSecurityHandlingDescription");
            this.txtMetadataSecurityHandlingDescription.Name = "txtMetadataSecurityHandlingDescription";
            // 
            // gbClassificationInformation
            // 
            resources.ApplyResources(this.gbClassificationInformation, "gbClassificationInformation");
            this.gbClassificationInformation.Controls.Add(this.cbxSecurityClassification);
            this.gbClassificationInformation.Controls.Add(this.txtMetadataSecurityHandlingDescription);
            this.gbClassificationInformation.Controls.Add(this.label17);
            this.gbClassificationInformation.Controls.Add(this.label12);
            this.gbClassificationInformation.Controls.Add(this.txtMetadataSecurityInfoCLassificationSystem);
            this.gbClassificationInformation.Controls.Add(this.label11);
            this.gbClassificationInformation.Name = "gbClassificationInformation";
            this.gbClassificationInformation.TabStop = false;
            // 
            // cbxSecurityClassification
            // 
            resources.ApplyResources(this.cbxSecurityClassification, "cbxSecurityClassification");
            this.cbxSecurityClassification.FormattingEnabled = true;
            this.cbxSecurityClassification.Items.AddRange(new object[] {
            resources.GetString("cbxSecurityClassification.Items"),
            resources.GetString("cbxSecurityClassification.Items1"),
            resources.GetString("cbxSecurityClassification.Items2"),
            resources.GetString("cbxSecurityClassification.Items3"),
            resources.GetString("cbxSecurityClassification.Items4"),
            resources.GetString("cbxSecurityClassification.Items5")});
            this.cbxSecurityClassification.Name = "cbxSecurityClassification";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // btnContact
            // 
            resources.ApplyResources(this.btnContact, "btnContact");
            this.btnContact.Name = "btnContact";
            this.btnContact.UseVisualStyleBackColor = true;
            this.btnContact.Click += new System.EventHandler(this.ButtonEdit_Click);
            // 
            // txtContact
            // 
            resources.ApplyResources(this.txtContact, "txtContact");
            this.txtContact.Name = "txtContact";
            this.txtContact.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // MetadataReferenceGeneralPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbClassificationInformation);
            this.Controls.Add(this.txtMetadataUseConstraints);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtMetadataAccessConstraints);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.txtMetadataTimeConvention);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.txtMetadataStandardVersion);
            this.Controls.Add(this.txtMetadataStandardName);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnContact);
            this.Controls.Add(this.txtContact);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLangMetadata);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtMetadataFutureReviewDate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMetadataReviewDate);
            this.Controls.Add(this.txtMetadataDate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "MetadataReferenceGeneralPanel";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.gbClassificationInformation.ResumeLayout(false);
            this.gbClassificationInformation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtMetadataDate;
        private System.Windows.Forms.TextBox txtMetadataReviewDate;
        private System.Windows.Forms.TextBox txtMetadataFutureReviewDate;
        private System.Windows.Forms.TextBox txtMetadataSecurityInfoCLassificationSystem;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtLangMetadata;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMetadataSecurityHandlingDescription;
        private System.Windows.Forms.Button btnContact;
        private System.Windows.Forms.TextBox txtContact;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtMetadataTimeConvention;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtMetadataUseConstraints;
        private System.Windows.Forms.TextBox txtMetadataAccessConstraints;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtMetadataStandardVersion;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtMetadataStandardName;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox gbClassificationInformation;
        private System.Windows.Forms.ComboBox cbxSecurityClassification;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label1;


    }
}
