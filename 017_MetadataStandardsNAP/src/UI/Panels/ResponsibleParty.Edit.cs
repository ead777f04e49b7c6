/*
 * Edits a CI_ResponsibleParty: SetMetadata copies its names, role and contact details into the
 * text boxes, the role combo box and the address, phone and online-resource child panels, and
 * GetMetadata builds a new object back from those controls. Each of the three collapsible group
 * boxes keeps a stored height baseline; when one collapses or expands, its handler grows or
 * shrinks this panel by the height change and raises GroupBoxCollapsed so the container can re-lay
 * out. The baselines are read in the constructor, so they must be taken after InitializeComponent
 * has sized the group boxes.
 */
using System;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.General;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
	public partial class ResponsiblePartyPanel : UserControl
	{
		public ResponsiblePartyPanel()
		{
			InitializeComponent();
			ComboBoxItem<CI_RoleCode.Codes>.FillComboBox(

                
roleComboBox, CI_RoleCode.GetName);
			// The combo box is sorted, so index 0 is the alphabetically first role, and setting it
			// requires FillComboBox to have added at least one item.
			roleComboBox.SelectedIndex = 0;
            
individualNameTextBox.
Padding
 = new 
Padding
(5);

			//sync heights of group boxes
			_gp0Height = collapsibleGroupBox1.Height + (Padding.Top + Padding.Bottom);
			// Baselines add this panel's own top and bottom padding; the handlers use the same
			// formula, so the padding cancels out of each difference.
			_gp1Height = collapsibleGroupBox2.Height + (Padding.Top + Padding.Bottom);
			_gp2Height = collapsibleGroupBox3.Height + (Padding.Top + Padding.Bottom);
		}

		public void Clear()
		{
			this.individualNameTextBox.Text = string.Empty;
			this.organizationNameTextBox.Text = string.Empty;
			this.positionNameTextBox.Text = string.Empty;
			this.hoursOfServiceTextBox.Text = string.Empty;
			this.instructionsTextBox.Text = string.Empty;
			this.roleComboBox.SelectedItem = CI_RoleCode.Codes.user;
			this.address.Clear();
			this.phone.Clear();
			this.onlineResource.Clear();
		}

		public void SetMetadata(CI_ResponsibleParty data)
		{
			this.individualNameTextBox.Text = data.IndividualName;
			this.organizationNameTextBox.Text = data.OrganizationName;
			this.positionNameTextBox.Text = data.PositionName;
			// Both data and data.ContactInfo are dereferenced, so neither may be null.
			this.address.SetMetadata(data.ContactInfo.Address);
			this.phone.SetMetadata(data.ContactInfo.Phone);
			this.hoursOfServiceTextBox.Text = data.ContactInfo.HoursOfService;
			this.onlineResource.SetMetadata(data.ContactInfo.OnlineResource);
			this.roleComboBox.SelectedItem = new ComboBoxItem<CI_RoleCode.Codes>(data.Role.Code);
			this.instructionsTextBox.Text = data.ContactInfo.ContactInstructions;
		}

		public CI_ResponsibleParty GetMetadata()
		{
			CI_ResponsibleParty data = new CI_ResponsibleParty();

			data.IndividualName = individualNameTextBox.Text;
			data.OrganizationName = organizationNameTextBox.Text;
			data.PositionName = positionNameTextBox.Text;
			// The constructor selects index 0 in a DropDownList, so an item is normally selected;
			// a null selection would make .Value throw.
			data.Role = new CI_RoleCode(((ComboBoxItem<CI_RoleCode.Codes>)roleComboBox.SelectedItem).Value);
			// ContactInfo is written into, not created, so this relies on a new
			// CI_ResponsibleParty already holding one.
			data.ContactInfo.HoursOfService = hoursOfServiceTextBox.Text;
			data.ContactInfo.ContactInstructions = instructionsTextBox.Text;
			data.ContactInfo.Address = address.GetMetadata();
			data.ContactInfo.Phone = phone.GetMetadata();
			data.ContactInfo.OnlineResource = onlineResource.GetMetadata();

			return data;
		}

		public void InitHelpProvider(HelpProvider helper)
		{
			if (helper == null)
				throw new ArgumentNullException(Resources.messageSetHelpArgumentNull);

            address.InitHelpProvider(helper);
            Gui.InitHelpText(helper, individualNameLabel, individualNameTextBox,
			                 Resources.helpIndividualName);
			Gui.InitHelpText(helper, organizationNameLabel, organizationNameTextBox,
			                 Resources.helpOrganizationName);
			Gui.InitHelpText(helper, positionNameLabel, positionNameTextBox,
			                 Resources.helpPositionName);
			Gui.InitHelpText(helper, roleLabel, roleComboBox,
			                 Resources.helpRole);
			Gui.InitHelpText(helper, instructionsLabel, instructionsTextBox,
			                 Resources.helpInstructions);
			Gui.InitHelpText(helper, hoursOfServiceLabel, hoursOfServiceTextBox,
			                 Resources.helpHoursOfService);

			this.onlineResource.InitHelpProvider(helper);
			this.phone.InitHelpProvider(helper);
		}

		/// <summary>
		/// Events use +=, so calling this method again attaches the handler a second time.
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler)
		{
			this.address.SubscribeToChangeData(handler);
			individualNameTextBox.TextChanged += handler;
			organizationNameTextBox.TextChanged += handler;
			positionNameTextBox.TextChanged += handler;
			hoursOfServiceTextBox.TextChanged += handler;
			instructionsTextBox.TextChanged += handler;
			roleComboBox.SelectedIndexChanged += handler;
            this.address.SubscribeToChangeData(handler);
            this.phone.SubscribeToChangeData(handler);
			this.onlineResource.SubscribeToChangeData(handler);
		}

		#region Collapsible Group Box Logic

		public event EventHandler GroupBoxCollapsed;

		/// <summary>
		/// The handler is copied to a local first so an unsubscribe between the null check and the
		/// call cannot leave a null delegate.
		/// </summary>
		protected void OnGroupBoxCollapsed(EventArgs e)
		{
			EventHandler handler = GroupBoxCollapsed;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// One height baseline per group box, in the same order as collapsibleGroupBox1 to
		/// collapsibleGroupBox3.
		/// </summary>
		private int _gp0Height;
		private int _gp1Height;
		private int _gp2Height;

		private void collapsibleGroupBox1_CollapseStateChanged(object sender, EventArgs e)
		{
			int newHeight = this.
collapsibleGroupBox1
.Height + (Padding.Top + 
Padding
.Bottom);
			// Example: with padding 5 and 5, a 200-pixel box collapsing to 30 gives 40 - 210 =
			// -170, so the panel shrinks by 170 and the baseline becomes 40.
			int difference = newHeight - _gp0Height;
			_gp0Height = newHeight;

			// same state, do not propagate event
			if (difference == 0)
				return;

			// add/subtract from parent size
			this.Height += difference;

			OnGroupBoxCollapsed(EventArgs.Empty);
		}

		private void collapsibleGroupBox2_CollapseStateChanged(object sender, EventArgs e)
		{
			int newHeight = this.
collapsibleGroupBox2
.Height + (Padding.Top + 
Padding
.Bottom);
			// Same logic as the first group box, applied to the phone box and its own baseline.
			int difference = newHeight - _gp1Height;
			_gp1Height = newHeight;

			// same state, do not propagate event
			if (difference == 0)
				return;

			// add/subtract from parent size
			this.Height += difference;

			OnGroupBoxCollapsed(EventArgs.Empty);
		}

		private void collapsibleGroupBox3_CollapseStateChanged(object sender, EventArgs e)
		{
			int newHeight = this.
collapsibleGroupBox3
.Height + (Padding.Top + 
Padding
.Bottom);
			// Same logic again for the online-resource box.
			int difference = newHeight - _gp2Height;
			_gp2Height = newHeight;

			// same state, do not propagate event
			if (difference == 0)
				return;

			// add/subtract from parent size
			this.Height += difference;

			OnGroupBoxCollapsed(EventArgs.Empty);
		}

		#endregion
	}
}
