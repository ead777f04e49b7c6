/*
 * Serializable point placement choices, each carrying a localizable display name, a localizable
 * description and an icon resource key. Values fall into bands by the thousand: 1 and 2, then 1001
 * and 1002, then 2001, so integer division by 1000 gives band 0, 1 or 2.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum PointLocation {
        /// <summary>
        /// No member is 0, so default(PointLocation) or a zeroed field is not a named value.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "PointLocation_CENTER")]
        [IconResourceKey("SoldeVik_Features2Centroids_CenterPoint")]
        [DescriptionLocalizable(typeof(Resource), "PointLocation_CENTER_Description")]
        CENTER = 1,                   // Точки центров

        [DisplayNameLocalizable(typeof(Resource), "PointLocation_NEAREST_TO_CENTER")]
        [DescriptionLocalizable(typeof(Resource), "PointLocation_NEAREST_TO_CENTER_Description")]
        [IconResourceKey("SoldeVik_Features2Centroids_NearestToCenterPoint")]
        NEAREST_TO_CENTER = 2,         // Точки ближайшие к центрам
        /// <summary>
        /// 1000 + 1 is a constant expression evaluated to 1001 at compile time; END likewise
        /// becomes 1002.
        /// </summary>
        [IconResourceKey("SoldeVik_Features2Centroids_FromPoint")]
        [DescriptionLocalizable(typeof(Resource), "PointLocation_START_Description")]
        [DisplayNameLocalizable(typeof(Resource), "PointLocation_START")]
        START = 1000 + 1,                 // Точки начал линий
        [IconResourceKey("SoldeVik_Features2Centroids_ToPoint")]
        [DescriptionLocalizable(typeof(Resource), "PointLocation_END_Description")]
        [DisplayNameLocalizable(typeof(Resource), "PointLocation_END")]
        END = 1000 + 2,                   // Точки концов линий

        [DescriptionLocalizable(typeof(Resource), "PointLocation_LABEL_Description")]
        [IconResourceKey("SoldeVik_Features2Centroids_LabelPoint")]
        [DisplayNameLocalizable(typeof(Resource), "PointLocation_LABEL")]
        LABEL = 2000 + 1,
    }
}
