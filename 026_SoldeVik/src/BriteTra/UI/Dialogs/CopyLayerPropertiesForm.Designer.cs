namespace BriteTra.UI.Dialogs
{
    internal partial class CopyLayerPropertiesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView lvwLayerProperties;
        private System.Windows.Forms.ColumnHeader clmName;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnSelectNone;
        private System.Windows.Forms.Button btnInvert;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label lblDescription;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyLayerPropertiesForm));
            this.lvwLayerProperties = new System.Windows.Forms.ListView();
            this.clmName = new System.Windows.Forms.ColumnHeader();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnSelectNone = new System.Windows.Forms.Button();
            this.btnInvert = new System.Windows.Forms.Button();
            lblDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_helpButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_okButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, (System.Windows.Forms.HelpNavigator)resources.GetObject("_cancelButton.HelpNavigator"));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.AutoEllipsis = true;
            this._helpProvider.SetHelpKeyword(lblDescription, resources.GetString("lblDescription.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(lblDescription, (System.Windows.Forms.HelpNavigator)resources.GetObject("lblDescription.HelpNavigator"));
            this._helpProvider.SetHelpString(lblDescription, resources.GetString("lblDescription.HelpString"));
            lblDescription.Name = "lblDescription";
            // 
            // lvwLayerProperties
            // 
            resources.ApplyResources(this.lvwLayerProperties, "lvwLayerProperties");
            this.lvwLayerProperties.CheckBoxes = true;
            this.lvwLayerProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.clmName });
            this.lvwLayerProperties.FullRowSelect = true;
            this._helpProvider.SetHelpKeyword(this.lvwLayerProperties, resources.GetString("lvwLayerProperties.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.lvwLayerProperties, (System.Windows.Forms.HelpNavigator)resources.GetObject("lvwLayerProperties.HelpNavigator"));
            this._helpProvider.SetHelpString(this.lvwLayerProperties, resources.GetString("lvwLayerProperties.HelpString"));
            this.lvwLayerProperties.Name = "lvwLayerProperties";
            this.lvwLayerProperties.ShowGroups = false;
            this.lvwLayerProperties.UseCompatibleStateImageBehavior = false;
            this.lvwLayerProperties.View = System.Windows.Forms.View.Details;
            this.lvwLayerProperties.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
            // 
            // clmName
            // 
            resources.ApplyResources(this.clmName, "clmName");
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this._helpProvider.SetHelpKeyword(this.btnSelectAll, resources.GetString("btnSelectAll.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnSelectAll, (System.Windows.Forms.HelpNavigator)resources.GetObject("btnSelectAll.HelpNavigator"));
            this._helpProvider.SetHelpString(this.btnSelectAll, resources.GetString("btnSelectAll.HelpString"));
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnSelectNone
            // 
            resources.ApplyResources(this.btnSelectNone, "btnSelectNone");
            this._helpProvider.SetHelpKeyword(this.btnSelectNone, resources.GetString("btnSelectNone.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnSelectNone, (System.Windows.Forms.HelpNavigator)resources.GetObject("btnSelectNone.HelpNavigator"));
            this._helpProvider.SetHelpString(this.btnSelectNone, resources.GetString("btnSelectNone.HelpString"));
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.UseVisualStyleBackColor = true;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // btnInvert
            // 
            resources.ApplyResources(this.btnInvert, "btnInvert");
            this._helpProvider.SetHelpKeyword(this.btnInvert, resources.GetString("btnInvert.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnInvert, (System.Windows.Forms.HelpNavigator)resources.GetObject("btnInvert.HelpNavigator"));
            this._helpProvider.SetHelpString(this.btnInvert, resources.GetString("btnInvert.HelpString"));
            this.btnInvert.Name = "btnInvert";
            this.btnInvert.UseVisualStyleBackColor = true;
            this.btnInvert.Click += new System.EventHandler(this.btnInvert_Click);
            // 
            // CopyLayerPropertiesForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(lblDescription);
            this.Controls.Add(this.lvwLayerProperties);
            this.Controls.Add(this.btnInvert);
            this.Controls.Add(this.btnSelectNone);
            this.Controls.Add(this.btnSelectAll);
            this.DoubleBuffered = true;
            this.HelpButton = false;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, (System.Windows.Forms.HelpNavigator)resources.GetObject("$this.HelpNavigator"));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.KeyPreview = true;
            this.Name = "CopyLayerPropertiesForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.btnSelectAll, 0);
            this.Controls.SetChildIndex(this.btnSelectNone, 0);
            this.Controls.SetChildIndex(this.btnInvert, 0);
            this.Controls.SetChildIndex(this.lvwLayerProperties, 0);
            this.Controls.SetChildIndex(lblDescription, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
