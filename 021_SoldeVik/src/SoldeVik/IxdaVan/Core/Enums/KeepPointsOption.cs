/*
 * A two-value choice to keep or drop points. Each member names an EnumRes display-name key and a
 * separate key ending in _Description. No member has an icon key.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KeepPointsOption Enum

    /// <summary>
    /// Options for keeping points
    /// </summary>
    [Serializable]
    public enum KeepPointsOption
    {
        /// <summary>
        /// KEEP is 0, so an unset value of this type keeps points.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepPointsOption_KEEP_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepPointsOption_KEEP")]
        KEEP = 0,
        /// <summary>
        /// DROP is 1, the only other value.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepPointsOption_DROP")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepPointsOption_DROP_Description")]
        DROP = 1,
    }

    #endregion KeepPointsOption Enum
}
