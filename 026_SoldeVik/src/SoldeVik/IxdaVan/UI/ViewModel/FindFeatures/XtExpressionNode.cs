/*
 * Wraps one XtExpression as a node and gives it a text form: ToString returns the expression's own
 * text, falling back to an empty string when the expression is null or its ToString yields null.
 */
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public sealed class XtExpressionNode : XtNode
    {
        private readonly XtExpression _expression;
        public XtExpressionNode(XtExpression expression)
        {
            _expression = expression;
        }

        public XtExpression Expression
        {
            get { return _expression; }
        }

        public override string ToString()
        {
            XtExpression expression = Expression;
            string ret = expression != null ? expression.ToString() : null;
            if (ret == null)
            {
                ret = string.Empty;
            }

            return ret;
        }
    }
}
