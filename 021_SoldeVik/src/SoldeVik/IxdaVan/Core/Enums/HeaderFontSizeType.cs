namespace SoldeVik.IxdaVan.Core.Enums
{
    using System;

    #region HeaderFontSizeType Enum

    /// <summary>
    /// Types of header font size
    /// </summary>
    [Serializable]
    public enum HeaderFontSizeType
    {
        /// <summary>
        /// Compact is 0, so it is what an unset value of this type becomes.
        /// </summary>
        Compact = 0,
        /// <summary>
        /// Keep this number fixed, because serialized settings store it.
        /// </summary>
        Standard = 1,
    }

    #endregion HeaderFontSizeType Enum
}
