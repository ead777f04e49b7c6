using MetadataEditor.Common.Utils;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.UI.Panels
{
    partial class CoordinateSystemNamePanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinateSystemNamePanel));
            this.projectionName = new System.Windows.Forms.TextBox();
            this.pnameLabel = new System.Windows.Forms.Label();
            this.geoField = new System.Windows.Forms.TextBox();
            this.geoLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pnameField
            // 
            resources.ApplyResources(this.projectionName, "pnameField");
            this.projectionName.Name = "pnameField";
            // 
            // pnameLabel
            // 
            resources.ApplyResources(this.pnameLabel, "pnameLabel");
            this.pnameLabel.Name = "pnameLabel";
            // 
            // geoField
            // 
            resources.ApplyResources(this.geoField, "geoField");
            this.geoField.Name = "geoField";
            // 
            // geoLabel
            // 
            resources.ApplyResources(this.geoLabel, "geoLabel");
            this.geoLabel.Name = "geoLabel";
            // 
            // CoordinateSystemNamePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.geoField);
            this.Controls.Add(this.geoLabel);
            this.Controls.Add(this.projectionName);
            this.Controls.Add(this.pnameLabel);
            this.Name = "CoordinateSystemNamePanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox projectionName;
        private System.Windows.Forms.Label pnameLabel;
        private System.Windows.Forms.TextBox geoField;
        private System.Windows.Forms.Label geoLabel;
    }
}
