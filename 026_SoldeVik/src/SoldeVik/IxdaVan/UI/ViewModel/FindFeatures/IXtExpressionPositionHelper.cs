/*
 * Reports where an expression sits at a given level, and whether that position is last.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public interface IXtExpressionPositionHelper
    {
        XtExpressionPositionType GetExpressionPosition(XtExpression expression, int level);
        bool IsPositionLast(XtExpression expression, int level);
    }
}
