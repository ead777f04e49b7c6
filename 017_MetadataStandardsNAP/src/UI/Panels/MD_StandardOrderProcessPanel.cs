using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;

namespace Metadata.Standards.NAP.UI.Panels {
    /// <summary>
    /// Allows the user to view/edit standard order process information for the metadata
    /// </summary>
    /// <remarks></remarks>
    public partial class MD_StandardOrderProcessPanel : UserControl {

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <remarks></remarks>
        public MD_StandardOrderProcessPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// Clears out the controls
        /// </summary>
        /// <remarks></remarks>
        public void Cleanup() {
            m_txtFees.Text = string.Empty;
            m_txtPlanned.Text = string.Empty;
            m_txtOrderingInstructions.Text = string.Empty;
            m_txtTurnaround.Text = string.Empty;
        }

        /// <summary>
        /// Sets current metadata
        /// </summary>
        /// <param name="data">Metadata to use</param>
        /// <remarks></remarks>
        public void SetMetadata(AL.MD_StandardOrderProcess data) {
            if (data == null)
                throw new ArgumentNullException("data");
            m_txtFees.Text = (string) data.Fees;
            m_txtPlanned.Text = data.PlannedAvailableDateTime.ToString();
            m_txtOrderingInstructions.Text = (string) data.OrderingInstructions;
            m_txtTurnaround.Text = (string) data.Turnaround;
        }

        /// <summary>
        /// Gets the current metadata in this panel
        /// </summary>
        /// <returns>Metadata in this panel</returns>
        /// <remarks></remarks>
        public AL.MD_StandardOrderProcess GetMetadata() {
            return new AL.MD_StandardOrderProcess {
                                                      Fees = m_txtFees.Text,
                                                      PlannedAvailableDateTime =
                                                          new AL.NapDateTime(m_txtPlanned.Text),
                                                      OrderingInstructions =
                                                          m_txtOrderingInstructions.Text,
                                                      Turnaround = m_txtTurnaround.Text
                                                  };
        }

        /// <summary>
        /// Initializes the HelpProvider control
        /// </summary>
        /// <param name="helper">HelpProvider control</param>
        /// <remarks></remarks>
        public void InitHelpProvider(HelpProvider helper) {
            Gui.InitHelpText(helper, m_lblFees, m_txtFees,
                              Resources.LocalizedText211);
            Gui.InitHelpText(helper, m_lblPlanned, m_txtPlanned,
                             Resources.LocalizedText212);
            Gui.InitHelpText(helper, m_lblOrderingInstructions, m_txtOrderingInstructions,
                             Resources.LocalizedText213);
            Gui.InitHelpText(helper, m_lblTurnaround, m_txtTurnaround,
                             Resources.LocalizedText214);

        }

        /// <summary>
        /// Subscribes an event handler to listen for changes to data and call
        /// the handler when the data has changed
        /// </summary>
        /// <param name="handler">Event handler to call on changes</param>
        /// <remarks></remarks>
        public void SubscribeToChangeData(EventHandler handler) {
            m_txtFees.TextChanged += handler;
            m_txtPlanned.TextChanged += handler;
            m_txtOrderingInstructions.TextChanged += handler;
            m_txtTurnaround.TextChanged += handler;
        }

    }
}
