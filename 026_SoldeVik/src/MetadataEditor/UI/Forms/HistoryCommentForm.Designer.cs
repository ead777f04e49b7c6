namespace MetadataEditor.UI.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;
    partial class HistoryCommentForm
    {

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HistoryCommentForm));
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_tbComment = new System.Windows.Forms.TextBox();
            this.m_tbDate = new System.Windows.Forms.TextBox();
            this.m_tbUser = new System.Windows.Forms.TextBox();
            this.m_lblUser = new System.Windows.Forms.Label();
            this.m_lblDate = new System.Windows.Forms.Label();
            this.m_lblComment = new System.Windows.Forms.Label();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_lblDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_btnOK.MaximumSize = new System.Drawing.Size(75, 23);
            this.m_btnOK.MinimumSize = new System.Drawing.Size(75, 23);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            resources.ApplyResources(this.m_tbComment, "m_tbComment");
            this.m_tbComment.Name = "m_tbComment";
            this.m_tbComment.TextChanged += new System.EventHandler(this.m_tbComment_TextChanged);
            resources.ApplyResources(this.m_tbDate, "m_tbDate");
            this.m_tbDate.Name = "m_tbDate";
            this.m_tbDate.ReadOnly = true;
            resources.ApplyResources(this.m_tbUser, "m_tbUser");
            this.m_tbUser.Name = "m_tbUser";
            this.m_tbUser.ReadOnly = true;
            resources.ApplyResources(this.m_lblUser, "m_lblUser");
            this.m_lblUser.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_lblUser.Name = "m_lblUser";
            resources.ApplyResources(this.m_lblDate, "m_lblDate");
            this.m_lblDate.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_lblDate.Name = "m_lblDate";
            resources.ApplyResources(this.m_lblComment, "m_lblComment");
            this.m_lblComment.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_lblComment.Name = "m_lblComment";
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_btnCancel.MaximumSize = new System.Drawing.Size(75, 23);
            this.m_btnCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            resources.ApplyResources(this.m_lblDescription, "m_lblDescription");
            this.m_lblDescription.ImageKey = global::MetadataEditor.UI.Properties.Resources.ResourceString06;
            this.m_lblDescription.Name = "m_lblDescription";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_lblDescription);
            this.Controls.Add(this.m_tbComment);
            this.Controls.Add(this.m_tbDate);
            this.Controls.Add(this.m_tbUser);
            this.Controls.Add(this.m_lblUser);
            this.Controls.Add(this.m_lblDate);
            this.Controls.Add(this.m_lblComment);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HistoryCommentForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        //Form Components

        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.TextBox m_tbComment;
        private System.Windows.Forms.TextBox m_tbDate;
        private System.Windows.Forms.TextBox m_tbUser;
        private System.Windows.Forms.Label m_lblUser;
        private System.Windows.Forms.Label m_lblDate;
        private System.Windows.Forms.Label m_lblComment;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label m_lblDescription;
    }
}
