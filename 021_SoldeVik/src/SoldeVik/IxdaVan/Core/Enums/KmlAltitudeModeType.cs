/*
 * Three KML altitude modes as the int values 0 to 2. Each member names an EnumRes display-name key
 * and a matching key ending in _Description, with no icon. The values are explicit, so adding a
 * member elsewhere in the list does not renumber these.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlAltitudeModeType Enum

    /// <summary>
    /// Types of KML altitude modes
    /// </summary>
    [Serializable]
    public enum KmlAltitudeModeType
    {
        /// <summary>
        /// CLAMPED_TO_GROUND is 0 and so the default for an unset field.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_CLAMPED_TO_GROUND")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_CLAMPED_TO_GROUND_Description")]
        CLAMPED_TO_GROUND = 0,
        /// <summary>
        /// RELATIVE_TO_GROUND is 1, between the clamped and absolute modes.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_RELATIVE_TO_GROUND")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_RELATIVE_TO_GROUND_Description")]
        RELATIVE_TO_GROUND = 1,
        /// <summary>
        /// ABSOLUTE is 2, the highest value. A cast from an int outside 0 to 2 is not checked by
        /// the language.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_ABSOLUTE")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeModeType_ABSOLUTE_Description")]
        ABSOLUTE = 2,
    }

    #endregion KmlAltitudeModeType Enum
}
