/*
 * Collects usage statistics per tool. ApplyStatisticsValue turns each incoming value's property
 * name into a StatisticsPropertyType, finds or lazily creates the rules object for that tool and
 * type, and lets that object absorb the value. BuildToolStatistics later walks everything gathered
 * and, through CollectGroupStatistics, splits each tool's rule output into Command, UI and
 * Executor groups, prefixing keys with names merged in by MergeRuleGroup where such names exist.
 * The static ruleFactories table decides which rules class handles a property type; its
 * initializer fills it first, and the static constructor then adds entries from helper methods,
 * three name tables and scans of enum member names. The factory table and the group names are
 * static and shared by all instances, while the gathered rules belong to each instance.
 */
#pragma warning disable 1591

namespace IxdaVan {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Statistics;

    /// <summary>
    /// Each instance is an independent accumulator: two instances never share gathered rules, but
    /// both read the same static factory table and the same static group names.
    /// </summary>
    internal sealed class StatisticsPropertyCatalog {
        /// <summary>
        /// Plain mutable holder of a name and two property types; the nullable types let either one
        /// stay unset.
        /// </summary>
        public sealed class StatisticsPropertyCriteria {
            private string name;
            private StatisticsPropertyType? propertyType;
            private StatisticsPropertyType? alternatePropertyType;
            public string Name { get { return this.name; } set { this.name = value; } }
            public StatisticsPropertyType? PropertyType { get { return this.propertyType; } set { this.propertyType = value; } }
            public StatisticsPropertyType? AlternatePropertyType { get { return this.alternatePropertyType; } set { this.alternatePropertyType = value; } }
        }

        /// <summary>
        /// Maps tool name, then property type, to the one rules object that accumulates every value
        /// applied for that pair. Entries are only ever added, in ApplyStatisticsValue, and nothing
        /// here removes them, so the gathered data keeps growing for the lifetime of the instance.
        /// </summary>
        private readonly Dictionary<string, Dictionary<StatisticsPropertyType, IStatisticsPropertyRules>> rulesByTool = new Dictionary<string, Dictionary<StatisticsPropertyType, IStatisticsPropertyRules>>();

        /// <summary>
        /// Routes one value to its rules object, creating the per-tool dictionary and the rules on
        /// first sight. The null check sits outside the try, so a null argument reaches the caller
        /// as an exception. Every later failure is logged and swallowed, and data gathered by
        /// earlier calls stays intact.
        /// </summary>
        public void ApplyStatisticsValue (IStatisticsValue value) {
            if (value == null) {
                throw new ArgumentNullException(StringLookup.Decrypt("", 58860));
            }
            try {
                // Enum.Parse is case-sensitive and throws on a null or unknown name, which lands
                // in the catch below. It also accepts a numeric string, so "5" yields the value 5
                // even when no member has that value, and such a value then takes the TextRule
                // fallback.
                var propertyType = (StatisticsPropertyType)Enum.Parse(typeof(StatisticsPropertyType), value.PropertyName);
                object newValue = value.Value;
                var toolName = value.ToolName;
                Dictionary<StatisticsPropertyType, IStatisticsPropertyRules> toolRules;
                // The tool entry is created before the rules are built. If the factory throws, the
                // tool still appears in BuildToolStatistics, with all three groups null. A null
                // tool name makes TryGetValue throw, and that is logged.
                if (!this.rulesByTool.TryGetValue(toolName, out toolRules)) {
                    this.rulesByTool.Add(toolName, toolRules = new Dictionary<StatisticsPropertyType, IStatisticsPropertyRules>());
                }
                IStatisticsPropertyRules rules;
                // The factory runs only once per tool and type. Later values for the same pair
                // reuse the stored object, which lets a rules object count or collect across many
                // calls.
                if (!toolRules.TryGetValue(propertyType, out rules)) {
                    Func<IStatisticsPropertyRules> rulesFactory;
                    if (!ruleFactories.TryGetValue(propertyType, out rulesFactory)) {
                        // Fallback for types with no registered factory: a TextRule built from the
                        // parsed enum value, which this lambda captures from the current call.
                        rulesFactory = () => new TextRule(propertyType);
                    }
                    // The factory runs before Add, so a factory that throws stores nothing, and
                    // the next value for the same pair tries again.
                    toolRules.Add(propertyType, rules = rulesFactory());
                }
                // Guards against a factory that returns null. Such a null is still stored, so that
                // pair ignores every later value without error.
                if (rules != null) {
                    rules.Apply(newValue);
                }
            }
            catch (Exception e) {
                // Exceptions from parsing, dictionary lookup, the factory or Apply all end here.
                // When Apply fails, the rules object stays stored and keeps receiving later
                // values.
                Logger.Error(e, StringLookup.Decrypt("", 58014));
            }
        }

        /// <summary>
        /// Builds the report from everything gathered so far, with one entry per tool name holding
        /// its Command, UI and Executor groups. It only reads rulesByTool and leaves the gathered
        /// rules in place.
        /// </summary>
        public StatisticsPropertiesDictionary<string, object> BuildToolStatistics() {
            var result = new StatisticsPropertiesDictionary<string, object>();
            // Tool keys come from a dictionary, so each tool name reaches Add once per build.
            foreach (var toolRules in this.rulesByTool) {
                var toolName = toolRules.Key;
                var rulesDict = toolRules.Value;
                // A group is null when no rule in that group produced data, so a consumer must
                // handle tools whose groups are all null.
                result.Add(toolName, new ToolStatistics {
                    Command = CollectGroupStatistics(toolName, rulesDict, StatisticsPropertiesGroupType.Command),
                    UI = CollectGroupStatistics(toolName, rulesDict, StatisticsPropertiesGroupType.UI),
                    Executor = CollectGroupStatistics(toolName, rulesDict, StatisticsPropertiesGroupType.Executor)
                });
            }
            return result;
        }

        /// <summary>
        /// Gathers one group's output for one tool. Rules are kept when
        /// StatisticsPropertiesGroup.GetGroup assigns their property type to the requested group.
        /// Each kept rule's GetData pairs are copied out, and a key gets a prefix when
        /// MergeRuleGroup supplied a name for this tool and type. Returns null instead of an empty
        /// dictionary.
        /// </summary>
        private static StatisticsPropertiesDictionary<string, object> CollectGroupStatistics (string toolName, Dictionary<StatisticsPropertyType, IStatisticsPropertyRules> rulesDict, StatisticsPropertiesGroupType group) {
            var result = new StatisticsPropertiesDictionary<string, object>();
            // Where is lazy, so the filter runs as the foreach below enumerates it, once per call.
            var dictItems = rulesDict.Where(pair => StatisticsPropertiesGroup.GetGroup(pair.Key) == group);
            foreach (var pair in dictItems) {
                // GetData is called once per kept rule on each build, and its values are copied as
                // they are.
                foreach (var pairData in pair.Value.GetData()) {
                    string key = pairData.Key;
                    Dictionary<StatisticsPropertyType, string> dict;
                    // ruleGroups is read at build time, not when values are applied, so names
                    // merged after the values were gathered still take effect. Example: with
                    // ruleGroups["T"][Buffer] set to "G" and a GetData key "k", the stored key is
                    // "G", then the looked-up separator, then "k". With no entry for "T" or for
                    // Buffer, the key stays "k".
                    if (ruleGroups.TryGetValue(toolName, out dict)) {
                        string name;
                        if (dict.TryGetValue(pair.Key, out name)) {
                            key = name + StringLookup.Decrypt("", 61150) + key;
                        }
                    }
                    // Two rules can produce the same final key, for instance when two types are
                    // registered under the same rule name; the result then depends on
                    // StatisticsPropertiesDictionary.Add.
                    result.Add(key, pairData.Value);
                }
            }
            // Count is never negative, so this is an emptiness test. Returning null lets
            // BuildToolStatistics mark a group that holds nothing.
            if (result.Count <= 0)
                return null;
            else
                return result;
        }

        /// <summary>
        /// Adds or replaces key prefix names for one tool's property types. A new name for a type
        /// that already has one overwrites it, and other types keep their names. The table is
        /// static, so the names apply to the next BuildToolStatistics of every instance. A null
        /// tool name or a null names dictionary makes this throw.
        /// </summary>
        public static void MergeRuleGroup (string toolName, Dictionary<StatisticsPropertyType, string> names) {
            Dictionary<StatisticsPropertyType, string> group;
            if (!ruleGroups.TryGetValue(toolName, out group)) {
                ruleGroups.Add(toolName, group = new Dictionary<StatisticsPropertyType, string>());
            }
            foreach (var pair in names) {
                group[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Alias table handed to the CountPropertyValuesRules of every flag property; value
        /// properties get null in its place.
        /// </summary>
        private readonly static Dictionary<string, string> valueAliases = new Dictionary<string, string> {
            { StringLookup.Decrypt("", 61489), StringLookup.Decrypt("", 63051) },
            { StringLookup.Decrypt("", 58718), StringLookup.Decrypt("", 62737) }
        };
        /// <summary>
        /// Property types that are counted with aliasing. A null name means the factory uses the
        /// enum member's name; for example, KeepPoints maps to null, so its rules are named
        /// "KeepPoints". The static constructor writes these entries into ruleFactories by indexer,
        /// so they replace any earlier registration for the same type.
        /// </summary>
        private readonly static Dictionary<StatisticsPropertyType, string> flagProperties = new Dictionary<StatisticsPropertyType, string> {
            { StatisticsPropertyType.BehaviorGenerateLogFile, StringLookup.Decrypt("", 60214) },
            { StatisticsPropertyType.BehaviorShowLeftPanel, StringLookup.Decrypt("", 58140) },
            { StatisticsPropertyType.KeepPoints, null },
            { StatisticsPropertyType.AddInputIdField, null },
            { StatisticsPropertyType.AddOverlayIdField, null },
            { StatisticsPropertyType.AddTextField, null },
            { StatisticsPropertyType.DeleteGraphics, null },
            { StatisticsPropertyType.UseOrderPolyline, StringLookup.Decrypt("", 62422) },
            { StatisticsPropertyType.UseOrderPolygon, StringLookup.Decrypt("", 62251) },
            { StatisticsPropertyType.ExportFieldAliases, null },
            { StatisticsPropertyType.ExportDomainSubtypeDescriptions, null },
            { StatisticsPropertyType.UseTemplate, null },
            { StatisticsPropertyType.CreateOutputLayer, StringLookup.Decrypt("", 61733) },
            { StatisticsPropertyType.KeepAdditionalAttributes, StringLookup.Decrypt("", 60709) },
            { StatisticsPropertyType.VisiblePlacemarksOnly, null },
            { StatisticsPropertyType.SplitByFolders, null },
            { StatisticsPropertyType.KeepZ, null },
            { StatisticsPropertyType.UseExtent, StringLookup.Decrypt("", 61759) },
            { StatisticsPropertyType.Extrude, null },
            { StatisticsPropertyType.UseWeightField, null },
            { StatisticsPropertyType.RemoveDuplicates, null },
            { StatisticsPropertyType.OutputOnlyDuplicates, null },
            { StatisticsPropertyType.CompareZ, null },
            { StatisticsPropertyType.CompareM, null },
            { StatisticsPropertyType.SelectMultipart, null },
            { StatisticsPropertyType.ZoomToMultipart, null },
            { StatisticsPropertyType.AddPartsField, null },
            { StatisticsPropertyType.UseMaskLayer, null },
            { StatisticsPropertyType.UseZField, null },
            { StatisticsPropertyType.DropBoundingContours, null },
            { StatisticsPropertyType.MakeInvisible, null },
            { StatisticsPropertyType.ZoomToLayer, null },
            { StatisticsPropertyType.LabelFeatures, null },
            { StatisticsPropertyType.OpenAttributeTable, null },
            { StatisticsPropertyType.MakeSelectable, null },
            { StatisticsPropertyType.UseFilterByName, null },
            { StatisticsPropertyType.EnableAutoSave, null },
            { StatisticsPropertyType.UsePopulationField, null },
            { StatisticsPropertyType.AddOriginField, null },
            { StatisticsPropertyType.TransformationFileIsDefault, null },
            { StatisticsPropertyType.TemplateFileIsDefault, null },
            { StatisticsPropertyType.ClipFeatures, null },
            { StatisticsPropertyType.DropEmptyLayers, null },
            { StatisticsPropertyType.AddFieldsDomainAndSubtypes, null },
            { StatisticsPropertyType.CreateReplica, null },
            { StatisticsPropertyType.CreateMapPackage, null },
            { StatisticsPropertyType.KeepLayout, null },
            { StatisticsPropertyType.OpenOutputMap, null },
            { StatisticsPropertyType.UseFrequencyField, null },
            { StatisticsPropertyType.UseFeedTitle, null },
            { StatisticsPropertyType.UseFeedLink, null },
            { StatisticsPropertyType.UseFeedAuthor, null },
            { StatisticsPropertyType.UseEntryTitleField, null },
            { StatisticsPropertyType.UseEntryLinkField, null },
            { StatisticsPropertyType.UseEntrySummaryField, null },
            { StatisticsPropertyType.MarkFeature, null },
            { StatisticsPropertyType.ShowJoinedFields, null },
            { StatisticsPropertyType.ShowGeometryInfo, null },
            { StatisticsPropertyType.OpenOutputFolder, null },
            { StatisticsPropertyType.NotificationsShowForGPTools, null },
            { StatisticsPropertyType.NotificationsShowForXTTools, null },
            { StatisticsPropertyType.NotificationsPlaySound, null },
            { StatisticsPropertyType.NotificationsSuccessSoundChanged, null },
            { StatisticsPropertyType.NotificationsFailSoundChanged, null }
        };
        /// <summary>
        /// Like flagProperties but without aliases: each type becomes a CountPropertyValuesRules
        /// with a null alias table, named by the given string, or by the enum member's name when
        /// that string is null. These entries are also written by indexer, after the flag loop, so
        /// a type listed in both tables would end with the rule built from this one.
        /// </summary>
        private readonly static Dictionary<StatisticsPropertyType, string> valueProperties = new Dictionary<StatisticsPropertyType, string> {
            { StatisticsPropertyType.RunResult, null },
            { StatisticsPropertyType.BehaviorColorSchemeValue, StringLookup.Decrypt("", 62317) },
            { StatisticsPropertyType.BehaviorOpenOutputFolderValue, StringLookup.Decrypt("", 63320) },
            { StatisticsPropertyType.PointLocation, null },
            { StatisticsPropertyType.AngularUnitsFormat, null },
            { StatisticsPropertyType.MeasurementType, null },
            { StatisticsPropertyType.PointType, null },
            { StatisticsPropertyType.SplitAdjacentPolylinesMethod, null },
            { StatisticsPropertyType.Buffer, null },
            { StatisticsPropertyType.SplitMethod, null },
            { StatisticsPropertyType.LevelOfDetail, null },
            { StatisticsPropertyType.Tolerance, null },
            { StatisticsPropertyType.ToleranceUnits, StringLookup.Decrypt("", 58722) },
            { StatisticsPropertyType.MinArea, null },
            { StatisticsPropertyType.OutputFileExtension, null },
            { StatisticsPropertyType.SpatialReferenceChangedBy, StringLookup.Decrypt("", 59197) },
            { StatisticsPropertyType.ExtentChangedBy, StringLookup.Decrypt("", 58958) },
            { StatisticsPropertyType.ProcessName, null },
            { StatisticsPropertyType.Case, null },
            { StatisticsPropertyType.Algorithm, null },
            { StatisticsPropertyType.HandlingTopologicalErrors, null },
            { StatisticsPropertyType.GeometryType, null },
            { StatisticsPropertyType.OutputSpatialReference, null },
            { StatisticsPropertyType.OutputType, null },
            { StatisticsPropertyType.PostfixType, StringLookup.Decrypt("", 59565) },
            { StatisticsPropertyType.GeometryAggregation, StringLookup.Decrypt("", 63670) },
            { StatisticsPropertyType.Labeling, null },
            { StatisticsPropertyType.LabelPointsLocation, null },
            { StatisticsPropertyType.Boundaries, null },
            { StatisticsPropertyType.Altitude, null },
            { StatisticsPropertyType.AltitudeMode, null },
            { StatisticsPropertyType.AltitudeUnits, null },
            { StatisticsPropertyType.Time, null },
            { StatisticsPropertyType.RasterFormat, null },
            { StatisticsPropertyType.Folders, null },
            { StatisticsPropertyType.SpatialSortOrder, null },
            { StatisticsPropertyType.Radius, null },
            { StatisticsPropertyType.RadiusUnits, StringLookup.Decrypt("", 61879) },
            { StatisticsPropertyType.Method, null },
            { StatisticsPropertyType.ClustersPattern, StringLookup.Decrypt("", 62207) },
            { StatisticsPropertyType.CentroidLocation, null },
            { StatisticsPropertyType.InputDataGeometryType, StringLookup.Decrypt("", 62440) },
            { StatisticsPropertyType.DistanceUnits, null },
            { StatisticsPropertyType.MaximumDeviation, null },
            { StatisticsPropertyType.IndexType, null },
            { StatisticsPropertyType.XYTolerance, null },
            { StatisticsPropertyType.XYToleranceUnits, StringLookup.Decrypt("", 60499) },
            { StatisticsPropertyType.ZTolerance, null },
            { StatisticsPropertyType.ZToleranceUnits, StringLookup.Decrypt("", 57969) },
            { StatisticsPropertyType.RegressionMethod, null },
            { StatisticsPropertyType.Quality, null },
            { StatisticsPropertyType.MeanNeighbors, null },
            { StatisticsPropertyType.OutlierProbability, null },
            { StatisticsPropertyType.ZFactor, null },
            { StatisticsPropertyType.AddDataTypes, null },
            { StatisticsPropertyType.LayerOrder, null },
            { StatisticsPropertyType.KernelFunction, null },
            { StatisticsPropertyType.Neighborhood, null },
            { StatisticsPropertyType.MajorRadiusUnits, StringLookup.Decrypt("", 60511) },
            { StatisticsPropertyType.MinorRadiusUnits, StringLookup.Decrypt("", 62160) },
            { StatisticsPropertyType.RotationAngle, null },
            { StatisticsPropertyType.InnerRadiusUnits, StringLookup.Decrypt("", 60579) },
            { StatisticsPropertyType.OuterRadiusUnits, StringLookup.Decrypt("", 60936) },
            { StatisticsPropertyType.HeightUnits, StringLookup.Decrypt("", 62752) },
            { StatisticsPropertyType.WidthUnits, StringLookup.Decrypt("", 59646) },
            { StatisticsPropertyType.CircleRadiusUnits, StringLookup.Decrypt("", 61526) },
            { StatisticsPropertyType.WedgeRadiusUnits, StringLookup.Decrypt("", 63047) },
            { StatisticsPropertyType.WedgeStartAngle, StringLookup.Decrypt("", 58918) },
            { StatisticsPropertyType.WedgeEndAngle, StringLookup.Decrypt("", 59101) },
            { StatisticsPropertyType.CellSizeUnits, StringLookup.Decrypt("", 63506) },
            { StatisticsPropertyType.AreaUnits, StringLookup.Decrypt("", 59744) },
            { StatisticsPropertyType.ShapeFactor, null },
            { StatisticsPropertyType.ShapeFactorMaxValue, StringLookup.Decrypt("", 58052) },
            { StatisticsPropertyType.SliverMaxAreaUnits, StringLookup.Decrypt("", 59612) },
            { StatisticsPropertyType.SliverMaxArea, StringLookup.Decrypt("", 63197) },
            { StatisticsPropertyType.SliverModification, null },
            { StatisticsPropertyType.PointsNumberSource, null },
            { StatisticsPropertyType.PointsNumberType, null },
            { StatisticsPropertyType.MinDistanceSource, null },
            { StatisticsPropertyType.MinDistanceConstantUnits, StringLookup.Decrypt("", 60871) },
            { StatisticsPropertyType.MinDistanceFromFieldUnits, StringLookup.Decrypt("", 60863) },
            { StatisticsPropertyType.InputRasterChangedBy, StringLookup.Decrypt("", 59617) },
            { StatisticsPropertyType.MetadataStyle, null },
            { StatisticsPropertyType.FolderPathChangedBy, StringLookup.Decrypt("", 60431) },
            { StatisticsPropertyType.TransformationFileChangedBy, StringLookup.Decrypt("", 62814) },
            { StatisticsPropertyType.TemplateFileChangedBy, StringLookup.Decrypt("", 62189) },
            { StatisticsPropertyType.HexagonParameter, null },
            { StatisticsPropertyType.EdgeLengthUnits, StringLookup.Decrypt("", 59036) },
            { StatisticsPropertyType.CellRotationAngle, null },
            { StatisticsPropertyType.FishnetRotationAngle, null },
            { StatisticsPropertyType.RowParameter, null },
            { StatisticsPropertyType.ColumnParameter, null },
            { StatisticsPropertyType.RowHeightUnits, null },
            { StatisticsPropertyType.RowsIndexType, null },
            { StatisticsPropertyType.ColumnWidthUnits, null },
            { StatisticsPropertyType.ColumnsIndexType, null },
            { StatisticsPropertyType.InputFeatures, null },
            { StatisticsPropertyType.ExtractionBoundaries, null },
            { StatisticsPropertyType.OutputStoragePathChangedBy, StringLookup.Decrypt("", 61208) },
            { StatisticsPropertyType.GeoRssFeedFormat, null },
            { StatisticsPropertyType.ImportDomainType, null },
            { StatisticsPropertyType.UpdateDomainValuesType, null },
            { StatisticsPropertyType.DatasetsSearchRunResult, null },
            { StatisticsPropertyType.DocumentsSearchRunResult, null },
            { StatisticsPropertyType.AllowHoles, null },
            { StatisticsPropertyType.DrawingOption, null },
            { StatisticsPropertyType.ClipType, null },
            { StatisticsPropertyType.NotificationSource, null },
            { StatisticsPropertyType.NotificationSoundType, null },
            { StatisticsPropertyType.FieldsWithDomains, null },
            { StatisticsPropertyType.TextDelimiter, null },
            { StatisticsPropertyType.IDWMethod, null },
            { StatisticsPropertyType.OutputGpxFeatureType, null },
            { StatisticsPropertyType.HoleMaxArea, StringLookup.Decrypt("", 59094) },
            { StatisticsPropertyType.HoleMaxAreaUnits, StringLookup.Decrypt("", 60570) }
        };
        /// <summary>
        /// Types that get two rules, a count and a list, whose names are the table's name plus two
        /// fixed suffixes. Example: Attributes maps to null, so both of its rule names start with
        /// "Attributes".
        /// </summary>
        private readonly static Dictionary<StatisticsPropertyType, string> countProperties = new Dictionary<StatisticsPropertyType, string> {
            { StatisticsPropertyType.FieldsCount, StringLookup.Decrypt("", 62408) },
            { StatisticsPropertyType.GroupByFieldsCount, StringLookup.Decrypt("", 59224) },
            { StatisticsPropertyType.Attributes, null },
            { StatisticsPropertyType.FieldsToCompareCount, null },
            { StatisticsPropertyType.FrequencyFieldsCount, StringLookup.Decrypt("", 57668) },
            { StatisticsPropertyType.SummaryFieldsCount, StringLookup.Decrypt("", 60147) }
        };
        /// <summary>
        /// Maps each property type to a factory for a fresh rules object. The initializer entries
        /// come first; the static constructor then adds more with Add, which throws on a duplicate
        /// key and would fail type initialization, and it overwrites others through the indexer.
        /// Factories are called per tool, so each tool gets its own rules objects.
        /// </summary>
        private readonly static Dictionary<StatisticsPropertyType, Func<IStatisticsPropertyRules>> ruleFactories = new Dictionary<StatisticsPropertyType, Func<IStatisticsPropertyRules>> {
            { StatisticsPropertyType.OpenTime, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 59934), new DefaultRule()), new StatisticsPropertyRule(StringLookup.Decrypt("", 59352), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 61427), new FlagRule(false))
            ) },
            { StatisticsPropertyType.ThemeEditorOpenTime, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 59523), new DefaultRule()), new StatisticsPropertyRule(StringLookup.Decrypt("", 58819), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 58295), new FlagRule(false))
            ) },
            { StatisticsPropertyType.BatchMetadataEditingSelectorOpenTime, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 58829), new DefaultRule()), new StatisticsPropertyRule(StringLookup.Decrypt("", 57710), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 57837), new FlagRule(false))
            ) },
            { StatisticsPropertyType.BehaviorUiScaleFactorValue, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 61327), new ScaleRule())
            ) },
            { StatisticsPropertyType.MaskComponents, () => new ValuesPropertyRules(StringLookup.Decrypt("", 57735), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SingleWorkspace, () => new TextRule(StringLookup.Decrypt("", 60309)) },
            { StatisticsPropertyType.MultipleWorkspace, () => new TextRule(StringLookup.Decrypt("", 61927)) },
            { StatisticsPropertyType.GenerateTemplate, () => new TextRule(StringLookup.Decrypt("", 61646)) },
            { StatisticsPropertyType.FieldAggregation, () => new ValuesPropertyRules(StringLookup.Decrypt("", 59201), () => new DefaultValueSource()) },
            { StatisticsPropertyType.TemplateDataPathChangedBy, () => new CountPropertyValuesRules(StringLookup.Decrypt("", 61351), null) },
            { StatisticsPropertyType.OutputLayerDataPathChangedBy, () => new CountPropertyValuesRules(StringLookup.Decrypt("", 60830), null) },
            { StatisticsPropertyType.CandidateDataGeometryType, () => new ValuesPropertyRules(StringLookup.Decrypt("", 59404), () => new DefaultValueSource()) },
            { StatisticsPropertyType.RasterWidth, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 62820), new CountRule(true)), new StatisticsPropertyRule(StringLookup.Decrypt("", 58770), new FlagRule(true))
            ) },
            { StatisticsPropertyType.RasterHeight, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 61586), new CountRule(true)), new StatisticsPropertyRule(StringLookup.Decrypt("", 57830), new FlagRule(true))
            ) },
            { StatisticsPropertyType.SelectedParameters, () => new ValuesPropertyRules(StringLookup.Decrypt("", 57656), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SelectedParametersFieldNameChanged, () => new ValuesPropertyRules(StringLookup.Decrypt("", 62090), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SelectedProperties, () => new ValuesPropertyRules(StringLookup.Decrypt("", 63504), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SelectedPropertiesFieldNameChanged, () => new ValuesPropertyRules(StringLookup.Decrypt("", 63644), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SelectedStatistics, () => new ValuesPropertyRules(StringLookup.Decrypt("", 58551), () => new DefaultValueSource()) },
            { StatisticsPropertyType.SelectedStatisticsFieldNameChanged, () => new ValuesPropertyRules(StringLookup.Decrypt("", 60283), () => new DefaultValueSource()) },
            { StatisticsPropertyType.InputRasterDataType, () => new CountPropertyValuesRules(StringLookup.Decrypt("", 63393), null) },
            { StatisticsPropertyType.InputRasterDataDBMSType, () => new CountPropertyValuesRules(StringLookup.Decrypt("", 61589), null) },
            { StatisticsPropertyType.CreateQuery, () => new TextRule(StringLookup.Decrypt("", 62478)) },
            { StatisticsPropertyType.ActivateQuery, () => new TextRule(StringLookup.Decrypt("", 58975)) },
            { StatisticsPropertyType.ResetQuery, () => new TextRule(StringLookup.Decrypt("", 61388)) },
            { StatisticsPropertyType.DeleteQuery, () => new TextRule(StringLookup.Decrypt("", 59718)) },
            { StatisticsPropertyType.RemoveAllQueries, () => new TextRule(StringLookup.Decrypt("", 58607)) },
            { StatisticsPropertyType.CreateTag, () => new TextRule(StringLookup.Decrypt("", 59640)) },
            { StatisticsPropertyType.ActivateTag, () => new TextRule(StringLookup.Decrypt("", 58053)) },
            { StatisticsPropertyType.ResultOK, () => new TextRule(StringLookup.Decrypt("", 58786)) },
            { StatisticsPropertyType.ResultSave, () => new TextRule(StringLookup.Decrypt("", 62475)) },
            { StatisticsPropertyType.ExpressionsCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 63168), new CountRule(true))
            ) },
            { StatisticsPropertyType.MetadataItemType, () => new ValuesPropertyRules(StringLookup.Decrypt("", 57959), () => new DefaultValueSource()) },
            { StatisticsPropertyType.Stylesheet, () => new ValuesPropertyRules(StringLookup.Decrypt("", 62654), () => new DefaultValueSource()) },
            { StatisticsPropertyType.OptionsOpen, () => new TextRule(StringLookup.Decrypt("", 58637)) },
            { StatisticsPropertyType.BigFeaturePreview, () => new TextRule(StringLookup.Decrypt("", 62535)) },
            { StatisticsPropertyType.LayersCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 57677), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 59462), new ListRule(false))
            ) },
            { StatisticsPropertyType.ThemeEditorOpen, () => new TextRule(StringLookup.Decrypt("", 60951)) },
            { StatisticsPropertyType.ThemeEditorHelpGeneral, () => new TextRule(StringLookup.Decrypt("", 62097)) },
            { StatisticsPropertyType.ThemeEditorDelete, () => new TextRule(StringLookup.Decrypt("", 60695)) },
            { StatisticsPropertyType.ThemeEditorCopy, () => new TextRule(StringLookup.Decrypt("", 63311)) },
            { StatisticsPropertyType.ThemeEditorPaste, () => new TextRule(StringLookup.Decrypt("", 60927)) },
            { StatisticsPropertyType.ThemeEditorMove, () => new TextRule(StringLookup.Decrypt("", 61267)) },
            { StatisticsPropertyType.ThemeEditorSave, () => new TextRule(StringLookup.Decrypt("", 60426)) },
            { StatisticsPropertyType.ShowGeographicView, () => new TextRule(StringLookup.Decrypt("", 61010)) },
            { StatisticsPropertyType.ShowTableView, () => new TextRule(StringLookup.Decrypt("", 60516)) },
            { StatisticsPropertyType.ShowContentsView, () => new TextRule(StringLookup.Decrypt("", 59448)) },
            { StatisticsPropertyType.ChangedDatasources, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 59040), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 63080), new ListRule(false))
            ) },
            { StatisticsPropertyType.SearchTime, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 59761), new CountRule(true)), new StatisticsPropertyRule(StringLookup.Decrypt("", 58918), new ListRule(true))
            ) },
            { StatisticsPropertyType.DatasetsCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 63487), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 62288), new ListRule(false))
            ) },
            { StatisticsPropertyType.FoldersCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 58059), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 59991), new ListRule(false))
            ) },
            { StatisticsPropertyType.WorkspacesCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 62592), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 62503), new ListRule(false))
            ) },
            { StatisticsPropertyType.DocumentsCount, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(StringLookup.Decrypt("", 62664), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 59552), new ListRule(false))
            ) },
            { StatisticsPropertyType.CoordinatesToExport, () => new ValuesPropertyRules(StringLookup.Decrypt("", 60382), () => new DefaultValueSource()) }
        };
        /// <summary>
        /// Static map of tool name, then property type, to a key prefix. Only MergeRuleGroup fills
        /// it and CollectGroupStatistics reads it; until the first merge it is empty and every key
        /// stays unprefixed.
        /// </summary>
        private readonly static Dictionary<string, Dictionary<StatisticsPropertyType, string>> ruleGroups = new Dictionary<string, Dictionary<StatisticsPropertyType, string>>();

        /// <summary>
        /// Fills ruleFactories after the field initializers have run. Order matters here. The
        /// Add-based helpers come first and need keys that nothing has registered yet, because a
        /// duplicate Add makes the type fail to initialize. The table loops and RegisterValuesRule
        /// use the indexer and come last, so they win over anything registered before them.
        /// </summary>
        static StatisticsPropertyCatalog () {
            // Each call registers a count and list pair for the count type, plus counted-value
            // rules for the data, DBMS and changed-by types, all named from the same tool string.
            RegisterCountedData(StringLookup.Decrypt("", 58202), StatisticsPropertyType.InputDataCount, StatisticsPropertyType.InputDataType, StatisticsPropertyType.InputDataDBMSType, StatisticsPropertyType.InputDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 62749), StatisticsPropertyType.OverlayDataCount, StatisticsPropertyType.OverlayDataType, StatisticsPropertyType.OverlayDataDBMSType, StatisticsPropertyType.OverlayDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 62303), StatisticsPropertyType.SplitDataCount, StatisticsPropertyType.SplitDataType, StatisticsPropertyType.SplitDataDBMSType, StatisticsPropertyType.SplitDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 62681), StatisticsPropertyType.LabelDataCount, StatisticsPropertyType.LabelDataType, StatisticsPropertyType.LabelDataDBMSType, StatisticsPropertyType.LabelDataPathChangedBy);
            // OutputDataCount is registered by hand with the same count and list pair, and
            // RegisterDataCounts then handles its data types. The two output groups after it have
            // no count type.
            ruleFactories.Add(StatisticsPropertyType.OutputDataCount, () =>
                new MultiplePropertyRules(
                    new StatisticsPropertyRule(StringLookup.Decrypt("", 62436), new CountRule(false)), new StatisticsPropertyRule(StringLookup.Decrypt("", 58359), new ListRule(false))
                )
            );
            RegisterDataCounts(StringLookup.Decrypt("", 63638), StatisticsPropertyType.OutputDataType, StatisticsPropertyType.OutputDataDBMSType, StatisticsPropertyType.OutputDataPathChangedBy);
            RegisterDataCounts(StringLookup.Decrypt("", 57517), StatisticsPropertyType.OutputLinesDataType, StatisticsPropertyType.OutputLinesDataDBMSType, StatisticsPropertyType.OutputLinesDataPathChangedBy);
            RegisterDataCounts(StringLookup.Decrypt("", 60719), StatisticsPropertyType.DestinationDataType, StatisticsPropertyType.DestinationDataDBMSType, StatisticsPropertyType.DestinationDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 62537), StatisticsPropertyType.MaskDataCount, StatisticsPropertyType.MaskDataType, StatisticsPropertyType.MaskDataDBMSType, StatisticsPropertyType.MaskDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 58892), StatisticsPropertyType.ReferenceDataCount, StatisticsPropertyType.ReferenceDataType, StatisticsPropertyType.ReferenceDataDBMSType, StatisticsPropertyType.ReferenceDataPathChangedBy);
            RegisterCountedData(StringLookup.Decrypt("", 61591), StatisticsPropertyType.ConstrainingDataCount, StatisticsPropertyType.ConstrainingDataType, StatisticsPropertyType.ConstrainingDataDBMSType, StatisticsPropertyType.ConstrainingDataPathChangedBy);
            // The four-argument overload registers values rules instead of counted ones, and it
            // has no changed-by type.
            RegisterCountedData(StringLookup.Decrypt("", 58870), StatisticsPropertyType.CandidateDataCount, StatisticsPropertyType.CandidateDataType, StatisticsPropertyType.CandidateDataDBMSType);
            // Passes the same looked-up tool string as the first input registration, so these two
            // rules get the same names as the InputDataType and InputDataDBMSType rules.
            RegisterDataValues(StringLookup.Decrypt("", 58202), StatisticsPropertyType.MultipleInputDataType, StatisticsPropertyType.MultipleInputDataDBMSType);
            // Runs after the explicit data registrations and adds with Add, so no enum member it
            // matches may already be registered.
            RegisterChangedByRules();
            RegisterTextRules();
            // Single counted-value rules named directly by the given string.
            RegisterCount(StringLookup.Decrypt("", 59663), StatisticsPropertyType.BufferUnits);
            RegisterCount(StringLookup.Decrypt("", 60346), StatisticsPropertyType.MinAreaUnits);
            RegisterCount(StringLookup.Decrypt("", 60717), StatisticsPropertyType.OutputUnits);
            // Also adds with Add, so the same no-duplicate rule applies.
            RegisterPrefixedTextRules();
            // Under current C# foreach semantics each lambda captures its own pair, so every
            // factory keeps its own name. That name is resolved each time the factory runs.
            foreach (var pair in flagProperties) {
                ruleFactories[pair.Key] = () => new CountPropertyValuesRules(pair.Value ?? pair.Key.ToString(), valueAliases);
            }
            foreach (var pair in valueProperties) {
                ruleFactories[pair.Key] = () => new CountPropertyValuesRules(pair.Value ?? pair.Key.ToString(), null);
            }
            foreach (var pair in countProperties) {
                // Here the name is resolved once, before the lambda, and the lambda captures this
                // variable, which is local to the iteration.
                string name = pair.Value;
                if (name == null) {
                    name = pair.Key.ToString();
                }
                // Uses the same count and list suffixes as RegisterCountedData, so these rule
                // names follow the same pattern as data count rules.
                ruleFactories[pair.Key] = () => new MultiplePropertyRules(
                    new StatisticsPropertyRule(name + StringLookup.Decrypt("", 63327), new CountRule(false)), new StatisticsPropertyRule(name + StringLookup.Decrypt("", 59503), new ListRule(false))
                );
            }
            // These are the last registrations and use the indexer, so these types end with values
            // rules whatever was set for them before.
            RegisterValuesRule(StatisticsPropertyType.SetMinBoundKind, StringLookup.Decrypt("", 62259));
            RegisterValuesRule(StatisticsPropertyType.SetMaxBoundKind, StringLookup.Decrypt("", 62062));
            RegisterValuesRule(StatisticsPropertyType.ScaleType, StringLookup.Decrypt("", 61135));
            RegisterValuesRule(StatisticsPropertyType.ScaleDirection, StringLookup.Decrypt("", 60081));
            RegisterValuesRule(StatisticsPropertyType.SnappingTolerance, StringLookup.Decrypt("", 60733));
            RegisterValuesRule(StatisticsPropertyType.ScaleBoundKind, StringLookup.Decrypt("", 61198));
            RegisterValuesRule(StatisticsPropertyType.ShowMapScales, StringLookup.Decrypt("", 61649));
            RegisterValuesRule(StatisticsPropertyType.ShowMapScalesLabels, StringLookup.Decrypt("", 62136));
            RegisterValuesRule(StatisticsPropertyType.SnapToCurrentScale, StringLookup.Decrypt("", 60965));
            RegisterValuesRule(StatisticsPropertyType.SnapToMapScale, StringLookup.Decrypt("", 57552));
            RegisterValuesRule(StatisticsPropertyType.SnapToLayerOrLabelClass, StringLookup.Decrypt("", 57721));
            RegisterValuesRule(StatisticsPropertyType.ShowCurrentScale, StringLookup.Decrypt("", 59445));
            RegisterValuesRule(StatisticsPropertyType.MoveChildRangesWithParent, StringLookup.Decrypt("", 63020));
            RegisterValuesRule(StatisticsPropertyType.HighlightGroupOnHover, StringLookup.Decrypt("", 59130));
            RegisterValuesRule(StatisticsPropertyType.ShowGroupBorders, StringLookup.Decrypt("", 60119));
            RegisterValuesRule(StatisticsPropertyType.FeaturePreview, StringLookup.Decrypt("", 58068));
            RegisterValuesRule(StatisticsPropertyType.DatasourceChangedBy, StringLookup.Decrypt("", 62428));
        }

        /// <summary>
        /// Registers, or replaces, a values rule under the given name, whose value source factory
        /// creates a DefaultValueSource.
        /// </summary>
        private static void RegisterValuesRule (StatisticsPropertyType type, string name) {
            ruleFactories[type] = () => new ValuesPropertyRules(name, () => new DefaultValueSource());
        }

        /// <summary>
        /// Scans every enum member and registers a counted changed-by rule for each name that ends
        /// in one looked-up suffix. The tool part is the name up to the first occurrence of a
        /// second looked-up string. That cut happens now, so each matching name must contain the
        /// second string: otherwise IndexOf gives -1, Substring throws, and type initialization
        /// fails.
        /// </summary>
        private static void RegisterChangedByRules () {
            foreach (StatisticsPropertyType key in Enum.GetValues(typeof(StatisticsPropertyType))) {
                string name = key.ToString();
                if (name.EndsWith(StringLookup.Decrypt("", 59135))) {
                    RegisterChangedByCount(name.Substring(0, name.IndexOf(StringLookup.Decrypt("", 60001))), key);
                }
            }
        }

        /// <summary>
        /// Registers a TextRule for each enum member whose name ends in a looked-up suffix. The
        /// text is the name cut at the first occurrence of another looked-up string, followed by a
        /// third. The cut runs inside the factory, so it happens on first use in
        /// ApplyStatisticsValue, where an exception is logged instead of failing type
        /// initialization.
        /// </summary>
        private static void RegisterTextRules () {
            foreach (StatisticsPropertyType key in Enum.GetValues(typeof(StatisticsPropertyType))) {
                string name = key.ToString();
                if (name.EndsWith(StringLookup.Decrypt("", 62553))) {
                    ruleFactories.Add(key, () => new TextRule(name.Substring(0, name.IndexOf(StringLookup.Decrypt("", 63304))) + StringLookup.Decrypt("", 60642)));
                }
            }
        }

        /// <summary>
        /// Same scan, but one looked-up string serves as both the tested suffix and the cut point,
        /// and the text is a looked-up prefix plus the part before the cut. IndexOf finds the first
        /// occurrence, so if that string also appears earlier in a name, the kept part is shorter
        /// than the name without its suffix.
        /// </summary>
        private static void RegisterPrefixedTextRules () {
            foreach (StatisticsPropertyType key in Enum.GetValues(typeof(StatisticsPropertyType))) {
                string name = key.ToString();
                if (name.EndsWith(StringLookup.Decrypt("", 60919))) {
                    ruleFactories.Add(key, () => new TextRule(StringLookup.Decrypt("", 59387) + name.Substring(0, name.IndexOf(StringLookup.Decrypt("", 60919)))));
                }
            }
        }

        /// <summary>
        /// Registers the count and list pair for a counted data set, then counted-value rules for
        /// its data, DBMS and changed-by types; all four registrations use Add.
        /// </summary>
        private static void RegisterCountedData (string toolName, StatisticsPropertyType countType, StatisticsPropertyType dataType, StatisticsPropertyType dbmsType, StatisticsPropertyType changedBy) {
            ruleFactories.Add(countType, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(toolName + StringLookup.Decrypt("", 63327), new CountRule(false)), new StatisticsPropertyRule(toolName + StringLookup.Decrypt("", 59503), new ListRule(false))
            ));
            RegisterDataCounts(toolName, dataType, dbmsType, changedBy);
        }

        /// <summary>
        /// Registers the same count and list pair, but the data and DBMS types get values rules,
        /// and no changed-by type is registered.
        /// </summary>
        private static void RegisterCountedData (string toolName, StatisticsPropertyType countType, StatisticsPropertyType dataType, StatisticsPropertyType dbmsType) {
            ruleFactories.Add(countType, () => new MultiplePropertyRules(
                new StatisticsPropertyRule(toolName + StringLookup.Decrypt("", 63327), new CountRule(false)), new StatisticsPropertyRule(toolName + StringLookup.Decrypt("", 59503), new ListRule(false))
            ));
            RegisterDataValues(toolName, dataType, dbmsType);
        }

        /// <summary>
        /// Values rules for the data and DBMS types, named by the tool plus the same two suffixes
        /// that RegisterDataCounts uses.
        /// </summary>
        private static void RegisterDataValues (string toolName, StatisticsPropertyType dataType, StatisticsPropertyType dbmsType) {
            ruleFactories.Add(dataType, () => new ValuesPropertyRules(toolName + StringLookup.Decrypt("", 60671), () => new DefaultValueSource()));
            ruleFactories.Add(dbmsType, () => new ValuesPropertyRules(toolName + StringLookup.Decrypt("", 63394), () => new DefaultValueSource()));
        }

        /// <summary>
        /// Counted-value rules with no alias table for the data, DBMS and changed-by types.
        /// </summary>
        private static void RegisterDataCounts (string toolName, StatisticsPropertyType dataType, StatisticsPropertyType dbmsType, StatisticsPropertyType changedBy) {
            ruleFactories.Add(dataType, () => new CountPropertyValuesRules(toolName + StringLookup.Decrypt("", 60671), null));
            ruleFactories.Add(dbmsType, () => new CountPropertyValuesRules(toolName + StringLookup.Decrypt("", 63394), null));
            ruleFactories.Add(changedBy, () => new CountPropertyValuesRules(toolName + StringLookup.Decrypt("", 58154), null));
        }

        /// <summary>
        /// Registers a single changed-by rule. Its suffix is the one RegisterDataCounts gives
        /// changed-by types, so rules from both paths are named alike.
        /// </summary>
        private static void RegisterChangedByCount (string toolName, StatisticsPropertyType changedBy) {
            ruleFactories.Add(changedBy, () => new CountPropertyValuesRules(toolName + StringLookup.Decrypt("", 58154), null));
        }

        /// <summary>
        /// Counted-value rule named exactly by the given name, with no tool prefix.
        /// </summary>
        private static void RegisterCount (string name, StatisticsPropertyType type) {
            ruleFactories.Add(type, () => new CountPropertyValuesRules(name, null));
        }

        #pragma warning restore 1591
    }
}
