/*
 * Selects one of three IDW algorithm variants as the int values 0 to 2. Each member is tagged with
 * an icon key. It also has a single EnumRes key shared by its display-name and description
 * attributes.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region IDWAlgorithmType Enum

    /// <summary>
    /// Types of IDW algorithms
    /// </summary>
    [Serializable]
    public enum IDWAlgorithmType
    {
        /// <summary>
        /// IDW_SIMPLE is 0, the default for an unset field of this type.
        /// </summary>
        [IconResourceKey("SoldeVik_IDWAlgorithmType_SIMPLE")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_SIMPLE")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_SIMPLE")]
        IDW_SIMPLE = 0,
        /// <summary>
        /// Member names carry an IDW_ prefix that the resource keys leave out. The keys are
        /// separate strings, so renaming a member does not change its keys.
        /// </summary>
        [IconResourceKey("SoldeVik_IDWAlgorithmType_INTER")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_LINEAR_INTERPOLATE")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_LINEAR_INTERPOLATE")]
        IDW_LINEAR_INTERPOLATE = 1,
        /// <summary>
        /// IDW_LINEAR_APPROXIMATE is 2. Its icon key ends in APPROX rather than the full member
        /// suffix.
        /// </summary>
        [IconResourceKey("SoldeVik_IDWAlgorithmType_APPROX")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_LINEAR_APPROXIMATE")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IDWAlgorithmType_LINEAR_APPROXIMATE")]
        IDW_LINEAR_APPROXIMATE = 2,
    }

    #endregion IDWAlgorithmType Enum
}
