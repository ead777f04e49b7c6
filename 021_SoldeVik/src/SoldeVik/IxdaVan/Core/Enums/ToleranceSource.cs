/*
 * Says whether a tolerance is a constant or is read from a field. Each member has EnumRes text
 * keys.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum ToleranceSource
    {
        /// <summary>
        /// CONSTANT is value 0 and FIELD is 1, by position.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ToleranceSource_CONSTANT"), DescriptionLocalizable(typeof(EnumRes), "ToleranceSource_CONSTANT")]
        CONSTANT,
        [DisplayNameLocalizable(typeof(EnumRes), "ToleranceSource_FIELD"), DescriptionLocalizable(typeof(EnumRes), "ToleranceSource_FIELD")]
        FIELD
    }
}
