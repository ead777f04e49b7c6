using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels {
    partial class DQ_DataQualityListPanel {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this._lblURL = new System.Windows.Forms.Label();
            this._ctlURL = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            this._grpData = new System.Windows.Forms.GroupBox();
            this._pnlDataQuality = new DQ_DataQualityPanel();
            this._grpData.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblURL
            // 
            this._lblURL.AutoSize = true;
            this._lblURL.Location = new System.Drawing.Point(3, 4);
            this._lblURL.Name = "_lblURL";
            this._lblURL.Size = new System.Drawing.Size(123, 13);
            this._lblURL.TabIndex = 0;
            this._lblURL.Text = "Data quality entries:";
            // 
            // _ctlURL
            // 
            this._ctlURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._ctlURL.DropDownHeight = 1;
            this._ctlURL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ctlURL.FormattingEnabled = true;
            this._ctlURL.IntegralHeight = false;
            this._ctlURL.Location = new System.Drawing.Point(3, 20);
            this._ctlURL.Name = "_ctlURL";
            this._ctlURL.NewItemText = "add_new...";
            this._ctlURL.Size = new System.Drawing.Size(461, 21);
            this._ctlURL.TabIndex = 1;
            this._ctlURL.ItemRemoved += new System.EventHandler(this._ctlURL_ItemRemoved);
            this._ctlURL.NewItemNeeded += new System.EventHandler(this._ctlURL_NewItemNeeded);
            this._ctlURL.SelectedIndexChanged += new System.EventHandler(this._ctlURL_SelectedIndexChanged);
            // 
            // _grpData
            // 
            this._grpData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._grpData.Controls.Add(this._pnlDataQuality);
            this._grpData.TabStop = false;
            this._grpData.Text = "Quality";
            this._grpData.Location = new System.Drawing.Point(3, 47);
            this._grpData.Name = "_grpData";
            this._grpData.Size = new System.Drawing.Size(461, 638);
            this._grpData.TabIndex = 2;
            // 
            // _pnlDataQuality
            // 
            this._pnlDataQuality.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pnlDataQuality.TabIndex = 0;
            this._pnlDataQuality.Name = "_pnlDataQuality";
            this._pnlDataQuality.Location = new System.Drawing.Point(3, 16);
            this._pnlDataQuality.Size = new System.Drawing.Size(455, 619);
            // 
            // DQ_DataQualityListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grpData);
            this.Controls.Add(this._ctlURL);
            this.Controls.Add(this._lblURL);
            this.Name = "DQ_DataQualityListPanel";
            this.Size = new System.Drawing.Size(467, 688);
            this._grpData.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lblURL;
        private CreatableComboBox _ctlURL;
        private System.Windows.Forms.GroupBox _grpData;
        private DQ_DataQualityPanel _pnlDataQuality;
    }
}
