/*
 * Names nine feature types with explicit values, each carrying only a localized display-name key
 * from EnumRes.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum XtFeatureType
    {
        /// <summary>
        /// Values are explicit and skip 2 through 6, and 0 belongs to no member. Casting an
        /// arbitrary integer can therefore give an unnamed value, which Enum.IsDefined can detect.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_Simple_DisplayName")]
        Simple = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_SimpleJunction_DisplayName")]
        SimpleJunction = 7,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_SimpleEdge_DisplayName")]
        SimpleEdge = 8,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_ComplexJunction_DisplayName")]
        ComplexJunction = 9,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_ComplexEdge_DisplayName")]
        ComplexEdge = 10,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_Annotation_DisplayName")]
        Annotation = 11,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_CoverageAnnotation_DisplayName")]
        CoverageAnnotation = 12,
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_Dimension_DisplayName")]
        Dimension = 13,
        /// <summary>
        /// The resource key is a literal string, so it stays as written whatever the member is
        /// called. Renaming RasterCatalogItem leaves the key untouched.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "FeatureType_RasterCatalog_DisplayName")]
        RasterCatalogItem = 14
    }
}
