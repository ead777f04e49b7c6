/*
 * Lists the two shape factors, THINNESS and CIRCULARITY. Each one carries a display-name key and a
 * description key from EnumRes so the choice can be shown in localized form.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum ShapeFactorType
    {
        /// <summary>
        /// THINNESS is declared first, so it has value 0 and is what an unset field of this type
        /// holds.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ShapeFactorType_THINNESS"), DescriptionLocalizable(typeof(EnumRes), "ShapeFactorType_THINNESS_Description")]
        THINNESS,
        [DisplayNameLocalizable(typeof(EnumRes), "ShapeFactorType_CIRCULARITY"), DescriptionLocalizable(typeof(EnumRes), "ShapeFactorType_CIRCULARITY_Description")]
        CIRCULARITY
    }
}
