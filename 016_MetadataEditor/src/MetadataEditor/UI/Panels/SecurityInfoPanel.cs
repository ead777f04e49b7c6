/*
 * Edits a metadata record's security-info fields through two text boxes and a sorted combo box.
 * The overrides of GetRelatedDataFrom and SetRelatedDataTo fetch and store that record on the
 * MetadataManager. SetMetadata copies the record's three fields into the controls, and GetMetadata
 * builds a new record from the controls' current text. Every control's TextChanged event is routed
 * to the inherited ControlContentChanged handler.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Panels
{
	[MetadataPanel("Security info")]
	public class SecurityInfoPanel : MetadataPanel
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox txtSecurityClassificationUserComments;
		private System.Windows.Forms.ComboBox cmbSecurityClassification;
		private System.Windows.Forms.Label lblSecurityClassificationSystem;
		private System.Windows.Forms.Label lblClassification;
		private System.Windows.Forms.TextBox txtSecurityInformationSystem;
		private System.Windows.Forms.Label lblInformationSystem;

		public SecurityInfoPanel()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// This must run after InitializeComponent, which creates the controls it subscribes
			// to; calling it earlier would throw a NullReferenceException.
			InitializeControls();
		}

		public override Type DataType { get { return typeof (SecurityInfoData); } }
		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetSecurityInfoData();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			// Because of the `as` cast, data of any other type reaches the manager as null.
			manager.SetSecurityInfoData(data as SecurityInfoData);
		}

		public override void SetMetadata(AbstractData data)
		{
			SecurityInfoData securityInfoData = data as SecurityInfoData;
			// Null input, or data of another type, returns early and leaves the controls
			// unchanged.
			if (securityInfoData == null)
				return;
			
			try
			{
				BeginInitMetadata();
				txtSecurityInformationSystem.Text = securityInfoData.Secsys;
				cmbSecurityClassification.Text = securityInfoData.Secclass;
				txtSecurityClassificationUserComments.Text = securityInfoData.Sechandl;
			}
			finally
			{
				// The flag is cleared after the writes, so the TextChanged events they raise leave
				// the panel clean. Being in finally, this and EndInitMetadata still run if an
				// assignment throws.
				IsDataDirty = false;
				EndInitMetadata();
			}
		}

		public override AbstractData GetMetadata()
		{
			// Each call returns a fresh object, and an empty control yields an empty string.
			return new SecurityInfoData()
				   {
					   Secsys = txtSecurityInformationSystem.Text,
					   Secclass = cmbSecurityClassification.Text,
					   Sechandl = txtSecurityClassificationUserComments.Text
				   };
		}

		public override void InitHelpProvider(HelpProvider helper)
		{
			if (helper == null)
				throw new ArgumentNullException("helper");

			// Each help text is attached to both the label and its input control.
			Gui.InitHelpText(helper, lblInformationSystem, txtSecurityInformationSystem, Metadata.Standards.FGDC.Properties.Resources.LocalizedText243);
			Gui.InitHelpText(helper, lblClassification, cmbSecurityClassification, Metadata.Standards.FGDC.Properties.Resources.LocalizedText253);
			Gui.InitHelpText(helper, lblSecurityClassificationSystem, txtSecurityClassificationUserComments, Metadata.Standards.FGDC.Properties.Resources.LocalizedText263);
		}

		private void InitializeControls()
		{
			txtSecurityInformationSystem.TextChanged += ControlContentChanged;
			txtSecurityClassificationUserComments.TextChanged += ControlContentChanged;
			// TextChanged fires for both typed text and list selections in the combo box.
			cmbSecurityClassification.TextChanged += ControlContentChanged;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The designer code never assigns components, so the null check is needed.
				if(components != null) components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityInfoPanel));
			this.txtSecurityClassificationUserComments = new System.Windows.Forms.TextBox();
			this.cmbSecurityClassification = new System.Windows.Forms.ComboBox();
			this.lblSecurityClassificationSystem = new System.Windows.Forms.Label();
			this.lblClassification = new System.Windows.Forms.Label();
			this.txtSecurityInformationSystem = new System.Windows.Forms.TextBox();
			this.lblInformationSystem = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtSecurityClassificationUserComments
			// 
			resources.ApplyResources(this.txtSecurityClassificationUserComments, "txtSecurityClassificationUserComments");
			this.txtSecurityClassificationUserComments.Name = "txtSecurityClassificationUserComments";
			// 
			// cmbSecurityClassification
			// 
			resources.ApplyResources(this.cmbSecurityClassification, "cmbSecurityClassification");
			this.cmbSecurityClassification.FormattingEnabled = true;
			this.cmbSecurityClassification.Items.AddRange(new object[] {
            resources.GetString("cmbSecurityClassification.Items"),
            resources.GetString("cmbSecurityClassification.Items1"),
            resources.GetString("cmbSecurityClassification.Items2"),
            resources.GetString("cmbSecurityClassification.Items3"),
            resources.GetString("cmbSecurityClassification.Items4"),
            resources.GetString("cmbSecurityClassification.Items5")});
			this.cmbSecurityClassification.Name = "cmbSecurityClassification";
			this.cmbSecurityClassification.Sorted = true;
			// 
			// lblSecurityClassificationSystem
			// 
			resources.ApplyResources(this.lblSecurityClassificationSystem, "lblSecurityClassificationSystem");
			this.lblSecurityClassificationSystem.Name = "lblSecurityClassificationSystem";
			// 
			// lblClassification
			// 
			resources.ApplyResources(this.lblClassification, "lblClassification");
			this.lblClassification.Name = "lblClassification";
			// 
			// txtSecurityInformationSystem
			// 
			resources.ApplyResources(this.txtSecurityInformationSystem, "txtSecurityInformationSystem");
			this.txtSecurityInformationSystem.Name = "txtSecurityInformationSystem";
			// 
			// lblInformationSystem
			// 
			resources.ApplyResources(this.lblInformationSystem, "lblInformationSystem");
			this.lblInformationSystem.Name = "lblInformationSystem";
			// 
			// SecurityInfoPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtSecurityClassificationUserComments);
			this.Controls.Add(this.cmbSecurityClassification);
			this.Controls.Add(this.lblSecurityClassificationSystem);
			this.Controls.Add(this.lblClassification);
			this.Controls.Add(this.txtSecurityInformationSystem);
			this.Controls.Add(this.lblInformationSystem);
			this.Name = "SecurityInfoPanel";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
