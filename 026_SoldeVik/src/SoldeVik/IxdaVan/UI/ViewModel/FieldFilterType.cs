/*
 * Bit flags for filtering fields. All combines every flag except Selected, giving 1 + 4 + 8 + 16 +
 * 32 = 61.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [Flags]
    public enum FieldFilterType
    {
        None = 0,
        Visible = 1 << 0,
        Selected = 1 << 1,
        Numeric = 1 << 2,
        Date = 1 << 3,
        Text = 1 << 4,
        Other = 1 << 5,
        All = Visible | Numeric | Date | Text | Other
    }
}
