/*
 * A two-value choice on whether KML output gets additional attributes, with no icon key. Each
 * member holds a pair of EnumRes keys: a base key and the base plus _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlAddAdditionalAttributesType Enum

    /// <summary>
    /// Types of adding additional attributes to KML
    /// </summary>
    [Serializable]
    public enum KmlAddAdditionalAttributesType
    {
        /// <summary>
        /// ADD_ADDITIONAL_ATTRIBUTES is 0, so the default adds them. Here, unlike the none-style
        /// members at 0 in other enums, a value of 0 is not the off choice.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAddAdditionalAttributesType_ADD_ADDITIONAL_ATTRIBUTES_Description")]
        ADD_ADDITIONAL_ATTRIBUTES = 0,
        /// <summary>
        /// DONT_ADD_ADDITIONAL_ATTRIBUTES is 1, the opt-out member.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlAddAdditionalAttributesType_DONT_ADD_ADDITIONAL_ATTRIBUTES")]
        DONT_ADD_ADDITIONAL_ATTRIBUTES = 1,
    }

    #endregion KmlAddAdditionalAttributesType Enum
}
