/*
 * Selects what polygons are split by: a feature layer or a graphics layer. Each member carries
 * EnumRes text keys.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitPolygonsMethod
    {
        /// <summary>
        /// Numbering starts at 1, so default(SplitPolygonsMethod), which is 0, matches neither
        /// member. An unset field therefore holds a value that no member names.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolygonsMethod_BY_FEATURE_LAYER"), DescriptionLocalizable(typeof(EnumRes), "SplitPolygonsMethod_BY_FEATURE_LAYER")]
        BY_FEATURE_LAYER = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolygonsMethod_BY_GRAPHICS_LAYER"), DescriptionLocalizable(typeof(EnumRes), "SplitPolygonsMethod_BY_GRAPHICS_LAYER")]
        BY_GRAPHICS_LAYER = 2
    }
}
