/*
 * Source of KML time values: none, one field, two fields, or per layer. The choices are the int
 * values 0 to 3. Each member names an EnumRes display-name key and a key ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlTimeType Enum

    /// <summary>
    /// Types of KML time sources
    /// </summary>
    [Serializable]
    public enum KmlTimeType
    {
        /// <summary>
        /// NO_TIME is 0, the default for an unset value.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_NO_TIME")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_NO_TIME_Description")]
        NO_TIME = 0,
        /// <summary>
        /// ONE_TIME_FIELD is 1 and TWO_TIME_FIELDS is 2, so for these two the value equals the
        /// number of time fields.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_ONE_TIME_FIELD_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_ONE_TIME_FIELD")]
        ONE_TIME_FIELD = 1,
        /// <summary>
        /// TWO_TIME_FIELDS records only that two fields are used and holds none of their names.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_TWO_TIME_FIELDS")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_TWO_TIME_FIELDS_Description")]
        TWO_TIME_FIELDS = 2,
        /// <summary>
        /// TIME_BY_LAYER is 3, the highest value. Any int above it cast to this type is undefined.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_TIME_BY_LAYER")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlTimeType_TIME_BY_LAYER_Description")]
        TIME_BY_LAYER = 3,
    }

    #endregion KmlTimeType Enum
}
