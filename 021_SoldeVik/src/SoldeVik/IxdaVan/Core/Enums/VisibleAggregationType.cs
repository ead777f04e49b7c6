/*
 * Bit flags for aggregations, combined with |; for example Count | Sum = 0x4 | 0x8 = 0xC, and None
 * (0) sets no bit.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using System;

    [Flags, Serializable]
    public enum VisibleAggregationType
    {
        None = 0,
        First = 0x1,
        Last = 0x2,
        Count = 0x4,
        Sum = 0x8,
        Avg = 0x10,
        Min = 0x20,
        Max = 0x40,
        Var = 0x80,
        StDev = 0x100
    }
}
