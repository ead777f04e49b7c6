using System.ComponentModel;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common.Utils;
using SoldeVik;
using Metadata.Standards.NAP.UI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class TelephonePanel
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
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TelephonePanel));
			this.telephoneDataGview = new System.Windows.Forms.DataGridView();
			this.telephoneTypeCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.telephoneCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TelephoneLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.telephoneDataGview)).BeginInit();
			this.SuspendLayout();
			// 
			// TelephoneLabel
			// 
			resources.ApplyResources(this.TelephoneLabel, "TelephoneLabel");
			this.TelephoneLabel.Name = "TelephoneLabel";
			// 
			// telephoneDataGview
			// 
			resources.ApplyResources(this.telephoneDataGview, "telephoneDataGview");
			this.telephoneDataGview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.telephoneDataGview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.telephoneTypeCol,
            this.telephoneCol});
			this.telephoneDataGview.Name = "telephoneDataGview";
			// 
			// telephoneTypeCol
			// 
			this.telephoneTypeCol.DisplayStyleForCurrentCellOnly = true;
			this.telephoneTypeCol.FillWeight = 120F;
			resources.ApplyResources(this.telephoneTypeCol, "telephoneTypeCol");
			this.telephoneTypeCol.Items.AddRange(new object[] {
            "Voice",
            "Fax"});
			this.telephoneTypeCol.Name = "telephoneTypeCol";
			// 
			// telephoneCol
			// 
			this.telephoneCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.telephoneCol, "telephoneCol");
			this.telephoneCol.Name = "telephoneCol";
			// 
			// TelephonePanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.telephoneDataGview);
			this.Controls.Add(this.TelephoneLabel);
			this.Name = "TelephonePanel";
			((System.ComponentModel.ISupportInitialize)(this.telephoneDataGview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion

		private System.Windows.Forms.DataGridView telephoneDataGview;
		private System.Windows.Forms.Label TelephoneLabel;
		private System.Windows.Forms.DataGridViewComboBoxColumn telephoneTypeCol;
		private System.Windows.Forms.DataGridViewTextBoxColumn telephoneCol;
	}
}
