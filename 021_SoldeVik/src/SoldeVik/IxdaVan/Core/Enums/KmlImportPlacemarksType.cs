/*
 * Sets whether KML import takes only visible placemarks or all of them, as the int values 0 and 1.
 * Each member names two EnumRes keys, one ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlImportPlacemarksType Enum

    /// <summary>
    /// Types of KML placemark import
    /// </summary>
    [Serializable]
    public enum KmlImportPlacemarksType
    {
        /// <summary>
        /// VISIBLE_PLACEMARKS_ONLY is 0, so an unset value picks the narrower set of placemarks.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImportPlacemarksType_VISIBLE_PLACEMARKS_ONLY")]
        VISIBLE_PLACEMARKS_ONLY = 0,
        /// <summary>
        /// ALL_PLACEMARKS is 1.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImportPlacemarksType_ALL_PLACEMARKS_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImportPlacemarksType_ALL_PLACEMARKS")]
        ALL_PLACEMARKS = 1,
    }

    #endregion KmlImportPlacemarksType Enum
}
