using System.Windows.Forms;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    partial class EquirectPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EquirectPanel));
            this.fnorthTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.feastTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.longcmTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.stanparllTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // fnorthTextBox
            // 
            resources.ApplyResources(this.fnorthTextBox, "fnorthTextBox");
            this.fnorthTextBox.Name = "fnorthTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // feastTextBox
            // 
            resources.ApplyResources(this.feastTextBox, "feastTextBox");
            this.feastTextBox.Name = "feastTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // longcmTextBox
            // 
            resources.ApplyResources(this.longcmTextBox, "longcmTextBox");
            this.longcmTextBox.Name = "longcmTextBox";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // stanparllTextBox
            // 
            resources.ApplyResources(this.stanparllTextBox, "stanparllTextBox");
            this.stanparllTextBox.Name = "stanparllTextBox";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // EquirectPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fnorthTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.feastTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.longcmTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.stanparllTextBox);
            this.Controls.Add(this.label4);
            this.Name = "EquirectPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox fnorthTextBox;
        private Label label1;
        private TextBox feastTextBox;
        private Label label2;
        private TextBox longcmTextBox;
        private Label label3;
        private TextBox stanparllTextBox;
        private Label label4;
    }
}
