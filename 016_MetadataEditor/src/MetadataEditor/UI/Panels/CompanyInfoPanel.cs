/*
 * A Windows Forms panel that edits company contact details and a logo image. SetMetadata copies a
 * CompanyInfoData into the text boxes and picture box, and GetMetadata builds a fresh
 * CompanyInfoData from them. The base class reads and writes that data through the manager with
 * GetRelatedDataFrom and SetRelatedDataTo. Text edits and logo selection or removal all report
 * through ControlContentChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using IxdaVan;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.UI.Panels
{
	[MetadataPanel("About company")]
	public class CompanyInfoPanel : MetadataPanel
	{
		private IContainer components;
		private Label lblCompany;
		private TextBox tbCompany;
		private TextBox tbAddress;
		private Label lblAddress;
		private Label lblPhone;
		private TextBox tbPhone;
		private TextBox tbFax;
		private Label lblFax;
		private TextBox tbEMail;
		private Label lblEMail;
		private TextBox tbPerson;
		private Label lblPerson;
		private PictureBox pboxLogo;
		private Button btnSelect;
		private Button btnRemove;
		private OpenFileDialog dlgOpenImage;
		private GroupBox grpLogo;
		private ContextMenuStrip ctxLogo;
		private ToolStripMenuItem miSelectLogo;
		private ToolStripMenuItem miRemoveLogo;

		public CompanyInfoPanel()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it subscribes to text boxes created there.
			InitializeBinding();
		}

		public override Type DataType
		{
			get { return typeof(CompanyInfoData); }
		}

		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetCompanyInfoData();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			manager.SetCompanyInfoData(data as CompanyInfoData);
		}

		public override void SetMetadata(AbstractData data)
		{
			var info = data as CompanyInfoData;
			// Null or data of another type leaves every control unchanged.
			if (info == null) return;
			try
			{
				BeginInitMetadata();
				tbCompany.Text = info.Company;
				tbAddress.Text = info.Address;
				tbPhone.Text = info.Phone;
				tbFax.Text = info.Fax;
				tbEMail.Text = info.Email;
				tbPerson.Text = info.ContactPerson;
				pboxLogo.Image = info.Label;
			}
			finally
			{
				// Cleared in finally, after all assignments, so the panel ends unmodified even if
				// an assignment throws.
				IsDataDirty = false;
				EndInitMetadata();
			}
		}
		public override AbstractData GetMetadata()
		{
			var info = new CompanyInfoData
			{
				Company = tbCompany.Text,
				Address = tbAddress.Text,
				Phone = tbPhone.Text,
				Fax = tbFax.Text,
				Email = tbEMail.Text,
				ContactPerson = tbPerson.Text
			};
			// Label is set only when a logo is shown, and it receives the same Image instance the
			// picture box holds.
			if (pboxLogo.Image != null) info.Label = pboxLogo.Image;
			return info;
		}

		public override void InitHelpProvider(HelpProvider helper)
		{
			Gui.InitHelpText(helper, lblCompany, tbCompany, Resources.LocalizedText60910);
			Gui.InitHelpText(helper, lblAddress, tbAddress, Resources.LocalizedText59302);
			Gui.InitHelpText(helper, lblPhone, tbPhone, Resources.LocalizedText57782);
			Gui.InitHelpText(helper, lblFax, tbFax, Resources.LocalizedText58416);
			Gui.InitHelpText(helper, lblEMail, tbEMail, Resources.LocalizedText59025);
			Gui.InitHelpText(helper, lblPerson, tbPerson, Resources.LocalizedText60154);
			Gui.InitHelpText(helper, pboxLogo, Resources.LocalizedText62162);
			Gui.InitHelpText(helper, btnSelect, Resources.LocalizedText58467);
			Gui.InitHelpText(helper, btnRemove, Resources.LocalizedText58223);
		}
		/// <summary>
		/// Only the text boxes are wired here; logo changes report from SelectLogoClick and
		/// SelectLogoRemove.
		/// </summary>
		private void InitializeBinding()
		{
			tbCompany.TextChanged += ControlContentChanged;
			tbAddress.TextChanged += ControlContentChanged;
			tbPhone.TextChanged += ControlContentChanged;
			tbFax.TextChanged += ControlContentChanged;
			tbEMail.TextChanged += ControlContentChanged;
			tbPerson.TextChanged += ControlContentChanged;
		}

		private void SelectLogoClick(object sender, EventArgs e)
		{
			var result = dlgOpenImage.ShowDialog();
			// Cancelling the dialog keeps the current logo.
			if (result != DialogResult.OK)
				return;
			if (pboxLogo.Image != null)
			{
				// The old image is detached before disposal so the picture box never holds a
				// disposed image. If loading then fails, the box stays empty and no change is
				// reported.
				var img = pboxLogo.Image;
				pboxLogo.Image = null;
				img.Dispose();
			}
			try
			{
				pboxLogo.Image = Image.FromFile(dlgOpenImage.FileName);
				ControlContentChanged(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				// A failed load is only logged, not shown to the user.
				Logger.Error(ex);
			}
		}
		/// <summary>
		/// Shared by the context menu item and the button; it does nothing when no logo is shown.
		/// </summary>
		private void SelectLogoRemove(object sender, EventArgs e)
		{
			if (pboxLogo.Image != null)
			{
				var img = pboxLogo.Image;
				pboxLogo.Image = null;
				img.Dispose();
				ControlContentChanged(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// components owns ctxLogo, so disposing it also disposes the context menu.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended until every control is created, given its localized resources and
		/// added.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(CompanyInfoPanel));
			lblCompany = new Label();
			tbCompany = new TextBox();
			tbAddress = new TextBox();
			lblAddress = new Label();
			lblPhone = new Label();
			tbPhone = new TextBox();
			tbFax = new TextBox();
			lblFax = new Label();
			tbEMail = new TextBox();
			lblEMail = new Label();
			tbPerson = new TextBox();
			lblPerson = new Label();
			pboxLogo = new PictureBox();
			ctxLogo = new ContextMenuStrip(components);
			miSelectLogo = new ToolStripMenuItem();
			miRemoveLogo = new ToolStripMenuItem();
			btnSelect = new Button();
			btnRemove = new Button();
			dlgOpenImage = new OpenFileDialog();
			grpLogo = new GroupBox();
			((ISupportInitialize)pboxLogo).BeginInit();
			ctxLogo.SuspendLayout();
			grpLogo.SuspendLayout();
			SuspendLayout();

			resources.ApplyResources(lblCompany, StringLookup.bkk("", 58598));
			lblCompany.Name = StringLookup.bkk("", 58598);

			resources.ApplyResources(tbCompany, StringLookup.bkk("", 59389));
			tbCompany.Name = StringLookup.bkk("", 59389);

			resources.ApplyResources(tbAddress, StringLookup.bkk("", 62281));
			tbAddress.Name = StringLookup.bkk("", 62281);

			resources.ApplyResources(lblAddress, StringLookup.bkk("", 63077));
			lblAddress.Name = StringLookup.bkk("", 63077);

			resources.ApplyResources(lblPhone, StringLookup.bkk("", 63700));
			lblPhone.Name = StringLookup.bkk("", 63700);

			resources.ApplyResources(tbPhone, StringLookup.bkk("", 59539));
			tbPhone.Name = StringLookup.bkk("", 59539);

			resources.ApplyResources(tbFax, StringLookup.bkk("", 58137));
			tbFax.Name = StringLookup.bkk("", 58137);

			resources.ApplyResources(lblFax, StringLookup.bkk("", 62318));
			lblFax.Name = StringLookup.bkk("", 62318);

			resources.ApplyResources(tbEMail, StringLookup.bkk("", 61925));
			tbEMail.Name = StringLookup.bkk("", 61925);

			resources.ApplyResources(lblEMail, StringLookup.bkk("", 61957));
			lblEMail.Name = StringLookup.bkk("", 61957);

			resources.ApplyResources(tbPerson, StringLookup.bkk("", 60148));
			tbPerson.Name = StringLookup.bkk("", 60148);

			resources.ApplyResources(lblPerson, StringLookup.bkk("", 57955));
			lblPerson.Name = StringLookup.bkk("", 57955);

			pboxLogo.BackColor = SystemColors.Control;
			pboxLogo.BorderStyle = BorderStyle.FixedSingle;
			pboxLogo.ContextMenuStrip = ctxLogo;
			resources.ApplyResources(pboxLogo, StringLookup.bkk("", 59196));
			pboxLogo.Name = StringLookup.bkk("", 59196);
			pboxLogo.TabStop = false;

			ctxLogo.Items.AddRange(new ToolStripItem[] { miSelectLogo, miRemoveLogo });
			ctxLogo.Name = StringLookup.bkk("", 59734);
			resources.ApplyResources(ctxLogo, StringLookup.bkk("", 59734));

			resources.ApplyResources(miSelectLogo, StringLookup.bkk("", 59743));
			miSelectLogo.Name = StringLookup.bkk("", 59743);
			miSelectLogo.Click += SelectLogoClick;

			resources.ApplyResources(miRemoveLogo, StringLookup.bkk("", 62980));
			miRemoveLogo.Name = StringLookup.bkk("", 62980);
			miRemoveLogo.Click += SelectLogoRemove;

			resources.ApplyResources(btnSelect, StringLookup.bkk("", 60146));
			btnSelect.Name = StringLookup.bkk("", 60146);
			btnSelect.UseVisualStyleBackColor = true;
			btnSelect.Click += SelectLogoClick;

			resources.ApplyResources(btnRemove, StringLookup.bkk("", 62900));
			btnRemove.Name = StringLookup.bkk("", 62900);
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += SelectLogoRemove;

			resources.ApplyResources(dlgOpenImage, StringLookup.bkk("", 63519));

			grpLogo.Controls.Add(pboxLogo);
			grpLogo.Controls.Add(btnRemove);
			grpLogo.Controls.Add(btnSelect);
			resources.ApplyResources(grpLogo, StringLookup.bkk("", 61550));
			grpLogo.Name = StringLookup.bkk("", 61550);
			grpLogo.TabStop = false;

			resources.ApplyResources(this, StringLookup.bkk("", 62249));
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(grpLogo);
			Controls.Add(tbPerson);
			Controls.Add(lblPerson);
			Controls.Add(tbEMail);
			Controls.Add(lblEMail);
			Controls.Add(tbFax);
			Controls.Add(lblFax);
			Controls.Add(tbPhone);
			Controls.Add(lblPhone);
			Controls.Add(tbAddress);
			Controls.Add(lblAddress);
			Controls.Add(tbCompany);
			Controls.Add(lblCompany);
			Name = StringLookup.bkk("", 58953);
			((ISupportInitialize)pboxLogo).EndInit();
			ctxLogo.ResumeLayout(false);
			grpLogo.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
