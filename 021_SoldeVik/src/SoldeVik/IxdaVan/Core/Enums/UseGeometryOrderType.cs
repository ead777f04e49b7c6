/*
 * Toggles whether geometry order is used: USE_ORDER or DONT_USE_ORDER. Each member is tagged with
 * localized keys from EnumRes.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum UseGeometryOrderType
    {
        /// <summary>
        /// USE_ORDER is value 0, so it is the default setting.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "UseGeometryOrderType_USE_ORDER_Description"), DescriptionLocalizable(typeof(EnumRes), "UseGeometryOrderType_USE_ORDER")]
        USE_ORDER,
        [DisplayNameLocalizable(typeof(EnumRes), "UseGeometryOrderType_DONT_USE_ORDER_Description"), DescriptionLocalizable(typeof(EnumRes), "UseGeometryOrderType_DONT_USE_ORDER")]
        DONT_USE_ORDER
    }  
}
