namespace SoldeVik.MultipleLayouts.DockableWindow
{
    partial class PrintLayoutsForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintLayoutsForm));
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.labelSelectPrintLayout = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.treeViewLayout = new System.Windows.Forms.TreeView();
            this.imgListlayout = new System.Windows.Forms.ImageList(this.components);
            this.btnClearSelecteion = new System.Windows.Forms.Button();
            this.btnInverSelection = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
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
            this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this._helpProvider.SetHelpKeyword(this.btnSelectAll, resources.GetString("btnSelectAll.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnSelectAll, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("btnSelectAll.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.btnSelectAll, resources.GetString("btnSelectAll.HelpString"));
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "btnSelectNone");
            this._cancelButton.CausesValidation = false;
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("btnSelectNone.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("btnSelectNone.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("btnSelectNone.HelpString"));
            // 
            // gbPreview
            // 
            resources.ApplyResources(this.gbPreview, "gbPreview");
            this.gbPreview.Name = "gbPreview";
            this._helpProvider.SetHelpKeyword(this.gbPreview, resources.GetString("gbPreview.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.gbPreview, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("gbPreview.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.gbPreview, resources.GetString("gbPreview.HelpString"));
            this.gbPreview.TabStop = false;
            // 
            // labelSelectPrintLayout
            // 
            this.labelSelectPrintLayout.AutoEllipsis = true;
            resources.ApplyResources(this.labelSelectPrintLayout, "labelSelectPrintLayout");
            this._helpProvider.SetHelpKeyword(this.labelSelectPrintLayout, resources.GetString("labelSelectPrintLayout.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.labelSelectPrintLayout, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelSelectPrintLayout.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.labelSelectPrintLayout, resources.GetString("labelSelectPrintLayout.HelpString"));
            this.labelSelectPrintLayout.Name = "labelSelectPrintLayout";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this._helpProvider.SetHelpKeyword(this.splitContainer1, resources.GetString("splitContainer1.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1, resources.GetString("splitContainer1.HelpString"));
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel1, resources.GetString("splitContainer1.Panel1.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel1.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1.Panel1, resources.GetString("splitContainer1.Panel1.HelpString"));
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel2, resources.GetString("splitContainer1.Panel2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.splitContainer1.Panel2, resources.GetString("splitContainer1.Panel2.HelpString"));
            this.splitContainer1.Panel2.Controls.Add(this.gbPreview);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.treeViewLayout);
            this.groupBox1.Controls.Add(this.btnSelectAll);
            this.groupBox1.Controls.Add(this.btnClearSelecteion);
            this.groupBox1.Controls.Add(this.btnInverSelection);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this._helpProvider.SetHelpKeyword(this.groupBox1, resources.GetString("groupBox1.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.groupBox1, resources.GetString("groupBox1.HelpString"));
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // treeViewLayout
            // 
            resources.ApplyResources(this.treeViewLayout, "treeViewLayout");
            this.treeViewLayout.CheckBoxes = true;
            this.treeViewLayout.ImageList = this.imgListlayout;
            this._helpProvider.SetHelpKeyword(this.treeViewLayout, resources.GetString("treeViewLayout.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.treeViewLayout, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("treeViewLayout.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.treeViewLayout, resources.GetString("treeViewLayout.HelpString"));
            this.treeViewLayout.HideSelection = false;
            this.treeViewLayout.Name = "treeViewLayout";
            this.treeViewLayout.ShowPlusMinus = false;
            this.treeViewLayout.ShowRootLines = false;
            this.treeViewLayout.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLayout_AfterSelect);
            // 
            // imgListlayout
            // 
            this.imgListlayout.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListlayout.ImageStream")));
            this.imgListlayout.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListlayout.Images.SetKeyName(0, "PageLayout.png");
            // 
            // btnClearSelecteion
            // 
            resources.ApplyResources(this.btnClearSelecteion, "btnClearSelecteion");
            this._helpProvider.SetHelpKeyword(this.btnClearSelecteion, resources.GetString("btnClearSelecteion.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnClearSelecteion, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("btnClearSelecteion.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.btnClearSelecteion, resources.GetString("btnClearSelecteion.HelpString"));
            this.btnClearSelecteion.Name = "btnClearSelecteion";
            this.btnClearSelecteion.UseVisualStyleBackColor = true;
            this.btnClearSelecteion.Click += new System.EventHandler(this.btnClearSelecteion_Click);
            // 
            // btnInverSelection
            // 
            resources.ApplyResources(this.btnInverSelection, "btnInverSelection");
            this._helpProvider.SetHelpKeyword(this.btnInverSelection, resources.GetString("btnInverSelection.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this.btnInverSelection, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("btnInverSelection.HelpNavigator"))));
            this._helpProvider.SetHelpString(this.btnInverSelection, resources.GetString("btnInverSelection.HelpString"));
            this.btnInverSelection.Name = "btnInverSelection";
            this.btnInverSelection.UseVisualStyleBackColor = true;
            this.btnInverSelection.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // PrintLayoutsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.labelSelectPrintLayout);
            this.HelpButton = false;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Name = "PrintLayoutsForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.labelSelectPrintLayout, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnSelectAll;
        private ESRI.ArcGIS.Controls.AxPageLayoutControl axPageLayoutControl1;
        private System.Windows.Forms.GroupBox gbPreview;
        private System.Windows.Forms.Label labelSelectPrintLayout;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TreeView treeViewLayout;
        private System.Windows.Forms.ImageList imgListlayout;
        private System.Windows.Forms.Button btnClearSelecteion;
        private System.Windows.Forms.Button btnInverSelection;
    }
}
