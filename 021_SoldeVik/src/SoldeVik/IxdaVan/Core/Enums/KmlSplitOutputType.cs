/*
 * Sets whether KML output is split: not at 0, or by folders at 1. Each member names EnumRes
 * display-name keys and keys ending in _Description, with no icon.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlSplitOutputType Enum

    /// <summary>
    /// Types of KML output splitting
    /// </summary>
    [Serializable]
    public enum KmlSplitOutputType
    {
        /// <summary>
        /// DONT_SPLIT is 0, so the default is the no-split choice.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlSplitOutputType_DONT_SPLIT")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlSplitOutputType_DONT_SPLIT_Description")]
        DONT_SPLIT = 0,
        /// <summary>
        /// SPLIT_BY_FOLDERS is 1, the only other value.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlSplitOutputType_SPLIT_BY_FOLDERS_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlSplitOutputType_SPLIT_BY_FOLDERS")]
        SPLIT_BY_FOLDERS = 1,
    }

    #endregion KmlSplitOutputType Enum
}
