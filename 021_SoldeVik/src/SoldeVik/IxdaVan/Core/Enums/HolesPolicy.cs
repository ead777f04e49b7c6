/*
 * A two-value policy on holes with no icon or localization attributes.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using System;

    #region HolesPolicy Enum

    /// <summary>
    /// Policies for holes
    /// </summary>
    [Serializable]
    public enum HolesPolicy
    {
        /// <summary>
        /// PREVENT_HOLES is 0 and the default.
        /// </summary>
        PREVENT_HOLES = 0,
        ALLOW_HOLES = 1,
    }

    #endregion HolesPolicy Enum
}
