using System;
using System.Windows.Forms;

using MetadataEditor.Common.Utils;

using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class CI_SeriesPanel : UserControl
	{
		private TextBox seriesNameTextbox;
		private Label seriesNameLabel;
		private TextBox issueIdentificationTextbox;
		private Label issueIdentificationLabel;
		private TextBox pageNameTextbox;
		private Label pageNameLabel;
		private System.ComponentModel.IContainer components;

		public CI_SeriesPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Resets the GUI
		/// </summary>
		public void Cleanup()
		{
			seriesNameTextbox.Text = string.Empty;
			issueIdentificationTextbox.Text = string.Empty;
			pageNameTextbox.Text = string.Empty;
		}

		/// <summary>
		/// Sets the GUI to the specified metadata values
		/// </summary>
		public void SetMetadata(CI_Series data)
		{
			if (data == null)
				throw new ArgumentNullException(Resources.argumentNullMessage);

			issueIdentificationTextbox.Text = data.IssueIdentification;
			seriesNameTextbox.Text = data.Name;
			pageNameTextbox.Text = data.Page;
		}

		/// <summary>
		/// Gets the GUI settings as metadata values
		/// </summary>
		public CI_Series GetMetadata()
		{
			CI_Series data = new CI_Series();

			data.IssueIdentification = issueIdentificationTextbox.Text;
			data.Name = seriesNameTextbox.Text;
			data.Page = pageNameTextbox.Text;

			return data;
		}
		/// <summary>
		/// Loads the specified help provider with text to display when help is requested
		/// </summary>
		public void InitHelpProvider(HelpProvider helper)
		{
			Gui.InitHelpText(helper, seriesNameLabel, seriesNameTextbox, Resources.CI_Series_Name);
			Gui.InitHelpText(helper, issueIdentificationLabel, issueIdentificationTextbox, Resources.CI_Series_IssueIdentification);
			Gui.InitHelpText(helper, pageNameLabel, pageNameTextbox, Resources.CI_Series_Page);
		}

		/// <summary>
		/// Hooks the <paramref name="handler"/> up to all events that would denote
		/// a change in user-entered data
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler)
		{
			issueIdentificationTextbox.TextChanged += handler;
			seriesNameTextbox.TextChanged += handler;
			pageNameTextbox.TextChanged += handler;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CI_SeriesPanel));
			this.seriesNameTextbox = new System.Windows.Forms.TextBox();
			this.seriesNameLabel = new System.Windows.Forms.Label();
			this.issueIdentificationTextbox = new System.Windows.Forms.TextBox();
			this.issueIdentificationLabel = new System.Windows.Forms.Label();
			this.pageNameTextbox = new System.Windows.Forms.TextBox();
			this.pageNameLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// seriesNameTextbox
			// 
			resources.ApplyResources(this.seriesNameTextbox, "seriesNameTextbox");
			this.seriesNameTextbox.Name = "seriesNameTextbox";
			// 
			// seriesNameLabel
			// 
			resources.ApplyResources(this.seriesNameLabel, "seriesNameLabel");
			this.seriesNameLabel.Name = "seriesNameLabel";
			// 
			// issueIdentificationTextbox
			// 
			resources.ApplyResources(this.issueIdentificationTextbox, "issueIdentificationTextbox");
			this.issueIdentificationTextbox.Name = "issueIdentificationTextbox";
			// 
			// issueIdentificationLabel
			// 
			resources.ApplyResources(this.issueIdentificationLabel, "issueIdentificationLabel");
			this.issueIdentificationLabel.Name = "issueIdentificationLabel";
			// 
			// pageNameTextbox
			// 
			resources.ApplyResources(this.pageNameTextbox, "pageNameTextbox");
			this.pageNameTextbox.Name = "pageNameTextbox";
			// 
			// pageNameLabel
			// 
			resources.ApplyResources(this.pageNameLabel, "pageNameLabel");
			this.pageNameLabel.Name = "pageNameLabel";
			// 
			// CI_SeriesPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pageNameTextbox);
			this.Controls.Add(this.pageNameLabel);
			this.Controls.Add(this.issueIdentificationTextbox);
			this.Controls.Add(this.issueIdentificationLabel);
			this.Controls.Add(this.seriesNameTextbox);
			this.Controls.Add(this.seriesNameLabel);
			this.Name = "CI_SeriesPanel";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
