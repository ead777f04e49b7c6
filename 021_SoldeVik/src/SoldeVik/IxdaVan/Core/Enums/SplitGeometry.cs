/*
 * A three-way choice with no display attributes: split into parts, split into components, or don't
 * split.
 */
using System;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitGeometry
    {
        SPLIT_INTO_PARTS, 
        SPLIT_INTO_COMPONENTS,
        DONT_SPLIT
    }
}
