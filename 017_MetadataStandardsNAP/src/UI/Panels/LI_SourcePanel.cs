/*
 * A WinForms panel edits an LI_Source. SetMetadata keeps the source and fills the description box,
 * scale panel, reference system and citation text, and two grids of extents and process steps,
 * where each row's Tag holds its object and the cell shows its ToString text. The buttons and grid
 * cells open modal YesNoForm dialogs and write the result back only on OK. GetMetadata builds a
 * new LI_Source from the controls, the kept reference system and citation, and the row Tags.
 * SetMetadata must run before GetMetadata or any button click, because all of them read m_packed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class LI_SourcePanel : UserControl
    {
        /// <summary>
        /// Source given to SetMetadata; the reference system and citation dialogs replace those
        /// members here, and GetMetadata copies them from here because their text boxes are
        /// read-only.
        /// </summary>
        private LI_Source m_packed;
        private YesNoForm m_extentForm;
        /// <summary>
        /// Unlike the other dialogs, this panel and its form are rebuilt by InitXmlProcessStepForm
        /// on every process step cell click.
        /// </summary>
        private LI_ProcessStepPanel m_xmlProcessStepPanel;
        private YesNoForm m_xmlProcessStepForm;
        private MD_ReferenceSystemPanel m_referenceSystemPanel;
        private YesNoForm m_referenceSystemForm;
        private CI_CitationPanel m_citationPanel;
        private YesNoForm m_citationForm;
        private EX_ExtentPanel m_exExtentPanel;
        /// <summary>
        /// Builds the reference system, citation and extent dialogs once. Each dialog is sized from
        /// its panel's Size before the panel is docked to Fill.
        /// </summary>
        public LI_SourcePanel()
        {
            InitializeComponent();

            m_referenceSystemForm = new YesNoForm();
            m_referenceSystemPanel = new MD_ReferenceSystemPanel();
            m_referenceSystemForm.AddManageControl(m_referenceSystemPanel);
            m_referenceSystemForm.MaximizeBox = false;
            m_referenceSystemForm.ShowIcon = false;
            m_referenceSystemForm.HelpButton = true;
            m_referenceSystemForm.MinimizeBox = false;
            m_referenceSystemForm.SetSize(m_referenceSystemPanel.Size);
            m_referenceSystemPanel.Dock = DockStyle.Fill;

            m_citationForm = new YesNoForm();
            m_citationPanel = new CI_CitationPanel();
            m_citationForm.ShowIcon = false;
            m_citationForm.HelpButton = true;
            m_citationForm.AddManageControl(m_citationPanel);
            m_citationForm.MinimizeBox = false;
            m_citationForm.MaximizeBox = false;
            m_citationForm.SetSize(m_citationPanel.Size);
            m_citationPanel.Dock = DockStyle.Fill;

            m_extentForm = new YesNoForm();
            m_exExtentPanel = new EX_ExtentPanel();
            m_extentForm.HelpButton = true;
            m_extentForm.AddManageControl(m_exExtentPanel);
            m_extentForm.MinimizeBox = false;
            m_extentForm.MaximizeBox = false;
            m_extentForm.ShowIcon = false;
            m_extentForm.SetSize(m_exExtentPanel.Size);
            m_exExtentPanel.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Creates a new process step dialog and panel each time it is called. SetSize reads the
        /// panel's size before Dock = Fill can change it.
        /// </summary>
        private void InitXmlProcessStepForm()
        {
            m_xmlProcessStepForm = new YesNoForm();
            m_xmlProcessStepPanel = new LI_ProcessStepPanel();
            m_xmlProcessStepForm.AddManageControl(m_xmlProcessStepPanel);
            m_xmlProcessStepForm.MinimizeBox = false;
            m_xmlProcessStepForm.MaximizeBox = false;
            m_xmlProcessStepForm.ShowIcon = false;
            m_xmlProcessStepForm.HelpButton = true;
            m_xmlProcessStepForm.SetSize(m_xmlProcessStepPanel.Size);
            m_xmlProcessStepPanel.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Source, SourceReferenceSystem and SourceCitation must be non-null, since ToString is
        /// called on the last two. Both grids are cleared before refilling, so repeated calls do
        /// not stack rows.
        /// </summary>
        public void SetMetadata(LI_Source source)
        {
            m_packed = source;
            m_xDescriptionTextBox.Text = (string)m_packed.Description;
            m_xReferenceSystemTextBox.Text = m_packed.SourceReferenceSystem.ToString();
            m_xExtentDataGridView.Rows.Clear();

            m_xScalePanel.SetMetaData(m_packed.ScaleDenominator);
            
            m_xCitationTextBox.Text = m_packed.SourceCitation.ToString();

            foreach (EX_Extent exExtent in m_packed.SourceExtent)
            {
                // Rows.Add returns the index of the new row, which is then used to attach the
                // extent object to it.
                int index = m_xExtentDataGridView.Rows.Add(exExtent.ToString());
                m_xExtentDataGridView.Rows[index].Tag = exExtent;
            }
            m_xXmlProcessStepDataGridView.Rows.Clear();

            foreach (LI_ProcessStep processStep in m_packed.SourceStep)
            {
                int index = m_xXmlProcessStepDataGridView.Rows.Add(processStep.ToString());
                m_xXmlProcessStepDataGridView.Rows[index].Tag = processStep;
            }
        }
        /// <summary>
        /// The result is a new LI_Source; m_packed itself is not returned.
        /// </summary>
        public LI_Source GetMetadata()
        {
            LI_Source source = new LI_Source();
            source.Description = (NapString)m_xDescriptionTextBox.Text;
            source.SourceReferenceSystem = m_packed.SourceReferenceSystem;
            source.ScaleDenominator = m_xScalePanel.GetMetaData();
            source.SourceCitation = m_packed.SourceCitation;

            foreach (DataGridViewRow row in m_xExtentDataGridView.Rows)
            {
                // The grid's placeholder row for adding entries has no Tag, so it is skipped.
                if (row.IsNewRow == false)
                    source.SourceExtent.Add(row.Tag as EX_Extent);
            }
            foreach (DataGridViewRow row in m_xXmlProcessStepDataGridView.Rows)
            {
                if (row.IsNewRow == false)
                    source.SourceStep.Add(row.Tag as LI_ProcessStep);
            }
            return source;
        }
        /// <summary>
        /// Loads the current reference system into the panel. Cancel leaves m_packed and the text
        /// box unchanged.
        /// </summary>
        private void m_xSourceReferenceSystemButton_Click(object sender, EventArgs e)
        {
            m_referenceSystemPanel.SetMetadata(m_packed.SourceReferenceSystem);
            if (m_referenceSystemForm.ShowDialog() == DialogResult.OK)
            {
                m_packed.SourceReferenceSystem = m_referenceSystemPanel.GetMetadata();
                m_xReferenceSystemTextBox.Text = m_packed.SourceReferenceSystem.ToString();
            }
        }
        /// <summary>
        /// Same flow as the reference system button, applied to the citation.
        /// </summary>
        private void m_xCitationButton_Click(object sender, EventArgs e)
        {
            m_citationPanel.SetMetadata(m_packed.SourceCitation);
            if (m_citationForm.ShowDialog() == DialogResult.OK)
            {
                m_packed.SourceCitation = m_citationPanel.GetMetadata(); ;
                m_xCitationTextBox.Text = m_packed.SourceCitation.ToString();
            }
        }
        #region DataGridViews

        private void m_xExtentDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indices come from header clicks, which open nothing.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewRow row = m_xExtentDataGridView.Rows[e.RowIndex];
            // A click on the placeholder row first adds a real row with an empty EX_Extent,
            // selects it, and then edits that row. If the dialog is cancelled, that row stays with
            // a blank cell and an empty extent, and GetMetadata includes it.
            if (row.IsNewRow)
            {
                row = m_xExtentDataGridView.Rows[m_xExtentDataGridView.Rows.Add("")];
                row.Tag = new EX_Extent();
                m_xExtentDataGridView.ClearSelection();
                row.Selected = true;
            }

            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            m_exExtentPanel.SetMetadata(row.Tag as EX_Extent);
            if (m_extentForm.ShowDialog() == DialogResult.OK)
            {
                row.Tag = m_exExtentPanel.GetMetadata();
                // The cell text is refreshed from the new object, so the grid shows what
                // GetMetadata will return.
                cell.Value = row.Tag.ToString();
            }
        }
        /// <summary>
        /// Same flow as the extent grid, except that the dialog is rebuilt first, even for header
        /// clicks that return at once.
        /// </summary>
        private void m_xXmlProcessStepDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            InitXmlProcessStepForm();

            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewRow row = m_xXmlProcessStepDataGridView.Rows[e.RowIndex];
            if (row.IsNewRow)
            {
                row = m_xXmlProcessStepDataGridView.Rows[m_xXmlProcessStepDataGridView.Rows.Add("")];
                row.Tag = new LI_ProcessStep();
                m_xXmlProcessStepDataGridView.ClearSelection();
                row.Selected = true;
            }

            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            m_xmlProcessStepPanel.SetMetadata(row.Tag as LI_ProcessStep);
            if (m_xmlProcessStepForm.ShowDialog() == DialogResult.OK)
            {
                row.Tag = m_xmlProcessStepPanel.GetMetadata();
                cell.Value = row.Tag.ToString();
            }
        }
        #endregion
    }
}
