/*
 * Names one of two fixed KML parameters, name or description, as the int values 0 and 1. Each
 * member is linked to two EnumRes keys, one of which ends in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlFixedParameterType Enum

    /// <summary>
    /// Types of KML fixed parameters
    /// </summary>
    [Serializable]
    public enum KmlFixedParameterType
    {
        /// <summary>
        /// NAME is 0 and therefore the default.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlFixedParameterType_NAME_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlFixedParameterType_NAME")]
        NAME = 0,
        /// <summary>
        /// DESCRIPTION is 1. The member name is separate from the DescriptionLocalizable attribute
        /// that sits on it.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlFixedParameterType_DESCRIPTION_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlFixedParameterType_DESCRIPTION")]
        DESCRIPTION = 1,
    }

    #endregion KmlFixedParameterType Enum
}
