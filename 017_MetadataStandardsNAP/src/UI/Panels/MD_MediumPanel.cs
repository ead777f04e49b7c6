/*
 * A WinForms user control that edits one MD_Medium metadata record: a name code from a sorted
 * drop-down list, a density with its units, a volume count, a set of checked format codes and a
 * free-text note. The constructor fills the name and format lists from their code enums.
 * SetMetadata copies a record into the controls, GetMetadata builds a new record from them, and
 * Cleanup returns them to start values. SubscribeToChangeData attaches one handler to all six
 * inputs, and InitHelpProvider registers help text for each field.
 */
using SoldeVik.IxdaVan.UI.WinFormsControls;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.UI.Panels
{
	public class MD_MediumPanel : UserControl
	{
		private IContainer components = null;
		private Label opName;
		private ComboBox comboBoxPanelMD_MediumName;

		private Label opFormat;
		private Label opDensity;
		private ObriNo.UI.Controls.NumericTextBox numericTextBoxPanelMD_MediumDensity;
		private Label opUnits;
		private TextBox textBoxPanelMD_MediumDensityUnits;
		private ObriNo.UI.Controls.NumericTextBox numericTextBoxPanelMD_MediumVolumes;
		private Label opVolumes;
		private StringComposerBox composerPanelMD_MediumFormat;
		private Label opNotes;
		private TextBox textBoxPanelMD_MediumNote;

		public MD_MediumPanel()
		{
			// This must run before the fills below, since it creates the controls and sets Sorted
			// on the name list.
			this.InitializeComponent();

			ComboBoxItem<MD_MediumNameCode.Codes>.FillComboBox(this.comboBoxPanelMD_MediumName, (nameCode) => MD_MediumNameCode.GetName(nameCode));
			// Selecting index 0, the first entry of the sorted list, means GetMetadata always
			// finds a selected item to cast.
			this.comboBoxPanelMD_MediumName.SelectedIndex = 0;

			StringComposerBox.FillByEnum<MD_MediumFormatCode.Codes>(this.composerPanelMD_MediumFormat, (formatCode) => MD_MediumFormatCode.GetName(formatCode));
			}

		public void Cleanup()
			{
			// These resets can raise the events wired by SubscribeToChangeData.
			this.comboBoxPanelMD_MediumName.SelectedIndex = 0;
			this.numericTextBoxPanelMD_MediumDensity.Value = 0;
			this.textBoxPanelMD_MediumDensityUnits.Text = string.Empty;
			this.numericTextBoxPanelMD_MediumVolumes.Value = 0;
			this.composerPanelMD_MediumFormat.SetAllItemCheck(false);
			this.textBoxPanelMD_MediumNote.Text = string.Empty;
			}

		public void SetMetadata(NAP.AL.MD_Medium data)
			{
			if (data == null)
				{
				return;
				}

			// ComboBox finds the entry to select by comparing items with Equals, so this relies on
			// ComboBoxItem comparing by its wrapped code.
			this.comboBoxPanelMD_MediumName.SelectedItem = new ComboBoxItem<MD_MediumNameCode.Codes>((MD_MediumNameCode.Codes)data.Name.Code);

			// Only the first density is shown; with an empty list the box keeps whatever value it
			// held before.
			if (data.Density.Count > 0)
				{
				this.numericTextBoxPanelMD_MediumDensity.Value = (float)data.Density[0];
				}

			this.textBoxPanelMD_MediumDensityUnits.Text = (string)data.DensityUnits;
			this.numericTextBoxPanelMD_MediumVolumes.Value = (int)data.Volumes;

			// This only adds checks and never clears them, so formats checked earlier stay checked
			// unless Cleanup ran first.
			foreach (MD_MediumFormatCode formatCode in data.MediumFormat)
				{
				this.composerPanelMD_MediumFormat.SetItemChecked(new ComboBoxItem<MD_MediumFormatCode.Codes>(formatCode.Code), true);
				}

			this.textBoxPanelMD_MediumNote.Text = (string)data.MediumNote;
			}

		public MD_Medium GetMetadata()
			{
			MD_Medium medium = new MD_Medium();

			medium.Name = new MD_MediumNameCode(((ComboBoxItem<MD_MediumNameCode.Codes>)this.comboBoxPanelMD_MediumName.SelectedItem).Value);
			// Exactly one density is always written, so a record loaded with no density comes back
			// with density 0.
			medium.Density.Add(new NapReal((float)this.numericTextBoxPanelMD_MediumDensity.Value));
			medium.DensityUnits = (NapString)this.textBoxPanelMD_MediumDensityUnits.Text;
			medium.Volumes = new NapInteger((int)this.numericTextBoxPanelMD_MediumVolumes.Value);

			// Each checked entry becomes one MediumFormat code.
			object[] checkedItems = this.composerPanelMD_MediumFormat.CheckedItems;
			for (int i = 0; i < checkedItems.Length; i++)
				{
				ComboBoxItem<MD_MediumFormatCode.Codes> checkedItem = (ComboBoxItem<MD_MediumFormatCode.Codes>)checkedItems[i];
				medium.MediumFormat.Add(new MD_MediumFormatCode(checkedItem.Value));
				}

			medium.MediumNote = (NapString)this.textBoxPanelMD_MediumNote.Text;

			return medium;
			}

		public void InitHelpProvider(HelpProvider helper)
			{
			if (helper == null)
				{
				// A null helper is rejected before any help text is set.
				throw new ArgumentNullException("helper");
				}

			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opName, this.comboBoxPanelMD_MediumName, Resources.MD_MediumPanelMD_MediumName);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opDensity, this.numericTextBoxPanelMD_MediumDensity, Resources.MD_MediumPanelMD_MediumDensity);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opUnits, this.textBoxPanelMD_MediumDensityUnits, Resources.MD_MediumPanelMD_MediumDensityUnits);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opVolumes, this.numericTextBoxPanelMD_MediumVolumes, Resources.MD_MediumPanelMD_MediumVolumes);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opFormat, this.composerPanelMD_MediumFormat, Resources.MD_MediumPanelMD_MediumFormat);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, this.opNotes, this.textBoxPanelMD_MediumNote, Resources.MD_MediumPanelMD_MediumNote);
			}

		public void SubscribeToChangeData(EventHandler handler)
			{
			this.comboBoxPanelMD_MediumName.SelectedIndexChanged += handler;
			// Passing handler.Invoke as a method group lets the same handler fit events whose
			// delegate type is not EventHandler.
			this.numericTextBoxPanelMD_MediumDensity.ValueChanged += handler.Invoke;
			this.textBoxPanelMD_MediumDensityUnits.TextChanged += handler;
			this.numericTextBoxPanelMD_MediumVolumes.ValueChanged += handler.Invoke;
			this.composerPanelMD_MediumFormat.ItemCheck += handler.Invoke;
			this.textBoxPanelMD_MediumNote.TextChanged += handler;
			}

		protected override void Dispose(bool disposing)
			{
			// The components container is disposed only when disposing managed resources and only
			// if it was created.
			if (disposing && (this.components != null))
				{
				this.components.Dispose();
				}
			base.Dispose(disposing);
			}

		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_MediumPanel));
			this.comboBoxPanelMD_MediumName = new ComboBox();
			this.opName = new Label();
			this.opDensity = new Label();
			this.numericTextBoxPanelMD_MediumDensity = new ObriNo.UI.Controls.NumericTextBox();
			this.opUnits = new Label();
			this.textBoxPanelMD_MediumDensityUnits = new TextBox();
			this.numericTextBoxPanelMD_MediumVolumes = new ObriNo.UI.Controls.NumericTextBox();
			this.opVolumes = new Label();
			this.composerPanelMD_MediumFormat = new StringComposerBox();
			this.opFormat = new Label();
			this.textBoxPanelMD_MediumNote = new TextBox();
			this.opNotes = new Label();
			this.SuspendLayout();
			resources.ApplyResources(this.comboBoxPanelMD_MediumName, "comboBoxPanelMD_MediumName");
			this.comboBoxPanelMD_MediumName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.comboBoxPanelMD_MediumName.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.comboBoxPanelMD_MediumName.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxPanelMD_MediumName.FormattingEnabled = true;
			this.comboBoxPanelMD_MediumName.Name = "comboBoxPanelMD_MediumName";
			this.comboBoxPanelMD_MediumName.Sorted = true;
			resources.ApplyResources(this.opName, "opName");
			this.opName.Name = "opName";
			resources.ApplyResources(this.opDensity, "opDensity");
			this.opDensity.Name = "opDensity";
			resources.ApplyResources(this.numericTextBoxPanelMD_MediumDensity, "numericTextBoxPanelMD_MediumDensity");
			this.numericTextBoxPanelMD_MediumDensity.MinValue = 0D;
			this.numericTextBoxPanelMD_MediumDensity.Name = "numericTextBoxPanelMD_MediumDensity";
			this.numericTextBoxPanelMD_MediumDensity.Value = 0D;
			resources.ApplyResources(this.opUnits, "opUnits");
			this.opUnits.Name = "opUnits";
			resources.ApplyResources(this.textBoxPanelMD_MediumDensityUnits, "textBoxPanelMD_MediumDensityUnits");
			this.textBoxPanelMD_MediumDensityUnits.Name = "textBoxPanelMD_MediumDensityUnits";
			resources.ApplyResources(this.numericTextBoxPanelMD_MediumVolumes, "numericTextBoxPanelMD_MediumVolumes");
			this.numericTextBoxPanelMD_MediumVolumes.IntegerOnly = true;
			this.numericTextBoxPanelMD_MediumVolumes.MinValue = 0D;
			this.numericTextBoxPanelMD_MediumVolumes.Name = "numericTextBoxPanelMD_MediumVolumes";
			this.numericTextBoxPanelMD_MediumVolumes.Value = 0D;
			resources.ApplyResources(this.opVolumes, "opVolumes");
			this.opVolumes.Name = "opVolumes";
			resources.ApplyResources(this.composerPanelMD_MediumFormat, "composerPanelMD_MediumFormat");
			this.composerPanelMD_MediumFormat.DropDownHeight = 1;
			this.composerPanelMD_MediumFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			this.composerPanelMD_MediumFormat.FormattingEnabled = true;
			this.composerPanelMD_MediumFormat.Name = "composerPanelMD_MediumFormat";
			this.composerPanelMD_MediumFormat.Separator = ", ";
			resources.ApplyResources(this.opFormat, "opFormat");
			this.opFormat.Name = "opFormat";
			resources.ApplyResources(this.textBoxPanelMD_MediumNote, "textBoxPanelMD_MediumNote");
			this.textBoxPanelMD_MediumNote.Name = "textBoxPanelMD_MediumNote";
			resources.ApplyResources(this.opNotes, "opNotes");
			this.opNotes.Name = "opNotes";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.textBoxPanelMD_MediumNote);
			this.Controls.Add(this.opNotes);
			this.Controls.Add(this.composerPanelMD_MediumFormat);
			this.Controls.Add(this.opFormat);
			this.Controls.Add(this.numericTextBoxPanelMD_MediumVolumes);
			this.Controls.Add(this.opVolumes);
			this.Controls.Add(this.textBoxPanelMD_MediumDensityUnits);
			this.Controls.Add(this.opUnits);
			this.Controls.Add(this.numericTextBoxPanelMD_MediumDensity);
			this.Controls.Add(this.opDensity);
			this.Controls.Add(this.comboBoxPanelMD_MediumName);
			this.Controls.Add(this.opName);
			this.Name = "MD_MediumPanel";
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		}
	}
