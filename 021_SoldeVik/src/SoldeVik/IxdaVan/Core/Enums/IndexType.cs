/*
 * Lists how items are numbered, as the int values 0 to 6. The options are no index, or ascending
 * or descending sequences that start at zero, at one, or with letters. Each member passes the same
 * EnumRes key to its display-name and description attributes.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region IndexType Enum

    /// <summary>
    /// Types of indexes
    /// </summary>
    [Serializable]
    public enum IndexType
    {
        /// <summary>
        /// No index is 0 and is the default. Only this member has an icon, and it shares the
        /// SoldeVik_NoAction icon with other "none" options.
        /// </summary>
        [IconResourceKey("SoldeVik_NoAction")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_NO_INDEX")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_NO_INDEX")]
        NO_INDEX = 0,
        /// <summary>
        /// Values 1, 3 and 5 are the ascending forms and 2, 4 and 6 the descending ones. Each pair
        /// shares a base: zero-based is 1 and 2, one-based is 3 and 4, letter-based is 5 and 6.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_ZERO_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_ZERO_BASED")]
        ASCENDING_ZERO_BASED = 1,
        /// <summary>
        /// DESCENDING_ZERO_BASED is 2, the descending partner of value 1.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_ZERO_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_ZERO_BASED")]
        DESCENDING_ZERO_BASED = 2,
        /// <summary>
        /// ASCENDING_ONE_BASED is 3. It differs from value 1 only in the starting number of the
        /// sequence.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_ONE_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_ONE_BASED")]
        ASCENDING_ONE_BASED = 3,
        /// <summary>
        /// DESCENDING_ONE_BASED is 4, the descending partner of value 3.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_ONE_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_ONE_BASED")]
        DESCENDING_ONE_BASED = 4,
        /// <summary>
        /// ASCENDING_LETTER_BASED is 5, the ascending member of the letter pair.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_LETTER_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_ASCENDING_LETTER_BASED")]
        ASCENDING_LETTER_BASED = 5,
        /// <summary>
        /// DESCENDING_LETTER_BASED is 6, the highest value. The language does not catch an int cast
        /// to this type that falls above 6 or below 0.
        /// </summary>
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_LETTER_BASED")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "IndexType_DESCENDING_LETTER_BASED")]
        DESCENDING_LETTER_BASED = 6,
    }

    #endregion IndexType Enum
}
