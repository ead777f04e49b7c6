namespace Metadata.Standards.NAP.UI.Panels
{
    partial class GeneralMetadataPanel
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метнод для поддержки конструктора - не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralMetadataPanel));
            this.label_metadata_uniqueid = new System.Windows.Forms.Label();
            this.textBoxMetadataIdentifier = new System.Windows.Forms.TextBox();
            this.comboBoxMetadataLanguage = new System.Windows.Forms.ComboBox();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.labelCharset = new System.Windows.Forms.Label();
            this.comboBoxMetadataCharacterSet = new System.Windows.Forms.ComboBox();
            this.textBoxParentIdentifier = new System.Windows.Forms.TextBox();
            this.labelParentIdentifier = new System.Windows.Forms.Label();
            this.textboxScope = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            this.labelScope = new System.Windows.Forms.Label();
            this.dateTimePickerMetadataStamp = new System.Windows.Forms.TextBox();
            this.labelDateStamp = new System.Windows.Forms.Label();
            this.textBoxStandardMetadataName = new System.Windows.Forms.TextBox();
            this.label_metadata_standard = new System.Windows.Forms.Label();
            this.textBoxStandardMetadataVersion = new System.Windows.Forms.TextBox();
            this.label_standard_version = new System.Windows.Forms.Label();
            this.textBoxMetadataLinkage = new System.Windows.Forms.TextBox();
            this.labelMetadataLink = new System.Windows.Forms.Label();
            this.buttonGuid = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_metadata_uniqueid
            // 
            resources.ApplyResources(this.label_metadata_uniqueid, "label_metadata_uniqueid");
            this.label_metadata_uniqueid.Name = "label_metadata_uniqueid";
            // 
            // textBoxMetadataIdentifier
            // 
            resources.ApplyResources(this.textBoxMetadataIdentifier, "textBoxMetadataIdentifier");
            this.textBoxMetadataIdentifier.Name = "textBoxMetadataIdentifier";
            // 
            // comboBoxMetadataLanguage
            // 
            resources.ApplyResources(this.comboBoxMetadataLanguage, "comboBoxMetadataLanguage");
            this.comboBoxMetadataLanguage.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxMetadataLanguage.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxMetadataLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMetadataLanguage.Name = "comboBoxMetadataLanguage";
            this.comboBoxMetadataLanguage.Sorted = true;
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            this.labelLanguage.Name = "labelLanguage";
            // 
            // labelCharset
            // 
            resources.ApplyResources(this.labelCharset, "labelCharset");
            this.labelCharset.Name = "labelCharset";
            // 
            // comboBoxMetadataCharacterSet
            // 
            resources.ApplyResources(this.comboBoxMetadataCharacterSet, "comboBoxMetadataCharacterSet");
            this.comboBoxMetadataCharacterSet.FormattingEnabled = true;
            this.comboBoxMetadataCharacterSet.Name = "comboBoxMetadataCharacterSet";
            // 
            // textBoxParentIdentifier
            // 
            resources.ApplyResources(this.textBoxParentIdentifier, "textBoxParentIdentifier");
            this.textBoxParentIdentifier.Name = "textBoxParentIdentifier";
            // 
            // labelParentIdentifier
            // 
            resources.ApplyResources(this.labelParentIdentifier, "labelParentIdentifier");
            this.labelParentIdentifier.Name = "labelParentIdentifier";
            // 
            // textboxScope
            // 
            resources.ApplyResources(this.textboxScope, "textboxScope");
            this.textboxScope.DropDownHeight = 1;
            this.textboxScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.textboxScope.FormattingEnabled = true;
            this.textboxScope.Name = "textboxScope";
            this.textboxScope.Separator = ",";
            // 
            // labelScope
            // 
            resources.ApplyResources(this.labelScope, "labelScope");
            this.labelScope.Name = "labelScope";
            // 
            // dateTimePickerMetadataStamp
            // 
            resources.ApplyResources(this.dateTimePickerMetadataStamp, "dateTimePickerMetadataStamp");
            this.dateTimePickerMetadataStamp.Name = "dateTimePickerMetadataStamp";
            // 
            // labelDateStamp
            // 
            resources.ApplyResources(this.labelDateStamp, "labelDateStamp");
            this.labelDateStamp.Name = "labelDateStamp";
            // 
            // textBoxStandardMetadataName
            // 
            resources.ApplyResources(this.textBoxStandardMetadataName, "textBoxStandardMetadataName");
            this.textBoxStandardMetadataName.Name = "textBoxStandardMetadataName";
            // 
            // label_metadata_standard
            // 
            resources.ApplyResources(this.label_metadata_standard, "label_metadata_standard");
            this.label_metadata_standard.Name = "label_metadata_standard";
            // 
            // textBoxStandardMetadataVersion
            // 
            resources.ApplyResources(this.textBoxStandardMetadataVersion, "textBoxStandardMetadataVersion");
            this.textBoxStandardMetadataVersion.Name = "textBoxStandardMetadataVersion";
            // 
            // label_standard_version
            // 
            resources.ApplyResources(this.label_standard_version, "label_standard_version");
            this.label_standard_version.Name = "label_standard_version";
            // 
            // textBoxMetadataLinkage
            // 
            resources.ApplyResources(this.textBoxMetadataLinkage, "textBoxMetadataLinkage");
            this.textBoxMetadataLinkage.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.textBoxMetadataLinkage.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
            this.textBoxMetadataLinkage.Name = "textBoxMetadataLinkage";
            // 
            // labelMetadataLink
            // 
            resources.ApplyResources(this.labelMetadataLink, "labelMetadataLink");
            this.labelMetadataLink.Name = "labelMetadataLink";
            // 
            // buttonGuid
            // 
            resources.ApplyResources(this.buttonGuid, "buttonGuid");
            this.buttonGuid.Name = "buttonGuid";
            this.buttonGuid.UseVisualStyleBackColor = true;
            this.buttonGuid.Click += new System.EventHandler(this.buttonGuid_Click);
            // 
            // GeneralMetadataPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonGuid);
            this.Controls.Add(this.textBoxMetadataLinkage);
            this.Controls.Add(this.labelMetadataLink);
            this.Controls.Add(this.textBoxStandardMetadataVersion);
            this.Controls.Add(this.label_standard_version);
            this.Controls.Add(this.textBoxStandardMetadataName);
            this.Controls.Add(this.label_metadata_standard);
            this.Controls.Add(this.dateTimePickerMetadataStamp);
            this.Controls.Add(this.labelDateStamp);
            this.Controls.Add(this.textboxScope);
            this.Controls.Add(this.labelScope);
            this.Controls.Add(this.textBoxParentIdentifier);
            this.Controls.Add(this.labelParentIdentifier);
            this.Controls.Add(this.comboBoxMetadataCharacterSet);
            this.Controls.Add(this.labelCharset);
            this.Controls.Add(this.comboBoxMetadataLanguage);
            this.Controls.Add(this.labelLanguage);
            this.Controls.Add(this.textBoxMetadataIdentifier);
            this.Controls.Add(this.label_metadata_uniqueid);
            this.Name = "GeneralMetadataPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_metadata_uniqueid;
        private System.Windows.Forms.TextBox textBoxMetadataIdentifier;
        private System.Windows.Forms.ComboBox comboBoxMetadataLanguage;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.Label labelCharset;
        private System.Windows.Forms.ComboBox comboBoxMetadataCharacterSet;
        private System.Windows.Forms.TextBox textBoxParentIdentifier;
        private System.Windows.Forms.Label labelParentIdentifier;
        private SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox textboxScope;
        private System.Windows.Forms.Label labelScope;
        private System.Windows.Forms.TextBox dateTimePickerMetadataStamp;
        private System.Windows.Forms.Label labelDateStamp;
        private System.Windows.Forms.TextBox textBoxStandardMetadataName;
        private System.Windows.Forms.Label label_metadata_standard;
        private System.Windows.Forms.TextBox textBoxStandardMetadataVersion;
        private System.Windows.Forms.Label label_standard_version;
        private System.Windows.Forms.TextBox textBoxMetadataLinkage;
        private System.Windows.Forms.Label labelMetadataLink;
        private System.Windows.Forms.Button buttonGuid;
    }
}
