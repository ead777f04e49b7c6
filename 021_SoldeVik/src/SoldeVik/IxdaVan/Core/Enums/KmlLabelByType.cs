/*
 * How KML features get labels: not at all, by a field, or by layer. The choices are the int values
 * 0 to 2. Each member names EnumRes display-name keys and keys ending in _Description, with no
 * icon.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlLabelByType Enum

    /// <summary>
    /// Types of KML labeling
    /// </summary>
    [Serializable]
    public enum KmlLabelByType
    {
        /// <summary>
        /// DONT_LABEL is 0, so an unset value means no labeling.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_DONT_LABEL")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_DONT_LABEL_Description")]
        DONT_LABEL = 0,
        /// <summary>
        /// LABEL_BY_FIELD is 1. The enum stores which option applies, not which field is used.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_LABEL_BY_FIELD_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_LABEL_BY_FIELD")]
        LABEL_BY_FIELD = 1,
        /// <summary>
        /// LABEL_BY_LAYER is 2, the highest value.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_LABEL_BY_LAYER_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_LABEL_BY_LAYER")]
        LABEL_BY_LAYER = 2,
    }

    #endregion KmlLabelByType Enum
}
