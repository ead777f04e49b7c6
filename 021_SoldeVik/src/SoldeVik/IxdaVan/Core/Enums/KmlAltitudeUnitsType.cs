/*
 * KML altitude units as two int values, with meters at 0 and feet at 1. Each member names an
 * EnumRes display-name key and a key ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlAltitudeUnitsType Enum

    /// <summary>
    /// Types of KML altitude units
    /// </summary>
    [Serializable]
    public enum KmlAltitudeUnitsType
    {
        /// <summary>
        /// METERS is 0, so meters is the unit when nothing is set.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeUnitsType_METERS_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeUnitsType_METERS")]
        METERS = 0,
        /// <summary>
        /// FEET is 1. No conversion happens here; for reference, 1 ft equals 0.3048 m.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeUnitsType_FEET")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAltitudeUnitsType_FEET_Description")]
        FEET = 1,
    }

    #endregion KmlAltitudeUnitsType Enum
}
