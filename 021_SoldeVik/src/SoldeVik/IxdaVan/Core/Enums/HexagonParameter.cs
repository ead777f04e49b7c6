/*
 * Chooses which measure of a hexagon a size value stands for, as the int values 0 to 2. Each
 * member carries an icon key from the SoldeVik_CreateFishnet_ family. It also passes one EnumRes
 * key to both its display-name and description attributes.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region HexagonParameter Enum

    /// <summary>
    /// Types of hexagon parameters
    /// </summary>
    [Serializable]
    public enum HexagonParameter
    {
        /// <summary>
        /// EDGE_LENGTH is 0, so it is the default when nothing is set.
        /// </summary>
        [IconResourceKey("SoldeVik_CreateFishnet_EDGE_LENGTH")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_EDGE_LENGTH")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_EDGE_LENGTH")]
        EDGE_LENGTH = 0,
        /// <summary>
        /// INSCRIBED_CIRCLE_RADIUS is 1. Like its siblings, it uses the same resource key string
        /// for both attributes.
        /// </summary>
        [IconResourceKey("SoldeVik_CreateFishnet_INSCRIBED_CIRCLE_RADIUS")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_INSCRIBED_CIRCLE_RADIUS")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_INSCRIBED_CIRCLE_RADIUS")]
        INSCRIBED_CIRCLE_RADIUS = 1,
        /// <summary>
        /// AREA is 2, the last and highest value.
        /// </summary>
        [IconResourceKey("SoldeVik_CreateFishnet_AREA")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_AREA")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HexagonParameter_AREA")]
        AREA = 2,
    }

    #endregion HexagonParameter Enum
}
