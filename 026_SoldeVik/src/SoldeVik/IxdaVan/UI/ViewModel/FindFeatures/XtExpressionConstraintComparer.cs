/*
 * Orders EnumUIItem entries that wrap XtExpressionConstraint values, through the non-generic
 * IComparer. Nulls, and objects of any other type, come first. The Where item precedes every other
 * constraint, and the rest sort by ordinal display name.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    using System.Collections;

    public sealed class XtExpressionConstraintComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var a = x as UI.Common.EnumUIItem<XtExpressionConstraint>;
            var b = y as UI.Common.EnumUIItem<XtExpressionConstraint>;

            if (a == null && b == null)
            {
                return 0;
            }
            else if (a == null)
            {
                return -1;
            }
            else if (b == null)
            {
                return 1;
            }
            else if (object.ReferenceEquals(a, b) ||
                a.RealValue == b.RealValue)
            {
                return 0;
            }
            else if (a.RealValue == XtExpressionConstraint.Where)
            {
                return int.MinValue;
            }
            else if (b.RealValue == XtExpressionConstraint.Where)
            {
                return 1;
            }

            // Example: for display names "Crosses" and "Touches", 'C' (67) minus 'T' (84) is
            // negative, so Crosses sorts first.
            return string.CompareOrdinal(a.DisplayName, b.DisplayName);
        }
    }
}
