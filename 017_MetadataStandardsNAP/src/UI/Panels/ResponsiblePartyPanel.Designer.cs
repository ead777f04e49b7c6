using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    partial class ResponsiblePartyPanel
    {
        /// <summary>
        /// The designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Key input for person name
        /// </summary>
        private System.Windows.Forms.Label individualNameLabel;
        private System.Windows.Forms.TextBox individualNameTextBox;
        private System.Windows.Forms.TextBox organizationNameTextBox;
        private System.Windows.Forms.Label organizationNameLabel;
        private System.Windows.Forms.TextBox positionNameTextBox;
        private System.Windows.Forms.Label positionNameLabel;

        /// <summary>
        /// Description of responsibility input from CI_RoleCode
        /// </summary>
        private System.Windows.Forms.Label roleLabel;
        private System.Windows.Forms.ComboBox roleComboBox;
        private ObriNo.UI.Controls.CollapsibleGroupBox collapsibleGroupBox1;
        private AddressPanel address;
        private System.Windows.Forms.Panel panel2;
        private ObriNo.UI.Controls.CollapsibleGroupBox collapsibleGroupBox2;
        private TelephonePanel phone;
        private ObriNo.UI.Controls.CollapsibleGroupBox collapsibleGroupBox3;
        private OnlineResourcePanel onlineResource;
        private System.Windows.Forms.TextBox instructionsTextBox;
        private System.Windows.Forms.Label instructionsLabel;
        private System.Windows.Forms.TextBox hoursOfServiceTextBox;
        private System.Windows.Forms.Label hoursOfServiceLabel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResponsiblePartyPanel));
            this.individualNameLabel = new System.Windows.Forms.Label();
            this.individualNameTextBox = new System.Windows.Forms.TextBox();
            this.organizationNameTextBox = new System.Windows.Forms.TextBox();
            this.organizationNameLabel = new System.Windows.Forms.Label();
            this.positionNameTextBox = new System.Windows.Forms.TextBox();
            this.positionNameLabel = new System.Windows.Forms.Label();
            this.roleLabel = new System.Windows.Forms.Label();
            this.roleComboBox = new System.Windows.Forms.ComboBox();
            this.collapsibleGroupBox1 = new ObriNo.UI.Controls.CollapsibleGroupBox();
            this.address = new Metadata.Standards.NAP.UI.Panels.AddressPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.instructionsTextBox = new System.Windows.Forms.TextBox();
            this.instructionsLabel = new System.Windows.Forms.Label();
            this.hoursOfServiceTextBox = new System.Windows.Forms.TextBox();
            this.hoursOfServiceLabel = new System.Windows.Forms.Label();
            this.collapsibleGroupBox2 = new ObriNo.UI.Controls.CollapsibleGroupBox();
            this.phone = new Metadata.Standards.NAP.UI.Panels.TelephonePanel();
            this.collapsibleGroupBox3 = new ObriNo.UI.Controls.CollapsibleGroupBox();
            this.onlineResource = new Metadata.Standards.NAP.UI.Panels.OnlineResourcePanel();
            this.collapsibleGroupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.collapsibleGroupBox2.SuspendLayout();
            this.collapsibleGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // individualNameLabel
            // 
            resources.ApplyResources(this.individualNameLabel, "individualNameLabel");
            this.individualNameLabel.Name = "individualNameLabel";
            // 
            // individualNameTextBox
            // 
            resources.ApplyResources(this.individualNameTextBox, "individualNameTextBox");
            this.individualNameTextBox.Name = "individualNameTextBox";
            // 
            // organizationNameTextBox
            // 
            resources.ApplyResources(this.organizationNameTextBox, "organizationNameTextBox");
            this.organizationNameTextBox.Name = "organizationNameTextBox";
            // 
            // organizationNameLabel
            // 
            resources.ApplyResources(this.organizationNameLabel, "organizationNameLabel");
            this.organizationNameLabel.Name = "organizationNameLabel";
            // 
            // positionNameTextBox
            // 
            resources.ApplyResources(this.positionNameTextBox, "positionNameTextBox");
            this.positionNameTextBox.Name = "positionNameTextBox";
            // 
            // positionNameLabel
            // 
            resources.ApplyResources(this.positionNameLabel, "positionNameLabel");
            this.positionNameLabel.Name = "positionNameLabel";
            // 
            // roleLabel
            // 
            resources.ApplyResources(this.roleLabel, "roleLabel");
            this.roleLabel.Name = "roleLabel";
            // 
            // roleComboBox
            // 
            resources.ApplyResources(this.roleComboBox, "roleComboBox");
            this.roleComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.roleComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.roleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.roleComboBox.FormattingEnabled = true;
            this.roleComboBox.Name = "roleComboBox";
            this.roleComboBox.Sorted = true;
            // 
            // collapsibleGroupBox1
            // 
            this.collapsibleGroupBox1.Controls.Add(this.address);
            resources.ApplyResources(this.collapsibleGroupBox1, "collapsibleGroupBox1");
            this.collapsibleGroupBox1.Name = "collapsibleGroupBox1";
            this.collapsibleGroupBox1.TabStop = false;
            this.collapsibleGroupBox1.CollapseStateChanged += new System.EventHandler(this.collapsibleGroupBox1_CollapseStateChanged);
            // 
            // address
            // 
            resources.ApplyResources(this.address, "address");
            this.address.Name = "address";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.organizationNameTextBox);
            this.panel2.Controls.Add(this.instructionsTextBox);
            this.panel2.Controls.Add(this.instructionsLabel);
            this.panel2.Controls.Add(this.hoursOfServiceTextBox);
            this.panel2.Controls.Add(this.hoursOfServiceLabel);
            this.panel2.Controls.Add(this.individualNameTextBox);
            this.panel2.Controls.Add(this.individualNameLabel);
            this.panel2.Controls.Add(this.roleComboBox);
            this.panel2.Controls.Add(this.organizationNameLabel);
            this.panel2.Controls.Add(this.roleLabel);
            this.panel2.Controls.Add(this.positionNameTextBox);
            this.panel2.Controls.Add(this.positionNameLabel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // instructionsTextBox
            // 
            resources.ApplyResources(this.instructionsTextBox, "instructionsTextBox");
            this.instructionsTextBox.Name = "instructionsTextBox";
            // 
            // instructionsLabel
            // 
            resources.ApplyResources(this.instructionsLabel, "instructionsLabel");
            this.instructionsLabel.Name = "instructionsLabel";
            // 
            // hoursOfServiceTextBox
            // 
            resources.ApplyResources(this.hoursOfServiceTextBox, "hoursOfServiceTextBox");
            this.hoursOfServiceTextBox.Name = "hoursOfServiceTextBox";
            // 
            // hoursOfServiceLabel
            // 
            resources.ApplyResources(this.hoursOfServiceLabel, "hoursOfServiceLabel");
            this.hoursOfServiceLabel.Name = "hoursOfServiceLabel";
            // 
            // collapsibleGroupBox2
            // 
            this.collapsibleGroupBox2.Controls.Add(this.phone);
            resources.ApplyResources(this.collapsibleGroupBox2, "collapsibleGroupBox2");
            this.collapsibleGroupBox2.Name = "collapsibleGroupBox2";
            this.collapsibleGroupBox2.TabStop = false;
            this.collapsibleGroupBox2.CollapseStateChanged += new System.EventHandler(this.collapsibleGroupBox2_CollapseStateChanged);
            // 
            // phone
            // 
            resources.ApplyResources(this.phone, "phone");
            this.phone.Name = "phone";
            // 
            // collapsibleGroupBox3
            // 
            this.collapsibleGroupBox3.Controls.Add(this.onlineResource);
            resources.ApplyResources(this.collapsibleGroupBox3, "collapsibleGroupBox3");
            this.collapsibleGroupBox3.Name = "collapsibleGroupBox3";
            this.collapsibleGroupBox3.TabStop = false;
            this.collapsibleGroupBox3.CollapseStateChanged += new System.EventHandler(this.collapsibleGroupBox3_CollapseStateChanged);
            // 
            // onlineResource
            // 
            resources.ApplyResources(this.onlineResource, "onlineResource");
            this.onlineResource.Name = "onlineResource";
            // 
            // ResponsiblePartyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.collapsibleGroupBox3);
            this.Controls.Add(this.collapsibleGroupBox2);
            this.Controls.Add(this.collapsibleGroupBox1);
            this.Controls.Add(this.panel2);
            this.Name = "ResponsiblePartyPanel";
            this.collapsibleGroupBox1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.collapsibleGroupBox2.ResumeLayout(false);
            this.collapsibleGroupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
