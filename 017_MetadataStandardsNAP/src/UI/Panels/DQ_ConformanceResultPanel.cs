/*
 * Edits a conformance result: SetMetadata copies its explanation, specification text and pass flag
 * into the controls, the "..." button edits the specification in a modal citation dialog, and
 * GetMetadata builds a new result from the stored specification and the current control values.
 * SetMetadata must run before the button or GetMetadata, since both read the stored result.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class DQ_ConformanceResultPanel : UserControl
    {
        DQ_ConformanceResult conformanceResult;
        CI_CitationPanel citationPanel;
        YesNoForm citationForm;

        public DQ_ConformanceResultPanel()
        {
            InitializeComponent();

            // The dialog and its citation panel are built once here and reused on every button
            // click.
            citationForm = new YesNoForm();
            citationPanel = new CI_CitationPanel();
            citationForm.SetSize(citationPanel.Size);
            citationForm.HelpButton = true;
            citationForm.ShowIcon = false;
            citationForm.MaximizeBox = false;
            citationForm.MinimizeBox = false;
            citationPanel.Dock = DockStyle.Fill;
            citationForm.AddManageControl(citationPanel);
        }

        public void SetMetadata(DQ_ConformanceResult result)
        {
            conformanceResult = result;
            explanationTextBox.Text = (string)conformanceResult.Explanation;
            specificationTextBox.Text = conformanceResult.Specification.ToString();
            passCheckBox.Checked = (Boolean)conformanceResult.Pass;
        }

        public DQ_ConformanceResult GetMetadata()
        {
            // Explanation and pass come from the controls; the specification comes from the stored
            // result, which the dialog may have replaced.
            return new DQ_ConformanceResult()
            {
                Specification = conformanceResult.Specification,
                Explanation = (NapString)explanationTextBox.Text,
                Pass = new NapBoolean(passCheckBox.Checked)
            };
        }

        private void specificationButton_Click(object sender, EventArgs e)
        {
            citationPanel.SetMetadata(conformanceResult.Specification);
            if (citationForm.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result writes the edited citation back and refreshes the read-only
                // text box.
                conformanceResult.Specification = citationPanel.GetMetadata();
                specificationTextBox.Text = conformanceResult.Specification.ToString();
            }
        }
    }
}
