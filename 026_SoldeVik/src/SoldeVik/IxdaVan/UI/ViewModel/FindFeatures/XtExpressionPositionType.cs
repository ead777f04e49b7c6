/*
 * Twelve positions an expression can hold: None, eight InGroup values (including Exact forms of
 * Start, Middle and End), and three NotInGroup values.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    [Serializable]
    public enum XtExpressionPositionType
    {
        None,
        InGroupSkip,
        InGroupStart,
        InGroupStartExact,
        InGroupMiddle,
        InGroupMiddleExact,
        InGroupEnd,
        InGroupEndExact,
        InGroupTake,
        NotInGroupStart,
        NotInGroupMiddle,
        NotInGroupEnd
    }
}
