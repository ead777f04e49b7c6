/*
 * Offers the two simplification algorithms, POINT_REMOVE and BEND_SIMPLIFY. Each carries localized
 * name and description keys from EnumRes and an icon resource key, so a picker can show text and
 * an image.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SimplificationAlgorithm
    {
        /// <summary>
        /// POINT_REMOVE gets value 0 from its position, so default(SimplificationAlgorithm) selects
        /// it. Inserting a member above it would shift every numeric value.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SimplificationAlgorithm_POINT_REMOVE"), IconResourceKey("SoldeVik_Simplify_PointRemove"), DescriptionLocalizable(typeof(EnumRes), "SimplificationAlgorithm_POINT_REMOVE_Description")]
        POINT_REMOVE,
        [DisplayNameLocalizable(typeof(EnumRes), "SimplificationAlgorithm_BEND_SIMPLIFY"), IconResourceKey("SoldeVik_Simplify_BendSimplify"), DescriptionLocalizable(typeof(EnumRes), "SimplificationAlgorithm_BEND_SIMPLIFY_Description")]
        BEND_SIMPLIFY,
    }
}
