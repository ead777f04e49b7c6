/*
 * Picks the vector data source, a layer or graphics, with EnumRes text keys on each member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum VectorDataSourceType
    {
        /// <summary>
        /// LAYER is value 0 and GRAPHICS is 1, so an unset field means LAYER.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "VectorDataSourceType_LAYER"), DescriptionLocalizable(typeof(EnumRes), "VectorDataSourceType_LAYER")]
        LAYER,
        [DisplayNameLocalizable(typeof(EnumRes), "VectorDataSourceType_GRAPHICS"), DescriptionLocalizable(typeof(EnumRes), "VectorDataSourceType_GRAPHICS")]
        GRAPHICS
    }
}
