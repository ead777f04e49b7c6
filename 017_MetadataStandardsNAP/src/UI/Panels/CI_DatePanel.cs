using System;
using System.ComponentModel;
using System.Windows.Forms;

using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class CI_DatePanel : UserControl
	{
		private IContainer components;
		private TextBox dateTextbox;
		private Label dateLabel;
		private Label dateTypeLabel;
		private ComboBox dateTypeCombo;
		private Button todayButton;
		private ErrorProvider errorProvider;

		public CI_DatePanel()
		{
			InitializeComponent();
			ComboBoxItem<CI_DateTypeCode.Codes>.FillComboBox(dateTypeCombo, CI_DateTypeCode.GetName);
			dateTypeCombo.SelectedIndex = 0;

			Validators.ValidateEmptyString(dateTextbox, errorProvider);
			Validators.ValidateEmptyString(dateTypeCombo, errorProvider);
		}

		/// <summary>
		/// Resets the GUI
		/// </summary>
		public void Cleanup()
		{
			dateTextbox.Text = string.Empty;
			dateTypeCombo.SelectedIndex = 0;
		}

		/// <summary>
		/// Sets the GUI to the specified metadata values
		/// </summary>
		public void SetMetadata(CI_Date data)
		{
			if (data == null)
				throw new ArgumentNullException(Resources.argumentNullMessage);

			dateTextbox.Text = data.Date.ToString();
			dateTypeCombo.SelectedItem = new ComboBoxItem<CI_DateTypeCode.Codes>(data.DateType.Code);
		}

		/// <summary>
		/// Gets the GUI settings as metadata values
		/// </summary>
		public CI_Date GetMetadata()
		{
			CI_Date data = new CI_Date();

			DateTime dt;
			if (DateTime.TryParse(dateTextbox.Text, out dt))
				data.Date = new NapDateTime(dt);

			return data;
		}

		/// <summary>
		/// Loads the specified help provider with text to display when help is requested
		/// </summary>
		public void InitHelpProvider(HelpProvider helper)
		{
			Gui.InitHelpText(helper, dateLabel, dateTextbox, Resources.CI_Date_Date);
			Gui.InitHelpText(helper, dateTypeLabel, dateTypeCombo, Resources.CI_Date_DateType);
			Gui.InitHelpText(helper, todayButton, Resources.CI_Date_Today);
		}

		/// <summary>
		/// Hooks the <paramref name="handler"/> up to all events that would denote
		/// a change in user-entered data
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler)
		{
			dateTextbox.TextChanged += handler;
			dateTypeCombo.SelectedIndexChanged += handler;
		}

		/// <summary>
		/// Sets the Date textbox to the current date
		/// </summary>
		private void todayButton_Click(object sender, EventArgs e)
		{
			dateTextbox.Text = DateTime.Now.ToString();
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
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(CI_DatePanel));
			this.dateTextbox = new TextBox();
			this.dateLabel = new Label();
			this.dateTypeLabel = new Label();
			this.dateTypeCombo = new ComboBox();
			this.todayButton = new Button();
			this.errorProvider = new ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// dateTextbox
			// 
			resources.ApplyResources(this.dateTextbox, "dateTextbox");
			this.errorProvider.SetIconAlignment(this.dateTextbox, ((ErrorIconAlignment)(resources.GetObject("dateTextbox.IconAlignment"))));
			this.dateTextbox.Name = "dateTextbox";
			// 
			// dateLabel
			// 
			resources.ApplyResources(this.dateLabel, "dateLabel");
			this.dateLabel.Name = "dateLabel";
			// 
			// dateTypeLabel
			// 
			resources.ApplyResources(this.dateTypeLabel, "dateTypeLabel");
			this.dateTypeLabel.Name = "dateTypeLabel";
			// 
			// dateTypeCombo
			// 
			resources.ApplyResources(this.dateTypeCombo, "dateTypeCombo");
			this.dateTypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.dateTypeCombo.FormattingEnabled = true;
			this.errorProvider.SetIconAlignment(this.dateTypeCombo, ((ErrorIconAlignment)(resources.GetObject("dateTypeCombo.IconAlignment"))));
			this.dateTypeCombo.Name = "dateTypeCombo";
			// 
			// todayButton
			// 
			resources.ApplyResources(this.todayButton, "todayButton");
			this.todayButton.Name = "todayButton";
			this.todayButton.UseVisualStyleBackColor = true;
			this.todayButton.Click += new EventHandler(this.todayButton_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// CI_DatePanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.todayButton);
			this.Controls.Add(this.dateTypeCombo);
			this.Controls.Add(this.dateTypeLabel);
			this.Controls.Add(this.dateTextbox);
			this.Controls.Add(this.dateLabel);
			this.Name = "CI_DatePanel";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
