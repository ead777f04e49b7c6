/*
 * Shows and edits description metadata (abstract, purpose, language and supplemental information)
 * as a metadata panel. The constructor builds the controls, fills the language list with culture
 * names and only then hooks the text-change events. SetMetadata copies a DescriptData into the
 * controls and clears the dirty flag. GetMetadata builds a new DescriptData from the current
 * control text. The panel exchanges its data with a MetadataManager through GetRelatedDataFrom and
 * SetRelatedDataTo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using SoldeVik.Utils.Configurator.Configs;
using MetadataEditor.Common.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;


namespace MetadataEditor.UI.Panels
{
	/// <summary>Metadata editor panel Description</summary>
	[MetadataPanel("Description")]
	public partial class DescriptPanel : MetadataPanel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		[SuppressMessage("Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
		public DescriptPanel()
		{
			InitializeComponent();
			this.InitLanguage();
			// Events are registered after InitLanguage, so filling the list and selecting the
			// default language do not reach ControlContentChanged.
			this.RegisterEvents();
		}

		#region MetadataPanel Members

		public override Type DataType
		{
			get
			{
				return typeof(DescriptData);
			}
		}

		/// <summary>
		/// MetadataManager get data
		/// </summary>
		/// <param name="manager">MetadataManager</param>
		/// <returns>IMetadataData</returns>
		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetDescriptData();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			manager.SetDescriptData(data as DescriptData);
		}

		public override void SetMetadata(AbstractData data)
		{
			DescriptData metadata = data as DescriptData;
			// Null input, or data that is not a DescriptData, leaves the controls unchanged.
			if (null == metadata)
				return;
			try
			{
				this.BeginInitMetadata();

				this.textBox_Abstract.Text = metadata.Abstract;

				// A null or empty Langdata falls back to the display name of the configured UI
				// culture.
				this.comboBox_Language.Text = string.IsNullOrEmpty(metadata.Langdata) ? Configs.Instance.Language.UICulture.DisplayName : metadata.Langdata;

				this.textBox_Purpose.Text = metadata.Purpose;

				this.textBox_Supinf.Text = metadata.Supplinf;
			}
			finally
			{
				// The assignments above raise TextChanged, so the dirty flag is reset here, after
				// them. Being in finally, it is also reset when an assignment throws.
				IsDataDirty = false;
				this.EndInitMetadata();
			}
		}

		public override AbstractData GetMetadata()
		{
			// The language is stored as the combo box text, which is a culture display name rather
			// than a culture code.
			return new DescriptData()
			{
				Abstract = this.textBox_Abstract.Text,
				Langdata = this.comboBox_Language.Text,
				Purpose = this.textBox_Purpose.Text,
				Supplinf = this.textBox_Supinf.Text,
			};
		}

		/// <summary>
		/// Initialize HelpProvider for current metadata panel
		/// </summary>
		/// <param name="helper">HelpProvider</param>
		[SuppressMessage("Microsoft.Design", @"CA1062:ValidateArgumentsOfPublicMethods")]
		public override void InitHelpProvider(HelpProvider helper)
		{
			if (null == helper)
				throw new ArgumentNullException(@"helper");
			Gui.InitHelpText(helper, this.label_Abstract, this.textBox_Abstract, Metadata.Standards.FGDC.Properties.Resources.LocalizedText282);
			Gui.InitHelpText(helper, this.label2, this.textBox_Purpose, Metadata.Standards.FGDC.Properties.Resources.LocalizedText292);
			Gui.InitHelpText(helper, this.label3, this.comboBox_Language, Metadata.Standards.FGDC.Properties.Resources.LocalizedText302);
			Gui.InitHelpText(helper, this.label4, this.textBox_Supinf, Metadata.Standards.FGDC.Properties.Resources.LocalizedText312);
		}

		#endregion

		#region Action and event handling methods

		/// <summary>
		/// Register some events for current class
		/// </summary>
		private void RegisterEvents()
		{
			this.textBox_Abstract.TextChanged += this.ControlContentChanged;
			this.comboBox_Language.TextChanged += this.ControlContentChanged;
			this.textBox_Purpose.TextChanged += this.ControlContentChanged;
			this.textBox_Supinf.TextChanged += this.ControlContentChanged;
		}

		/// <summary>
		/// Initialize language
		/// </summary>
		private void InitLanguage()
		{
			CultureInfo[] cultureInfos =
			CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			// The display name of each specific culture is added, and the Sorted combo box keeps
			// the items in alphabetical order.
			for (int i = 0; i < cultureInfos.Length; i++)
			{
				CultureInfo cultureInfo = cultureInfos[i];
				this.comboBox_Language.Items.Add(cultureInfo.DisplayName);
			}
			this.comboBox_Language.SelectedItem = Configs.Instance.Language.UICulture.DisplayName;
		}

		private void ValidatingEmptyString(object sender, CancelEventArgs e)
		{
			// The abstract, purpose and language controls share this Validating handler, and
			// errors are shown through the panel's errorProvider.
			MetadataEditor.Common.Utils.Validators.ValidateEmptyString(sender as Control, this.errorProvider);
		}
		#endregion

	}

}
