namespace MetadataEditor.UI.Panels
{
    partial class DistributionInfoPanel
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox txtAccconst;
		private System.Windows.Forms.Label lblAccconst;
		private System.Windows.Forms.TextBox txtUseconst;
		private System.Windows.Forms.Label lblUseconst;
		private System.Windows.Forms.TextBox txtDatacred;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtNative;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtNatvform;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistributionInfoPanel));
			this.txtAccconst = new System.Windows.Forms.TextBox();
			this.lblAccconst = new System.Windows.Forms.Label();
			this.txtUseconst = new System.Windows.Forms.TextBox();
			this.lblUseconst = new System.Windows.Forms.Label();
			this.txtDatacred = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtNative = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtNatvform = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// txtAccconst
			// 
			resources.ApplyResources(this.txtAccconst, "txtAccconst");
			this.txtAccconst.Name = "txtAccconst";
			this.txtAccconst.Validating += new System.ComponentModel.CancelEventHandler(this.Control_Validating);
			this.errorProvider.SetIconAlignment(this.txtAccconst, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtAccconst.IconAlignment"))));
			// 
			// lblAccconst
			// 
			resources.ApplyResources(this.lblAccconst, "lblAccconst");
			this.lblAccconst.Name = "lblAccconst";
			// 
			// txtUseconst
			// 
			resources.ApplyResources(this.txtUseconst, "txtUseconst");
			this.txtUseconst.Name = "txtUseconst";
			this.txtUseconst.Validating += new System.ComponentModel.CancelEventHandler(this.Control_Validating);
			this.errorProvider.SetIconAlignment(this.txtUseconst, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtUseconst.IconAlignment"))));
			// 
			// lblUseconst
			// 
			resources.ApplyResources(this.lblUseconst, "lblUseconst");
			this.lblUseconst.Name = "lblUseconst";
			// 
			// txtDatacred
			// 
			resources.ApplyResources(this.txtDatacred, "txtDatacred");
			this.txtDatacred.Name = "txtDatacred";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtNative
			// 
			resources.ApplyResources(this.txtNative, "txtNative");
			this.txtNative.Name = "txtNative";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// txtNatvform
			// 
			resources.ApplyResources(this.txtNatvform, "txtNatvform");
			this.txtNatvform.Name = "txtNatvform";
			this.txtNatvform.Validating += new System.ComponentModel.CancelEventHandler(this.Control_Validating);
			this.errorProvider.SetIconAlignment(this.txtNatvform, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtNatvform.IconAlignment"))));
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DistributionInfoPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtNatvform);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtNative);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtDatacred);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtUseconst);
			this.Controls.Add(this.lblUseconst);
			this.Controls.Add(this.txtAccconst);
			this.Controls.Add(this.lblAccconst);
			this.Name = "DistributionInfoPanel";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
    }
}
