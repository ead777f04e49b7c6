/*
 * Edits a MD.UtmData record. Utmzone lives in a text box and the Transmer part is delegated to a
 * nested TransmerPanel, so each operation covers both and the change handler ends up on six text
 * boxes.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.FGDC.Properties;
using MetadataEditor.Common.Utils;
using MD = MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.UI.Panels.EncodingTypePanels;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class UtmPanel : EncodingPanelBase
    {
        public UtmPanel()
        {
            InitializeComponent();
        }

        #region ISectionPanel
        public override void SetMetadata(object data)
        {
            SetMetadata(data as MD.UtmData);
        }

        public void SetMetadata(MD.UtmData data)
        {
            if (data == null)
                return;

            txtUtmzone.Text = data.Utmzone;
            // A null Transmer reaches TransmerPanel's null check and leaves its five boxes holding
            // their previous values.
            transmerPanel.SetMetadata(data.Transmer);
        }

        public override object GetMetadata()
        {
            // The cast always succeeds because TransmerPanel.GetMetadata returns a new
            // TransmerData on every call.
            return new MD.UtmData()
            {
                Utmzone = txtUtmzone.Text,
                Transmer = (MD.TransmerData)transmerPanel.GetMetadata()
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            transmerPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, lblUtmzone, txtUtmzone, Resources.LocalizedText134);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            this.txtUtmzone.TextChanged += handler;
            transmerPanel.SubscribeToChangeData(handler);
        }
        #endregion
    }
}
