/*
 * Edits Mercator parameters: false easting, false northing, central longitude and one shared value
 * box. Two radio buttons choose the kind of value it holds. SetMetadata fills the controls from a
 * MercatorData and GetMetadata rebuilds one from them, including both radio flags. One private
 * handler keeps the value box on the same row as whichever radio button is checked. Callers can
 * subscribe one handler to every editable control to learn of changes.
 */
using System;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using IxdaVan;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class MercatorPanel : EncodingPanelBase
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox _fnorthTextBox;
        private Label _fnorthLabel;
        private TextBox _feastTextBox;
        private Label _feastLabel;
        private TextBox _valueTextBox;
        private TextBox _longcmTextBox;
        private Label _longcmLabel;
        /// <summary>
        /// Both radio buttons sit in the panel's own Controls, so checking one unchecks the other.
        /// InitializeComponent starts with this one checked.
        /// </summary>
        private RadioButton _stdparllCheckBox;
        private RadioButton _sfequatCheckBox;

        public MercatorPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // Input of any other type becomes null here and is ignored by the typed overload.
            SetMetadata(data as MercatorData);
        }

        public void SetMetadata(MercatorData data)
        {
            if (data == null)
                return;
            _feastTextBox.Text = data.Feast;
            _fnorthTextBox.Text = data.Fnorth;
            _longcmTextBox.Text = data.Longcm;
            _valueTextBox.Text = data.Value;
            // The flag set last wins. If both flags are true, checking _sfequatCheckBox unchecks
            // _stdparllCheckBox. If both are false, neither button ends up checked.
            _stdparllCheckBox.Checked = data.IsStdparll;
            _sfequatCheckBox.Checked = data.IsSfequat;

        }

        /// <summary>
        /// Both flags are read back as they are. The value box is saved as plain text with no link
        /// to which button is checked.
        /// </summary>
        public override object GetMetadata()
        {
            return new MercatorData { Feast = _feastTextBox.Text,
                                      Fnorth = _fnorthTextBox.Text,
                                      Longcm = _longcmTextBox.Text,
                                      Value = _valueTextBox.Text,
                                      IsStdparll = _stdparllCheckBox.Checked,
                                      IsSfequat = _sfequatCheckBox.Checked
            };
        }
       
        /// <summary>
        /// Switching from one radio button to the other changes both, so the handler can run twice
        /// for a single click.
        /// </summary>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            _feastTextBox.TextChanged += handler;
            _fnorthTextBox.TextChanged += handler;
            _longcmTextBox.TextChanged += handler;
            _valueTextBox.TextChanged += handler;
            _stdparllCheckBox.CheckedChanged += handler;
            _sfequatCheckBox.CheckedChanged += handler;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");
            Gui.InitHelpText(helper, _stdparllCheckBox, Resources.LocalizedText48);
            Gui.InitHelpText(helper, _feastLabel, _feastTextBox, Resources.LocalizedText51);
            Gui.InitHelpText(helper, _fnorthLabel, _fnorthTextBox, Resources.LocalizedText52);
            Gui.InitHelpText(helper, _sfequatCheckBox, Resources.LocalizedString59);
            Gui.InitHelpText(helper, _longcmLabel, _longcmTextBox, Resources.LocalizedText49);
        }

        /// <summary>
        /// Attached to both radio buttons, it reads their current state rather than the sender.
        /// With _stdparllCheckBox checked, the value box takes that button's Y and keeps its own X.
        /// If neither button is checked, the box does not move.
        /// </summary>
        private void OnStparllCheckBoxChanged(object sender, EventArgs e)
        {
            if (_stdparllCheckBox.Checked)
                _valueTextBox.Location = new System.Drawing.Point(_valueTextBox.Location.X, _stdparllCheckBox.Location.Y);
            else if(_sfequatCheckBox.Checked)
                _valueTextBox.Location = new System.Drawing.Point(_valueTextBox.Location.X, _sfequatCheckBox.Location.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every control gets its layout from the resource manager before being added. The
        /// CheckedChanged hookups come after the initial Checked = true, so that default does not
        /// move the value box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MercatorPanel));
            _fnorthTextBox = new TextBox();
            _fnorthLabel = new Label();
            _feastTextBox = new TextBox();
            _feastLabel = new Label();
            _valueTextBox = new TextBox();
            _longcmTextBox = new TextBox();
            _longcmLabel = new Label();
            _stdparllCheckBox = new RadioButton();
            _sfequatCheckBox = new RadioButton();
            SuspendLayout();
            resources.ApplyResources(_fnorthTextBox, StringLookup.bkk("", 59167));
            _fnorthTextBox.Name = StringLookup.bkk("", 59167);
            resources.ApplyResources(_fnorthLabel, StringLookup.bkk("", 61957));
            _fnorthLabel.Name = StringLookup.bkk("", 61957);
            resources.ApplyResources(_feastTextBox, StringLookup.bkk("", 61104));
            _feastTextBox.Name = StringLookup.bkk("", 61104);
            resources.ApplyResources(_feastLabel, StringLookup.bkk("", 62318));
            _feastLabel.Name = StringLookup.bkk("", 62318);
            resources.ApplyResources(_valueTextBox, StringLookup.bkk("", 58272));
            _valueTextBox.Name = StringLookup.bkk("", 58272);
            resources.ApplyResources(_longcmTextBox, StringLookup.bkk("", 61474));
            _longcmTextBox.Name = StringLookup.bkk("", 61474);
            resources.ApplyResources(_longcmLabel, StringLookup.bkk("", 63077));
            _longcmLabel.Name = StringLookup.bkk("", 63077);
            resources.ApplyResources(_stdparllCheckBox, StringLookup.bkk("", 58723));
            _stdparllCheckBox.Checked = true;
            _stdparllCheckBox.Name = StringLookup.bkk("", 58723);
            _stdparllCheckBox.TabStop = true;
            _stdparllCheckBox.UseVisualStyleBackColor = true;
            _stdparllCheckBox.CheckedChanged += new EventHandler(OnStparllCheckBoxChanged);
            resources.ApplyResources(_sfequatCheckBox, StringLookup.bkk("", 61847));
            _sfequatCheckBox.Name = StringLookup.bkk("", 61847);
            _sfequatCheckBox.TabStop = true;
            _sfequatCheckBox.UseVisualStyleBackColor = true;
            _sfequatCheckBox.CheckedChanged += new EventHandler(OnStparllCheckBoxChanged);
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_sfequatCheckBox);
            Controls.Add(_stdparllCheckBox);
            Controls.Add(_fnorthTextBox);
            Controls.Add(_fnorthLabel);
            Controls.Add(_feastTextBox);
            Controls.Add(_feastLabel);
            Controls.Add(_valueTextBox);
            Controls.Add(_longcmTextBox);
            Controls.Add(_longcmLabel);
            Name = StringLookup.bkk("", 63080);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
