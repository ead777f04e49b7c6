/*
 * Holds the settings for a table-statistics component and exposes them as editable, persisted
 * configuration properties. The top-level object owns two inner configs: one lists which field
 * properties (name, alias, type and so on) become output columns, and one lists which aggregations
 * (first, sum, average and so on) do. Each entry's persisted key, default value, display name and
 * description come from a static Infos table keyed by the entry's type, and are attached through
 * attribute arrays built in the entry's constructor. GetWrappedProperties flattens each inner
 * config into a list of property descriptors for editing. Validate then checks the combined
 * settings and returns an error message, or an empty string when every check passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// Top-level config for the table-statistics component, grouped under Components. Its simple
    /// options are persisted through the ConfigValueName keys on each property. The two inner
    /// configs carry the per-column choices.
    /// </summary>
    [ConfigKeyName("Table Statistics")]
    public sealed class TableStatisticsConfig : TopConfig
    {
        private const string ConfigKeyName = "TableStatisticsConfig_Name";

        /// <summary>
        /// Backing fields for the attributed properties. A DefaultValue attribute does not assign
        /// its field by itself, so these start at the C# defaults (false, or the zero enum value)
        /// unless code outside this class applies the attribute values.
        /// </summary>
        private bool addToMap;
        private GxTableType outputStorageType;
        private bool showResult;
        private bool saveResult;
        private bool summaryDetailed;
        private FieldsConfig fields;
        private StatisticsConfig statistics;

        /// <summary>
        /// Builds both inner configs up front, so Validate and the property editors never see a
        /// null Fields or Statistics. Each inner config fills its own list with one entry per known
        /// type.
        /// </summary>
        internal TableStatisticsConfig(IConfigManager manager):base(manager)
        {
            Fields = new FieldsConfig();
            Statistics = new StatisticsConfig();
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.TableStatisticsConfig_Name; }
        }

        public override string ToolTip
        {
            get { return Resource.TableStatisticsConfig_Tooltip; }
        } 

        public override string Message
        {
            get { return Resource.TableStatisticsConfig_Message; }
        }

        public override int? GetHelpId()
        {
            return 10041;
        }

        /// <summary>
        /// Persisted under the key addDataToCurMap, with a declared default of true.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description")]
        [ConfigValueName("addDataToCurMap")]
        [DefaultValue(true)]
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        public bool AddToMap
        {
            get { return addToMap; }
            set { addToMap = value; }
        }

        /// <summary>
        /// Storage type for the output table, persisted under gxTableType, with shapefile as the
        /// declared default.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "Configs_OutputStorageType_Description")]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        [DisplayNameLocalizable(typeof(Resource), "Configs_OutputStorageType_DisplayName")]
        [ConfigValueName("gxTableType")]
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        public GxTableType OutputStorageType
        {
            get { return outputStorageType; }
            set { outputStorageType = value; }
        }

        /// <summary>
        /// ShowResult and SaveResult are checked together in Validate: turning both off is the
        /// first error Validate reports.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_ShowResult_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_ShowResult_Description")]
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        [ConfigValueName("showResultAfterProcessing")]
        [DefaultValue(true)]
        public bool ShowResult
        {
            get { return showResult; }
            set { showResult = value; }
        }

        [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_SaveResult_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_SaveResult_Description")]
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        [ConfigValueName("saveResult")]
        [DefaultValue(true)]
        public bool SaveResult
        {
            get { return saveResult; }
            set { saveResult = value; }
        }

        [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_SummaryDetailed_Description")]
        [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_SummaryDetailed_DisplayName")]
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        [ConfigValueName("summaryDetailed")]
        [DefaultValue(true)]
        public bool SummaryDetailed
        {
            get { return summaryDetailed; }
            set { summaryDetailed = value; }
        }

        /// <summary>
        /// No ConfigValueName is attached here; the entries inside are exposed through
        /// FieldsConfig.GetWrappedProperties, which names each one from FieldsConfig.Infos.
        /// </summary>
        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_Fields_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_Fields_Description")]
        public FieldsConfig Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        [CategoryLocalizable(typeof(Resource), "TableStatisticsConfig_Name")]
        [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_Statistics_Description")]
        [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_Statistics_DisplayName")]
        public StatisticsConfig Statistics
        {
            get { return statistics; }
            set { statistics = value; }
        }

        #region Nested Classes

        /// <summary>
        /// Holds one FieldConfig per field-property type plus a HideUnselected switch. Each entry
        /// decides whether that property becomes an output column, and under what name.
        /// </summary>
        public class FieldsConfig : InnerConfig
        {
            /// <summary>
            /// Per-type metadata shared by every FieldConfig. ConfigValueNameSuffix is the
            /// persisted key, and Default supplies the default column name and Add flag. Every type
            /// defaults to Add = true with a column name equal to its suffix; for Length, that is
            /// key "length", key "add_length" and name "length". The Default instances use the
            /// parameterless FieldConfig constructor, which never reads Infos, so building this
            /// dictionary never reads the dictionary itself. The resource strings are read once,
            /// when the dictionary is built.
            /// </summary>
            internal static Dictionary<FieldPropertyType, Info<FieldConfig>> Infos = new Dictionary<FieldPropertyType, Info<FieldConfig>>()
            {
                {
                    FieldPropertyType.Name,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "name",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "name"
                        }, 
                        DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Name_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Name_Description
                    }
                },
                {
                    FieldPropertyType.Alias,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "alias",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "alias"
                        }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Alias_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Alias_Description
                    }
                },
                {
                    FieldPropertyType.Type,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "type",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "type"
                        },
                        DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Type_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Type_Description
                    }
                },
                {
                    FieldPropertyType.Length,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "length",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "length"
                        }, 
                        DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Length_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Length_Description
                    }
                },
                {
                    FieldPropertyType.Decimals,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "decimals",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "decimals"
                        }, 
                        DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Decimals_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Decimals_Description
                    }
                },
                {
                    FieldPropertyType.Scale,
                    new Info<FieldConfig>()
                    {ConfigValueNameSuffix = "scale",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "scale"
                        }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Scale_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Scale_Description
                    }
                },
                {
                    FieldPropertyType.Default,
                    new Info<FieldConfig>()
                        {
                            ConfigValueNameSuffix = "default",
                            Default = new FieldConfig()
                            {
                                Add = true,
                                Name = "default"
                            }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Default_DisplayName,
                            Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Default_Description
                        }
                },
                {
                    FieldPropertyType.Editable,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "editable",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "editable"
                        }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Editable_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Editable_Description
                    }
                },
                {
                    FieldPropertyType.Required,
                    new Info<FieldConfig>()
                    {
                        ConfigValueNameSuffix = "required",
                        Default = new FieldConfig()
                        {
                            Add = true,
                            Name = "required"
                        }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Required_DisplayName,
                        Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Required_Description
                    }
                },
                {
                    FieldPropertyType.Nullable,
                    new Info<FieldConfig>()
                        {
                            ConfigValueNameSuffix = "nullable",
                            Default = new FieldConfig()
                            {
                                Add = true,
                                Name = "nullable"
                            }, DisplayName = Resource.TableStatisticsConfig_FieldsConfig_Infos_Nullable_DisplayName,
                            Description = Resource.TableStatisticsConfig_FieldsConfig_Infos_Nullable_Description
                        }
                },
            };

            /// <summary>
            /// The order of the fields list is the order used for display and for the name checks
            /// in Validate.
            /// </summary>
            private bool hideUnselected;
            private List<FieldConfig> fields;

            [ConfigValueName("hideUnselFldProp")]
            [DefaultValue(false)]
            [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_FieldsConfig_HideUnselected_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_FieldsConfig_HideUnselected_Description")]
            public bool HideUnselected
            {
                get { return hideUnselected; }
                set { hideUnselected = value; }
            }

            public List<FieldConfig> Fields
            {
                get { return fields; }
                set { fields = value; }
            }

            /// <summary>
            /// Creates one FieldConfig per FieldPropertyType value except None. Every such value
            /// must have an Infos entry, because the FieldConfig constructor indexes Infos by type;
            /// a new enum value without an entry makes this constructor throw KeyNotFoundException.
            /// </summary>
            public FieldsConfig()
            {
                // Enum.GetValues returns the values sorted by their underlying numbers, so the
                // list follows the enum's numeric order, not the order of the Infos initializer.
                Fields = Enum.GetValues(typeof(FieldPropertyType)).Cast<FieldPropertyType>().Where(e => e != FieldPropertyType.None).Select(e => new FieldConfig(e)).ToList();
            }

            /// <summary>
            /// Returns the descriptors an editor shows for this inner config: HideUnselected first,
            /// then one nested descriptor per FieldConfig, in list order. Calling it again builds
            /// fresh descriptors over the same FieldConfig instances.
            /// </summary>
            public override List<PropertyDescriptor> GetWrappedProperties()
            {
                var typedProps = TypeDescriptor.GetProperties(this);
                var props = new List<PropertyDescriptor>();

                // HideUnselected is looked up by its reflected name in the type's own property
                // collection, then passed through ConfigConverter to get its wrapped descriptor.
                props.Add(ConfigConverter.GetPropertyDescriptor(this, typedProps[ReflectionUtils.GetName(() => HideUnselected)]));
                // Each entry is wrapped as a DynamicObject over its own attributed Name and Add
                // descriptors. Every wrapper is registered under the Fields property name, and
                // only the display name and description from Infos[e.Type] tell the entries apart.
                props.AddRange(Fields.Select(e => new InnerClassPropertyDescriptor<FieldConfig>(ReflectionUtils.GetName(() => Fields), new DynamicObject<FieldConfig>(e,
                    new PropertyDescriptorCollection(e.GetWrappedProperties().ToArray())), 
                    new Attribute[] { new DisplayNameAttribute(Infos[e.Type].DisplayName), new DescriptionAttribute(Infos[e.Type].Description) })));

                return props;
            }

            /// <summary>
            /// One selectable field property. Add chooses whether the column is produced, Name is
            /// the column name, and Type fixes which Infos entry supplies the keys and texts.
            /// </summary>
            public class FieldConfig : PropertyAttributesInnerConfig
            {
                /// <summary>
                /// Prefix for the Add flag's persisted key. With the suffix "alias", Name is stored
                /// under "alias" and Add under "add_alias".
                /// </summary>
                private const string AddPrefix = "add_";

                private string name;
                private bool add;
                private FieldPropertyType type;

                /// <summary>
                /// Column name for this property; Validate rejects it when empty while Add is true,
                /// and when it repeats another selected name.
                /// </summary>
                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }

                public bool Add
                {
                    get { return add; }
                    set { add = value; }
                }

                /// <summary>
                /// Hidden from editors, and set only by the typed constructor; it is the key into
                /// Infos for every lookup made about this entry.
                /// </summary>
                [Browsable(false)]
                public FieldPropertyType Type
                {
                    get { return type; }
                    private set { type = value; }
                }

                /// <summary>
                /// Used only for the Default instances inside Infos. It leaves Type at its zero
                /// value and sets no PropertyAtributes, so such an instance is not meant for
                /// GetWrappedProperties.
                /// </summary>
                public FieldConfig()
                {
                }

                /// <summary>
                /// Attaches per-instance attributes to Name and Add so both properties can share
                /// one class while each type gets its own persisted keys, defaults and texts.
                /// </summary>
                public FieldConfig(FieldPropertyType type)
                {
                    this.Type = type;

                    // Maps each property name to its attributes. For Name: key = suffix, default =
                    // Infos Default.Name. For Add: key = "add_" + suffix, default = Infos
                    // Default.Add. The Infos display name is formatted into the description texts,
                    // and into Add's display name.
                    PropertyAtributes = new Dictionary<string, Attribute[]>()
                    {
                        {
                            ReflectionUtils.GetName(() => Name),
                            new Attribute[]
                            {
                                new ConfigValueNameAttribute(Infos[type].ConfigValueNameSuffix),
                                new DefaultValueAttribute(Infos[type].Default.Name),
                                new DisplayNameAttribute(Resource.TableStatisticsConfig_FieldsConfig_FieldConfig_Name_DisplayName),
                                new DescriptionAttribute(string.Format(Resource.TableStatisticsConfig_FieldsConfig_FieldConfig_Name_Description, Infos[type].DisplayName))
                            }
                        },
                        {
                            ReflectionUtils.GetName(() => Add),
                            new Attribute[]
                            {
                                new ConfigValueNameAttribute(AddPrefix + Infos[type].ConfigValueNameSuffix),
                                new DefaultValueAttribute(Infos[type].Default.Add),
                                new DisplayNameAttribute(string.Format(Resource.TableStatisticsConfig_FieldsConfig_FieldConfig_Add_DisplayName, Infos[type].DisplayName)),
                                new DescriptionAttribute(string.Format(Resource.TableStatisticsConfig_FieldsConfig_FieldConfig_Add_Description, Infos[type].DisplayName))
                            }
                        },
                    };
                }

                /// <summary>
                /// Reports Type as the only property of this entry that is not converted; it is
                /// fixed by the constructor and has a private setter, so it has no persisted key.
                /// </summary>
                public override List<string> GetNotConvertedPropertyNames()
                {
                    var result = new List<string>();

                    result.Add(ReflectionUtils.GetName(() => Type));

                    return result;
                }
            }
        }

        /// <summary>
        /// Holds one StatisticConfig per aggregation plus a HideUnselected switch, mirroring
        /// FieldsConfig. Each entry decides whether an aggregation becomes an output column, and
        /// under what name.
        /// </summary>
        public class StatisticsConfig : InnerConfig
        {
            /// <summary>
            /// Per-aggregation metadata. Here the persisted suffix and the default column name can
            /// differ: Min is stored under "min" and "add_min" with default name "minimum", Max
            /// uses "max"/"maximum", and Deviation uses "sd"/"std_dev". Every entry defaults to Add
            /// = true. StatisticConfig(type) reads this table, so every AggregationType placed in
            /// the Statistics list needs an entry here.
            /// </summary>
            internal static Dictionary<AggregationType, Info<StatisticConfig>> Infos = new Dictionary<AggregationType, Info<StatisticConfig>>()
            {
                {
                    AggregationType.First,
                    new Info<StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "first",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "first"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticsConfig_Infos_First_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticsConfig_Infos_First_Description
                    }
                },
                {
                    AggregationType.Last,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "last",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "last"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Last_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Last_Description
                    }
                },
                {
                    AggregationType.Count,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "count",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "count"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Count_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Count_Description
                    }
                },
                {
                    AggregationType.Sum,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "sum",
                        Default = new StatisticConfig() {Add = true, Name = "sum"},
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Sum_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Sum_Description
                    }
                },
                {
                    AggregationType.Avg,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "average",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "average"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Avg_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Avg_Description
                    }
                },
                {
                    AggregationType.Min,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "min",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "minimum"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Min_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Min_Description
                    }
                },
                {
                    AggregationType.Max,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "max",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "maximum"
                        },
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Max_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Max_Description
                    }
                },
                {
                    AggregationType.Range,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "range",
                        Default = new StatisticConfig() {Add = true, Name = "range"},
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Range_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Range_Description
                    }
                },
                {
                    AggregationType.Blank,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "blanks", Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "blanks"
                        }, DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Blank_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Blank_Description
                    }
                },
                {
                    AggregationType.Variance,
                    new Info<StatisticsConfig.StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "variance",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "variance"
                        },
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Variance_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Variance_Description
                    }
                },
                {
                    AggregationType.Deviation,
                    new Info<StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "sd",
                        Default = new StatisticConfig()
                        {
                            Add= true, Name = "std_dev"
                        },
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Deviation_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Deviation_Description
                    }
                },
                {
                    AggregationType.Duplicated,
                    new Info<StatisticConfig>()
                    {
                        ConfigValueNameSuffix = "duplicated",
                        Default = new StatisticConfig()
                        {
                            Add = true,
                            Name = "duplicated"
                        },
                        DisplayName = Resource.TableStatisticsConfig_StatisticConfig_Infos_Duplicated_DisplayName,
                        Description = Resource.TableStatisticsConfig_StatisticConfig_Infos_Duplicated_Description
                    }
                }
            };

            /// <summary>
            /// Persisted under hideUnselStat, with a declared default of false.
            /// </summary>
            private bool hideUnselected;
            private List<StatisticConfig> statistics;

            [DisplayNameLocalizable(typeof(Resource), "TableStatisticsConfig_StatisticsConfig_HideUnselected_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "TableStatisticsConfig_StatisticsConfig_HideUnselected_Description")]
            [ConfigValueName("hideUnselStat")]
            [DefaultValue(false)]
            public bool HideUnselected
            {
                get { return hideUnselected; }
                set { hideUnselected = value; }
            }

            public List<StatisticConfig> Statistics
            {
                get { return statistics; }
                set { statistics = value; }
            }

            /// <summary>
            /// Builds the list by hand rather than from the enum, so only the twelve listed
            /// aggregations exist. The list order (First, Last, Blank, Sum, Count and so on)
            /// differs from the Infos order and decides both display order and Validate's check
            /// order.
            /// </summary>
            public StatisticsConfig()
            {
                Statistics = new List<StatisticConfig>()
                {
                    new StatisticConfig(AggregationType.First),
                    new StatisticConfig(AggregationType.Last),
                    new StatisticConfig(AggregationType.Blank),
                    new StatisticConfig(AggregationType.Sum),
                    new StatisticConfig(AggregationType.Count),
                    new StatisticConfig(AggregationType.Avg),
                    new StatisticConfig(AggregationType.Min),
                    new StatisticConfig(AggregationType.Max),
                    new StatisticConfig(AggregationType.Range),
                    new StatisticConfig(AggregationType.Variance),
                    new StatisticConfig(AggregationType.Deviation),
                    new StatisticConfig(AggregationType.Duplicated)
                };
            }

            /// <summary>
            /// Same shape as FieldsConfig.GetWrappedProperties: the HideUnselected descriptor
            /// first, then one nested descriptor per StatisticConfig, named from Infos by type.
            /// </summary>
            public override List<PropertyDescriptor> GetWrappedProperties()
            {
                var typedProps = TypeDescriptor.GetProperties(this);
                var props = new List<PropertyDescriptor>();

                props.Add(ConfigConverter.GetPropertyDescriptor(this, typedProps[ReflectionUtils.GetName(() => HideUnselected)]));
                // All wrappers share the Statistics property name; the per-entry display name and
                // description come from StatisticsConfig.Infos[e.Type].
                props.AddRange(Statistics.Select(e => new InnerClassPropertyDescriptor<StatisticConfig>(ReflectionUtils.GetName(() => Statistics), new DynamicObject<StatisticConfig>(e,
                    new PropertyDescriptorCollection(e.GetWrappedProperties().ToArray())),
                    new Attribute[] { new DisplayNameAttribute(Infos[e.Type].DisplayName), new DescriptionAttribute(Infos[e.Type].Description) })));

                return props;
            }
            /// <summary>
            /// One selectable aggregation. Add chooses whether its column is produced, Name is the
            /// column name, and Type selects its Infos entry.
            /// </summary>
            public class StatisticConfig : PropertyAttributesInnerConfig
            {
                /// <summary>
                /// Prefix for the Add flag's key. With the suffix "sd", Name is stored under "sd"
                /// and Add under "add_sd".
                /// </summary>
                private const string AddPrefix = "add_";

                private string name;
                private bool add;
                private AggregationType type;

                public string Name
                {
                    get { return name; }
                    set { name = value; }
                }

                public bool Add
                {
                    get { return add; }
                    set { add = value; }
                }

                /// <summary>
                /// Hidden from editors; set only through the typed constructor, and used as the key
                /// into StatisticsConfig.Infos.
                /// </summary>
                [Browsable(false)]
                public AggregationType Type
                {
                    get { return type; }
                    private set { type = value; }
                }

                /// <summary>
                /// Used only for the Default instances in Infos; it sets no attributes and leaves
                /// Type at the enum's zero value.
                /// </summary>
                public StatisticConfig()
                {
                }

                /// <summary>
                /// Attaches per-instance attributes to Name and Add, taken from Infos[type]. An
                /// aggregation without an Infos entry throws KeyNotFoundException here.
                /// </summary>
                public StatisticConfig(AggregationType type)
                {
                    this.Type = type;
                    
                    // Name gets key = suffix and default = Infos Default.Name; Add gets key =
                    // "add_" + suffix and default = Infos Default.Add. The Infos display name is
                    // formatted into the shown texts, for example into the Add display name.
                    PropertyAtributes = new Dictionary<string, Attribute[]>() {
                        { 
                            ReflectionUtils.GetName(() => Name),
                            new Attribute[] { 
                                new ConfigValueNameAttribute(Infos[type].ConfigValueNameSuffix),
                                new DefaultValueAttribute(Infos[type].Default.Name),
                                new DisplayNameAttribute(Resource.TableStatisticsConfig_StatisticsConfig_StatisticConfig_Name_DisplayName),
                                new DescriptionAttribute(string.Format(Resource.TableStatisticsConfig_StatisticsConfig_StatisticConfig_Name_Description, Infos[type].DisplayName))
                            }
                        },
                        { 
                            ReflectionUtils.GetName(() => Add),
                            new Attribute[] { 
                                new ConfigValueNameAttribute(AddPrefix + Infos[type].ConfigValueNameSuffix),
                                new DefaultValueAttribute(Infos[type].Default.Add),
                                new DisplayNameAttribute(string.Format(Resource.TableStatisticsConfig_StatisticsConfig_StatisticConfig_Add_DisplayName, Infos[type].DisplayName)),
                                new DescriptionAttribute(string.Format(Resource.TableStatisticsConfig_StatisticsConfig_StatisticConfig_Add_Description, Infos[type].DisplayName))
                            }
                        },
                        };
                }

                /// <summary>
                /// Reports Type as the only property of this entry that is not converted.
                /// </summary>
                public override List<string> GetNotConvertedPropertyNames()
                {
                    var result = new List<string>();

                    result.Add(ReflectionUtils.GetName(() => Type));

                    return result;
                }
            }
        }

        /// <summary>
        /// Metadata for one entry type. The suffix forms the persisted keys, DisplayName and
        /// Description label the entry, and Default carries the default Name and Add values that
        /// become DefaultValue attributes.
        /// </summary>
        public class Info<T>
        {
            private string configValueNameSuffix;
            private string displayName;
            private string description;
            /// <summary>
            /// Named with @ because default is a C# keyword.
            /// </summary>
            private T @default;

            public string ConfigValueNameSuffix
            {
                get { return configValueNameSuffix; }
                set { configValueNameSuffix = value; }
            }

            public string DisplayName
            {
                get { return displayName; }
                set { displayName = value; }
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            public T Default
            {
                get { return @default; }
                set { @default = value; }
            }
        }

        #endregion

        /// <summary>
        /// Checks the settings in a fixed order and returns the first error message found; an empty
        /// string means no check failed.
        /// </summary>
        public override string Validate()
        {
            // At least one of ShowResult and SaveResult must be on; the message is formatted with
            // both display names.
            if (ShowResult == false && SaveResult == false)
                return string.Format(Resource.TableStatisticsConfig_ValidationError_NoResult, Resource.TableStatisticsConfig_ShowResult_DisplayName, Resource.TableStatisticsConfig_SaveResult_DisplayName);

            // Merges field and statistic entries into one list of (name, add, display name)
            // tuples, so one column name cannot appear in both groups. Field entries come first,
            // each in its own list order.
            var all = Fields.Fields.Select(f => Tuple.Create(f.Name, f.Add, FieldsConfig.Infos[f.Type].DisplayName))
                .Concat(Statistics.Statistics.Select(s => Tuple.Create(s.Name, s.Add, StatisticsConfig.Infos[s.Type].DisplayName))).
                ToList();

            // Only selected entries need a name. A null or empty name with Add true fails, naming
            // the entry through its display name; a name made only of spaces passes this check.
            foreach(var x in all)
                if (x.Item2 && string.IsNullOrEmpty(x.Item1))
                    return string.Format(Resource.TableStatisticsConfig_ValidationError_NoFieldName, x.Item3);

            // Groups the selected names case-insensitively and keeps every member after the first
            // in each group. For example, "Sum", "sum" and "SUM" give "sum" and "SUM"; Distinct
            // then compares case-sensitively, so both remain, and the message reports "sum". A
            // name used by an entry with Add false never counts as a duplicate.
            List<string> duplicatedNames = all.Where(f => f.Item2).Select(f => f.Item1).GroupBy(e => e, StringComparer.OrdinalIgnoreCase).SelectMany(grp => grp.Skip(1)).Distinct().ToList();

            // Only the first duplicate is reported, in the order of the merged list.
            if (duplicatedNames.Any()) return string.Format(Resource.TableStatisticsConfig_ValidationError_DuplicateFieldName, duplicatedNames[0]);

            return string.Empty;
        }
    }
}
