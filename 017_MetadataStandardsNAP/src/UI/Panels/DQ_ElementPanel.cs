using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Panel for the DQ_Element metadata type: the kind of quality element, the measure's and the evaluation
    /// method's descriptions; the element's other values are kept as they were set
    /// </summary>
    public class DQ_ElementPanel : UserControl
    {
        private static readonly Type[] ElementTypes =
            {
                typeof(DQ_CompletenessCommission), typeof(DQ_CompletenessOmission), typeof(DQ_ConceptualConsistency),
                typeof(DQ_DomainConsistency), typeof(DQ_FormatConsistency), typeof(DQ_TopologicalConsistency),
                typeof(DQ_AbsoluteExternalPositionalAccuracy), typeof(DQ_GriddedDataPositionalAccuracy),
                typeof(DQ_RelativeInternalPositionalAccuracy), typeof(DQ_AccuracyOfATimeMeasurement),
                typeof(DQ_TemporalConsistency), typeof(DQ_ThematicClassificationCorrectness),
                typeof(DQ_NonQuantitativeAttributeAccuracy), typeof(DQ_QuantitativeAttributeAccuracy),
            };

        private DQ_Element _element;
        private ComboBox _type;
        private Label _labelMeasure;
        private TextBox _measureDescription;
        private Label _labelEvaluation;
        private TextBox _evaluationMethodDescription;

        public DQ_ElementPanel()
        {
            InitializeComponent();
            foreach (Type type in ElementTypes)
                _type.Items.Add(type.Name);
            _type.SelectedIndex = 0;
        }

        public void SetMetadata(DQ_Element data)
        {
            _element = data;
            _type.SelectedIndex = data == null ? 0 : Math.Max(0, Array.IndexOf(ElementTypes, data.GetType()));
            _measureDescription.Text = data == null ? string.Empty : (string)data.MeasureDescription;
            _evaluationMethodDescription.Text = data == null ? string.Empty : (string)data.EvaluationMethodDescription;
        }

        public DQ_Element GetMetadata()
        {
            DQ_Element data = (DQ_Element)Activator.CreateInstance(ElementTypes[_type.SelectedIndex]);
            if (_element != null)
            {
                data.NameOfMeasure = _element.NameOfMeasure;
                data.MeasureIdentification = _element.MeasureIdentification;
                data.EvaluationMethodType = _element.EvaluationMethodType;
                data.EvaluationProcedure = _element.EvaluationProcedure;
                data.DateTime = _element.DateTime;
                data.QResult = _element.QResult;
                data.CResult = _element.CResult;
            }
            data.MeasureDescription = _measureDescription.Text;
            data.EvaluationMethodDescription = _evaluationMethodDescription.Text;
            return data;
        }

        private void InitializeComponent()
        {
            this._type = new ComboBox();
            this._labelMeasure = new Label();
            this._measureDescription = new TextBox();
            this._labelEvaluation = new Label();
            this._evaluationMethodDescription = new TextBox();
            this.SuspendLayout();
            this._type.DropDownStyle = ComboBoxStyle.DropDownList;
            this._type.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._type.Location = new System.Drawing.Point(3, 3);
            this._type.Size = new System.Drawing.Size(344, 21);
            this._labelMeasure.AutoSize = true;
            this._labelMeasure.Location = new System.Drawing.Point(3, 30);
            this._labelMeasure.Text = "Measure description";
            this._measureDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._measureDescription.Location = new System.Drawing.Point(3, 46);
            this._measureDescription.Size = new System.Drawing.Size(344, 20);
            this._labelEvaluation.AutoSize = true;
            this._labelEvaluation.Location = new System.Drawing.Point(3, 69);
            this._labelEvaluation.Text = "Evaluation method description";
            this._evaluationMethodDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._evaluationMethodDescription.Location = new System.Drawing.Point(3, 85);
            this._evaluationMethodDescription.Size = new System.Drawing.Size(344, 20);
            this.Controls.Add(this._type);
            this.Controls.Add(this._labelMeasure);
            this.Controls.Add(this._measureDescription);
            this.Controls.Add(this._labelEvaluation);
            this.Controls.Add(this._evaluationMethodDescription);
            this.Size = new System.Drawing.Size(350, 110);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
