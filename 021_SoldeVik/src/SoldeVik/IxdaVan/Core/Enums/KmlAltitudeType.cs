/*
 * Chooses where a KML altitude comes from: none, the Z coordinate, a field, or a value. The
 * choices are the int values 0 to 3. Each member names an EnumRes display-name key and a key
 * ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlAltitudeType Enum

    /// <summary>
    /// Types of KML altitude sources
    /// </summary>
    [Serializable]
    public enum KmlAltitudeType
    {
        /// <summary>
        /// NO_ALTITUDE is 0, so the default is the no-altitude choice.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_NO_ALTITUDE_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_NO_ALTITUDE")]
        NO_ALTITUDE = 0,
        /// <summary>
        /// Z_COORDINATE is 1.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_Z_COORDINATE_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_Z_COORDINATE")]
        Z_COORDINATE = 1,
        /// <summary>
        /// FIELD is 2. The enum carries only this choice, not the name of the field.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_FIELD_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_FIELD")]
        FIELD = 2,
        /// <summary>
        /// VALUE is 3, the last member. As with FIELD, the number itself is not part of the enum.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_VALUE")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeType_VALUE_Description")]
        VALUE = 3,
    }

    #endregion KmlAltitudeType Enum
}
