/*
 * A Windows Forms user control that edits one Attr record through eight input controls, each
 * paired with a label. SetMetadata copies a record's values into the inputs, GetMetadata builds a
 * new Attr from their current text, and Clear blanks them all. InitHelpProvider attaches localized
 * help text to each label and input pair. SubscribeToChangeData and LabelTextBoxChanged let
 * callers react to edits. The constructor must run InitializeComponent first, because every other
 * member uses the controls it creates.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using System.ComponentModel;
using static MetadataEditor.AL.Data.DetailedData;
using Metadata.Standards.FGDC.Properties;
namespace MetadataEditor.UI.Panels.AttributePanels {
	public class AttributeGeneralPanel : UserControl	{
		
/// <summary>
/// The event has no backing field: add and remove pass the handler straight to the label text box's
/// TextChanged, so subscribers hear only label edits, with that box as sender.
/// </summary>
public event EventHandler LabelTextBoxChanged {
			add { attributeLabelTextBox.TextChanged += value; }

			remove { attributeLabelTextBox.TextChanged -= value; }
		}

		public AttributeGeneralPanel() {
			InitializeComponent();
		}

		/// <summary>
		/// Throws ArgumentNullException for a null record and otherwise overwrites every input,
		/// including nested AttrvaiInfo values.
		/// </summary>
		public void SetMetadata(Attr data) {
			if (data == null) {
				throw new ArgumentNullException();
			}

			attributeLabelTextBox.Text = data.Attrlabl;
			attributeDefinitionTextBox.Text = data.Attrdef;
			attributeDefinitionSourceTextBox.Text = data.Attrdefs;
			domainRangeValuesList.Text = data.AttrvaiInfo.Attrva;
			rangeMaxmumTextBox.Text = data.AttrvaiInfo.Attrvae;
			attributeMeasurementList.Text = data.Attrmfrq;
			timePeriodBeginDateTextBox.Text = data.Begdatea;
			timePeriodEndDateTextBox.Text = data.Enddatea;
		}

		/// <summary>
		/// Each call returns a fresh Attr. The nested AttrvaiInfo initializer sets members on the
		/// object the new Attr already holds rather than creating one, so it relies on Attr
		/// providing that instance.
		/// </summary>
		public Attr GetMetadata() {
			return new Attr {
				Attrlabl = attributeLabelTextBox.Text,
				Attrdef = attributeDefinitionTextBox.Text,
				Attrdefs = attributeDefinitionSourceTextBox.Text,
				AttrvaiInfo = {
					Attrva = domainRangeValuesList.Text,
					Attrvae = rangeMaxmumTextBox.Text
				},
				Attrmfrq = attributeMeasurementList.Text,
				Begdatea = timePeriodBeginDateTextBox.Text,
				Enddatea = timePeriodEndDateTextBox.Text
			};
		}

		/// <summary>
		/// Throws ArgumentNullException for a null provider; each call hands Gui.InitHelpText a
		/// label, its input control and one localized string from Resources.
		/// </summary>
		public void InitHelpProvider(HelpProvider helper) {
			if (helper == null) {
				throw new ArgumentNullException();
			}

			Gui.InitHelpText(helper, attributeLabelLabel, attributeLabelTextBox, Resources.LocalizedText59);
			Gui.InitHelpText(helper, attributeDefinitionLabel, attributeDefinitionTextBox, Resources.LocalizedText60);
			Gui.InitHelpText(helper, attributeDefinitionSourceLabel, attributeDefinitionSourceTextBox, Resources.LocalizedText61);
			Gui.InitHelpText(helper, domainRangeLabel, domainRangeValuesList, Resources.LocalizedText62);
			Gui.InitHelpText(helper, rangeMaximumLabel, rangeMaxmumTextBox, Resources.LocalizedText63);
			Gui.InitHelpText(helper, attributeMeasurementLabel, attributeMeasurementList, Resources.LocalizedText64);
			Gui.InitHelpText(helper, timePeriodBeginDateLabel, timePeriodBeginDateTextBox, Resources.LocalizedText59397);
			Gui.InitHelpText(helper, timePeriodEndDateLabel, timePeriodEndDateTextBox, Resources.LocalizedText57745);

		}
		
		/// <summary>
		/// One handler is attached to all eight inputs, so an edit raises it once with the edited
		/// control as sender; subscribing the same handler twice makes it run twice per edit.
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler) {
			if (handler == null) {
				throw new ArgumentNullException();
			}

			attributeLabelTextBox.TextChanged += handler;
			attributeDefinitionTextBox.TextChanged += handler;
			attributeDefinitionSourceTextBox.TextChanged += handler;
			domainRangeValuesList.TextChanged += handler;
			rangeMaxmumTextBox.TextChanged += handler;
			attributeMeasurementList.TextChanged += handler;
			timePeriodBeginDateTextBox.TextChanged += handler;
			timePeriodEndDateTextBox.TextChanged += handler;
		}

		/// <summary>
		/// Emptying text that was not already empty raises TextChanged, so handlers from
		/// SubscribeToChangeData can fire during Clear, as they can during SetMetadata.
		/// </summary>
		public void Clear() {
			attributeLabelTextBox.Text = string.Empty;
			attributeDefinitionTextBox.Text = string.Empty;
			attributeDefinitionSourceTextBox.Text = string.Empty;
			domainRangeValuesList.Text = string.Empty;
			rangeMaxmumTextBox.Text = string.Empty;
			attributeMeasurementList.Text = string.Empty;
			timePeriodBeginDateTextBox.Text = string.Empty;
			timePeriodEndDateTextBox.Text = string.Empty;

			
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sizes, positions and texts come from the resource file under each control's name. The
		/// combo box's four items are loaded from resources. Controls are added between
		/// SuspendLayout and ResumeLayout, so layout runs once at the end.
		/// </summary>
		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeGeneralPanel));
			attributeLabelTextBox = new System.Windows.Forms.TextBox();
			attributeLabelLabel = new System.Windows.Forms.Label();
			attributeDefinitionTextBox = new System.Windows.Forms.TextBox();
			attributeDefinitionLabel = new System.Windows.Forms.Label();
			attributeDefinitionSourceTextBox = new System.Windows.Forms.TextBox();
			attributeDefinitionSourceLabel = new System.Windows.Forms.Label();
			domainRangeValuesList = new System.Windows.Forms.TextBox();
			domainRangeLabel = new System.Windows.Forms.Label();
			rangeMaxmumTextBox = new System.Windows.Forms.TextBox();
			rangeMaximumLabel = new System.Windows.Forms.Label();
			attributeMeasurementLabel = new System.Windows.Forms.Label();
			attributeMeasurementList = new System.Windows.Forms.ComboBox();
			timePeriodBeginDateTextBox = new System.Windows.Forms.TextBox();
			timePeriodBeginDateLabel = new System.Windows.Forms.Label();
			timePeriodEndDateLabel = new System.Windows.Forms.Label();
			timePeriodEndDateTextBox = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// attributeLabelTextBox
			// 
			resources.ApplyResources(attributeLabelTextBox, "attributeLabelTextBox");
			attributeLabelTextBox.Name = "attributeLabelTextBox";
			// 
			// attributeLabelLabel
			// 
			resources.ApplyResources(attributeLabelLabel, "attributeLabelLabel");
			attributeLabelLabel.Name = "attributeLabelLabel";
			// 
			// attributeDefinitionTextBox
			// 
			resources.ApplyResources(attributeDefinitionTextBox, "attributeDefinitionTextBox");
			attributeDefinitionTextBox.Name = "attributeDefinitionTextBox";
			// 
			// attributeDefinitionLabel
			// 
			resources.ApplyResources(attributeDefinitionLabel, "attributeDefinitionLabel");
			attributeDefinitionLabel.Name = "attributeDefinitionLabel";
			// 
			// attributeDefinitionSourceTextBox
			// 
			resources.ApplyResources(attributeDefinitionSourceTextBox, "attributeDefinitionSourceTextBox");
			attributeDefinitionSourceTextBox.Name = "attributeDefinitionSourceTextBox";
			// 
			// attributeDefinitionSourceLabel
			// 
			resources.ApplyResources(attributeDefinitionSourceLabel, "attributeDefinitionSourceLabel");
			attributeDefinitionSourceLabel.Name = "attributeDefinitionSourceLabel";
			// 
			// domainRangeValuesList
			// 
			resources.ApplyResources(domainRangeValuesList, "domainRangeValuesList");
			domainRangeValuesList.Name = "domainRangeValuesList";
			// 
			// domainRangeLabel
			// 
			resources.ApplyResources(domainRangeLabel, "domainRangeLabel");
			domainRangeLabel.Name = "domainRangeLabel";
			// 
			// rangeMaxmumTextBox
			// 
			resources.ApplyResources(rangeMaxmumTextBox, "rangeMaxmumTextBox");
			rangeMaxmumTextBox.Name = "rangeMaxmumTextBox";
			// 
			// rangeMaximumLabel
			// 
			resources.ApplyResources(rangeMaximumLabel, "rangeMaximumLabel");
			rangeMaximumLabel.Name = "rangeMaximumLabel";
			// 
			// attributeMeasurementLabel
			// 
			resources.ApplyResources(attributeMeasurementLabel, "attributeMeasurementLabel");
			attributeMeasurementLabel.Name = "attributeMeasurementLabel";
			// 
			// attributeMeasurementList
			// 
			resources.ApplyResources(attributeMeasurementList, "attributeMeasurementList");
			attributeMeasurementList.FormattingEnabled = true;
			attributeMeasurementList.Items.AddRange(new object[] {
            resources.GetString("attributeMeasurementList.Items"),
            resources.GetString("attributeMeasurementList.Items1"),
            resources.GetString("attributeMeasurementList.Items2"),
            resources.GetString("attributeMeasurementList.Items3")});
			attributeMeasurementList.Name = "attributeMeasurementList";
			// 
			// timePeriodBeginDateTextBox
			// 
			resources.ApplyResources(timePeriodBeginDateTextBox, "timePeriodBeginDateTextBox");
			timePeriodBeginDateTextBox.Name = "timePeriodBeginDateTextBox";
			// 
			// timePeriodBeginDateLabel
			// 
			resources.ApplyResources(timePeriodBeginDateLabel, "timePeriodBeginDateLabel");
			timePeriodBeginDateLabel.Name = "timePeriodBeginDateLabel";
			// 
			// timePeriodEndDateLabel
			// 
			resources.ApplyResources(timePeriodEndDateLabel, "timePeriodEndDateLabel");
			timePeriodEndDateLabel.Name = "timePeriodEndDateLabel";
			// 
			// timePeriodEndDateTextBox
			// 
			resources.ApplyResources(timePeriodEndDateTextBox, "timePeriodEndDateTextBox");
			timePeriodEndDateTextBox.Name = "timePeriodEndDateTextBox";
			// 
			// AttributeGeneralPanel
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(timePeriodEndDateTextBox);
			Controls.Add(timePeriodEndDateLabel);
			Controls.Add(timePeriodBeginDateTextBox);
			Controls.Add(timePeriodBeginDateLabel);
			Controls.Add(attributeMeasurementList);
			Controls.Add(attributeMeasurementLabel);
			Controls.Add(rangeMaxmumTextBox);
			Controls.Add(rangeMaximumLabel);
			Controls.Add(domainRangeValuesList);
			Controls.Add(domainRangeLabel);
			Controls.Add(attributeDefinitionSourceTextBox);
			Controls.Add(attributeDefinitionSourceLabel);
			Controls.Add(attributeDefinitionTextBox);
			Controls.Add(attributeDefinitionLabel);
			Controls.Add(attributeLabelTextBox);
			Controls.Add(attributeLabelLabel);
			Name = "AttributeGeneralPanel";
			ResumeLayout(false);
			PerformLayout();
		}

		private System.Windows.Forms.TextBox attributeLabelTextBox;
		private System.Windows.Forms.Label attributeLabelLabel;
		private System.Windows.Forms.TextBox attributeDefinitionTextBox;
		private System.Windows.Forms.Label attributeDefinitionLabel;
		private System.Windows.Forms.TextBox attributeDefinitionSourceTextBox;
		private System.Windows.Forms.Label attributeDefinitionSourceLabel;
		private System.Windows.Forms.TextBox domainRangeValuesList;
		private System.Windows.Forms.Label domainRangeLabel;
		private System.Windows.Forms.TextBox rangeMaxmumTextBox;
		private System.Windows.Forms.Label rangeMaximumLabel;
		private System.Windows.Forms.Label attributeMeasurementLabel;
		/// <summary>
		/// The only ComboBox. Its items come from resources, but SetMetadata and GetMetadata read
		/// and write only its Text.
		/// </summary>
		private System.Windows.Forms.ComboBox attributeMeasurementList;
		private System.Windows.Forms.TextBox timePeriodBeginDateTextBox;
		private System.Windows.Forms.Label timePeriodBeginDateLabel;
		private System.Windows.Forms.Label timePeriodEndDateLabel;
		private System.Windows.Forms.TextBox timePeriodEndDateTextBox;
		

		private System.ComponentModel.IContainer components;
	}
}
