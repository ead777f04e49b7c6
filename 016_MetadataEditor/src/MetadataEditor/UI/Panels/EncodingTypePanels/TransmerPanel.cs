/*
 * Binds a five-field MD.TransmerData record to five text boxes. SetMetadata copies the fields into
 * the boxes, GetMetadata reads them back into a new record, InitHelpProvider pairs each label and
 * box with a help string, and SubscribeToChangeData routes each box's TextChanged to one handler.
 * The boxes are the panel's only store of the values.
 */
using System;
using System.Windows.Forms;
using MD = MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class TransmerPanel : EncodingPanelBase
    {
        public TransmerPanel()
        {
            InitializeComponent();
        }

        #region ISectionPanel
        /// <summary>
        /// A value of any other type casts to null, so the call leaves the boxes as they were.
        /// </summary>
        public override void SetMetadata(object data)
        {
            SetMetadata(data as MD.TransmerData);
        }

        public void SetMetadata(MD.TransmerData data)
        {
            if (data == null)
                return;

            txtFeast.Text = data.Feast;
            txtFnorth.Text = data.Fnorth;
            txtLongcm.Text = data.Longcm;
            txtLatprjo.Text = data.Latprjo;
            txtSfctrmer.Text = data.Sfctrmer;
        }

        public override object GetMetadata()
        {
            // The record is built anew on each call, so later edits don't reach a record already
            // returned.
            return new MD.TransmerData()
            {
                Feast = txtFeast.Text,
                Fnorth = txtFnorth.Text,
                Longcm = txtLongcm.Text,
                Latprjo = txtLatprjo.Text,
                Sfctrmer = txtSfctrmer.Text
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, lblFeast, txtFeast, Resources.LocalizedText51);
            Gui.InitHelpText(helper, lblFnorth, txtFnorth, Resources.LocalizedText52);
            Gui.InitHelpText(helper, lblLongcm, txtLongcm, Resources.LocalizedText49);
            Gui.InitHelpText(helper, lblLatprjo, txtLatprjo, Resources.LocalizedText50);
            Gui.InitHelpText(helper, lblSfctrmer, txtSfctrmer, Resources.LocalizedText104);
        }

        /// <summary>
        /// Each call adds another subscription. Text changes made in code also raise TextChanged,
        /// so a later SetMetadata call fires the handler too.
        /// </summary>
        public override void SubscribeToChangeData(EventHandler handler)
        {
            txtFeast.TextChanged += handler;
            txtFnorth.TextChanged += handler;
            txtLongcm.TextChanged += handler;
            txtLatprjo.TextChanged += handler;
            txtSfctrmer.TextChanged += handler;
        }
        #endregion
    }
}
