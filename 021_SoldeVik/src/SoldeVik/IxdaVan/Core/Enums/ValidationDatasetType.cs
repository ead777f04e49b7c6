/*
 * Tells a Table (0) apart from a FeatureClass (1) as the dataset kind.
 */
using System;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum ValidationDatasetType
    {
        Table,
        FeatureClass
    }
}
