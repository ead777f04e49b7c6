/*
 * Serializable spatial sort choice. Each member carries a localizable display name and description
 * that use one and the same Resource key, plus an icon resource key.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    /// <summary>
    /// NONE is 0 and is the default. It shares the "SoldeVik_NoAction" icon key with
    /// XyConvertMode.NONE. The four corner orders are numbered 1 to 4.
    /// </summary>
    [System.Serializable]
    public enum SpatialSortOrder {
        [DisplayNameLocalizable(typeof(Resource), "SpatialSortOrder_NONE")]
        [DescriptionLocalizable(typeof(Resource), "SpatialSortOrder_NONE")]
        [IconResourceKey("SoldeVik_NoAction")]
        NONE = 0,

        /// <summary>
        /// UL, UR, LL and LR each use their own name as the suffix of both Resource keys and of the
        /// SoldeVik_Sort_ icon key.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "SpatialSortOrder_UL")]
        [DescriptionLocalizable(typeof(Resource), "SpatialSortOrder_UL")]
        [IconResourceKey("SoldeVik_Sort_UL")]
        UL = 1,

        [DisplayNameLocalizable(typeof(Resource), "SpatialSortOrder_UR")]
        [DescriptionLocalizable(typeof(Resource), "SpatialSortOrder_UR")]
        [IconResourceKey("SoldeVik_Sort_UR")]
        UR = 2,

        [DisplayNameLocalizable(typeof(Resource), "SpatialSortOrder_LL")]
        [DescriptionLocalizable(typeof(Resource), "SpatialSortOrder_LL")]
        [IconResourceKey("SoldeVik_Sort_LL")]
        LL = 3,

        /// <summary>
        /// LR is 4, the highest value; a stored value below 0 or above 4 lies outside the named
        /// set.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "SpatialSortOrder_LR")]
        [DescriptionLocalizable(typeof(Resource), "SpatialSortOrder_LR")]
        [IconResourceKey("SoldeVik_Sort_LR")]
        LR = 4
    }
}
