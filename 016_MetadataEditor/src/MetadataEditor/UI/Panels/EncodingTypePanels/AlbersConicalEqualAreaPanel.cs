/*
 * Edits the fields of an AlbersData object through five text boxes. The host calls SetMetadata to
 * fill the boxes and GetMetadata to build a fresh AlbersData from their current text. Both methods
 * use the same box-to-property pairing, so a value loaded into a box is read back into the same
 * property. The Stdparll list shares one multiline box, with one entry per line.
 * SubscribeToChangeData and InitHelpProvider connect every box to the caller's change handler and
 * to localized help text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using static MetadataEditor.AL.Data.PlanarData;
using IxdaVan;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class AlbersConicalEqualAreaPanel : EncodingPanelBase
    {
        private IContainer components;
        private Label label1;
        private TextBox LatpjoTextBox;
        private TextBox main_meridianTextBox;
        private Label label4;
        private TextBox FenorthTextBox;
        private Label label3;
        private TextBox StdparllTextBox;
        private Label label2;
        private TextBox FeastTextBox;
        private Label label5;

        public AlbersConicalEqualAreaPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            // An argument that is not an AlbersData becomes null through the as cast, so the call
            // leaves the panel unchanged.
            SetMetadata(data as AlbersData);
        }

        public void SetMetadata(AlbersData data)
        {
            // A null argument returns early, and the boxes keep whatever text they already hold.
            if (data == null)
                return;

            StdparllTextBox.Text = data.Feast;
            {
                // Each entry goes on its own line. For example, ["29.5","45.5"] becomes "29.5",
                // newline, "45.5", newline, and GetMetadata splits that back into the same two
                // entries.
                var sb = new StringBuilder();
                foreach (string stdparl in data.Stdparll)
                {
                    sb.AppendLine(stdparl);
                }
                LatpjoTextBox.Text = sb.ToString();
            }
            main_meridianTextBox.Text = data.Longcm;
            FenorthTextBox.Text = data.Latprjo;
            FeastTextBox.Text = data.Fnorth;

        }

        public override object GetMetadata()
        {
            var data = new AlbersData();
            // Splitting on Environment.NewLine with RemoveEmptyEntries drops the trailing line
            // break that AppendLine added, along with any blank lines the user typed.
            data.Stdparll = new List<string>(LatpjoTextBox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            data.Longcm = main_meridianTextBox.Text;
            data.Latprjo = FenorthTextBox.Text;
            data.Feast = StdparllTextBox.Text;
            data.Fnorth = FeastTextBox.Text;

            return data;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException(nameof(helper));

            // Each call pairs one label and its text box with one localized help string.
            Gui.InitHelpText(helper, label1, LatpjoTextBox, Resources.LocalizedText48);
            Gui.InitHelpText(helper, label4, main_meridianTextBox, Resources.LocalizedText49);
            Gui.InitHelpText(helper, label3, FenorthTextBox, Resources.LocalizedText50);
            Gui.InitHelpText(helper, label2, StdparllTextBox, Resources.LocalizedText51);
            Gui.InitHelpText(helper, label5, FeastTextBox, Resources.LocalizedText52);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            // Calling this twice attaches the handler twice. If SetMetadata runs after
            // subscribing, it also raises these events.
            StdparllTextBox.TextChanged += handler;
            LatpjoTextBox.TextChanged += handler;
            main_meridianTextBox.TextChanged += handler;
            FenorthTextBox.TextChanged += handler;
            FeastTextBox.TextChanged += handler;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the labels and boxes and applies their layout and text from the panel's
        /// resources, using the names returned by StringLookup.bkk as resource keys. SuspendLayout
        /// and ResumeLayout batch the layout work.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlbersConicalEqualAreaPanel));
            label1 = new Label();
            LatpjoTextBox = new TextBox();
            main_meridianTextBox = new TextBox();
            label4 = new Label();
            FenorthTextBox = new TextBox();
            label3 = new Label();
            StdparllTextBox = new TextBox();
            label2 = new Label();
            FeastTextBox = new TextBox();
            label5 = new Label();
            SuspendLayout();
            resources.ApplyResources(label1, StringLookup.bkk("", 58598));
            label1.Name = StringLookup.bkk("", 58598);
            resources.ApplyResources(LatpjoTextBox, StringLookup.bkk("", 63372));
            LatpjoTextBox.Name = StringLookup.bkk("", 63372);
            resources.ApplyResources(main_meridianTextBox, StringLookup.bkk("", 61474));
            main_meridianTextBox.Name = StringLookup.bkk("", 61474);
            resources.ApplyResources(label4, StringLookup.bkk("", 63077));
            label4.Name = StringLookup.bkk("", 63077);
            resources.ApplyResources(FenorthTextBox, StringLookup.bkk("", 58954));
            FenorthTextBox.Name = StringLookup.bkk("", 58954);
            resources.ApplyResources(label3, StringLookup.bkk("", 63700));
            label3.Name = StringLookup.bkk("", 63700);
            resources.ApplyResources(StdparllTextBox, StringLookup.bkk("", 61104));
            StdparllTextBox.Name = StringLookup.bkk("", 61104);
            resources.ApplyResources(label2, StringLookup.bkk("", 62318));
            label2.Name = StringLookup.bkk("", 62318);
            resources.ApplyResources(FeastTextBox, StringLookup.bkk("", 59167));
            FeastTextBox.Name = StringLookup.bkk("", 59167);
            resources.ApplyResources(label5, StringLookup.bkk("", 61957));
            label5.Name = StringLookup.bkk("", 61957);
            resources.ApplyResources(this, StringLookup.bkk("", 62249));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(FeastTextBox);
            Controls.Add(label5);
            Controls.Add(StdparllTextBox);
            Controls.Add(label2);
            Controls.Add(FenorthTextBox);
            Controls.Add(label3);
            Controls.Add(main_meridianTextBox);
            Controls.Add(label4);
            Controls.Add(LatpjoTextBox);
            Controls.Add(label1);
            Name = StringLookup.bkk("", 60585);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
