/*
 * Two spacing sizes, Compact (0) and Standard (1), with no display metadata.
 */
using System;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum VerticalSpacesSizeType
    {
        Compact, Standard
    }
}
