/*
 * A two-value KML extrusion choice. Each member passes one EnumRes key to both its display-name
 * and description attributes, and no member has an icon.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlExtrudeType Enum

    /// <summary>
    /// Types of KML extrusion
    /// </summary>
    [Serializable]
    public enum KmlExtrudeType
    {
        /// <summary>
        /// EXTRUDE is 0, so an unset value means extrude rather than the opposite.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtrudeType_EXTRUDE")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtrudeType_EXTRUDE")]
        EXTRUDE = 0,
        /// <summary>
        /// DONT_EXTRUDE is 1, the only non-default value.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtrudeType_DONT_EXTRUDE")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlExtrudeType_DONT_EXTRUDE")]
        DONT_EXTRUDE = 1,
    }

    #endregion KmlExtrudeType Enum
}
