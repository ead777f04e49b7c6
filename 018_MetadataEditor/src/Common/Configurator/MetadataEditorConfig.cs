/*
 * Holds the Metadata Editor settings that a config manager stores and shows: the chosen metadata
 * standard, an editor template, a list of template customizers and a nested set of
 * history-tracking flags. The constructor gives every setting a starting value, and it takes the
 * standard from the first metadata plugin assembly found. Localized resource keys give each
 * property its category, display name and description, and ConfigValueName attributes give the
 * stored key. GetWrappedProperties wraps the four settings in specialized descriptors, and it
 * exposes the history flags through a dynamic object built from their own descriptor collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace MetadataEditor.Common.Configurator
{
    [ConfigKeyName("Metadata Editor")]
    public sealed class MetadataEditorConfig : TopConfig, IMetadataEditorConfig
    {
        /// <summary>
        /// Creates TrackHistory and the customizer list here, so neither starts out null.
        /// </summary>
        internal MetadataEditorConfig(IConfigManager configManager) : base(configManager)
        {
            TrackHistory = new TrackHistoryConfig();
            MetadataTemplateCustomizer = new List<string>();
            // Takes the first plugin assembly's file name without directory or extension, so a
            // path ending in A.dll gives "A"; with no plugins, DefaultIfEmpty makes First return
            // "(Empty)" instead of throwing.
            MetadataStandard = AddInManager.GetMetadataPluginsAssemblies().Select(assembly => Path.GetFileNameWithoutExtension(assembly.AssemblyName)).DefaultIfEmpty(MetadataStandardDefaultValue).First();
        }
       
        /// <summary>
        /// Standard name used when no metadata plugin assembly is found.
        /// </summary>
        public const string MetadataStandardDefaultValue = "(Empty)";

        /// <summary>
        /// Folder of the metadata standards' assemblies, after the folder of this assembly: the standards'
        /// panels and managers are built into the product assembly, so they are looked up beside it.
        /// </summary>
        public const string AddInsPath = "";

        /// <summary>
        /// File pattern of a metadata standard's assembly; without its asterisk it ends the assembly's name.
        /// </summary>
        public const string AddInsPluginWildcard = "*.dll";

        /// <summary>
        /// Version written into new editor templates.
        /// </summary>
        public const string TemplateXMLVersion = "1.0";
        
        public override ConfigGroup Group
        {
            get { return ConfigGroup.MetadataEditor; }
        }

        public override string Name
        {
            get { return Resource.Configurator_Object_MetadataEditor; }
        }

        /// <summary>
        /// Returns a fixed help id for this config.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10088;
        }

        /// <summary>
        /// All four top-level settings use this one key, so they share a single localized category.
        /// </summary>
        private const string CategoryResourceKey = "MetadataEditorConfig_Name";

        /// <summary>
        /// Unlike MetadataEditorTemplate, this setting has no DefaultValue attribute; its starting
        /// value comes from the plugin lookup in the constructor.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
        [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataStandard_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataStandard_Description")]
        [ConfigValueName("MetadataEditorStandard")]
        public string MetadataStandard { get; set; }

        /// <summary>
        /// A const, because the DefaultValue attribute on MetadataEditorTemplate needs a
        /// compile-time constant.
        /// </summary>
        public const string MetadataEditorTemplateDefaultValue = "(Default)";

        [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataEditorTemplate_DisplayName")]
        [ConfigValueName("MetadataEditorTemplate")]
        [DefaultValue(MetadataEditorTemplateDefaultValue)]
        [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
        [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataEditorTemplate_Description")]
        public string MetadataEditorTemplate { get; set; }

        /// <summary>
        /// The constructor creates this list empty; it carries no ConfigValueName or DefaultValue
        /// attribute.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataTemplateCustomizer_Description")]
        [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_MetadataTemplateCustomizer_DisplayName")]
        [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
        public List<string> MetadataTemplateCustomizer { get; set; }

        /// <summary>
        /// Typed as the interface, but GetWrappedProperties reads it through an as-cast to
        /// TrackHistoryConfig, which yields null for any other implementation.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistory_Description")]
        [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistory_DisplayName")]
        [CategoryLocalizable(typeof(Resource), CategoryResourceKey)]
        public ITrackHistoryConfig TrackHistory { get; set; }

        /// <summary>
        /// Holds five boolean revision-history flags, each backed by a private field, stored under
        /// its own ConfigValueName and defaulting to false; equality compares all five.
        /// </summary>
        public class TrackHistoryConfig : InnerConfig, IEquatable<TrackHistoryConfig>, ITrackHistoryConfig
        {
            bool requiredHistoryInfo;
            /// <summary>
            /// Browsable(false) hides this flag from the property grid, and it is stored under the
            /// key RequiredHistoryInfo rather than under its property name.
            /// </summary>
            [DefaultValue(false)]
            [ConfigValueName("RequiredHistoryInfo")]
            [Browsable(false)]
            public bool EnableHistory
            {
                get { return requiredHistoryInfo; }
                set { requiredHistoryInfo = value; }
            }

            bool saveMXDRevisionHistory;
            /// <summary>
            /// ReadOnly(false) keeps this flag editable, as on the three flags after it.
            /// </summary>
            [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesInMXD_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesInMXD_Description")]
            [ReadOnly(false)]
            [ConfigValueName("SaveMXDRevisionHistory")]
            [DefaultValue(false)]
            public bool ChangesInMXD
            {
                get { return saveMXDRevisionHistory; }
                set { saveMXDRevisionHistory = value; }
            }

            bool saveEditsSessionRevisionHistory;
            [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_EditSessions_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_EditSessions_Description")]
            [ReadOnly(false)]
            [ConfigValueName("SaveEditsSessionRevisionHistory")]
            [DefaultValue(false)]
            public bool EditSessions
            {
                get { return saveEditsSessionRevisionHistory; }
                set { saveEditsSessionRevisionHistory = value; }
            }

            bool saveMetadataRevisionHistory;
            [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesInMetadata_Description")]
            [ReadOnly(false)]
            [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesInMetadata_DisplayName")]
            [ConfigValueName("SaveMetadataRevisionHistory")]
            [DefaultValue(false)]
            public bool ChangesInMetadata
            {
                get { return saveMetadataRevisionHistory; }
                set { saveMetadataRevisionHistory = value; }
            }

            bool saveInIdentifyProRevisionHistory;
            [DescriptionLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesMadeWithIdentifyPro_Description")]
            [ReadOnly(false)]
            [ConfigValueName("SaveInIdentifyProRevisionHistory")]
            [DefaultValue(false)]
            [DisplayNameLocalizable(typeof(Resource), "MetadataEditorConfig_TrackHistoryConfig_ChangesMadeWithIdentifyPro_DisplayName")]
            public bool ChangesMadeWithIdentifyPro
            {
                get { return saveInIdentifyProRevisionHistory; }
                set { saveInIdentifyProRevisionHistory = value; }
            }

            /// <summary>
            /// True only when all five flags match; Equals(object) calls it after its type check.
            /// </summary>
            public bool Equals(TrackHistoryConfig other)
            {
                return EnableHistory == other.EnableHistory &&
                       ChangesInMXD == other.ChangesInMXD && 
                       EditSessions == other.EditSessions && 
                       ChangesInMetadata == other.ChangesInMetadata && 
                       ChangesMadeWithIdentifyPro == other.ChangesMadeWithIdentifyPro;
            }

            /// <summary>
            /// The as-cast gives null for a null argument or any other type, so both return false
            /// before the typed overload runs.
            /// </summary>
            public override bool Equals(object obj)
            {
                var e = obj as TrackHistoryConfig;
                return e != null && Equals(e);
            }

            /// <summary>
            /// Each bool hashes to 1 or 0, so the XOR is 1 when an odd number of flags is true:
            /// with only EnableHistory and ChangesInMXD true, 1 ^ 1 gives 0. Equal instances still
            /// get equal hashes.
            /// </summary>
            public override int GetHashCode()
            {
                return
                    EnableHistory.GetHashCode() ^
                    ChangesInMXD.GetHashCode() ^
                    EditSessions.GetHashCode() ^
                    ChangesInMetadata.GetHashCode() ^
                    ChangesMadeWithIdentifyPro.GetHashCode();
            }
        }

        /// <summary>
        /// Returns one specialized descriptor per setting, in the order standard, template,
        /// customizer, history, each built from the reflected descriptor of that property and its
        /// current value.
        /// </summary>
        public override List<PropertyDescriptor> GetWrappedProperties()
        {
            // Reflected descriptors of this instance, looked up below by property name; the
            // indexer returns null for a name it does not find.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);
            var propertyDescriptors = new List<PropertyDescriptor>();

            // The lambda names the property in code rather than as a string literal.
            propertyDescriptors.Add(new MetadataStandardDescriptor(props[ReflectionUtils.GetName(() => MetadataStandard)], MetadataStandard));
            propertyDescriptors.Add(new MetadataEditorTemplateDescriptor(props[ReflectionUtils.GetName(() => MetadataEditorTemplate)], MetadataEditorTemplate));
            propertyDescriptors.Add(new MetadataTemplateCustomizerDescriptor(props[ReflectionUtils.GetName(() => MetadataTemplateCustomizer)], MetadataTemplateCustomizer));
            // The history flags go into a DynamicObject together with a descriptor collection that
            // ConfigConverter builds from the same instance, so the nested flags are described by
            // their own properties rather than by the outer config's.
            propertyDescriptors.Add(new MetadataTrackHistoryPropertyDescriptor(props[ReflectionUtils.GetName(() => TrackHistory)],
               new DynamicObject<TrackHistoryConfig>(TrackHistory as TrackHistoryConfig,
                   new PropertyDescriptorCollection(ConfigConverter.GetPropertyDescriptorCollection(TrackHistory as TrackHistoryConfig).ToArray()))));

            return propertyDescriptors;
        }
    }
}
