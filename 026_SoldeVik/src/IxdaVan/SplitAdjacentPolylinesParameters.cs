/*
 * Holds the settings for splitting adjacent polylines: the split method and the two field names it
 * uses.
 */
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
    internal sealed class SplitAdjacentPolylinesParameters : FeatureConversionParameters
    {
        public SplitAdjacentPolylinesMethod SplitMethod { get; set; }
        public string PrimaryFieldName { get; set; }
        public string SecondaryFieldName { get; set; }
    }
}
