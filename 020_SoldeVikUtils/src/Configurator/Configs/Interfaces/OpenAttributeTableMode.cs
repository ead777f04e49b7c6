/*
 * Attribute-table opening modes with explicit values from -1 to 4; only three members carry a
 * localizable description.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public enum OpenAttributeTableMode {
        /// <summary>
        /// Unknown is -1, so default(OpenAttributeTableMode) or a zeroed field is
        /// ArcMapAttributeTable, not Unknown.
        /// </summary>
        Unknown = -1,
        [DescriptionLocalizable(typeof(Resource), "OpenAttributeTableMode_ArcMapAttributeTable")]
        ArcMapAttributeTable = 0,
        [DescriptionLocalizable(typeof(Resource), "OpenAttributeTableMode_StandaloneWindow")]
        StandaloneWindow = 1,
        StandaloneDockableWindow = 2,
        LastUsedWindow = 3,
        [DescriptionLocalizable(typeof(Resource), "OpenAttributeTableMode_LastUsedDockableWindow")]
        LastUsedDockableWindow = 4
    }
}
