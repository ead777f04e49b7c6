/*
 * Edits an ArcsysData object through a zone text box and two radio buttons that choose between an
 * EquirectPanel and an AzimuthalEquidistantPanel. SetMetadata fills the zone and only the
 * sub-panel that matches IsEquirect. selectPanel, fired by CheckedChanged on either radio button,
 * keeps only the checked choice's sub-panel visible. GetMetadata reads the zone and the data of
 * whichever sub-panel is checked. Help text and change notification are forwarded to both
 * sub-panels.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using Metadata.Standards.FGDC.Properties;
using static MetadataEditor.AL.Data.PlanarData;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public partial class ArcsysPanel : EncodingPanelBase
    {
        public ArcsysPanel()
        {
            InitializeComponent();
        }

        public override void SetMetadata(object data)
        {
            SetMetadata(data as ArcsysData);
        }

        public void SetMetadata(ArcsysData data)
        {
            if (data == null)
                return;

            arczoneTextBox.Text = data.Arczone;
            // Visible is set here as well as in selectPanel, because checking a button that is
            // already checked raises no CheckedChanged. The sub-panel that is not chosen keeps its
            // previous contents.
            if (data.IsEquirect)
            {
                EquirecRadioButton.Checked = true;
                equirectPanel.SetMetadata(data.Equirect);
                equirectPanel.Visible = true;
            }
            else
            {
                AzimequiRadioButton.Checked = true;
                azimequiPanel.SetMetadata(data.Azimequi);

                azimequiPanel.Visible = true;
            }
        }

        public override object GetMetadata()
        {
            var data = new ArcsysData();
            data.Arczone = arczoneTextBox.Text;
            // Only the checked sub-panel is read. The other sub-panel's edits are dropped, and its
            // flag stays at its default.
            if (EquirecRadioButton.Checked)
            {
                data.IsEquirect = true;
                data.Equirect = (EquirectData)equirectPanel.GetMetadata();
            }
            else
            {
                data.IsAzimequi = true;
                data.Azimequi = (AzimequiData)azimequiPanel.GetMetadata();
            }

            return data;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, label12, arczoneTextBox, Resources.LocalizedText57);
            equirectPanel.InitHelpProvider(helper);
            azimequiPanel.InitHelpProvider(helper);
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            arczoneTextBox.TextChanged += handler;
            // Both sub-panels are subscribed whether or not they are visible, so edits in either
            // one reach the handler.
            equirectPanel.SubscribeToChangeData(handler);
            azimequiPanel.SubscribeToChangeData(handler);
        }

        /// <summary>
        /// Both buttons route here, and it runs for the button being unchecked as well as the one
        /// being checked. Each time, it leaves exactly one sub-panel visible.
        /// </summary>
        private void selectPanel(Object e, EventArgs args)
        {
            if (EquirecRadioButton.Checked)
            {
                equirectPanel.Visible = true;
                azimequiPanel.Visible = false;
            }
            else
            {
                equirectPanel.Visible = false;
                azimequiPanel.Visible = true;
            }
        }
    }
}
