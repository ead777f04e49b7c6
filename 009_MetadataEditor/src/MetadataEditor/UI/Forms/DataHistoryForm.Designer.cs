namespace MetadataEditor.UI.Forms
{
    partial class DataHistoryForm
    {
        private System.Windows.Forms.Button buttOk;
        private System.Windows.Forms.TextBox edtComment;
        private System.Windows.Forms.TextBox edtDate;
        private System.Windows.Forms.TextBox edtUser;
        private System.Windows.Forms.Label labComment;
        private System.Windows.Forms.Label labDate;
        private System.Windows.Forms.Label labUser;
        private System.Windows.Forms.Button buttCancel;
        private System.Windows.Forms.Label labLayers;
        private System.Windows.Forms.ListView listLayers;
        private System.Windows.Forms.ColumnHeader layerName;
        private System.Windows.Forms.HelpProvider helpProvider;
        private System.Windows.Forms.CheckBox chkboxAllLayers;

        private System.ComponentModel.IContainer components;        

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataHistoryForm));
            this.buttOk = new System.Windows.Forms.Button();
            this.edtComment = new System.Windows.Forms.TextBox();
            this.edtDate = new System.Windows.Forms.TextBox();
            this.edtUser = new System.Windows.Forms.TextBox();
            this.labComment = new System.Windows.Forms.Label();
            this.labDate = new System.Windows.Forms.Label();
            this.labUser = new System.Windows.Forms.Label();
            this.buttCancel = new System.Windows.Forms.Button();
            this.labLayers = new System.Windows.Forms.Label();
            this.listLayers = new System.Windows.Forms.ListView();
            this.layerName = new System.Windows.Forms.ColumnHeader();
            this.helpProvider = new ObriNo.UI.Controls.SmartHelpProvider();
            this.chkboxAllLayers = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttOk
            // 
            resources.ApplyResources(this.buttOk, "buttOk");
            this.buttOk.MaximumSize = new System.Drawing.Size(75, 23);
            this.buttOk.MinimumSize = new System.Drawing.Size(75, 23);
            this.buttOk.Name = "buttOk";
            this.buttOk.UseVisualStyleBackColor = true;
            this.buttOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // edtComment
            // 
            resources.ApplyResources(this.edtComment, "edtComment");
            this.edtComment.Name = "edtComment";
            this.edtComment.TextChanged += new System.EventHandler(this.OnCommentChanged);
            // 
            // edtDate
            // 
            resources.ApplyResources(this.edtDate, "edtDate");
            this.edtDate.Name = "edtDate";
            this.edtDate.ReadOnly = true;
            // 
            // edtUser
            // 
            resources.ApplyResources(this.edtUser, "edtUser");
            this.edtUser.Name = "edtUser";
            this.edtUser.ReadOnly = true;
            // 
            // labComment
            // 
            resources.ApplyResources(this.labComment, "labComment");
            this.labComment.Name = "labComment";
            // 
            // labDate
            // 
            resources.ApplyResources(this.labDate, "labDate");
            this.labDate.Name = "labDate";
            // 
            // labUser
            // 
            resources.ApplyResources(this.labUser, "labUser");
            this.labUser.Name = "labUser";
            // 
            // buttCancel
            // 
            resources.ApplyResources(this.buttCancel, "buttCancel");
            this.buttCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttCancel.MaximumSize = new System.Drawing.Size(75, 23);
            this.buttCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this.buttCancel.Name = "buttCancel";
            this.buttCancel.UseVisualStyleBackColor = true;
            this.buttCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // labLayers
            // 
            resources.ApplyResources(this.labLayers, "labLayers");
            this.labLayers.Name = "labLayers";
            // 
            // listLayers
            // 
            resources.ApplyResources(this.listLayers, "listLayers");
            this.listLayers.CheckBoxes = true;
            this.listLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.layerName});
            this.listLayers.HideSelection = false;
            this.listLayers.MultiSelect = false;
            this.listLayers.Name = "listLayers";
            this.listLayers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listLayers.UseCompatibleStateImageBehavior = false;
            this.listLayers.View = System.Windows.Forms.View.Details;
            this.listLayers.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnLayerChecked);
            this.listLayers.SelectedIndexChanged += new System.EventHandler(this.OnLayerSelectionChanged);
            // 
            // layerName
            // 
            resources.ApplyResources(this.layerName, "layerName");
            // 
            // chkboxAllLayers
            // 
            resources.ApplyResources(this.chkboxAllLayers, "chkboxAllLayers");
            this.chkboxAllLayers.Name = "chkboxAllLayers";
            this.chkboxAllLayers.UseVisualStyleBackColor = true;
            this.chkboxAllLayers.Click += new System.EventHandler(this.OnAllLayersClicked);
            // 
            // DataHistoryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkboxAllLayers);
            this.Controls.Add(this.listLayers);
            this.Controls.Add(this.labLayers);
            this.Controls.Add(this.buttCancel);
            this.Controls.Add(this.edtComment);
            this.Controls.Add(this.edtDate);
            this.Controls.Add(this.edtUser);
            this.Controls.Add(this.labComment);
            this.Controls.Add(this.labDate);
            this.Controls.Add(this.labUser);
            this.Controls.Add(this.buttOk);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataHistoryForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
