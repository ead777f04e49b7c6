/*
 * A two-value choice on whether Z values are kept, with no icon key. Each member names two EnumRes
 * keys, one of which ends in _Description.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region KeepZType Enum

    /// <summary>
    /// Types of keeping Z values
    /// </summary>
    [Serializable]
    public enum KeepZType
    {
        /// <summary>
        /// KEEP_Z is 0 and therefore the default for an unset field.
        /// </summary>
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepZType_KEEP_Z_Description")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepZType_KEEP_Z")]
        KEEP_Z = 0,
        /// <summary>
        /// DONT_KEEP_Z is 1, the only non-default value.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepZType_DONT_KEEP_Z")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "KeepZType_DONT_KEEP_Z_Description")]
        DONT_KEEP_Z = 1,
    }

    #endregion KeepZType Enum
}
