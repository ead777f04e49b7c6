/*
 * Lists three ways of handling topological errors as the int values 0 to 2. Each member carries an
 * icon key string and names keys in the EnumRes resource type for its display name and its
 * description. The description key is the display key with _Description added. [Serializable] lets
 * the enum be serialized along with the types that hold it.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using SoldeVik.Utils.Configurator.Attributes;
    using System;

    #region HandlingTopologicalErrors Enum

    /// <summary>
    /// Types of handling topological errors
    /// </summary>
    [Serializable]
    public enum HandlingTopologicalErrors
    {
        /// <summary>
        /// NO_CHECK is 0, the C# default, so a field of this type that is never set means NO_CHECK.
        /// Its icon key SoldeVik_NoAction is also used by IndexType.NO_INDEX.
        /// </summary>
        [IconResourceKey("SoldeVik_NoAction")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_NO_CHECK")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_NO_CHECK_Description")]
        NO_CHECK = 0,
        /// <summary>
        /// FLAG_ERRORS is 1. Its attributes appear in a different order from NO_CHECK's, but it
        /// carries the same three kinds.
        /// </summary>
        [IconResourceKey("SoldeVik_TopoErrors_Flag")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_FLAG_ERRORS_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_FLAG_ERRORS")]
        FLAG_ERRORS = 1,
        /// <summary>
        /// RESOLVE_ERRORS is 2, the highest value. C# does not range-check enum casts, so casting
        /// an int above 2 gives an undefined value.
        /// </summary>
        [IconResourceKey("SoldeVik_TopoErrors_Resolve")]
        [DescriptionLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_RESOLVE_ERRORS_Description")]
        [DisplayNameLocalizable(typeof(SoldeVik.IxdaVan.Core.Properties.EnumRes), "HandlingTopologicalErrors_RESOLVE_ERRORS")]
        RESOLVE_ERRORS = 2,
    }

    #endregion HandlingTopologicalErrors Enum
}
