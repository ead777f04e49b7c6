/*
 * Computes per-zone raster statistics (minimum, maximum, range, mean, standard deviation, count
 * and sum) for the polygons of a feature layer. The results are written either into new fields of
 * that layer or into a separate table. ZonalStatisticsTool.Execute first checks the time-limited
 * license, then validates the layer, raster and band, picks the output workspace and name from
 * OutputSource, and hands the work to a ZoneStatisticsProcessor subclass. The processor's Run
 * calls CountFeatures, PrepareTable and CreateRowSource in that order, because the row source
 * reads field indexes that PrepareTable sets. For each zone the polygon is clipped out of the
 * raster through a temporary function raster, and its valid pixels feed an IGenerateStatistics
 * object. The FieldMapping list built by AddStatisticFields then routes each StatisticField value
 * into its output column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using System.ComponentModel;
using SoldeVik.IxdaVan.Logging;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesRaster;
using System.IO;
using System.Runtime.InteropServices;

using SoldeVik.Common.Converters;
using ObriNo.Licensing.Core;
using static SoldeVik.Common.Licensing.License;

namespace IxdaVan
{
    /// <summary>
    /// Holds the inputs for one zonal statistics run as settable properties. Execute reads them
    /// into locals and fills gaps such as a missing zone field or an out-of-range band only in
    /// those locals, so the properties keep the caller's values.
    /// </summary>
    public class ZonalStatisticsTool
    {
        private const string OutputRasterNameFormat = "RasterStats_{0}";
        
        public ZonalStatisticsTool()
        {
            // BandIndex starts at -1, which Execute treats as out of range and replaces with band
            // 0 whenever the raster has at least one band.
            BandIndex = -1;
            // Each tool gets its own statistic set, and the processor receives this same instance.
            // Alias changes made through Statistics before Execute therefore decide the output
            // field names.
            Statistics = new StatisticFieldSet();
        }

        public StatisticFieldSet Statistics { get; private set; }

        public IFeatureLayer FeatureLayer { get; set; }
        
        /// <summary>
        /// When true, only the layer's selected features receive computed statistics; each
        /// processor reads this flag in its own way when counting and iterating zones.
        /// </summary>
        public bool SelectedOnly { get; set; }
        
        public IRasterLayer RasterLayer { get; set; }
        
        /// <summary>
        /// Zero-based band of the raster to sample; values outside 0 to Count-1 fall back to 0 in
        /// Execute.
        /// </summary>
        public int BandIndex { get; set; }
        
        /// <summary>
        /// Existing writes a new table named OutputTableName in OutputWorkspace. Scratch picks a
        /// free name in the default scratch file geodatabase. FromLayer adds fields to the zone
        /// layer's own feature class.
        /// </summary>
        public OutputSourceKind OutputSource { get; set; }
        
        /// <summary>
        /// Only read when OutputSource is Existing; Scratch and FromLayer work out the workspace
        /// and name themselves.
        /// </summary>
        public IWorkspace OutputWorkspace { get; set; }
        
        public string OutputTableName { get; set; }
        
        /// <summary>
        /// Field whose value identifies each zone in table output; when null, Execute uses the
        /// layer's object ID field instead. FromLayer output does not use it.
        /// </summary>
        public IField ZoneField { get; set; }

        /// <summary>
        /// Runs the whole computation and returns the table holding the results: the new table for
        /// Existing or Scratch, or the zone layer cast to ITable for FromLayer. License exceptions
        /// are thrown before any work starts, InvalidOperationException for bad inputs, and
        /// OperationCanceledException when the track-cancel object signals a stop.
        /// </summary>
        public ITable Execute(ITrackCancel TrackCancel = null)
        {
            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code stops execution before any date checks.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new SysFault065();
                }
            }
            // Each usage type has its own validity test; any value not listed falls to the default
            // branch and throws.
            LicenseUsageType usageType = TimeLimitedLicense.Lic.UsageType;
            switch (usageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        // begin falls back to the earliest possible DateTime when no protection
                        // date is set, so a day limit measured from it would then also start in
                        // year 1.
                        DateTime begin = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                        DateTime creation = DateTime.MinValue;
                        DateTime expiration = DateTime.MaxValue;
                        // creation ends up as the latest of begin, the creation date and the
                        // activation date, each taken into account only when present.
                        if (creation < begin)
                            creation = begin;
                        if (TimeLimitedLicense.Lic.CreationDate != null)
                        {
                            if (creation < TimeLimitedLicense.Lic.CreationDate.Value)
                                creation = TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (creation < TimeLimitedLicense.Lic.ActivationDate.Value)
                                creation = TimeLimitedLicense.Lic.ActivationDate.Value;
                            // ActivationLimit counts days from activation, so a limit of 14 caps
                            // expiration at activation plus 14 days; zero or a missing limit
                            // leaves expiration unchanged.
                            if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                if (expiration > ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                    expiration = ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                        // The expiration date only limits use when UseExpirationDate is also set;
                        // otherwise it is ignored.
                        if (TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            if (TimeLimitedLicense.Lic.UseExpirationDate)
                            {
                                if (expiration > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    expiration = TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                        // expiration becomes the earliest of every limit that applies. With only
                        // DayLimit 30 set, use ends 30 days after begin. With no limits at all it
                        // stays at DateTime.MaxValue and never expires.
                        if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (expiration > begin.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                expiration = begin.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                        // The one-day span lets the current time lag behind the creation or
                        // activation time by up to a day before the check fails.
                        TimeSpan days = new TimeSpan(1, 0, 0, 0);
                        DateTime Now;
                        Now = DateTime.Now;
                        // The current time is converted to UTC before it is compared with the
                        // license dates.
                        Now = Now.ToUniversalTime();
                        // Fails when the license starts more than a day after now or its
                        // expiration has passed. A creation time 30 hours ahead of now throws,
                        // while one 20 hours ahead passes.
                        if (creation > Now + days || Now > expiration)
                            throw new NotSupportedFault066();
                        if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                            throw new OutOfMemoryFault067();
                    }
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription fails only when a remaining-time value is present and used up
                    // and no extra days remain; a missing DaysLeftByUsageType lets it pass.
                    if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0
                        && (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
                        throw new Exception();
                    break;
                case LicenseUsageType.None:
                    throw new Exception();
                default:
                    throw new InvalidCastFault068();
            }

            // TrackCancel defaults to null; the helper built from it is disposed when Execute
            // leaves this block, including when an exception is thrown.
            using (TrackCancelHelper trackCancelHelper = new TrackCancelHelper(TrackCancel))
            {
                ThrowIfAborted(trackCancelHelper);

                // Validate inputs.
                var zonesLayer = FeatureLayer;
                // The zone layer must pass the layer check and hold polygons, since each zone's
                // shape is used as the clipping boundary for the raster.
                if (zonesLayer == null || !LayerChecker.IsFeatureLayerValid(zonesLayer, true) || LayerUtils.GetShapeType(zonesLayer) != esriGeometryType.esriGeometryPolygon)
                    throw new InvalidOperationException(BriteTra.Resources.Resource.Common_Input_Layer_Invalid);

                var rasterLayer = RasterLayer;
                // Raster is tested here because every later step clips from it and reads its
                // bands.
                if (rasterLayer == null || !LayerChecker.IsLayerValid(rasterLayer, true) || rasterLayer.Raster == null)
                    throw new InvalidOperationException(BriteTra.Resources.Resource.Common_Raster_Layer_Invalid);

                // Set up the raster.
                var raster = rasterLayer.Raster;

                var rasterBands = (IRasterBandCollection)raster;
                var bandIndex = BandIndex;

                // An out-of-range band is replaced by 0 when the raster has bands. With 3 bands,
                // both BandIndex -1 and BandIndex 5 become 0.
                if ((bandIndex < 0 || bandIndex >= rasterBands.Count) && rasterBands.Count > 0)
                    bandIndex = 0;

                // Only a raster with no bands reaches this throw, because the previous step
                // corrects every other out-of-range index.
                if (bandIndex < 0 || bandIndex >= rasterBands.Count)
                    throw new InvalidOperationException(BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Invalid_Raster_Band_Index);

                // Check the zone field.
                var matchingField = this.ZoneField;
                // The object ID field is looked up through the layer's field view by the feature
                // class's OID field name.
                var zonesLayerFields = (ILayerFields)zonesLayer;

                // Without a chosen zone field the object ID field is used, so each output row can
                // still be traced back to its polygon.
                if (matchingField == null)
                {
                    int oidFieldIndex = zonesLayerFields.FindField(zonesLayer.FeatureClass.OIDFieldName);
                    matchingField = zonesLayerFields.get_Field(oidFieldIndex);
                }

                // Decide on the output workspace, name, and output kind.
                var outputKind = this.OutputSource;

                var outputWorkspace = this.OutputWorkspace;
                var outputName = this.OutputTableName;

                if (outputKind == OutputSourceKind.Existing)
                {
                    // File-system and local-database workspaces must also exist; other workspace
                    // types only need to be non-null.
                    if (outputWorkspace == null
                        || ((outputWorkspace.Type == esriWorkspaceType.esriFileSystemWorkspace || outputWorkspace.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) && !outputWorkspace.Exists()))
                        throw new InvalidOperationException(StringLookup.Decrypt("", 58942));

                    // A null or empty table name is rejected before anything is deleted or
                    // created.
                    if (string.IsNullOrEmpty(outputName))
                        throw new InvalidOperationException(StringLookup.Decrypt("", 59243));

                    // An existing table with the output name is removed first, so the run replaces
                    // earlier results instead of failing on a name clash.
                    if (DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTTable, outputName))
                        DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTTable, outputName);
                }
                else if (outputKind == OutputSourceKind.Scratch)
                {
                    // Scratch output goes to the default scratch file geodatabase; any
                    // OutputWorkspace or OutputTableName set by the caller is ignored.
                    outputWorkspace = WorkspaceExtensions.GetFileGdbScratchWorkspaceFactory().DefaultScratchWorkspace;
                    string newName = null;
                    int nameAffix = 1;

                    // Tries affixes 1, 2, 3 and so on in the resource name format until a table
                    // name is free. If the names for 1 and 2 already exist, the one built with 3
                    // is used.
                    while (true)
                    {
                        newName = string.Format(BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Output_Dataset_Name_Format, nameAffix++);

                        if (!DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTTable, newName))
                            break;
                    }

                    outputName = newName;
                }
                else if (outputKind == OutputSourceKind.FromLayer)
                {
                    // FromLayer writes into the zone layer's own dataset, so its workspace and
                    // name come from the layer cast to IDataset.
                    var outputDataset = (IDataset)zonesLayer;
                    outputWorkspace = outputDataset.Workspace;
                    outputName = outputDataset.Name;
                }

                ZoneStatisticsProcessor outputProcessor = null;

                // Both table-producing kinds share RasterTableProcessor, and only it receives the
                // zone field, output name and workspace; FeatureLayerProcessor takes its workspace
                // from the layer in its constructor.
                if (outputKind == OutputSourceKind.Existing || outputKind == OutputSourceKind.Scratch)
                    outputProcessor = new RasterTableProcessor(zonesLayer, raster, bandIndex) { OutputName = outputName, Workspace = outputWorkspace, ZoneField = matchingField };
                else if (outputKind == OutputSourceKind.FromLayer)
                    outputProcessor = new FeatureLayerProcessor(zonesLayer, raster, bandIndex);
                else
                    outputProcessor = null;

                ThrowIfAborted(trackCancelHelper);

                // An OutputSource value outside the three kinds produces no processor, and Execute
                // returns null without computing anything.
                if (outputProcessor == null)
                    return null;

                // SelectedOnly and Statistics must be set before Run, because CountFeatures,
                // PrepareTable and the row source read them.
                outputProcessor.SelectedOnly = SelectedOnly;
                // The processor gets this tool's statistic set by reference, so both see the same
                // AllFields list and aliases.
                outputProcessor.Statistics = this.Statistics;
                // Run either fills OutputTable or throws; on failure it clears OutputTable before
                // the exception leaves.
                outputProcessor.Run(trackCancelHelper);

                // For FromLayer the returned table is the zone layer itself cast to ITable.
                return outputProcessor.OutputTable;
            }
        }

        // Helpers

        private static void ThrowIfAborted(TrackCancelHelper trackCancelHelper)
        {
            // Raises OperationCanceledException when the helper reports a cancellation. Run calls
            // it before each zone and after each clip, so a stop takes effect between pixel reads
            // rather than partway through one.
            trackCancelHelper.VerifyCancellation<OperationCanceledException>();
        }
        
        /// <summary>
        /// A single statistic computed for each zone and written to an output field.
        /// </summary>
        public class StatisticField
        {
            /// <summary>
            /// Cached enum type, shared by the constructor check and IsValid.
            /// </summary>
            private static readonly Type _esriFieldTypeType = typeof(esriFieldType);

            private string _title;
            private esriFieldType _dataType;

            /// <summary>
            /// Reads this field's statistic from a finished statistics object. GetValue calls it
            /// unless the results are empty and the field type has a placeholder value.
            /// </summary>
            private readonly Func<IStatisticsResults, object> _getStatisticsResult;
            /// <summary>
            /// Initializes this instance of the <see cref="StatisticField"/> class 
            ///  with the specified arguments.
            /// </summary>
            /// <param name="title">The statistics column title</param>
            /// <param name="dataType">The output field data type</param>
            /// <param name="getResult">Reads the statistic from the computed results</param>
            /// <exception cref="ArgumentNullException">Thrown if <paramref name="title"/> is <c>null</c></exception> 
            /// <exception cref="ArgumentException">Thrown if <paramref name="title"/> is empty</exception> 
            /// <exception cref="InvalidEnumArgumentException">Thrown if the <paramref name="dataType"/> does not have a 
            /// defined enumeration value</exception> 
            /// <exception cref="ArgumentNullException">Thrown if <paramref name="getResult"/> is <c>null</c></exception> 
            public StatisticField(string title, esriFieldType dataType, Func<IStatisticsResults, object> getResult)
            {
                // The title, field type and result delegate are all checked here, so a constructed
                // instance always has a non-empty Name and a defined FieldType.
                if (title == null)
                    throw new ArgumentNullException("title");
                if (title.Length == 0)
                    throw new ArgumentException(BriteTra.Resources.Resource.Common_BlankString_Cannot_Be_Passed,"title");
                if (!Enum.IsDefined(_esriFieldTypeType, dataType))
                    throw new InvalidEnumArgumentException("dataType", (int)dataType, _esriFieldTypeType);
                if (getResult == null)
                    throw new ArgumentNullException("getStatisticsResults");

                // The title becomes Name, while Alias stays null until set by the caller; IsValid
                // is false while Alias is blank.
                Name = title;
                _getStatisticsResult = getResult;
                this.FieldType = dataType;
            }

            /// <summary>
            /// Display title; unlike Alias, it is never used as the output field name.
            /// </summary>
            public string Name { get; private set; }
            /// <summary>
            ///  <para>Indicates the output field data type for the respective instance.</para>
            ///  <para>The property value can be one of the <see cref="esriFieldType"/> enumeration values.</para>
            /// </summary>
            public esriFieldType FieldType
            {
                get { return _dataType; }
                private set { _dataType = value; }
            }
            /// <summary>
            /// Alias serves both as the output field name and as the key AddStatisticFields uses to
            /// match fields back to statistics, so it should be unique within a set.
            /// </summary>
            public string Alias
            {
                get { return _title; }
                set { _title = value; }
            }

            /// <summary>
            /// A field with a null, empty or whitespace-only alias, or an undefined type, is left
            /// out of the output schema by FieldForStatisticsOperation.
            /// </summary>
            internal bool IsValid
            {
                get
                {
                    return Enum.IsDefined(_esriFieldTypeType, FieldType)
                        && !(string.IsNullOrEmpty(Alias) || Alias.All(char.IsWhiteSpace));
                }
            }
            /// <summary>
            /// Two fields are equal when their type, name and alias all match. The result delegate
            /// is not compared, so two fields reading different statistics under the same labels
            /// count as equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                if (ReferenceEquals(this, obj))
                    return true;

                var other = obj as StatisticField;
                return other != null
                    && this.FieldType == other.FieldType
                    && string.Equals(this.Name, other.Name)
                    && string.Equals(this.Alias, other.Alias);
            }
            /// <summary>
            /// Combines the same three members as Equals. Name is never null after construction,
            /// but Alias may be, so only Alias is guarded.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Name.GetHashCode()
                    ^ this.FieldType.GetHashCode()
                    ^ (this.Alias != null ? this.Alias.GetHashCode() : 0);
            }
            public override string ToString()
            {
                return this.Name;
            }
            /// <summary>
            /// When a zone produced no pixels, numeric fields receive -999 in the matching CLR type
            /// so the value fits the column. An empty zone therefore writes -999.0 to Min and the
            /// integer -999 to Count. Other field types fall through to the delegate even with no
            /// values.
            /// </summary>
            internal object GetValue(IStatisticsResults statisticsResults)
            {
                // Without any values there are no statistics, so a placeholder value is produced.
                if (statisticsResults == null || statisticsResults.Count == 0)
                {
                    switch (FieldType)
                    {
                        case esriFieldType.esriFieldTypeDouble:
                            return -999.0;
                        case esriFieldType.esriFieldTypeInteger:
                            return -999;
                        case esriFieldType.esriFieldTypeSingle:
                            return -999f;
                        case esriFieldType.esriFieldTypeSmallInteger:
                            return (short)-999;
                    }
                }

                return _getStatisticsResult(statisticsResults);
            }

            /// <summary>
            /// Builds a nullable, editable output field that takes its name and alias from Alias;
            /// AddStatisticFields may still have the workspace rename it.
            /// </summary>
            internal IField CreateField()
            {
                var fieldClass = new FieldClass();
                var fieldEdit = (IFieldEdit)fieldClass;

                fieldEdit.Name = Alias;
                fieldEdit.Type = FieldType;
                fieldEdit.IsNullable = true;
                fieldEdit.AliasName = Alias;
                fieldEdit.Editable = true;

                return fieldClass;
            }
        };
        /// <summary>
        /// <para>The set of statistics that can be computed for the zones.</para>
        /// The <see cref="AllFields"/> list holds all of them.
        /// </summary>
        public class StatisticFieldSet
        {
            /// <summary>
            /// Unlike the titles, which come from resources, these aliases are constants. They
            /// become the output field names and the lookup keys for field mappings.
            /// </summary>
            private const string MIN_KEY = "Min_Val";
            private const string MAX_KEY = "Max_Val";
            private const string RANGE_KEY = "Range_Val";
            private const string SUM_KEY = "Sum_Val";
            private const string MEAN_KEY = "Mean_Val";
            private const string STANDARD_DEVIATION_KEY = "StDev_Val";
            private const string COUNT_KEY = "Count_Val";

            /// <summary>
            /// Read-only list built lazily by AllFields on its first call.
            /// </summary>
            private IList<StatisticField> _functions;
            private StatisticField _min;
            private StatisticField _max;
            private StatisticField _range;
            private StatisticField _sum;
            private StatisticField _mean;
            private StatisticField _stdDev;
            private StatisticField _count;

            /// <summary>
            /// Initializes a new instance of the <see cref="StatisticFieldSet"/> class with the built-in statistics.
            /// </summary>
            public StatisticFieldSet()
            {
                // Titles come from resources and aliases from the constants above. Every statistic
                // is a double field except Count, which is an integer field.
                Min = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Min,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.Minimum)
                {
                    Alias = MIN_KEY
                };
                Max = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Max,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.Maximum)
                {
                    Alias = MAX_KEY

                };
                // Range is derived from the same results as Min and Max: a zone with minimum 2 and
                // maximum 9 stores 7.
                Range = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Range,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.Maximum - stats.Minimum)
                {
                    Alias = RANGE_KEY
                };
                Mean = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Mean,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.Mean)
                {
                    Alias = MEAN_KEY
                };
                StdDev = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Standard_Deviation,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.StandardDeviation)
                {
                    Alias = STANDARD_DEVIATION_KEY
                };
                // Count reports how many pixel values the generator received for the zone.
                Count = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Count,
                    esriFieldType.esriFieldTypeInteger,
                    stats => stats.Count)
                {
                    Alias = COUNT_KEY
                };
                Sum = new StatisticField(
                    BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Sum,
                    esriFieldType.esriFieldTypeDouble,
                    stats => stats.Sum)
                {
                    Alias = SUM_KEY
                };
            }
            /// <summary>
            /// The minimum statistic.
            /// </summary>
            public StatisticField Min
            {
                get { return _min; }
                private set { _min = value; }
            }
            /// <summary>
            /// The maximum statistic.
            /// </summary>
            public StatisticField Max
            {
                get { return _max; }
                private set { _max = value; }
            }

            /// <summary>
            /// The range statistic.
            /// </summary>
            public StatisticField Range
            {
                get { return _range; }
                private set { _range = value; }
            } 
            /// <summary>
            /// The sum statistic.
            /// </summary>
            public StatisticField Sum
            {
                get { return _sum; }
                private set { _sum = value; }
            }
            /// <summary>
            /// The mean statistic.
            /// </summary>
            public StatisticField Mean
            {
                get { return _mean; }
                private set { _mean = value; }
            }
            /// <summary>
            /// The standard deviation statistic.
            /// </summary>
            public StatisticField StdDev
            {
                get { return _stdDev; }
                private set { _stdDev = value; }
            }
            /// <summary>
            /// The count statistic.
            /// </summary>
            public StatisticField Count
            {
                get { return _count; }
                private set { _count = value; }
            }

            /// <summary>
            /// Provides a read-only list of the statistics.
            /// </summary>
            public IList<StatisticField> AllFields
            {
                // Built on first use and then reused. The statistic properties have private
                // setters used only in the constructor, so the cached list stays in step with
                // them. Its order of Min, Max, Range, Mean, StdDev, Count, Sum fixes the order in
                // which output fields are appended.
                get
                {
                    if (_functions == null)
                    {
                        var functions = new[] { Min, Max, Range, Mean, StdDev, Count, Sum };
                        // Array.AsReadOnly makes adding or removing through the returned list
                        // throw, although each StatisticField's Alias can still be changed.
                        _functions = Array.AsReadOnly(functions);
                    }
                    return _functions;
                }
            }
        };

        /// <summary>
        /// Base for the two output modes. Run drives the per-zone loop, while subclasses decide how
        /// zones are counted, how the output schema is prepared, and how each zone's row is read
        /// and written.
        /// </summary>
        private abstract class ZoneStatisticsProcessor
        {
            // Fields
            private IFeatureLayer _featureLayer;
            private bool _selectedOnly;

            private IRaster _raster;
            private int _bandIndex;

            private StatisticFieldSet _statistics;
            private IWorkspace _workspace;

            private ITable _outputTable;

            /// <summary>
            /// Filled by AddStatisticFields and read by FeatureRowSource.Accumulate. Each entry
            /// pairs an added output column index with the statistic written there.
            /// </summary>
            private readonly List<FieldMapping> _fieldMappings = new List<FieldMapping>();

            // Creation

            protected ZoneStatisticsProcessor(IFeatureLayer zones, IRaster raster, int band)
            {
                this.FeatureLayer = zones;
                this.Raster = raster;
                this.BandIndex = band;
            }

            // Properties

            internal IFeatureLayer FeatureLayer
            {
                get { return _featureLayer; }
                private set { _featureLayer = value; }
            }

            internal bool SelectedOnly
            {
                get { return _selectedOnly; }
                set { _selectedOnly = value; }
            }

            internal IRaster Raster
            {
                get { return _raster; }
                private set { _raster = value; }
            }

            internal int BandIndex
            {
                get { return _bandIndex; }
                private set { _bandIndex = value; }
            }

            internal StatisticFieldSet Statistics
            {
                get { return _statistics; }
                set { _statistics = value; }
            }

            internal IWorkspace Workspace
            {
                get { return _workspace; }
                set { _workspace = value; }
            }
            
            /// <summary>
            /// Set by PrepareTable and cleared by Run on failure; Execute returns whatever it holds
            /// after Run.
            /// </summary>
            protected internal ITable OutputTable
            {
                get { return _outputTable; }
                protected set { _outputTable = value; }
            }

            // Methods

            protected abstract int CountFeatures();

            /// <summary>
            /// Run calls this only after PrepareTable, so a row source may read indexes that
            /// PrepareTable computed.
            /// </summary>
            protected abstract FeatureRowSource CreateRowSource();

            /// <summary>
            /// Implementations add the statistic fields through AddStatisticFields and set
            /// OutputTable.
            /// </summary>
            protected abstract void PrepareTable();

            // Computation

            internal void Run(TrackCancelHelper trackCancelHelper)
            {
                IGenerateStatistics statisticsGenerator = null;

                var failed = false;
                // The editor wraps the processor's Workspace. For FeatureLayerProcessor that is
                // the zone layer's workspace, set in its constructor; for RasterTableProcessor it
                // is the workspace Execute assigned.
                var editor = new ShapefileWorkspaceEditor(Workspace);

                try
                {
                    // The total only feeds the progress bar and the progress message; the loop
                    // runs over whatever features the row source yields.
                    int totalFeatureCount = this.CountFeatures();

                    // The progressor runs from 1 to total+1 in steps of 1, so with 10 zones it
                    // spans 1 to 11 and ten Step calls reach the end.
                    trackCancelHelper.SetProgressorValues(1, totalFeatureCount+1, 1);

                    // PrepareTable runs before the editor's state is switched with
                    // SetEditingState(false), so the schema changes come before any row is
                    // written.
                    this.PrepareTable();

                    editor.SetEditingState(false);

                    // One generator is created for the whole run and reset before each zone, so no
                    // values carry over from one zone to the next.
                    statisticsGenerator = new BaseStatisticsClass()
                    {
                        SimpleStats = true,
                        Sample = false
                    };

                    // When the raster is not an IGeoDataset, no spatial reference is known and
                    // zone geometries are clipped without projection.
                    var rasterGeoDataset = Raster as IGeoDataset;
                    var rasterSpatialRef = rasterGeoDataset == null ? null : rasterGeoDataset.SpatialReference;

                    // Both disposables end with the loop. The clip helper deletes its temp file
                    // and the row source releases its cursors, even when a cancellation or error
                    // leaves the loop early.
                    using (var rasterClip = new TempRasterClip())
                    using (var zones = this.CreateRowSource())
                    {
                        int featureCount = 0;

                        foreach (var zoneFeature in zones.GetFeatures())
                        {
                            // Check if the user wants to stop the program execution.
                            ThrowIfAborted(trackCancelHelper);

                            // Reset the statistics computation.
                            statisticsGenerator.Reset(true);

                            // A true result means this zone is measured. When it is false, the
                            // generator stays empty and the row receives the -999 placeholders
                            // from StatisticField.GetValue.
                            if (zones.IsSkipped(zoneFeature))
                            {
                                // ShapeCopy gives a separate geometry, so projecting it below
                                // leaves the stored feature shape unchanged.
                                var geometry = zoneFeature.ShapeCopy;

                                // Null or empty shapes skip extraction, so their rows also end up
                                // with placeholder values.
                                if (!GeometryUtils.IsNullOrEmpty(geometry))
                                {
                                    if (rasterSpatialRef != null)
                                    {
                                        // Projecting into the raster's spatial reference lines the
                                        // clip up with the pixels when the layer and raster use
                                        // different coordinate systems.
                                        if (!SpatialReference.IsEqual(rasterSpatialRef, geometry.SpatialReference))
                                            geometry.Project(rasterSpatialRef);
                                    }

                                    // Extract raster pixel values into the statistics object.
                                    ExtractRasterValues(
                                        rasterClip.Clip(Raster, geometry),
                                        this.BandIndex,
                                        statisticsGenerator,
                                        trackCancelHelper);

                                    // The temp file reserved by the clip helper is deleted after
                                    // each zone's pixels have been read; Dispose repeats the
                                    // deletion at the end.
                                    rasterClip.DeleteTemp();

                                    // Check if the user wants to stop the program execution.
                                    ThrowIfAborted(trackCancelHelper);
                                }
                            }

                            // Move the statistics results into the output row.
                            zones.Accumulate(zoneFeature, statisticsGenerator as IStatisticsResults);
                            // WriteRow must follow Accumulate for the same zone, because it stores
                            // the row that Accumulate just filled.
                            zones.WriteRow();

                            featureCount++;

                            // Update the progress bar.
                            trackCancelHelper.Step();

                            // The message shows the processed count against the CountFeatures
                            // total, for example 3 of 10.
                            trackCancelHelper.Message = string.Format(BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Feature_Processing_Message, featureCount, totalFeatureCount);
                        }
                    }
                }
                catch (Exception)
                {
                    // The flag tells the finally block that the run failed, while the bare throw
                    // keeps the original stack trace.
                    failed = true;
                    throw;
                }
                finally
                {
                    // On failure OutputTable is cleared, so no caller reads a partly filled
                    // result.
                    if (failed)
                        this.OutputTable = null;
                    
                    // The failure flag is passed to the editor when editing ends. By this point
                    // the using block has already disposed the row source and the clip helper.
                    editor.SetEditingState(failed, "");
                }
            }

            /// <summary>
            /// Writes one value into a row buffer. It does nothing for a null buffer, an index
            /// outside the buffer's fields, or a field that is not editable.
            /// </summary>
            protected static void WriteValue(IRowBuffer rowBuffer, int fieldIndex, object value)
            {
                if (rowBuffer == null)
                    return;

                if (fieldIndex < 0 || fieldIndex >= rowBuffer.Fields.FieldCount)
                    return;

                var field = rowBuffer.Fields.get_Field(fieldIndex);

                if (!field.Editable)
                    return;

                object fieldValue;

                // Null becomes DBNull when the field is nullable, and a DBNull aimed at a
                // non-nullable field is passed on as null instead. Any other value, such as -999,
                // passes through unchanged.
                if (field.IsNullable || !Convert.IsDBNull(value))
                    fieldValue = value ?? DBNull.Value;
                else
                    fieldValue = null;

                rowBuffer.set_Value(fieldIndex, fieldValue);
            }

            // Schema constructor

            protected void AddStatisticFields(IClass targetClass)
            {
                try
                {
                    // The working list starts with clones of the target's existing fields, so the
                    // list CorrectFields works on does not hold the target's own field objects.
                    IFieldsEdit resultFields = new FieldsClass();
            
                    var sourceFields = targetClass.Fields;
                    int sourceCount = sourceFields.FieldCount;
                    
                    for (int sourceIndex = 0; sourceIndex < sourceCount; ++sourceIndex)
                        resultFields.AddField((((IClone) sourceFields.get_Field(sourceIndex)).Clone() as IField));

                    // Statistics with a blank alias are left out here by
                    // FieldForStatisticsOperation and so get no column.
                    foreach (var statistic in this.Statistics.AllFields)
                        FieldForStatisticsOperation(statistic, resultFields);

                    IFields table = resultFields;

                    // CorrectFields adjusts the field list for the target's workspace and may
                    // replace the IFields reference, so the loop below reads from table rather
                    // than resultFields.
                    DatasetUtils.CorrectFields(((IDataset)targetClass).Workspace, ref table);

                    this._fieldMappings.Clear();
                    // Capacity is only a size hint; the list ends up with one entry for each field
                    // actually added.
                    this._fieldMappings.Capacity = Statistics.AllFields.Count;

                    // Only the fields after the copied source fields are statistic fields.
                    for (int index = sourceCount; index < table.FieldCount; ++index)
                    {
                        var resultField = table.get_Field(index);
                        var fieldName = resultField.Name;

                        // A statistic field the target already has, for example from an earlier
                        // run on the same layer, is not added again and gets no mapping, so that
                        // statistic is not written.
                        if (targetClass.FindField(fieldName) >= 0)
                            continue;

                        ((IFieldEdit) resultField).AliasName = fieldName;
                        TableUtils.AddField(targetClass, resultField);

                        // The index is read back after adding, because the class decides where the
                        // new field lands.
                        int zoneIndex = targetClass.FindField(fieldName);
                        // The statistic is matched by comparing its alias with the field name as
                        // it stands after CorrectFields.
                        var statistic = this.Statistics.AllFields.FirstOrDefault(x => x.Alias == fieldName);
                        this._fieldMappings.Add(new FieldMapping(zoneIndex, statistic));
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged with the dataset name when the target is a dataset, then
                    // rethrown so Run marks the run as failed.
                    IDataset dataset;
                    if ((dataset = targetClass as IDataset) != null)
                    {
                        Logger.Error(e, BriteTra.Resources.Resource.ExtractRasterZonalStatisticsExecutor_Failed_To_Create_Output_Schema, dataset.Name);
                    }
                    else
                    {
                        Logger.Error(e, BriteTra.Resources.Resource.Common_Class_Creation_Failed);
                    }
                    throw;
                }
            }

            /// <summary>
            /// Appends the statistic's field to the list and returns its index, or -1 when the
            /// statistic is null or fails IsValid.
            /// </summary>
            private static int FieldForStatisticsOperation(StatisticField mapping, IFieldsEdit fields)
            {
                if (mapping == null || !mapping.IsValid)
                    return -1;

                IField newField = mapping.CreateField();
                fields.AddField(newField);
                return fields.FieldCount - 1;
            }

            // Helpers

            protected static ISelectionSet GetSelectionSet(IFeatureLayer featureLayer)
            {
                IFeatureSelection featureSelection;

                // Returns the layer's current selection set, or null when the layer does not
                // support feature selection.
                if ((featureSelection = featureLayer as IFeatureSelection) != null)
                    return featureSelection.SelectionSet;

                return null;
            }

            /// <summary>
            /// Feeds every valid pixel of one band of the clipped raster into the statistics
            /// generator, block by block. A null snippet or generator adds nothing.
            /// </summary>
            private static void ExtractRasterValues(IRaster rasterSnippet, int bandIndex, IGenerateStatistics statisticsGenerator, TrackCancelHelper trackCancelHelper)
            {
                if (rasterSnippet == null || statisticsGenerator == null)
                    return;

                IRasterCursor rasterCursor = null;

                try
                {
                    // A null block size lets the raster choose its pixel block size. Reset places
                    // the cursor on the first block before the do loop reads it.
                    rasterCursor = ((IRaster2)rasterSnippet).CreateCursorEx((IPnt) null);
                    rasterCursor.Reset();

                    do
                    {
                        IPixelBlock3 pixelBlock = rasterCursor.PixelBlock as IPixelBlock3;
                        int xSize = pixelBlock.Width;
                        int ySize = pixelBlock.Height;

                        // The band's pixel array is indexed by column and then row, matching the
                        // two loops below.
                        Array array = (Array) pixelBlock.get_PixelDataByRef(bandIndex);

                        for (int index1 = 0; index1 < xSize; ++index1)
                        {
                            for (int index2 = 0; index2 < ySize; ++index2)
                            {
                                // Pixels whose NoData mask value converts to false are skipped, so
                                // NoData cells never enter the statistics.
                                if (!Convert.ToBoolean(pixelBlock.GetNoDataMaskVal(bandIndex, index1, index2)))
                                    continue;

                                object pixelValue = array.GetValue(index1, index2);
                                // Values of any pixel type are converted to double before they are
                                // added.
                                statisticsGenerator.AddValue(Convert.ToDouble(pixelValue));
                            }
                        }
                    }
                    while (rasterCursor.Next());
                }
                finally
                {
                    // The cursor is released in finally, so the COM object is freed even when
                    // reading a block throws.
                    if (rasterCursor != null)
                        Marshal.ReleaseComObject(rasterCursor);
                }
            }

            /// <summary>
            /// Iterates the zones for one run and writes their results. Run disposes it through a
            /// using block, which releases the shared feature cursor.
            /// </summary>
            protected internal abstract class FeatureRowSource : IDisposable
            {
                /// <summary>
                /// cursor is the open feature cursor and currentFeature the zone last yielded;
                /// WriteRow and the subclasses' Accumulate act on currentFeature.
                /// </summary>
                protected IFeatureCursor cursor;
                protected IFeature currentFeature;
                private ZoneStatisticsProcessor _processor;

                protected FeatureRowSource(ZoneStatisticsProcessor processor)
                {
                    Processor = processor;
                }

                protected ZoneStatisticsProcessor Processor
                {
                    get { return _processor; }
                    private set { _processor = value; }
                }

                public abstract IEnumerable<IFeature> GetFeatures();

                public abstract bool IsSkipped(IFeature feature);

                public abstract void WriteRow();

                /// <summary>
                /// Writes each mapped statistic for the given results into rowBuffer; with no
                /// mappings it writes nothing.
                /// </summary>
                public virtual void Accumulate(IRowBuffer rowBuffer, IStatisticsResults statisticsResults)
                {
                    foreach (var mapping in Processor._fieldMappings)
                        WriteValue(rowBuffer, mapping.FieldIndex, mapping.Statistic.GetValue(statisticsResults));
                }

                /// <summary>
                /// Releases the cursor if a subclass left it open. Subclasses that already released
                /// it set cursor to null, so it is not released twice.
                /// </summary>
                public virtual void Dispose()
                {
                    if (cursor != null)
                    {
                        Marshal.ReleaseComObject(cursor);
                        cursor = null;
                    }

                    currentFeature = null;
                }
            }
        }
        
        // Output processors

        private sealed class FeatureLayerProcessor : ZoneStatisticsProcessor
        {
            internal FeatureLayerProcessor(IFeatureLayer zones, IRaster raster, int band) : base(zones, raster, band)
            {
                // Results go back into the zone layer's own feature class, so its workspace is the
                // one the editor wraps.
                Workspace = ((IDataset) zones).Workspace;
            }

            protected override int CountFeatures()
            {
                // Counts every feature in the class with an empty filter, whatever SelectedOnly
                // is. Every feature is updated: measured ones get statistics and the rest get
                // placeholders.
                var queryFilter = new QueryFilterClass();

                return this.FeatureLayer.FeatureClass.FeatureCount(queryFilter);
            }
            
            protected override FeatureRowSource CreateRowSource()
            {
                return new FeatureCursorSource(this);
            }

            protected override void PrepareTable()
            {
                // The statistic fields are added to the feature class itself, and the layer cast
                // to ITable becomes the result.
                this.AddStatisticFields((IClass) FeatureLayer.FeatureClass);
                this.OutputTable = (ITable) FeatureLayer;
            }

            /// <summary>
            /// Walks the zone features in two passes through update cursors, first over the set to
            /// measure and then over every other feature, so every feature in the class is
            /// rewritten.
            /// </summary>
            internal class FeatureCursorSource : FeatureRowSource
            {
                /// <summary>
                /// True during the first pass. IsSkipped returns it, so only first-pass features
                /// get pixel statistics.
                /// </summary>
                private bool shouldExtractData;

                public FeatureCursorSource(FeatureLayerProcessor processor) : base(processor)
                {
                }

                public override IEnumerable<IFeature> GetFeatures()
                {
                    ISelectionSet processedSet;
                    ISelectionSet remainingSet;

                    // Splits the feature class into the features to measure and all the others.
                    GetSelectionSets(Processor.FeatureLayer, Processor.SelectedOnly, out processedSet, out remainingSet);

                    IQueryFilter queryFilter = new QueryFilterClass();

                    // A null cursor means the set cannot be opened for update, and the first pass
                    // is skipped.
                    cursor = (IFeatureCursor)OpenUpdateCursor(processedSet, queryFilter, false);

                    if (cursor != null)
                    {
                        // The flag is set before the first yield. Because the iterator runs
                        // lazily, Run always sees the value for the pass the current feature
                        // belongs to.
                        this.shouldExtractData = true;

                        try
                        {
                            IFeature feature;

                            while ((feature = cursor.NextFeature()) != null)
                            {
                                currentFeature = feature;
                                yield return feature;
                            }
                        }
                        finally
                        {
                            // The first cursor is released before the second one opens, including
                            // when the consumer stops early.
                            ReleaseCursor();
                        }
                    }

                    cursor = (IFeatureCursor)OpenUpdateCursor(remainingSet, queryFilter, false);

                    if (cursor == null)
                        yield break;

                    // Features outside the processed set are still updated from an empty
                    // generator, so their statistic fields get -999.
                    this.shouldExtractData = false;

                    try
                    {
                        IFeature feature;

                        while ((feature = cursor.NextFeature()) != null)
                        {
                            currentFeature = feature;
                            yield return feature;
                        }
                    }
                    finally
                    {
                        ReleaseCursor();
                    }
                }

                public override bool IsSkipped(IFeature feature)
                {
                    // The feature argument is not examined; the answer depends only on the current
                    // pass.
                    return this.shouldExtractData;
                }

                public override void WriteRow()
                {
                    // Writes the current feature back through the update cursor of the current
                    // pass, with the values Accumulate set on it.
                    cursor.UpdateFeature(currentFeature);
                }

                /// <summary>
                /// Also called from the finally blocks, so that Dispose later finds cursor already
                /// null.
                /// </summary>
                private void ReleaseCursor()
                {
                    if (cursor != null)
                    {
                        if (Marshal.IsComObject(cursor))
                            Marshal.ReleaseComObject(cursor);

                        cursor = null;
                    }

                    currentFeature = null;
                }

                private static void GetSelectionSets(IFeatureLayer featureLayer, bool selectedOnly, out ISelectionSet processedSet, out ISelectionSet remainingSet)
                {
                    // allFeatures is an ID set of the whole class. processedSet is the layer's
                    // display selection with SelectedOnly, or else everything SelectDisplayTable
                    // returns. remainingSet is their difference, so with SelectedOnly off it holds
                    // only features that SelectDisplayTable does not return.
                    ISelectionSet allFeatures = featureLayer.FeatureClass.Select(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

                    if (selectedOnly)
                        processedSet = ((IDisplayTable)featureLayer).DisplaySelectionSet;
                    else
                        processedSet = ((IDisplayTable)featureLayer).SelectDisplayTable(new QueryFilterClass(), esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

                    allFeatures.Combine(processedSet, esriSetOperation.esriSetDifference, out remainingSet);
                }

                /// <summary>
                /// Opens an update cursor over a selection set, or returns null when the set offers
                /// no Update. A set from a joined table is first reduced to its base table
                /// selection, so updates reach the feature class.
                /// </summary>
                private static ICursor OpenUpdateCursor(ISelectionSet selectionSet, IQueryFilter queryFilter, bool recycling)
                {
                    ISelectionSet baseSet = selectionSet;

                    var relQuerySet = selectionSet as IRelQueryTableSelectionSet;
                    if (relQuerySet != null)
                        baseSet = relQuerySet.BaseTableSelectionSet;

                    var updatableSet = baseSet as ISelectionSet2;
                    if (updatableSet == null)
                        return null;

                    ICursor updateCursor;
                    updatableSet.Update(queryFilter, recycling, out updateCursor);
                    return updateCursor;
                }
            }
        }

        /// <summary>
        /// Writes one row per zone into a new table that holds the zone identifier followed by the
        /// statistic fields.
        /// </summary>
        private sealed class RasterTableProcessor : ZoneStatisticsProcessor
        {
            private const string ZoneFieldName = "ZoneID";

            // Fields

            private IField _zoneField;
            private string _outputName;

            /// <summary>
            /// The first index points to the zone field in the layer's fields and is set by
            /// PrepareTable. The second points to the copied zone field in the output table and is
            /// set by CreateResultClass. Both stay -1 until PrepareTable runs.
            /// </summary>
            private int _zoneControlIndex = -1;
            private int _zoneControlFieldIndex = -1;

            // Creation

            internal RasterTableProcessor(IFeatureLayer zones, IRaster raster, int band) : base(zones, raster, band)
            { }

            // Properties

            internal IField ZoneField
            {
                get { return _zoneField; }
                set { _zoneField = value; }
            }

            internal string OutputName
            {
                get { return _outputName; }
                set { _outputName = value; }
            }

            // Helpers

            protected override int CountFeatures()
            {
                var featureLayer = FeatureLayer;

                int gdbCount, inMemoryCount;

                // CountLayerFeatures gives two counts: the first is used when SelectedOnly is set,
                // the second otherwise.
                LayerUtils.CountLayerFeatures(featureLayer, out gdbCount, out inMemoryCount);

                if (SelectedOnly)
                    return gdbCount;

                return inMemoryCount;
            }

            protected override FeatureRowSource CreateRowSource()
            {
                // ZoneRowSource copies the zone indexes in its constructor, which is why Run must
                // create it after PrepareTable.
                return new ZoneRowSource(this);
            }

            // Schema constructor

            protected override void PrepareTable()
            {
                // CreateResultClass runs first; the zone field's index is then looked up in the
                // layer by the field's name.
                this.CreateResultClass();
                _zoneControlIndex = ((ILayerFields) FeatureLayer).FindField(ZoneField.Name);
            }

            private void CreateResultClass()
            {
                string zoneFieldName;
                var newTableFields = this.GetResultTableFields(out zoneFieldName);

                // The zone field's position is noted before correction, because the checker may
                // rename it. The corrected name is then read back from the same position.
                int sourceZoneFieldIndex = newTableFields.FindField(zoneFieldName);

                string correctedName;
                DatasetUtils.CorrectFieldsByChecker(Workspace, ref newTableFields, out correctedName);

                zoneFieldName = newTableFields.get_Field(sourceZoneFieldIndex).Name;

                // The table is created with only the base fields and the zone field;
                // AddStatisticFields appends the statistic fields afterwards.
                ITable targetTable = TableUtils.CreateTable(Workspace, OutputName, newTableFields, "");
                _zoneControlFieldIndex = targetTable.FindField(zoneFieldName);

                this.AddStatisticFields((IClass) targetTable);
                this.OutputTable = targetTable;
            }

            private IFields GetResultTableFields(out string zoneFieldName)
            {
                zoneFieldName = null;

                IFields resultFields;

                // Outside ArcInfo workspaces the field list starts from the required fields of a
                // standard object class; an ArcInfo workspace starts from an empty list.
                if (!WorkspaceExtensions.IsArcInfoWorkspace(Workspace))
                {
                    var objectClassDescription = new ObjectClassDescriptionClass();

                    resultFields = ((IObjectClassDescription) objectClassDescription).RequiredFields;
                }
                else
                {
                    resultFields = new FieldsClass();
                }

                IFieldsEdit resultFieldsEdit = (IFieldsEdit) resultFields;

                IFieldEdit zoneField2 = new FieldClass();
                IField zoneFieldTemp = ZoneField;
                ILayerFields zonesFields2 = (ILayerFields)FeatureLayer;
                
                // A zone field the layer does not have, or no zone field at all, falls back to the
                // layer's object ID field.
                if (zoneFieldTemp == null || zonesFields2.FindField(zoneFieldTemp.Name) < 0)
                    zoneFieldTemp = zonesFields2.get_Field(zonesFields2.FindField(FeatureLayer.FeatureClass.OIDFieldName));

                // An object ID field is copied as a plain integer field named OBJECTID rather than
                // with the OID type.
                if (zoneFieldTemp.Type == esriFieldType.esriFieldTypeOID)
                {
                    zoneField2.AliasName = "OBJECTID";
                    zoneField2.Name = "OBJECTID";
                    zoneField2.Type = esriFieldType.esriFieldTypeInteger;
                }
                else
                {
                    // Other zone fields are copied with their type, length, precision, scale and
                    // default value, so the zone values fit unchanged.
                    zoneField2.AliasName = zoneFieldTemp.AliasName;
                    zoneField2.Name = zoneFieldTemp.Name;
                    zoneField2.Type = zoneFieldTemp.Type;
                    zoneField2.DefaultValue = zoneFieldTemp.DefaultValue;
                    zoneField2.Length = zoneFieldTemp.Length;
                    zoneField2.Precision = zoneFieldTemp.Precision;
                    zoneField2.Scale = zoneFieldTemp.Scale;
                }

                zoneFieldName = zoneField2.Name;
                resultFieldsEdit.AddField((IField) zoneField2);

                return resultFields;
            }
            
            /// <summary>
            /// Reads the zones from the layer and appends one inserted row per zone to the output
            /// table, reusing a single row buffer.
            /// </summary>
            internal class ZoneRowSource : FeatureRowSource
            {
                private ICursor _resultCursor;
                private IRowBuffer _resultBuffer;

                private int _zoneIndex = -1;
                private int _zoneFieldIndex = -1;
                /// <summary>
                /// Number of rows inserted so far; it drives the flush interval and whether Dispose
                /// flushes.
                /// </summary>
                private int _nextResult;
                
                public ZoneRowSource(RasterTableProcessor processor) : base(processor)
                {
                    this._zoneIndex = processor._zoneControlIndex; 
                    this._zoneFieldIndex = processor._zoneControlFieldIndex;
                }

                public override IEnumerable<IFeature> GetFeatures()
                {
                    cursor = GetZoneFeatureCursor();
                    // The insert cursor is opened with buffering, so rows collect until Flush. The
                    // single row buffer is refilled for each zone.
                    _resultCursor = Processor.OutputTable.Insert(true);
                    _resultBuffer = Processor.OutputTable.CreateRowBuffer();

                    // With no zone cursor the loop yields nothing, and the insert cursor opened
                    // above is left for Dispose to release.
                    if (cursor == null)
                        yield break;

                    try
                    {
                        IFeature feature;

                        while ((feature = cursor.NextFeature()) != null)
                        {
                            currentFeature = feature;
                            yield return feature;
                        }
                    }
                    finally
                    {
                        // Cleanup releases both cursors once the zones run out or iteration stops
                        // early.
                        Cleanup();
                    }
                }

                public override bool IsSkipped(IFeature feature)
                {
                    // Every zone is measured in table output; there is no second pass as in
                    // FeatureCursorSource.
                    return true;
                }

                public override void Accumulate(IRowBuffer rowBuffer, IStatisticsResults statisticsResults)
                {
                    // The rowBuffer argument is not used. The zone value is read from the current
                    // feature and goes into the shared result buffer, followed by the statistics.
                    var zoneIdValue = currentFeature.get_Value(_zoneIndex);

                    WriteValue(_resultBuffer, _zoneFieldIndex, zoneIdValue);

                    base.Accumulate(_resultBuffer, statisticsResults);
                }

                public override void WriteRow()
                {
                    _resultCursor.InsertRow(_resultBuffer);
                    _nextResult++;

                    // Buffered rows are flushed whenever the inserted count plus one is a multiple
                    // of 500, which happens after the 499th, 999th and 1499th rows.
                    if ((_nextResult + 1) % 500 == 0)
                        _resultCursor.Flush();
                }

                /// <summary>
                /// When the insert cursor is still held and at least one row went in, the remaining
                /// buffered rows are flushed before the cursor is released.
                /// </summary>
                public override void Dispose()
                {
                    base.Dispose();

                    if (_resultCursor != null)
                    {
                        if (_nextResult > 0)
                        {
                            _resultCursor.Flush();
                        }

                        Marshal.ReleaseComObject(_resultCursor);
                        _resultCursor = null;
                    }

                    _resultBuffer = null;
                }

                private IFeatureCursor GetZoneFeatureCursor()
                {
                    IQueryFilter queryFilter = new QueryFilterClass();

                    // With SelectedOnly, zones come from the layer's selection set when the layer
                    // exposes one. Otherwise, or without SelectedOnly, the layer's own search is
                    // used. Both cursors recycle, so each yielded feature stays valid only until
                    // the next one is fetched.
                    if (Processor.SelectedOnly)
                    {
                        var selectionSet = GetSelectionSet(Processor.FeatureLayer);

                        if (selectionSet != null)
                        {
                            ICursor selectionCursor;
                            selectionSet.Search(queryFilter, true, out selectionCursor);
                            return (IFeatureCursor)selectionCursor;
                        }
                    }

                    return Processor.FeatureLayer.Search(queryFilter, true);
                }

                /// <summary>
                /// Sets both cursors to null after releasing them, so Dispose does not release them
                /// again or flush a released cursor.
                /// </summary>
                private void Cleanup()
                {
                    if (cursor != null)
                    {
                        Marshal.ReleaseComObject(cursor);
                        cursor = null;
                    }

                    if (_resultCursor != null)
                    {
                        Marshal.ReleaseComObject(_resultCursor);
                        _resultCursor = null;
                    }

                    _resultBuffer = null;
                    currentFeature = null;
                }
            }
        }

        /// <summary>
        /// Pairs an output column index with the statistic whose value goes into that column.
        /// </summary>
        internal sealed class FieldMapping
        {
            private int _fieldIndex;
            private StatisticField _statistic;

            public FieldMapping(int fieldIndex, StatisticField statistic)
            {
                this.FieldIndex = fieldIndex;
                this.Statistic = statistic;
            }

            public int FieldIndex
            {
                get { return _fieldIndex; }
                private set { _fieldIndex = value; }
            }

            public StatisticField Statistic
            {
                get { return _statistic; }
                private set { _statistic = value; }
            }
        }

        /// <summary>
        /// Clips a raster to a zone geometry through a clip raster function and owns one temporary
        /// file path for the duration of a run.
        /// </summary>
        internal sealed class TempRasterClip : IDisposable
        {
            private string _rasterFilePath;

            internal TempRasterClip()
            {
                // GetTempFileName creates an empty file and returns its path. The function dataset
                // in Clip uses that path with a .tif extension.
                this._rasterFilePath = System.IO.Path.GetTempFileName();
            }
          
            internal IRaster Clip(IRaster inputRaster, IGeometry boundary)
            {
                IClipFunctionArguments clipFunctionArguments = new ClipFunctionArgumentsClass();
                clipFunctionArguments.Raster = inputRaster;
                // Inside clipping keeps the pixels within the boundary geometry.
                clipFunctionArguments.ClippingType = esriRasterClippingType.esriRasterClippingInside;
                clipFunctionArguments.ClippingGeometry = boundary;

                var Path = System.IO.Path.ChangeExtension(_rasterFilePath, ".tif");
                IName functionRasterDatasetName = new FunctionRasterDatasetNameClass()
                {
                    FullName = Path
                };

                // The function raster dataset is initialised with the clip function and its
                // arguments under the .tif name, then reopened through that name so the returned
                // raster yields the clipped pixels.
                IFunctionRasterDataset functionRasterDataset = new FunctionRasterDatasetClass();
                functionRasterDataset.FullName = functionRasterDatasetName;
                IRasterFunction clip = new ClipFunctionClass();
                functionRasterDataset.Init(clip, clipFunctionArguments);

                var dataset = functionRasterDatasetName.Open() as IRasterDataset;
                return dataset.CreateDefaultRaster();
            }

            internal void DeleteTemp()
            {
                // Deletes the file at the path reserved in the constructor if it is there; once
                // the file is gone, further calls do nothing.
                if (File.Exists(this._rasterFilePath))
                {
                    File.Delete(this._rasterFilePath);
                }
            }
            
            public void Dispose()
            {
                DeleteTemp();
            }
        }

        /// <summary>
        /// Numeric values are set explicitly. Execute treats any other value as having no processor
        /// and returns null.
        /// </summary>
        public enum OutputSourceKind
        {
            Existing = 0,
            Scratch = 1,
            FromLayer = 2,
        }
    }
}
