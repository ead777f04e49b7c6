using System.Windows.Forms;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Panel for the LI_ProcessStep metadata type: description, rationale and date; the step's processors and
    /// sources are kept as they were set
    /// </summary>
    public class LI_ProcessStepPanel : UserControl
    {
        private LI_ProcessStep _step = new LI_ProcessStep();
        private Label _labelDescription;
        private TextBox _description;
        private Label _labelRationale;
        private TextBox _rationale;
        private Label _labelDateTime;
        private TextBox _dateTime;

        public LI_ProcessStepPanel()
        {
            InitializeComponent();
        }

        public void SetMetadata(LI_ProcessStep data)
        {
            _step = data ?? new LI_ProcessStep();
            _description.Text = _step.Description;
            _rationale.Text = _step.Rationale;
            _dateTime.Text = _step.DateTime == null ? string.Empty : _step.DateTime.ToString();
        }

        public LI_ProcessStep GetMetadata()
        {
            LI_ProcessStep data = new LI_ProcessStep
                                      {
                                          Description = _description.Text,
                                          Rationale = _rationale.Text,
                                          DateTime = new NapDateTime(_dateTime.Text),
                                      };
            data.Processor.AddRange(_step.Processor);
            data.Source.AddRange(_step.Source);
            return data;
        }

        private void InitializeComponent()
        {
            this._labelDescription = new Label();
            this._description = new TextBox();
            this._labelRationale = new Label();
            this._rationale = new TextBox();
            this._labelDateTime = new Label();
            this._dateTime = new TextBox();
            this.SuspendLayout();
            this._labelDescription.AutoSize = true;
            this._labelDescription.Location = new System.Drawing.Point(3, 0);
            this._labelDescription.Text = "Description";
            this._description.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._description.Location = new System.Drawing.Point(3, 16);
            this._description.Size = new System.Drawing.Size(344, 20);
            this._labelRationale.AutoSize = true;
            this._labelRationale.Location = new System.Drawing.Point(3, 39);
            this._labelRationale.Text = "Rationale";
            this._rationale.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._rationale.Location = new System.Drawing.Point(3, 55);
            this._rationale.Size = new System.Drawing.Size(344, 20);
            this._labelDateTime.AutoSize = true;
            this._labelDateTime.Location = new System.Drawing.Point(3, 78);
            this._labelDateTime.Text = "Date";
            this._dateTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._dateTime.Location = new System.Drawing.Point(3, 94);
            this._dateTime.Size = new System.Drawing.Size(344, 20);
            this.Controls.Add(this._labelDescription);
            this.Controls.Add(this._description);
            this.Controls.Add(this._labelRationale);
            this.Controls.Add(this._rationale);
            this.Controls.Add(this._labelDateTime);
            this.Controls.Add(this._dateTime);
            this.Size = new System.Drawing.Size(350, 117);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
