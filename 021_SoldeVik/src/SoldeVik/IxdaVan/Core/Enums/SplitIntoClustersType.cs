/*
 * A two-state choice, SPLIT (0) or DONT_SPLIT (1), carried without display metadata.
 */
using System;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitIntoClustersType
    {
        SPLIT, DONT_SPLIT
    }
}
