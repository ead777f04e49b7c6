namespace MetadataEditor.UI.Panels.AttributePanels
{
    partial class CodesetDomainPanel
    {
        /// <summary> 
        /// クリーンアップする必要があるリソースを保持します。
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

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodesetDomainPanel));
      this.txtDomainSource = new System.Windows.Forms.TextBox();
      this.lblDomainSource = new System.Windows.Forms.Label();
      this.txtDomainName = new System.Windows.Forms.TextBox();
      this.lblDomainName = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // txtDomainSource
      // 
      resources.ApplyResources(this.txtDomainSource, "txtDomainSource");
      this.txtDomainSource.Name = "txtDomainSource";
      // 
      // lblDomainSource
      // 
      resources.ApplyResources(this.lblDomainSource, "lblDomainSource");
      this.lblDomainSource.Name = "lblDomainSource";
      // 
      // txtDomainName
      // 
      resources.ApplyResources(this.txtDomainName, "txtDomainName");
      this.txtDomainName.Name = "txtDomainName";
      // 
      // lblDomainName
      // 
      resources.ApplyResources(this.lblDomainName, "lblDomainName");
      this.lblDomainName.Name = "lblDomainName";
      // 
      // CodesetDomainPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.txtDomainSource);
      this.Controls.Add(this.lblDomainSource);
      this.Controls.Add(this.txtDomainName);
      this.Controls.Add(this.lblDomainName);
      this.Name = "CodesetDomainPanel";
      this.ResumeLayout(false);
      this.PerformLayout();

        }

        #endregion

    private System.Windows.Forms.TextBox txtDomainSource;
    private System.Windows.Forms.Label lblDomainSource;
    private System.Windows.Forms.TextBox txtDomainName;
    private System.Windows.Forms.Label lblDomainName;



  }
}
