/*
 * Shows the two text fields of a local planar record in an editor panel and copies them between
 * the panel and a LocalPlanarData object. The untyped SetMetadata narrows its argument and hands
 * it to the typed overload, while GetMetadata builds a fresh object from the current box texts.
 * Help text and change notifications attach to the same two text boxes.
 */
using System;
using System.Windows.Forms;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using IxdaVan;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class LocalPlanarPanel : EncodingPanelBase
    {
        private System.ComponentModel.IContainer components = null;
        private Label _localDataLabel;
        private TextBox _localDataTextBox;
        private Label _localGroundingLabel;
        private TextBox _localGroundingTextBox;

        public LocalPlanarPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // The "as" cast turns an object of any other type into null, which the typed overload
            // treats as "leave the boxes unchanged".
            SetMetadata(data as LocalPlanarData);
        }

        public void SetMetadata(LocalPlanarData data)
        {
            if(data == null)
                return;
            _localDataTextBox.Text = data.Localpd;
            _localGroundingTextBox.Text = data.Localpgi;
        }

        /// <summary>
        /// Reads only the two text boxes, so an object passed to SetMetadata is never updated in
        /// place: callers must take this new instance.
        /// </summary>
        public override object GetMetadata()
        {
            return new LocalPlanarData { Localpd = _localDataTextBox.Text,
                                         Localpgi = _localGroundingTextBox.Text
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException(StringLookup.bkk("", 59098));

            Gui.InitHelpText(helper, _localDataLabel, _localDataTextBox, Resources.LocalizedString57);
            Gui.InitHelpText(helper, _localGroundingLabel, _localGroundingTextBox, Resources.LocalizedString58);
        }

        /// <summary>
        /// TextChanged also fires when SetMetadata changes a box's text, so handlers subscribed
        /// before loading see those changes as edits.
        /// </summary>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            _localDataTextBox.TextChanged += handler;
            _localGroundingTextBox.TextChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalPlanarPanel));
            _localDataLabel = new Label();
            _localDataTextBox = new TextBox();
            _localGroundingLabel = new Label();
            _localGroundingTextBox = new TextBox();
            SuspendLayout();
            resources.ApplyResources(_localDataLabel, StringLookup.bkk("", 58598));
            _localDataLabel.Name = StringLookup.bkk("", 58598);
            resources.ApplyResources(_localDataTextBox, StringLookup.bkk("", 60369));
            _localDataTextBox.Name = StringLookup.bkk("", 60369);
            resources.ApplyResources(_localGroundingLabel, StringLookup.bkk("", 63077));
            _localGroundingLabel.Name = StringLookup.bkk("", 63077);
            resources.ApplyResources(_localGroundingTextBox, StringLookup.bkk("", 62123));
            _localGroundingTextBox.Name = StringLookup.bkk("", 62123);
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_localGroundingTextBox);
            Controls.Add(_localGroundingLabel);
            Controls.Add(_localDataTextBox);
            Controls.Add(_localDataLabel);
            Name = StringLookup.bkk("", 61693);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
