namespace MetadataEditor.UI.Panels.AttributePanels
{
    partial class EnumeratedDomainPanel
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnumeratedDomainPanel));
      this.grdAttributeDomainValues = new System.Windows.Forms.DataGridView();
      this.Edomv = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Edomvd = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Edomvds = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lblEdom = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.grdAttributeDomainValues)).BeginInit();
      this.SuspendLayout();
      // 
      // grdAttributeDomainValues
      // 
      this.grdAttributeDomainValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.grdAttributeDomainValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Edomv,
            this.Edomvd,
            this.Edomvds});
      resources.ApplyResources(this.grdAttributeDomainValues, "grdAttributeDomainValues");
      this.grdAttributeDomainValues.Name = "grdAttributeDomainValues";
      // 
      // Edomv
      // 
      resources.ApplyResources(this.Edomv, "Edomv");
      this.Edomv.Name = "Edomv";
      // 
      // Edomvd
      // 
      resources.ApplyResources(this.Edomvd, "Edomvd");
      this.Edomvd.Name = "Edomvd";
      // 
      // Edomvds
      // 
      this.Edomvds.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Edomvds, "Edomvds");
      this.Edomvds.Name = "Edomvds";
      // 
      // lblEdom
      // 
      resources.ApplyResources(this.lblEdom, "lblEdom");
      this.lblEdom.Name = "lblEdom";
      // 
      // EnumeratedDomainPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblEdom);
      this.Controls.Add(this.grdAttributeDomainValues);
      this.Name = "EnumeratedDomainPanel";
      ((System.ComponentModel.ISupportInitialize)(this.grdAttributeDomainValues)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView grdAttributeDomainValues;
        private System.Windows.Forms.DataGridViewTextBoxColumn Edomv;
        private System.Windows.Forms.DataGridViewTextBoxColumn Edomvd;
        private System.Windows.Forms.DataGridViewTextBoxColumn Edomvds;
        private System.Windows.Forms.Label lblEdom;

    }
}
