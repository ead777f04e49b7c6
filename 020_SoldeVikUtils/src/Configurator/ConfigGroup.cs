/*
 * Lists configuration groups, each with the key name it is stored under; a key name may contain
 * spaces.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator
{
    public enum ConfigGroup
    {
        [ConfigKeyName("General")]
        [DescriptionLocalizable(typeof(Resource), "ConfigGroup_General")]
        General,
        
        [DescriptionLocalizable(typeof(Resource), "ConfigGroup_Components")]
        [ConfigKeyName("Components")]
        Components,

        /// <summary>
        /// MetadataEditor has no localized description.
        /// </summary>
        [ConfigKeyName("Metadata Editor")]
        MetadataEditor
    }
}
