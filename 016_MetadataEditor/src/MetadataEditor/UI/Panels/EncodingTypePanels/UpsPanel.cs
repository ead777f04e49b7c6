/*
 * Edits a MD.UpsData record by keeping its Upszone in a text box and handing its Polarst part to a
 * nested PolarstPanel. Each of the four operations covers both parts, so they are set, read, given
 * help and watched for change together.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using MD = MetadataEditor.AL.Data.PlanarData;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class UpsPanel : EncodingPanelBase
    {
        public UpsPanel()
        {
            InitializeComponent();
        }

        #region ISectionPanel
        /// <summary>
        /// Any other type arrives as null and is ignored, keeping the current values.
        /// </summary>
        public override void SetMetadata(object data)
        {
            SetMetadata(data as MD.UpsData);
        }

        public void SetMetadata(MD.UpsData data)
        {
            if (data == null)
                return;

            txtUpszone.Text = data.Upszone;
            polarstPanel.SetMetadata(data.Polarst);
        }

        public override object GetMetadata()
        {
            return new MD.UpsData()
            {
                Upszone = txtUpszone.Text,
                Polarst = (MD.PolarstData)polarstPanel.GetMetadata()
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            // The null check above runs before delegating, so the nested panel is never handed a
            // null helper from here.
            polarstPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, lblUpszone, txtUpszone, Resources.LocalizedText124);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            txtUpszone.TextChanged += handler;
            polarstPanel.SubscribeToChangeData(handler);
        }
        #endregion
    }
}
