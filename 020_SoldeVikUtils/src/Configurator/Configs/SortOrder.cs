/*
 * Serializable sort direction with implicit values: NONE 0, ASCENDING 1, DESCENDING 2. Each member
 * uses one Resource key for both its display name and its description.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum SortOrder {
        [DescriptionLocalizable(typeof(Resource), "SortOrder_NONE")]
        [DisplayNameLocalizable(typeof(Resource), "SortOrder_NONE")]
        NONE,

        [DisplayNameLocalizable(typeof(Resource), "SortOrder_ASCENDING")]
        [DescriptionLocalizable(typeof(Resource), "SortOrder_ASCENDING")]
        ASCENDING,

        [DescriptionLocalizable(typeof(Resource), "SortOrder_DESCENDING")]
        [DisplayNameLocalizable(typeof(Resource), "SortOrder_DESCENDING")]
        DESCENDING
    }
}
