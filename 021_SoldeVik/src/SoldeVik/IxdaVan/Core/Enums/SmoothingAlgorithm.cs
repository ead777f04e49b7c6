/*
 * Names the two smoothing algorithms, BEZIER and BSPLINES. Each is tagged with localized display
 * and description keys from EnumRes.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SmoothingAlgorithm
    {
        /// <summary>
        /// BEZIER is value 0, so it is the default of an unassigned field.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SmoothingAlgorithm_BEZIER"), DescriptionLocalizable(typeof(EnumRes), "SmoothingAlgorithm_BEZIER_Description")]
        BEZIER,
        [DisplayNameLocalizable(typeof(EnumRes), "SmoothingAlgorithm_BSPLINES"), DescriptionLocalizable(typeof(EnumRes), "SmoothingAlgorithm_BSPLINES_Description")]
        BSPLINES
    }
}
