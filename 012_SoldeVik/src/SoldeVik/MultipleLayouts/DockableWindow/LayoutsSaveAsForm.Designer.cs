namespace SoldeVik.MultipleLayouts.DockableWindow
{
	partial class LayoutsSaveAsForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayoutsSaveAsForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.lblLayouts = new System.Windows.Forms.Label();
			this.dgLayouts = new System.Windows.Forms.DataGridView();
			this.colIncluded = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colLayout = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lblDestination = new System.Windows.Forms.Label();
			this.txtDestination = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.layoutsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dgLayouts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutsBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _helpButton
			// 
			resources.ApplyResources(this._helpButton, "_helpButton");
			// 
			// OkButton
			// 
			resources.ApplyResources(this._okButton, "OkButton");
			// 
			// _cancelButton
			// 
			this._cancelButton.CausesValidation = false;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			// 
			// lblLayouts
			// 
			resources.ApplyResources(this.lblLayouts, "lblLayouts");
			this.lblLayouts.AutoEllipsis = true;
			this.lblLayouts.Name = "lblLayouts";
			// 
			// dgLayouts
			// 
			this.dgLayouts.AllowUserToAddRows = false;
			this.dgLayouts.AllowUserToDeleteRows = false;
			this.dgLayouts.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.SeaShell;
			this.dgLayouts.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dgLayouts, "dgLayouts");
			this.dgLayouts.AutoGenerateColumns = false;
			this.dgLayouts.BackgroundColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgLayouts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgLayouts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgLayouts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIncluded,
            this.colLayout,
            this.colFileName});
			this.dgLayouts.DataSource = this.layoutsBindingSource;
			this.dgLayouts.Name = "dgLayouts";
			this.dgLayouts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgLayouts.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgLayouts_CellValidating);
			// 
			// colIncluded
			// 
			resources.ApplyResources(this.colIncluded, "colIncluded");
			this.colIncluded.Name = "colIncluded";
			// 
			// colLayout
			// 
			resources.ApplyResources(this.colLayout, "colLayout");
			this.colLayout.Name = "colLayout";
			this.colLayout.ReadOnly = true;
			// 
			// colFileName
			// 
			this.colFileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.colFileName, "colFileName");
			this.colFileName.Name = "colFileName";
			// 
			// lblDestination
			// 
			resources.ApplyResources(this.lblDestination, "lblDestination");
			this.lblDestination.Name = "lblDestination";
			// 
			// txtDestination
			// 
			resources.ApplyResources(this.txtDestination, "txtDestination");
			this.txtDestination.Name = "txtDestination";
			this.txtDestination.ReadOnly = true;
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.OnSelectFolder);
			// 
			// folderBrowserDialog1
			// 
			resources.ApplyResources(this.folderBrowserDialog1, "folderBrowserDialog1");
			// 
			// LayoutsSaveAsForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this._cancelButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtDestination);
			this.Controls.Add(this.lblDestination);
			this.Controls.Add(this.dgLayouts);
			this.Controls.Add(this.lblLayouts);
			this.HelpButton = false;
			this.KeyPreview = true;
			this.Name = "LayoutsSaveAsForm";
			this.ShowInTaskbar = false;
			this.Controls.SetChildIndex(this._cancelButton, 0);
			this.Controls.SetChildIndex(this.lblLayouts, 0);
			this.Controls.SetChildIndex(this.dgLayouts, 0);
			this.Controls.SetChildIndex(this.lblDestination, 0);
			this.Controls.SetChildIndex(this.txtDestination, 0);
			this.Controls.SetChildIndex(this._helpButton, 0);
			this.Controls.SetChildIndex(this._okButton, 0);
			this.Controls.SetChildIndex(this.btnBrowse, 0);
			((System.ComponentModel.ISupportInitialize)(this.dgLayouts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutsBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblLayouts;
		private System.Windows.Forms.DataGridView dgLayouts;
		private System.Windows.Forms.Label lblDestination;
		private System.Windows.Forms.TextBox txtDestination;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.BindingSource layoutsBindingSource;
		private System.Windows.Forms.DataGridViewCheckBoxColumn colIncluded;
		private System.Windows.Forms.DataGridViewTextBoxColumn colLayout;
		private System.Windows.Forms.DataGridViewTextBoxColumn colFileName;
	}
}
