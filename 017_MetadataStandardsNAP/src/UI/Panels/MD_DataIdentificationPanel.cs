/*
 * Two WinForms panels sit here: a user control whose label and combo box take their layout and
 * text from resources, and a collection panel for data security constraints. The combo box is a
 * drop-down list with a drop-down height of 1. The collection panel hands its base class an
 * MD_SecurityConstraintsPanel as the editor for each item, sets its captions from resources, and
 * moves its list to and from the MetadataManager through two overrides.
 */
using System.ComponentModel;
using System.Windows.Forms;
using global::Metadata.Standards.NAP.UI;

namespace Metadata.Standards.NAP.UI.Panels
{
	/// <summary>
	/// Class to show the approrpiate UI relating to the MD_DataIdentificationPanel element of the NAP Metadata Standard.
	/// </summary>
	/// <notes>
	/// Class is in the Standards folder for ease of future updates
	/// </notes>
	public class MD_DataIdentificationPanel : UserControl
	{
		public MD_DataIdentificationPanel()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// InitializeComponent never assigns components, so it stays null here and this
				// check keeps Dispose from throwing.
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_DataIdentificationPanel));
            this.lblMnDataIdentification = new System.Windows.Forms.Label();
            this.cbMnDataIdentification = new SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox();
            this.SuspendLayout();
            // 
            // lblMnDataIdentification
            // 
            resources.ApplyResources(this.lblMnDataIdentification, "lblMnDataIdentification");
            this.lblMnDataIdentification.Name = "lblMnDataIdentification";
            // 
            // cbMnDataIdentification
            // 
            resources.ApplyResources(this.cbMnDataIdentification, "cbMnDataIdentification");
            this.cbMnDataIdentification.DropDownHeight = 1;
            this.cbMnDataIdentification.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMnDataIdentification.FormattingEnabled = true;
            this.cbMnDataIdentification.Name = "cbMnDataIdentification";
            // 
            // MD_DataIdentificationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMnDataIdentification);
            this.Controls.Add(this.cbMnDataIdentification);
            this.Name = "MD_DataIdentificationPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        private System.ComponentModel.IContainer components;
        private Label lblMnDataIdentification;
        private SoldeVik.IxdaVan.UI.WinFormsControls.CreatableComboBox cbMnDataIdentification;
	}

    [MetadataEditor.Common.MetadataPanel("Data security constraints")]
    public class MD_DataIdentificationSecurityConstraintsPanel : CollectionBasePanel<MetadataEditor.Common.AL.Data.ListableAbstractData, Metadata.Standards.NAP.AL.MD_SecurityConstraints>
    {
        public MD_DataIdentificationSecurityConstraintsPanel() :
            base(new Panels.MD_SecurityConstraintsPanel())
        {
            ComboBoxCaption = Resources.MD_DataIdentificationSecurityConstraintsPanel_ComboBoxCaption;
            ComboBoxItemCaption = Resources.MD_DataIdentificationSecurityConstraintsPanel_ComboBoxItemCaption;
            ComboBoxHelp = Resources.MD_DataIdentificationSecurityConstraintsPanel_ComboBoxHelp;
            NewItemText = Resources.MD_DataIdentificationSecurityConstraintsPanel_NewItemText;
        }

        protected override MetadataEditor.Common.AL.Data.AbstractData GetRelatedDataFrom(AL.MetadataManager manager)
        {
            return manager.GetMD_DataIdentificationSecurityConstraints();
        }

        protected override void SetRelatedDataTo(AL.MetadataManager manager, MetadataEditor.Common.AL.Data.AbstractData data)
        {
            // The as cast hands the manager null when data is not a ListableAbstractData.
            manager.SetMD_DataIdentificationSecurityConstraints(data as MetadataEditor.Common.AL.Data.ListableAbstractData);
        }
    }
}
