/*
 * Edits an MD_DigitalTransferOptions object through a text box, a numeric box, a grid of online
 * resources and a nested MD_MediumPanel. SetMetadata clears the controls and then fills them,
 * storing each CI_OnlineResource in its row's Tag. GetMetadata builds a new object from the
 * controls and those Tags. Clicking a grid cell opens a yes/no dialog around an
 * OnlineResourcePanel, and a confirmed edit replaces the row's name and Tag. SubscribeToChangeData
 * must run before any edits for that change to be reported.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common;
using Utils = MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class MD_DigitalTransferOptionsPanel : UserControl
    {
        /// <summary>
        /// Handler given to SubscribeToChangeData, and null until then. The click handler raises it
        /// by hand, because replacing a row's cell and Tag fires none of the events wired to the
        /// handler.
        /// </summary>
        private EventHandler m_subscriber = null;

        //---------------------------
        // constructor ----------------
        public MD_DigitalTransferOptionsPanel()
        {
            InitializeComponent();
        }

        //---------------------------
        public void Cleanup()
        {
            m_unitsDistributionTextBox.Text = string.Empty;
            m_transferSize.Value = 0;
            m_onLine.Rows.Clear();
            m_offLine.Cleanup();
        }

        //---------------------------
        public void SetMetadata(MD_DigitalTransferOptions data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Clearing first keeps rows and medium data from a previously shown object out of the
            // new display.
            Cleanup();

            m_unitsDistributionTextBox.Text = data.UnitsOfDistribution;
            m_transferSize.Value = data.TransferSize;
            foreach (var linkage in data.OnLine)
            {
                DataGridViewRow r = m_onLine.Rows[m_onLine.Rows.Add(linkage.Name)];
                // The row's Tag holds the CI_OnlineResource itself: GetMetadata reads it back, and
                // the click handler replaces it.
                r.Tag = linkage;
            }

            // medium
            m_offLine.SetMetadata(data.OffLine);
        }

        //---------------------------
        public MD_DigitalTransferOptions GetMetadata()
        {
            MD_DigitalTransferOptions data = new MD_DigitalTransferOptions();
            data.UnitsOfDistribution = m_unitsDistributionTextBox.Text;
            data.TransferSize = new NapReal((float)m_transferSize.Value);

            foreach (DataGridViewRow r in m_onLine.Rows)
            {
                // The grid's placeholder row for new entries has no Tag, so it is skipped.
                if (!r.IsNewRow)
                    data.OnLine.Add((CI_OnlineResource)r.Tag);
            }

            data.OffLine = m_offLine.GetMetadata();

            return data;
        }

        //---------------------------
        public void InitHelpProvider(HelpProvider helper)
        {
            Utils.Gui.InitHelpText(helper, m_unitsDistributionLabel, m_unitsDistributionTextBox, Resources.ToolTip_8930);
            Utils.Gui.InitHelpText(helper, m_transferSizeLabel, m_transferSize, Resources.ToolTip_8927);
            Utils.Gui.InitHelpText(helper, m_onLine, Resources.ToolTip_8929, Resources.ToolTip_8929);
            Utils.Gui.InitHelpText(helper, m_offLineGB, Resources.ToolTip_8928);
            m_offLine.InitHelpProvider(helper);
        }

        //---------------------------
        public void SubscribeToChangeData(EventHandler handler)
        {
            m_subscriber = handler;
            m_unitsDistributionTextBox.TextChanged += handler;
            m_transferSize.ValueChanged += handler.Invoke;
            m_onLine.RowsAdded += handler.Invoke;
            m_onLine.RowsRemoved += handler.Invoke;
            m_offLine.SubscribeToChangeData(handler);
        }
        //---------------------
        private void m_classRes_NuevoElemento(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1.
            if (e.RowIndex < 0) return;
            // if a link button is not clicked - exit
            if (e.ColumnIndex < 0) return;

            DataGridViewRow r = m_onLine.Rows[e.RowIndex];

            if (r.IsNewRow)
            {
                // Clicking the placeholder row adds a real row with an empty name and a new
                // CI_OnlineResource. This row stays in the grid even when the dialog is not
                // confirmed.
                r = m_onLine.Rows[m_onLine.Rows.Add(string.Empty)];
                r.Tag = new CI_OnlineResource();
                m_onLine.ClearSelection();
                r.Selected = true;
            }
            CI_OnlineResource data = r.Tag as CI_OnlineResource;
            var panel = new OnlineResourcePanel();
            using (var wnd = IxdaVan.DialogFactory.CreateYesNoForm(panel))
            {
                int renames = 0;
                wnd.Text = Resources.MD_DigitalTransferOption_OnlineResource;
                panel.SetMetadata(data);

                renames = 0;
                // Counts change events from the panel. SetMetadata ran before this subscription,
                // so loading the data is not counted.
                panel.SubscribeToChangeData((obj, args) => { renames++; });
                if (wnd.ShowDialog() != DialogResult.OK) return;

                // has the user changed anything? nothing else needs to be done
                if (renames <= 0) return;

                data = panel.GetMetadata();
                // The name cell and Tag are replaced only after OK with at least one change.
                r.Cells[0].Value = data.Name;
                r.Tag = data;
                if (m_subscriber != null)
                    m_subscriber(this, EventArgs.Empty);
            }
        }
    }
}
