/*
 * Picks whether a 3D view is used. Each member uses one EnumRes key for both its display name and
 * its description.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
    /// <summary>
    /// USE_3D_VIEW is 0, so a default field turns the 3D view on. The explicit numbers keep stored
    /// values stable.
    /// </summary>
    [System.Serializable]
    public enum KmlUse3DViewType
    {
        /// <summary>
        /// KmlUse3DViewType_USE_3D_VIEW
        /// </summary>
        [DescriptionLocalizableAttribute(typeof(EnumRes), "KmlUse3DViewType_USE_3D_VIEW")]
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "KmlUse3DViewType_USE_3D_VIEW")]
        USE_3D_VIEW = 0,
        /// <summary>
        /// KmlUse3DViewType_DONT_USE_3D_VIEW
        /// </summary>
        [DisplayNameLocalizableAttribute(typeof(EnumRes), "KmlUse3DViewType_DONT_USE_3D_VIEW")]
        [DescriptionLocalizableAttribute(typeof(EnumRes), "KmlUse3DViewType_DONT_USE_3D_VIEW")]
        DONT_USE_3D_VIEW = 1
    }
}
