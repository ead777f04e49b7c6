/*
 * A WinForms user control that edits one responsible-party record on four tabs: main fields,
 * address, phone and online resource. SetMetadata copies a CI_ResponsibleParty into the controls,
 * GetMetadata builds a new one from their current values, and Clear blanks them. The address,
 * telephone and online-resource child panels expose the same method names, so each public method
 * here forwards to those panels and then handles its own text boxes and role combo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class ResponsiblePartyTabPanel : UserControl
	{
		public event EventHandler GroupBoxCollapsed;

		public ResponsiblePartyTabPanel()
		{
			this.InitializeComponent();
			this._individualName.Padding = new Padding(5);
			// Lists every role code, shown by its CI_RoleCode name; because the combo is Sorted,
			// the items end up in alphabetical order of those names.
			ComboBoxItem<CI_RoleCode.Codes>.FillComboBox(this._roleCombo, new Converter<CI_RoleCode.Codes, string>(CI_RoleCode.GetName));
			// Runs only after the fill, since index 0 needs at least one item; it picks the
			// alphabetically first role, not the first enum value.
			this._roleCombo.SelectedIndex = 0;
		}

		protected void OnGroupBoxCollapsed(EventArgs e)
		{
			// Copying to a local first means a handler removed between the null check and the call
			// cannot cause a null invocation.
			EventHandler groupBoxCollapsed = this.GroupBoxCollapsed;
			if (groupBoxCollapsed != null)
			{
				groupBoxCollapsed(this, e);
			}
		}

		public void Clear()
		{
			this._individualName.Text = string.Empty;
			this._organizationName.Text = string.Empty;
			this._positionName.Text = string.Empty;
			this._roleCombo.SelectedItem = CI_RoleCode.Codes.user;
			this._hoursOfService.Text = string.Empty;
			this._contactInstructions.Text = string.Empty;
			this._addressPanel.Clear();
			this._telephonePanel.Clear();
			this._onlineResourcePanel.Clear();
		}

		public void SetMetadata(CI_ResponsibleParty data)
		{
			// Both data and data.ContactInfo are dereferenced, so neither may be null.
			this._individualName.Text = data.IndividualName;
			this._organizationName.Text = data.OrganizationName;
			this._positionName.Text = data.PositionName;
			this._roleCombo.SelectedItem = new ComboBoxItem<CI_RoleCode.Codes>(data.Role.Code);
			this._hoursOfService.Text = data.ContactInfo.HoursOfService;
			this._contactInstructions.Text = data.ContactInfo.ContactInstructions;
			this._addressPanel.SetMetadata(data.ContactInfo.Address);
			this._telephonePanel.SetMetadata(data.ContactInfo.Phone);
			this._onlineResourcePanel.SetMetadata(data.ContactInfo.OnlineResource);
		}

		public CI_ResponsibleParty GetMetadata()
		{
			// ContactInfo = { ... } is a nested initializer: it sets properties on the object the
			// ContactInfo getter returns rather than assigning a new one, so that getter must
			// return an instance. The role cast requires a role to be selected, because a null
			// SelectedItem makes the .Value access throw.
			return new CI_ResponsibleParty
			{
				IndividualName = this._individualName.Text,
				OrganizationName = this._organizationName.Text,
				PositionName = this._positionName.Text,
				Role = new CI_RoleCode(((ComboBoxItem<CI_RoleCode.Codes>)this._roleCombo.SelectedItem).Value),
				ContactInfo = 
				{
					HoursOfService = this._hoursOfService.Text,
					ContactInstructions = this._contactInstructions.Text,
					Address = this._addressPanel.GetMetadata(),
					Phone = this._telephonePanel.GetMetadata(),
					OnlineResource = this._onlineResourcePanel.GetMetadata()
				}
			};
		}

		public void InitHelpProvider(HelpProvider helper)
		{
			// Checked before any child panel is touched, so a null helper leaves every panel
			// unchanged.
			if (helper == null)
			{
				throw new ArgumentNullException("helper");
			}
			this._addressPanel.InitHelpProvider(helper);
			this._telephonePanel.InitHelpProvider(helper);
			this._onlineResourcePanel.InitHelpProvider(helper);
			Gui.InitHelpText(helper, this._individualNameLabel, this._individualName, Resources.cjs);
			Gui.InitHelpText(helper, this._organizationNameLabel, this._organizationName, Resources.cjt);
			Gui.InitHelpText(helper, this._positionNameLabel, this._positionName, Resources.cju);
			Gui.InitHelpText(helper, this._roleLabel, this._roleCombo, Resources.cjv);
			Gui.InitHelpText(helper, this._hoursOfServiceLabel, this._hoursOfService, Resources.cjx);
			Gui.InitHelpText(helper, this._contactInstructionsLabel, this._contactInstructions, Resources.cjy);
		}

		/// <summary>
		/// TextChanged and SelectedIndexChanged also fire on programmatic updates, so the handler
		/// runs during SetMetadata and Clear as well as on user edits.
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler)
		{
			this._addressPanel.SubscribeToChangeData(handler);
			this._telephonePanel.SubscribeToChangeData(handler);
			this._onlineResourcePanel.SubscribeToChangeData(handler);
			this._individualName.TextChanged += handler;
			this._organizationName.TextChanged += handler;
			this._positionName.TextChanged += handler;
			this._roleCombo.SelectedIndexChanged += handler;
			this._hoursOfService.TextChanged += handler;
			this._contactInstructions.TextChanged += handler;
			this._addressPanel.SubscribeToChangeData(handler);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each ApplyResources key, such as "label4", must match an entry in the control's resource
		/// file; the field names differ from those keys.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ResponsiblePartyTabPanel));
			this._individualNameLabel = new Label();
			this._individualName = new TextBox();
			this._organizationName = new TextBox();
			this._organizationNameLabel = new Label();
			this._positionName = new TextBox();
			this._positionNameLabel = new Label();
			this._roleLabel = new Label();
			this._roleCombo = new ComboBox();
			this._addressPanel = new AddressPanel();
			this._mainPanel = new Panel();
			this._contactInstructions = new TextBox();
			this._contactInstructionsLabel = new Label();
			this._hoursOfService = new TextBox();
			this._hoursOfServiceLabel = new Label();
			this._telephonePanel = new TelephonePanel();
			this._onlineResourcePanel = new OnlineResourcePanel();
			this._tabControl = new TabControl();
			this._tabMain = new TabPage();
			this._tabAddress = new TabPage();
			this._tabPhone = new TabPage();
			this._tabOnlineResource = new TabPage();
			this._mainPanel.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._tabMain.SuspendLayout();
			this._tabAddress.SuspendLayout();
			this._tabPhone.SuspendLayout();
			this._tabOnlineResource.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this._individualNameLabel, "label4");
			this._individualNameLabel.Name = "label4";
			componentResourceManager.ApplyResources(this._individualName, "_individualName");
			this._individualName.Name = "_individualName";
			componentResourceManager.ApplyResources(this._organizationName, "_organizationName");
			this._organizationName.Name = "_organizationName";
			componentResourceManager.ApplyResources(this._organizationNameLabel, "label1");
			this._organizationNameLabel.Name = "label1";
			componentResourceManager.ApplyResources(this._positionName, "_positionName");
			this._positionName.Name = "_positionName";
			componentResourceManager.ApplyResources(this._positionNameLabel, "label2");
			this._positionNameLabel.Name = "label2";
			componentResourceManager.ApplyResources(this._roleLabel, "_role");
			this._roleLabel.Name = "_role";
			componentResourceManager.ApplyResources(this._roleCombo, "_roleCombo");
			this._roleCombo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this._roleCombo.AutoCompleteSource = AutoCompleteSource.ListItems;
			this._roleCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this._roleCombo.FormattingEnabled = true;
			this._roleCombo.Name = "_roleCombo";
			this._roleCombo.Sorted = true;
			componentResourceManager.ApplyResources(this._addressPanel, "_addressPanel");
			this._addressPanel.Name = "_addressPanel";
			this._mainPanel.Controls.Add(this._contactInstructions);
			this._mainPanel.Controls.Add(this._contactInstructionsLabel);
			this._mainPanel.Controls.Add(this._hoursOfService);
			this._mainPanel.Controls.Add(this._hoursOfServiceLabel);
			this._mainPanel.Controls.Add(this._individualName);
			this._mainPanel.Controls.Add(this._individualNameLabel);
			this._mainPanel.Controls.Add(this._roleCombo);
			this._mainPanel.Controls.Add(this._organizationNameLabel);
			this._mainPanel.Controls.Add(this._roleLabel);
			this._mainPanel.Controls.Add(this._organizationName);
			this._mainPanel.Controls.Add(this._positionName);
			this._mainPanel.Controls.Add(this._positionNameLabel);
			componentResourceManager.ApplyResources(this._mainPanel, "panel2");
			this._mainPanel.Name = "panel2";
			componentResourceManager.ApplyResources(this._contactInstructions, "_contactInstructions");
			this._contactInstructions.Name = "_contactInstructions";
			componentResourceManager.ApplyResources(this._contactInstructionsLabel, "label10");
			this._contactInstructionsLabel.Name = "label10";
			componentResourceManager.ApplyResources(this._hoursOfService, "_hoursOfService");
			this._hoursOfService.Name = "_hoursOfService";
			componentResourceManager.ApplyResources(this._hoursOfServiceLabel, "label9");
			this._hoursOfServiceLabel.Name = "label9";
			componentResourceManager.ApplyResources(this._telephonePanel, "_telephonePanel");
			this._telephonePanel.Name = "_telephonePanel";
			componentResourceManager.ApplyResources(this._onlineResourcePanel, "_onlineResourcePanel");
			this._onlineResourcePanel.Name = "_onlineResourcePanel";
			this._tabControl.Controls.Add(this._tabMain);
			this._tabControl.Controls.Add(this._tabAddress);
			this._tabControl.Controls.Add(this._tabPhone);
			this._tabControl.Controls.Add(this._tabOnlineResource);
			componentResourceManager.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabMain.Controls.Add(this._mainPanel);
			componentResourceManager.ApplyResources(this._tabMain, "_tabMain");
			this._tabMain.Name = "_tabMain";
			this._tabMain.UseVisualStyleBackColor = true;
			this._tabAddress.Controls.Add(this._addressPanel);
			componentResourceManager.ApplyResources(this._tabAddress, "_tabAddress");
			this._tabAddress.Name = "_tabAddress";
			this._tabAddress.UseVisualStyleBackColor = true;
			this._tabPhone.Controls.Add(this._telephonePanel);
			componentResourceManager.ApplyResources(this._tabPhone, "_tabPhone");
			this._tabPhone.Name = "_tabPhone";
			this._tabPhone.UseVisualStyleBackColor = true;
			this._tabOnlineResource.Controls.Add(this._onlineResourcePanel);
			componentResourceManager.ApplyResources(this._tabOnlineResource, "_tabOnlineResource");
			this._tabOnlineResource.Name = "_tabOnlineResource";
			this._tabOnlineResource.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Name = "ResponsiblePartyTabPanel";
			this._mainPanel.ResumeLayout(false);
			this._mainPanel.PerformLayout();
			this._tabControl.ResumeLayout(false);
			this._tabMain.ResumeLayout(false);
			this._tabAddress.ResumeLayout(false);
			this._tabPhone.ResumeLayout(false);
			this._tabOnlineResource.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private IContainer components;

		private Label _individualNameLabel;

		private TextBox _individualName;

		private TextBox _organizationName;

		private Label _organizationNameLabel;

		private TextBox _positionName;

		private Label _positionNameLabel;

		private Label _roleLabel;

		private ComboBox _roleCombo;

		private AddressPanel _addressPanel;

		private Panel _mainPanel;

		private TelephonePanel _telephonePanel;

		private OnlineResourcePanel _onlineResourcePanel;

		private TextBox _hoursOfService;

		private Label _hoursOfServiceLabel;

		private TextBox _contactInstructions;

		private Label _contactInstructionsLabel;

		private TabControl _tabControl;

		private TabPage _tabMain;

		private TabPage _tabAddress;

		private TabPage _tabPhone;

		private TabPage _tabOnlineResource;
	}
}
