/*
 * Edits one data-quality record through a scope sub-panel, a grid of quality elements and a
 * lineage sub-panel. SetMetadata fills all three, keeping each element object in its row's Tag and
 * showing its text in the cell. GetMetadata builds a new record from the sub-panels and those
 * Tags. Clicking a grid cell opens one shared dialog that hosts an element editor, and OK writes
 * the edited element back into that row.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class DQ_DataQualityPanel : UserControl
    {
        public DQ_DataQualityPanel()
        {
            InitializeComponent();

            InitializeYesNoForm();
        }

        YesNoForm tesNoForm;
        DQ_ElementPanel elementPanel;

        /// <summary>
        /// Runs once from the constructor, so every cell click reuses this same dialog and editor,
        /// with the dialog sized to the editor.
        /// </summary>
        private void InitializeYesNoForm()
        {
            tesNoForm = new YesNoForm();
            elementPanel = new DQ_ElementPanel();
            tesNoForm.SetSize(elementPanel.Size);
            tesNoForm.HelpButton = true;
            tesNoForm.ShowIcon =
                tesNoForm.MaximizeBox =
                tesNoForm.MinimizeBox = false;
            tesNoForm.AddManageControl(elementPanel);
            elementPanel.Dock = DockStyle.Fill;
        }

        public void InitHelpProvider(HelpProvider provider)
        {
        }

        /// <summary>
        /// The handler fires on grid row adds and removals, on cell value changes, and on whatever
        /// the two sub-panels report.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            ucDQ_Scope.SubscribeToChangeData(handler);
            dgvDQ_Element.RowsAdded += handler.Invoke;
            dgvDQ_Element.RowsRemoved += handler.Invoke;
            ucLI_Lineage.SubscribeToChangeData(handler);

            dgvDQ_Element.CellValueChanged += handler.Invoke;
        }

        public DQ_DataQuality GetMetadata()
        {
            var dq = new DQ_DataQuality()
            {
                Scope = ucDQ_Scope.GetMetaData()
            };
            foreach (DataGridViewRow dr in dgvDQ_Element.Rows)
            {
                // The placeholder row for new entries holds no element and is skipped.
                if (dr.IsNewRow) continue;
                // Only the Tag is read back; the cell text is never parsed.
                dq.Report.Add(dr.Tag as DQ_Element);
            }

            dq.Lineage = ucLI_Lineage.GetMetaData();
            return dq;
        }

        public void SetMetadata(DQ_DataQuality dataQuality)
        {
            ucDQ_Scope.SetMetaData(dataQuality.Scope);
            // Clearing first keeps repeated loads from stacking rows; this also raises RowsRemoved
            // for subscribers.
            dgvDQ_Element.Rows.Clear();
            foreach (var dq in dataQuality.Report)
            {
                int index = dgvDQ_Element.Rows.Add(dq.ToString());
                dgvDQ_Element.Rows[index].Tag = dq;
            }

            ucLI_Lineage.SetMetaData(dataQuality.Lineage);
        }

        private void dgvDQ_Element_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var hti = e.RowIndex;
            if (hti < 0) return;
            if (e.ColumnIndex < 0) return;

            var oldRow = dgvDQ_Element.Rows[e.RowIndex];
            DataGridViewRow row = oldRow;
            // Clicking the placeholder row first adds a real row with empty text so the edit has a
            // row to land in; that row stays even if the dialog is cancelled, with a null Tag.
            if (row.IsNewRow)
            {
                row = dgvDQ_Element.Rows[dgvDQ_Element.Rows.Add(new object[] { "" })];
                dgvDQ_Element.ClearSelection();
                row.Selected = true;
            }
            DataGridViewCell ccell = row.Cells[e.ColumnIndex];
            elementPanel.SetMetadata(row.Tag as DQ_Element);
            DialogResult dr = tesNoForm.ShowDialog();
            // Any result other than OK leaves the row's Tag and text as they were.
            if (dr == DialogResult.OK)
            {
                row.Tag = elementPanel.GetMetadata();
                ccell.Value = row.Tag.ToString();
            }
        }
    }
}
