/*
 * Edits one aggregate-information record in a WinForms panel. The title box is read-only: the
 * citation object behind it is kept in its Tag and edited in a modal dialog. SetMetadata clears
 * the controls and then fills them from a record. GetMetadata builds a new record from the
 * controls. Change notification reaches the identifier sub-panel and both combo boxes. A citation
 * dialog result is only passed on when the dialog's panel reported edits.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class MD_AggregateInformationPanel : System.Windows.Forms.UserControl
	{
		private YesNoForm _citationDialog;

		private CI_CitationPanel _citationPanel;

		/// <summary>
		/// Set to zero before each dialog is shown and raised by OnCitationChanged, so a nonzero
		/// value after OK means the citation was edited.
		/// </summary>
		private int _changeCount;

		/// <summary>
		/// Kept so that OnBrowseClick can raise the same notification, because the read-only title
		/// box is not wired to it.
		/// </summary>
		private EventHandler _changeHandler;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button btnBrowse;

		private System.Windows.Forms.TextBox txtTitle;

		private System.Windows.Forms.Label lblTitle;

		private MD_IdentifierPanel _uidPanel;

		private System.Windows.Forms.GroupBox groupIdentifier;

		private System.Windows.Forms.Label lblCode;

		private System.Windows.Forms.ComboBox cmbCode;

		private System.Windows.Forms.ComboBox cmbType;

		private System.Windows.Forms.Label lblType;

		public MD_AggregateInformationPanel()
		{
			this.InitializeComponent();
			this.InitCitationDialog();
			ComboBoxItem<DS_AssociationTypeCode.Codes>.FillComboBox(this.cmbCode, new Converter<DS_AssociationTypeCode.Codes, string>(DS_AssociationTypeCode.GetName));
			ComboBoxItem<DS_InitiativeTypeCode.Codes>.FillComboBox(this.cmbType, new Converter<DS_InitiativeTypeCode.Codes, string>(DS_InitiativeTypeCode.GetName));
			// Index 0 needs the fill above to have added items. Since both boxes are sorted, it is
			// the first item by display text.
			this.cmbCode.SelectedIndex = 0;
			this.cmbType.SelectedIndex = 0;
		}

		public void Cleanup()
		{
			// With Tag null, GetMetadata falls back to an empty citation.
			this.txtTitle.Tag = null;
			this.txtTitle.Text = string.Empty;
			this._uidPanel.Cleanup();
			this.cmbCode.SelectedIndex = 0;
			this.cmbType.SelectedIndex = 0;
		}

		public void SetMetadata(MD_AggregateInformation data)
		{
			// The null check runs before Cleanup, so a null argument leaves the current contents
			// untouched.
			bool flag = data == null;
			if (flag)
			{
				throw new ArgumentNullException("data");
			}
			this.Cleanup();
			// The whole citation is stored and returned by GetMetadata, while only its title is
			// displayed.
			this.txtTitle.Tag = data.AggregateDataSetName;
			this.txtTitle.Text = data.AggregateDataSetName.Title;
			this._uidPanel.SetMetadata(data.AggregateDataSetIdentifier);
			this.cmbCode.SelectedItem = new ComboBoxItem<DS_AssociationTypeCode.Codes>(data.AssociationType.Code);
			this.cmbType.SelectedItem = new ComboBoxItem<DS_InitiativeTypeCode.Codes>(data.InitiativeType.Code);
		}

		public MD_AggregateInformation GetMetadata()
		{
			// The nested initializers for AssociationType and InitiativeType set Code on the
			// objects the record already holds; they do not assign new ones.
			return new MD_AggregateInformation
			{
				AggregateDataSetName = ((this.txtTitle.Tag as CI_Citation) ?? new CI_Citation()),
				AggregateDataSetIdentifier = this._uidPanel.GetMetadata(),
				AssociationType = 
				{
					Code = ((ComboBoxItem<DS_AssociationTypeCode.Codes>)this.cmbCode.SelectedItem).Value
				},
				InitiativeType = 
				{
					Code = ((ComboBoxItem<DS_InitiativeTypeCode.Codes>)this.cmbType.SelectedItem).Value
				}
			};
		}

		public void InitHelpProvider(HelpProvider helper)
		{
			this._uidPanel.InitHelpProvider(helper);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblTitle, txtTitle, Resources.cdq);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblCode, cmbCode, Resources.cdr);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, lblType, cmbType, Resources.cds);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, groupIdentifier, Resources.cdt);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, btnBrowse, Resources.cdu);
		}

		public void SubscribeToChangeData(EventHandler handler)
		{
			// Only the last handler is stored, but each call adds it to the combo boxes again.
			this._changeHandler = handler;
			this._uidPanel.SubscribeToChangeData(handler);
			this.cmbCode.SelectedIndexChanged += handler;
			this.cmbType.SelectedIndexChanged += handler;
		}

		private void InitCitationDialog()
		{
			this._citationPanel = new CI_CitationPanel();
			this._citationPanel.SubscribeToChangeData(new EventHandler(this.OnCitationChanged));
			// The dialog is built once and reused for every browse, which is why Dispose releases
			// it.
			this._citationDialog = IxdaVan.DialogFactory.nq(this._citationPanel);
			this._citationDialog.Text = Resources.cbi;
		}

		private void OnCitationChanged(object sender, EventArgs e)
		{
			this._changeCount++;
		}

		private void OnBrowseClick(object sender, EventArgs e)
		{
			CI_Citation cI_Citation = this.txtTitle.Tag as CI_Citation ?? new CI_Citation();
			this._citationPanel.SetMetadata(cI_Citation);
			this._changeCount = 0;
			if (this._citationDialog.ShowDialog() == DialogResult.OK && this._changeCount > 0)
			{
				cI_Citation = this._citationPanel.GetMetadata();
				this.txtTitle.Tag = cI_Citation;
				this.txtTitle.Text = cI_Citation.Title;
				if (this._changeHandler != null)
				{
					this._changeHandler(this, EventArgs.Empty);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			if (disposing)
			{
				// The dialog is not in components, so it must be disposed here.
				this._citationDialog.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(MD_AggregateInformationPanel));
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this._uidPanel = new MD_IdentifierPanel();
			this.groupIdentifier = new System.Windows.Forms.GroupBox();
			this.lblCode = new System.Windows.Forms.Label();
			this.cmbCode = new System.Windows.Forms.ComboBox();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.lblType = new System.Windows.Forms.Label();
			this.groupIdentifier.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.OnBrowseClick);
			componentResourceManager.ApplyResources(this.txtTitle, "txtTitle");
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.ReadOnly = true;
			componentResourceManager.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			this._uidPanel.AllowAuthority = true;
			componentResourceManager.ApplyResources(this._uidPanel, "_uidPanel");
			this._uidPanel.Name = "_uidPanel";
			componentResourceManager.ApplyResources(this.groupIdentifier, "groupIdentifier");
			this.groupIdentifier.Controls.Add(this._uidPanel);
			this.groupIdentifier.Name = "groupIdentifier";
			this.groupIdentifier.TabStop = false;
			componentResourceManager.ApplyResources(this.lblCode, "lblCode");
			this.lblCode.Name = "lblCode";
			componentResourceManager.ApplyResources(this.cmbCode, "cmbCode");
			this.cmbCode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbCode.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCode.FormattingEnabled = true;
			this.cmbCode.Name = "cmbCode";
			this.cmbCode.Sorted = true;
			componentResourceManager.ApplyResources(this.cmbType, "cmbType");
			this.cmbType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.FormattingEnabled = true;
			this.cmbType.Name = "cmbType";
			this.cmbType.Sorted = true;
			componentResourceManager.ApplyResources(this.lblType, "lblType");
			this.lblType.Name = "lblType";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmbType);
			base.Controls.Add(this.lblType);
			this.Controls.Add(this.cmbCode);
			base.Controls.Add(this.lblCode);
			this.Controls.Add(this.groupIdentifier);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblTitle);
			this.Name = "MD_AggregateInformationPanel";
			this.groupIdentifier.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
