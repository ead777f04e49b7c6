/*
 * Image format for KML output, with PNG at 0 and JPEG at 1. Each member has an icon key from the
 * SoldeVik_ExportKML_ family. It also names EnumRes display-name keys and keys ending in
 * _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KmlImageType Enum

    /// <summary>
    /// Types of KML images
    /// </summary>
    [Serializable]
    public enum KmlImageType
    {
        /// <summary>
        /// PNG is 0, so it is the format used when none is set.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImageType_PNG_Description")]
        [IconResourceKey("SoldeVik_ExportKML_PNG")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImageType_PNG")]
        PNG = 0,
        /// <summary>
        /// JPEG is 1, the only other format value.
        /// </summary>
        [IconResourceKey("SoldeVik_ExportKML_JPEG")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImageType_JPEG")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlImageType_JPEG_Description")]
        JPEG = 1,
    }

    #endregion KmlImageType Enum
}
