/*
 * Edits the five text fields of an MD_Format record: SetMetadata copies a record into the text
 * boxes, GetMetadata builds a fresh record from them, and Cleanup blanks them. InitHelpProvider
 * and SubscribeToChangeData work on the controls that InitializeComponent creates in the
 * constructor. Only the name and version boxes run the empty-string check, which reports through
 * the panel's error provider.
 */
namespace Metadata.Standards.NAP.UI.Panels
{
	#region	Using Directives

	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using global::Metadata.Standards.NAP.AL;
	using global::MetadataEditor.Common;
	using global::MetadataEditor.Common.Utils;

	#endregion

	public class MD_FormatPanel : UserControl
	{
		/// <summary>
		/// The error provider is created inside this container, so disposing it in Dispose releases
		/// the provider too.
		/// </summary>
		private IContainer components;
		private TextBox tbName;
		private ErrorProvider errorProvider;
		private TextBox tbVersion;
		private Label lbVersion;
		private Label lbName;
		private TextBox tbFileDecompressionTechnique;
		private Label lbFileDecompressionTechnique;
		private TextBox tbSpecification;
		private Label lbSpecification;
		private TextBox tbAmendmentNumber;
		private Label lbAmendmentNumber;

		public MD_FormatPanel()
		{
			InitializeComponent();
		}

		public void Cleanup()
		{
			// Setting Text raises TextChanged for each box whose text changes, so handlers added
			// by SubscribeToChangeData also fire here.
			tbName.Text = string.Empty;
			tbVersion.Text = string.Empty;
			tbFileDecompressionTechnique.Text = string.Empty;
			tbSpecification.Text = string.Empty;
			tbAmendmentNumber.Text = string.Empty;
		}

		public void SetMetadata(MD_Format data)
		{
			// A null record leaves the boxes showing their previous text; call Cleanup first to
			// blank them.
			if (data == null)
			{
				return;
			}
			tbName.Text = (string)data.Name;
			tbSpecification.Text = (string)data.Specification;
			tbAmendmentNumber.Text = (string)data.AmendmentNumber;
			tbVersion.Text = (string)data.Version;
			tbFileDecompressionTechnique.Text = (string)data.FileDecompressionTechnique;
		}

		public MD_Format GetMetadata()
		{
			// Each call returns a new record, and an empty box yields an empty string rather than
			// null.
			return new MD_Format
			{
				Name = tbName.Text,
				Version = tbVersion.Text,
				AmendmentNumber = tbAmendmentNumber.Text,
				Specification = tbSpecification.Text,
				FileDecompressionTechnique = tbFileDecompressionTechnique.Text
			};
		}

		public void InitHelpProvider(HelpProvider helper)
		{
			if (helper == null)
			{
				throw new ArgumentNullException("helper");
			}
			Gui.InitHelpText(helper, lbName, tbName, Resources.cff);
			Gui.InitHelpText(helper, lbVersion, tbVersion, Resources.cfg);
			Gui.InitHelpText(helper, lbFileDecompressionTechnique, tbFileDecompressionTechnique, Resources.cfj);
			Gui.InitHelpText(helper, lbSpecification, tbSpecification, Resources.cfi);
			Gui.InitHelpText(helper, lbAmendmentNumber, tbAmendmentNumber, Resources.cfh);
		}

		public void SubscribeToChangeData(EventHandler handler)
		{
			// Each call adds the handler again, so subscribing twice makes it run twice per edit.
			tbName.TextChanged += handler;
			tbVersion.TextChanged += handler;
			tbFileDecompressionTechnique.TextChanged += handler;
			tbSpecification.TextChanged += handler;
			tbAmendmentNumber.TextChanged += handler;
		}

		private void OnRequiredTextValidating(object sender, CancelEventArgs e)
		{
			Validators.ValidateEmptyString(sender as Control, errorProvider);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MD_FormatPanel));
			components = new Container();
			tbName = new TextBox();
			lbName = new Label();
			tbVersion = new TextBox();
			lbVersion = new Label();
			errorProvider = new ErrorProvider(components);
			tbFileDecompressionTechnique = new TextBox();
			lbFileDecompressionTechnique = new Label();
			tbSpecification = new TextBox();
			lbSpecification = new Label();
			tbAmendmentNumber = new TextBox();
			lbAmendmentNumber = new Label();
			((ISupportInitialize)errorProvider).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(tbName, "tbName");
			errorProvider.SetIconAlignment(tbName, (ErrorIconAlignment)componentResourceManager.GetObject("tbName.IconAlignment"));
			tbName.Name = "tbName";
			tbName.Validating += OnRequiredTextValidating;
			componentResourceManager.ApplyResources(lbName, "lbName");
			lbName.Name = "lbName";
			componentResourceManager.ApplyResources(tbVersion, "tbVersion");
			errorProvider.SetIconAlignment(tbVersion, (ErrorIconAlignment)componentResourceManager.GetObject("tbVersion.IconAlignment"));
			tbVersion.Name = "tbVersion";
			tbVersion.Validating += OnRequiredTextValidating;
			componentResourceManager.ApplyResources(lbVersion, "lbVersion");
			lbVersion.Name = "lbVersion";
			errorProvider.ContainerControl = this;
			componentResourceManager.ApplyResources(tbFileDecompressionTechnique, "tbFileDecompressionTechnique");
			errorProvider.SetIconAlignment(tbFileDecompressionTechnique, (ErrorIconAlignment)componentResourceManager.GetObject("tbFileDecompressionTechnique.IconAlignment"));
			tbFileDecompressionTechnique.Name = "tbFileDecompressionTechnique";
			componentResourceManager.ApplyResources(lbFileDecompressionTechnique, "lbFileDecompressionTechnique");
			lbFileDecompressionTechnique.Name = "lbFileDecompressionTechnique";
			componentResourceManager.ApplyResources(tbSpecification, "tbSpecification");
			errorProvider.SetIconAlignment(tbSpecification, (ErrorIconAlignment)componentResourceManager.GetObject("tbSpecification.IconAlignment"));
			tbSpecification.Name = "tbSpecification";
			componentResourceManager.ApplyResources(lbSpecification, "lbSpecification");
			lbSpecification.Name = "lbSpecification";
			componentResourceManager.ApplyResources(tbAmendmentNumber, "tbAmendmentNumber");
			errorProvider.SetIconAlignment(tbAmendmentNumber, (ErrorIconAlignment)componentResourceManager.GetObject("tbAmendmentNumber.IconAlignment"));
			tbAmendmentNumber.Name = "tbAmendmentNumber";
			componentResourceManager.ApplyResources(lbAmendmentNumber, "lbAmendmentNumber");
			lbAmendmentNumber.Name = "lbAmendmentNumber";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(tbFileDecompressionTechnique);
			base.Controls.Add(lbFileDecompressionTechnique);
			base.Controls.Add(tbSpecification);
			base.Controls.Add(lbSpecification);
			base.Controls.Add(tbAmendmentNumber);
			base.Controls.Add(lbAmendmentNumber);
			base.Controls.Add(tbVersion);
			base.Controls.Add(lbVersion);
			base.Controls.Add(tbName);
			base.Controls.Add(lbName);
			base.Name = "MD_FormatPanel";
			((ISupportInitialize)errorProvider).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
