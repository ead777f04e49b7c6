namespace MetadataEditor.UI.Panels
{
	partial class OfflineTransferPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfflineTransferPanel));
            this.cbOffmedia = new System.Windows.Forms.ComboBox();
            this.tbCompat = new System.Windows.Forms.TextBox();
            this.lblOfformtcomp = new System.Windows.Forms.Label();
            this.lblOffformtname = new System.Windows.Forms.Label();
            this.lblOffmedia = new System.Windows.Forms.Label();
            this.lblRecden = new System.Windows.Forms.Label();
            this.btRemoveItm = new System.Windows.Forms.Button();
            this.btAddItm = new System.Windows.Forms.Button();
            this.lblOfflineoptions = new System.Windows.Forms.Label();
            this.lblRECDENU = new System.Windows.Forms.Label();
            this.gbOffdtl = new System.Windows.Forms.GroupBox();
            this.gvOffrecden = new System.Windows.Forms.DataGridView();
            this.tbRecdenu = new System.Windows.Forms.TextBox();
            this.lvOff = new MetadataEditor.UI.Controls.MEListView();
            this.gvRecfmt = new System.Windows.Forms.DataGridView();
            this.dgvColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clRecFmt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbOffdtl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvOffrecden)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRecfmt)).BeginInit();
            this.SuspendLayout();
            // 
            // cbOffmedia
            // 
            resources.ApplyResources(this.cbOffmedia, "cbOffmedia");
            this.cbOffmedia.FormattingEnabled = true;
            this.cbOffmedia.Items.AddRange(new object[] {
            resources.GetString("cbOffmedia.Items"),
            resources.GetString("cbOffmedia.Items1"),
            resources.GetString("cbOffmedia.Items2"),
            resources.GetString("cbOffmedia.Items3"),
            resources.GetString("cbOffmedia.Items4"),
            resources.GetString("cbOffmedia.Items5"),
            resources.GetString("cbOffmedia.Items6"),
            resources.GetString("cbOffmedia.Items7"),
            resources.GetString("cbOffmedia.Items8"),
            resources.GetString("cbOffmedia.Items9"),
            resources.GetString("cbOffmedia.Items10"),
            resources.GetString("cbOffmedia.Items11"),
            resources.GetString("cbOffmedia.Items12"),
            resources.GetString("cbOffmedia.Items13")});
            this.cbOffmedia.Name = "cbOffmedia";
            // 
            // tbCompat
            // 
            resources.ApplyResources(this.tbCompat, "tbCompat");
            this.tbCompat.AcceptsReturn = true;
            this.tbCompat.Name = "tbCompat";
            // 
            // lblOfformtcomp
            // 
            resources.ApplyResources(this.lblOfformtcomp, "lblOfformtcomp");
            this.lblOfformtcomp.Name = "lblOfformtcomp";
            // 
            // lblOffformtname
            // 
            resources.ApplyResources(this.lblOffformtname, "lblOffformtname");
            this.lblOffformtname.Name = "lblOffformtname";
            // 
            // lblOffmedia
            // 
            resources.ApplyResources(this.lblOffmedia, "lblOffmedia");
            this.lblOffmedia.Name = "lblOffmedia";
            // 
            // lblRecden
            // 
            resources.ApplyResources(this.lblRecden, "lblRecden");
            this.lblRecden.Name = "lblRecden";
            // 
            // btRemoveItm
            // 
            this.btRemoveItm.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btRemoveItm, "btRemoveItm");
            this.btRemoveItm.Name = "btRemoveItm";
            this.btRemoveItm.UseVisualStyleBackColor = false;
            this.btRemoveItm.Click += new System.EventHandler(this.RemoveItemClick);
            // 
            // btAddItm
            // 
            this.btAddItm.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btAddItm, "btAddItm");
            this.btAddItm.Name = "btAddItm";
            this.btAddItm.UseVisualStyleBackColor = false;
            this.btAddItm.Click += new System.EventHandler(this.AddItemClick);
            // 
            // lblOfflineoptions
            // 
            resources.ApplyResources(this.lblOfflineoptions, "lblOfflineoptions");
            this.lblOfflineoptions.Name = "lblOfflineoptions";
            // 
            // lblRECDENU
            // 
            resources.ApplyResources(this.lblRECDENU, "lblRECDENU");
            this.lblRECDENU.Name = "lblRECDENU";
            // 
            // gbOffdtl
            // 
            resources.ApplyResources(this.gbOffdtl, "gbOffdtl");
            this.gbOffdtl.Controls.Add(this.lblOffmedia);
            this.gbOffdtl.Controls.Add(this.cbOffmedia);
            this.gbOffdtl.Controls.Add(this.lblRecden);
            this.gbOffdtl.Controls.Add(this.gvOffrecden);
            this.gbOffdtl.Controls.Add(this.lblRECDENU);
            this.gbOffdtl.Controls.Add(this.tbCompat);
            this.gbOffdtl.Controls.Add(this.tbRecdenu);
            this.gbOffdtl.Controls.Add(this.lblOfformtcomp);
            this.gbOffdtl.Controls.Add(this.lblOffformtname);
            this.gbOffdtl.Controls.Add(this.gvRecfmt);
            this.gbOffdtl.Name = "gbOffdtl";
            this.gbOffdtl.TabStop = false;
            // 
            // gvOffrecden
            // 
            resources.ApplyResources(this.gvOffrecden, "gvOffrecden");
            this.gvOffrecden.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvOffrecden.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvColumn1});
            this.gvOffrecden.Name = "gvOffrecden";
            // 
            // tbRecdenu
            // 
            resources.ApplyResources(this.tbRecdenu, "tbRecdenu");
            this.tbRecdenu.AcceptsReturn = true;
            this.tbRecdenu.Name = "tbRecdenu";
            // 
            // lvOff
            // 
            resources.ApplyResources(this.lvOff, "lvOff");
            this.lvOff.Name = "lvOff";
            this.lvOff.TextItemPattern = "%OFFMEDIA%";
            this.lvOff.UseCompatibleStateImageBehavior = false;
            this.lvOff.View = System.Windows.Forms.View.List;
            this.lvOff.SelectedIndexChanged += new System.EventHandler(this.OnSelectedOfflineItemChanged);
            // 
            // gvRecfmt
            // 
            resources.ApplyResources(this.gvRecfmt, "gvRecfmt");
            this.gvRecfmt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvRecfmt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clRecFmt});
            this.gvRecfmt.Name = "gvRecfmt";
            // 
            // dgvColumn1
            // 
            this.dgvColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvColumn1.HeaderText = string.Empty;
            this.dgvColumn1.Name = "dgvColumn1";
            // 
            // clRecFmt
            // 
            this.clRecFmt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clRecFmt.HeaderText = string.Empty;
            this.clRecFmt.Name = "clRecFmt";
            // 
            // OfflineTransferPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOffdtl);
            this.Controls.Add(this.btRemoveItm);
            this.Controls.Add(this.btAddItm);
            this.Controls.Add(this.lblOfflineoptions);
            this.Controls.Add(this.lvOff);
            this.Name = "OfflineTransferPanel";
            this.gbOffdtl.ResumeLayout(false);
            this.gbOffdtl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvOffrecden)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvRecfmt)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.ComboBox cbOffmedia;
        private System.Windows.Forms.Label lblOffmedia;
        private System.Windows.Forms.Label lblRecden;
        private System.Windows.Forms.Label lblOffformtname;
        private System.Windows.Forms.DataGridView gvOffrecden;
        private System.Windows.Forms.Label lblOfformtcomp;
        private System.Windows.Forms.TextBox tbCompat;
        private MetadataEditor.UI.Controls.MEListView lvOff;
        private System.Windows.Forms.Label lblOfflineoptions;
        private System.Windows.Forms.Label lblRECDENU;
        private System.Windows.Forms.TextBox tbRecdenu;
        private System.Windows.Forms.DataGridView gvRecfmt;
        private System.Windows.Forms.GroupBox gbOffdtl;
        private System.Windows.Forms.Button btAddItm;
        private System.Windows.Forms.Button btRemoveItm;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn clRecFmt;

    }
}
