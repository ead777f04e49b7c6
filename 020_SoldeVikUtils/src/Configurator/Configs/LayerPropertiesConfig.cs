/*
 * Holds the configurator settings for layer properties. It has a master on/off switch that raises
 * EnabledChanged when its value flips, plus three nested groups of flags for feature, raster and
 * group layers. Each flag is a bool with a storage key, localized text and a declared default of
 * true, except two hidden, read-only feature-layer flags that default to false. The nested groups
 * derive from InnerConfig and are exposed through properties with private setters. The switch
 * setter is the only member here with logic beyond storing a value.
 */
using System;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Layer Properties")]
    public sealed class LayerPropertiesConfig : TopConfig
    {
        /// <summary>
        /// This is a resource key, used as the category key for every top-level property in this
        /// class, not as display text.
        /// </summary>
        const string _name = "LayerPropertiesConfig_Name";

        /// <summary>
        /// Within this class it is raised only from the ExtensionEnabled setter, synchronously,
        /// after the new value is stored and only when the value really changes. The sender is this
        /// config and the args are EventArgs.Empty.
        /// </summary>
        public event EventHandler EnabledChanged;

        /// <summary>
        /// The constructor is internal, so instances are created from inside this assembly. The
        /// manager goes straight to the TopConfig constructor.
        /// </summary>
        internal LayerPropertiesConfig(IConfigManager cfgManager) : base(cfgManager)
        {
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        /// <summary>
        /// Name, ToolTip and Message each return a fixed resource string and do not depend on
        /// instance state.
        /// </summary>
        public override string Name
        {
            get { return Resource.LayerPropertiesConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.LayerPropertiesConfig_ToolTip; }
        }

        public override string Message
        {
            get { return Resource.LayerPropertiesConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10207;
        }

        #region -------------------------------  Top Config  -------------------------

        /// <summary>
        /// This is the backing field for the switch. In this class it is written only by the setter
        /// below, so every change made through the property goes through the change check.
        /// </summary>
        bool _ExtensionEnabled;

        [ConfigValueName("LayerProperties_ExtensionEnabled")]
        [DefaultValue(true)]
        [DisplayNameLocalizable(typeof(Resource), "Configs_LayerPropertiesExtension_Enabled_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_LayerPropertiesExtension_Enabled_Description")]
        [CategoryLocalizable(typeof(Resource), _name)]
        public bool ExtensionEnabled
        {
            get { return _ExtensionEnabled; }
            set
            {
                // The delegate is copied to a local so that a subscriber removed on another thread
                // between the null check and the call cannot leave a null to invoke.
                EventHandler handler = EnabledChanged;
                // The comparison must happen before the assignment, because afterwards old and new
                // would always match. With no subscriber the comparison is skipped. Example:
                // setting false to true with one handler gives changed = true and one event;
                // setting true again gives changed = false and no event.
                bool changed = handler != null && _ExtensionEnabled != value;

                // The value is stored before raising the event, so a handler that reads
                // ExtensionEnabled sees the new value. If a handler throws, the exception leaves
                // the setter, but the field already holds the new value.
                _ExtensionEnabled = value;

                if (changed)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This is the backing field for the feature-layer group. Its property setter is private,
        /// so only this class can replace the instance.
        /// </summary>
        FeatureLayerConfig _FeatureLayer;

        /// <summary>
        /// Unlike the flags, this property has no ConfigValueName or DefaultValue, only a display
        /// name and category. The stored values live on the nested object's own properties.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "Configs_LayerProperties_FeatureLayer_Category")]
        [CategoryLocalizable(typeof(Resource), _name)]
        public FeatureLayerConfig FeatureLayer
        {
            get { return _FeatureLayer; }
            private set { _FeatureLayer = value; }
        }

        RasterLayerConfig _RasterLayer;

        [DisplayNameLocalizable(typeof(Resource), "Configs_LayerProperties_RasterLayer_Category")]
        [CategoryLocalizable(typeof(Resource), _name)]
        public RasterLayerConfig RasterLayer
        {
            get { return _RasterLayer; }
            private set { _RasterLayer = value; }
        }

        GroupLayerConfig _GroupLayer;

        [DisplayNameLocalizable(typeof(Resource), "Configs_LayerProperties_GroupLayer_Category")]
        [CategoryLocalizable(typeof(Resource), _name)]
        public GroupLayerConfig GroupLayer
        {
            get { return _GroupLayer; }
            private set { _GroupLayer = value; }
        }
        #endregion


        #region ------------------------  Feature Layer  ----------------------------

        /// <summary>
        /// Flags for feature layers, one per category name. Each stored flag has its own key built
        /// as FeatureLayer_Enable...Category.
        /// </summary>
        public sealed class FeatureLayerConfig : InnerConfig
        {
            bool _General;

            [ConfigValueName("FeatureLayer_EnableGeneralCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_Description")]
            [DefaultValue(true)]
            public bool General
            {
                get { return _General; }
                set { _General = value; }
            }

            bool _Source;

            [ConfigValueName("FeatureLayer_EnableSourceCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_SourceCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_SourceCategory_Description")]
            [DefaultValue(true)]
            public bool Source
            {
                get { return _Source; }
                set { _Source = value; }
            }

            bool _Display;

            [ConfigValueName("FeatureLayer_EnableDisplayCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_Description")]
            [DefaultValue(true)]
            public bool Display
            {
                get { return _Display; }
                set { _Display = value; }
            }

            bool _DefinitionQuery;

            [ConfigValueName("FeatureLayer_EnableDefinitionQueryCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_DefinitionQueryCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_DefinitionQueryCategory_Description")]
            [DefaultValue(true)]
            public bool DefinitionQuery
            {
                get { return _DefinitionQuery; }
                set { _DefinitionQuery = value; }
            }

            bool _Labels;

            [ConfigValueName("FeatureLayer_EnableLabelsCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_LabelsCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_LabelsCategory_Description")]
            [DefaultValue(true)]
            public bool Labels
            {
                get { return _Labels; }
                set { _Labels = value; }
            }


            bool _JoinsRelates;

            [ConfigValueName("FeatureLayer_EnableJoinsRelatesCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_JoinsRelatesCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_JoinsRelatesCategory_Description")]
            [DefaultValue(true)]
            public bool JoinsRelates
            {
                get { return _JoinsRelates; }
                set { _JoinsRelates = value; }
            }

            bool _Fields;

            /// <summary>
            /// Browsable(false) hides this flag from a PropertyGrid and ReadOnly(true) blocks
            /// editing there, but the setter still stores any value written from code. It has no
            /// ConfigValueName, unlike the six flags above it.
            /// </summary>
            [Browsable(false)]
            [ReadOnly(true)]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_FieldsCategory_DisplayName")]
            [DefaultValue(false)]
            public bool Fields
            {
                get { return _Fields; }
                set { _Fields = value; }
            }


            bool _Symbology;

            /// <summary>
            /// It gets the same treatment as Fields: hidden, read-only in a grid, a declared
            /// default of false and no ConfigValueName.
            /// </summary>
            [Browsable(false)]
            [ReadOnly(true)]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_SymbologyCategory_DisplayName")]
            [DefaultValue(false)]
            public bool Symbology
            {
                get { return _Symbology; }
                set { _Symbology = value; }
            }
        }
        #endregion


        #region ---------------------  Raster Layer  --------------------------------

        /// <summary>
        /// Flags for raster layers, with keys using the RasterLayer_ prefix. General, Source and
        /// Display reuse the feature-layer resource strings for their display names and
        /// descriptions.
        /// </summary>
        public sealed class RasterLayerConfig : InnerConfig
        {
            bool _General;

            [ConfigValueName("RasterLayer_EnableGeneralCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_Description")]
            [DefaultValue(true)]
            public bool General
            {
                get { return _General; }
                set { _General = value; }
            }

            bool _Source;

            [ConfigValueName("RasterLayer_EnableSourceCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_SourceCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_SourceCategory_Description")]
            [DefaultValue(true)]
            public bool Source
            {
                get { return _Source; }
                set { _Source = value; }
            }

            /// <summary>
            /// Extent is the only flag in this group with its own Configs_RasterLayer_ resource
            /// strings for its display name and description.
            /// </summary>
            bool _Extent;

            [ConfigValueName("RasterLayer_EnableDefinitionQueryCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_RasterLayer_ExtentCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_RasterLayer_ExtentCategory_Description")]
            [DefaultValue(true)]
            public bool Extent
            {
                get { return _Extent; }
                set { _Extent = value; }
            }

            bool _Display;

            [ConfigValueName("RasterLayer_EnableDisplayCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_Description")]
            [DefaultValue(true)]
            public bool Display
            {
                get { return _Display; }
                set { _Display = value; }
            }
        }
        #endregion


        #region ------------------------ Group Layer  -----------------------------------

        /// <summary>
        /// Flags for group layers, all three declaring true as default. General and Display reuse
        /// the feature-layer resource strings, while Group uses its own Configs_GroupLayer_ ones.
        /// </summary>
        public sealed class GroupLayerConfig : InnerConfig
        {
            bool _General;

            [ConfigValueName("GroupLayer_EnableGeneralCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_GeneralCategory_Description")]
            [DefaultValue(true)]
            public bool General
            {
                get { return _General; }
                set { _General = value; }
            }

            /// <summary>
            /// The storage key in ConfigValueName is a fixed string independent of the property
            /// name Group, so renaming the property leaves the key as it is.
            /// </summary>
            bool _Group;

            [ConfigValueName("GroupLayer_EnableSourceCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_GroupLayer_GroupCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_GroupLayer_GroupCategory_Description")]
            [DefaultValue(true)]
            public bool Group
            {
                get { return _Group; }
                set { _Group = value; }
            }

            bool _Display;

            [ConfigValueName("GroupLayer_EnableDisplayCategory")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_FeatureLayer_DisplayCategory_Description")]
            [DefaultValue(true)]
            public bool Display
            {
                get { return _Display; }
                set { _Display = value; }
            }
        }
        #endregion
    }
}
