using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>
    /// Represents single line or single column cell in report
    /// </summary>
    public class ReportItem
    {
        /// <summary>
        /// Context object - <see cref="ReportFeature">ReportFeature</see>  or <see cref="Report">Report</see> instance for script template item 
        /// </summary>
        private readonly object _Context;

        /// <summary>
        /// Template for current report item
        /// </summary>
        private readonly ItemTemplate _Template;

        /// <summary>
        /// Field for <see cref="State"/> property
        /// </summary>
        private ItemState _State;        

        /// <summary>
        /// Field for <see cref="Rect"/> property
        /// </summary>
        private Rect _Rect;

        /// <summary>
        /// Field for <see cref="Value"/> property
        /// </summary>
        private object _Value;

        public ReportItem() { }


        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="template">Template for current report item</param>
        /// <param name="left">Position from left</param>
        /// <param name="offset">Offset from top</param>
        /// <param name="context">Context object - ReportFeature or Report for script template item</param>
        public ReportItem(ItemTemplate template, double left, double offset, object context)
        {
            _Context = context;
            _Template = template;
            Rect = Template.Rect.Offset(left, offset);
            UpdateValue();
        }

        #region Internal members

        /// <summary>
        /// Select report features for item
        /// </summary>
        /// <returns>Array of report features</returns>
        internal ReportFeature[] GetFeatures()
        {
            var reportFeature = _Context as ReportFeature;
            if (reportFeature != null) return new[] { reportFeature };
            var report = _Context as Report;
            return report != null ? report.Features : new ReportFeature[0];
        }

        /// <summary>
        /// Item template
        /// </summary>
        internal ItemTemplate Template => _Template;

        #endregion

        /// <summary>
        /// Item state
        /// </summary>
        public ItemState State { get { return _State; } set { _State = value; } }
        
        /// <summary>
        /// Rectangle for text item in <see cref="Report">Report</see> design
        /// </summary>
        public Rect Rect
        {
            get { return _Rect; }
            set { _Rect = value; }
        }

        /// <summary>
        /// Item value (cell)
        /// </summary>
        public object Value { get { return _Value; } set { _Value = value; } }

        #region Public members

        /// <summary>
        /// Update item text
        /// </summary>
        public void UpdateValue()
        {
            var template = Template;
            string val;
            var scriptTemplate = template as Script;
            var fieldTemplate = template as Field;
            var labelTemplate = template as Label;
            if (scriptTemplate != null)
                val = ScriptEvaluator.ExpandScript(scriptTemplate, _Context);
            else if (fieldTemplate != null)
                val = ScriptEvaluator.ResolveFieldValue(fieldTemplate.FieldName, _Context);
            else if (labelTemplate != null)
                val = labelTemplate.Text;
            else
                val = "";
            Value = val;
        }

        #endregion
    }
}
