/*
 * Names where a spatial reference comes from: the active map, a layer, or a custom definition.
 */
using System;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SpatialReferenceSource
    {
        ActiveMap,
        Layer,
        Custom
    }
}
