namespace Metadata.Standards.NAP.UI.Panels
{
	partial class GeneralServiceIdentificationPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// Ruim alle gebruikte middelen op.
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

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// Vereiste methode voor de ontwerper - pas deze niet aan
		/// met de codebewerker.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralServiceIdentificationPanel));
            this._ServiceAbstract = new System.Windows.Forms.TextBox();
            this._ServiceAbstractLabel = new System.Windows.Forms.Label();
            this._Purpose = new System.Windows.Forms.TextBox();
            this._PurposeLabel = new System.Windows.Forms.Label();
            this._servicetypeTextBox = new System.Windows.Forms.TextBox();
            this._servicetypeLabel = new System.Windows.Forms.Label();
            this._ServiceTypeVersionList = new System.Windows.Forms.DataGridView();
            this.ServiceTypeVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._servicetypeVersionLabel = new System.Windows.Forms.Label();
            this._ServiceAccessPropertiesInfo = new Metadata.Standards.NAP.UI.Panels.MD_StandardOrderProcessPanel();
            this._ServiceAccessProperiesGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._ServiceTypeVersionList)).BeginInit();
            this._ServiceAccessProperiesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ServiceAbstract
            // 
            resources.ApplyResources(this._ServiceAbstract, "_ServiceAbstract");
            this._ServiceAbstract.Name = "_ServiceAbstract";
            // 
            // _ServiceAbstractLabel
            // 
            resources.ApplyResources(this._ServiceAbstractLabel, "_ServiceAbstractLabel");
            this._ServiceAbstractLabel.Name = "_ServiceAbstractLabel";
            // 
            // _Purpose
            // 
            resources.ApplyResources(this._Purpose, "_Purpose");
            this._Purpose.Name = "_Purpose";
            // 
            // _PurposeLabel
            // 
            resources.ApplyResources(this._PurposeLabel, "_PurposeLabel");
            this._PurposeLabel.Name = "_PurposeLabel";
            // 
            // _servicetypeTextBox
            // 
            resources.ApplyResources(this._servicetypeTextBox, "_servicetypeTextBox");
            this._servicetypeTextBox.Name = "_servicetypeTextBox";
            // 
            // _servicetypeLabel
            // 
            resources.ApplyResources(this._servicetypeLabel, "_servicetypeLabel");
            this._servicetypeLabel.Name = "_servicetypeLabel";
            // 
            // _ServiceTypeVersionList
            // 
            resources.ApplyResources(this._ServiceTypeVersionList, "_ServiceTypeVersionList");
            this._ServiceTypeVersionList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._ServiceTypeVersionList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ServiceTypeVersion});
            this._ServiceTypeVersionList.Name = "_ServiceTypeVersionList";
            // 
            // ServiceTypeVersion
            // 
            this.ServiceTypeVersion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ServiceTypeVersion, "ServiceTypeVersion");
            this.ServiceTypeVersion.Name = "ServiceTypeVersion";
            // 
            // _servicetypeVersionLabel
            // 
            resources.ApplyResources(this._servicetypeVersionLabel, "_servicetypeVersionLabel");
            this._servicetypeVersionLabel.Name = "_servicetypeVersionLabel";
            // 
            // _ServiceAccessPropertiesInfo
            // 
            resources.ApplyResources(this._ServiceAccessPropertiesInfo, "_ServiceAccessPropertiesInfo");
            this._ServiceAccessPropertiesInfo.Name = "_ServiceAccessPropertiesInfo";
            // 
            // _ServiceAccessProperiesGroupBox
            // 
            resources.ApplyResources(this._ServiceAccessProperiesGroupBox, "_ServiceAccessProperiesGroupBox");
            this._ServiceAccessProperiesGroupBox.Controls.Add(this._ServiceAccessPropertiesInfo);
            this._ServiceAccessProperiesGroupBox.Name = "_ServiceAccessProperiesGroupBox";
            this._ServiceAccessProperiesGroupBox.TabStop = false;
            // 
            // GeneralServiceIdentificationPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ServiceAccessProperiesGroupBox);
            this.Controls.Add(this._ServiceTypeVersionList);
            this.Controls.Add(this._servicetypeVersionLabel);
            this.Controls.Add(this._servicetypeTextBox);
            this.Controls.Add(this._servicetypeLabel);
            this.Controls.Add(this._Purpose);
            this.Controls.Add(this._PurposeLabel);
            this.Controls.Add(this._ServiceAbstract);
            this.Controls.Add(this._ServiceAbstractLabel);
            this.Name = "GeneralServiceIdentificationPanel";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this._ServiceTypeVersionList)).EndInit();
            this._ServiceAccessProperiesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox _ServiceAbstract;
		private System.Windows.Forms.Label _ServiceAbstractLabel;
		private System.Windows.Forms.TextBox _Purpose;
		private System.Windows.Forms.Label _PurposeLabel;
		private System.Windows.Forms.TextBox _servicetypeTextBox;
		private System.Windows.Forms.Label _servicetypeLabel;
		private System.Windows.Forms.Label _servicetypeVersionLabel;
		private System.Windows.Forms.DataGridView _ServiceTypeVersionList;
		private System.Windows.Forms.DataGridViewTextBoxColumn ServiceTypeVersion;
		private MD_StandardOrderProcessPanel _ServiceAccessPropertiesInfo;
		private System.Windows.Forms.GroupBox _ServiceAccessProperiesGroupBox;
	}
}
