/*
 * A two-value choice on creating KML folders: no folders at 0, or folders by field at 1. Each
 * member names an EnumRes display key and a key ending in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    /// <summary>
    /// Types of KML folder creation
    /// </summary>
    [Serializable]
    public enum KmlFoldersType
    {
        /// <summary>
        /// DONT_CREATE_FOLDERS is 0, so the default is the no-folders choice.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_DONT_CREATE_FOLDERS_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_DONT_CREATE_FOLDERS")]
        DONT_CREATE_FOLDERS = 0,
        /// <summary>
        /// BY_FIELD is 1. The enum records only the choice and holds no field name.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_BY_FIELD_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KmlLabelByType_BY_FIELD")]
        BY_FIELD = 1,
    }
}
