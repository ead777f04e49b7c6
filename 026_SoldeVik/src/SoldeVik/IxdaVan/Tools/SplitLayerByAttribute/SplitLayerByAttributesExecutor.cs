/*
 * Splits the features of a layer into groups that share the same values in a chosen list of
 * fields. Each group is either copied into a new feature class in an output workspace or feature
 * dataset, or returned as a new layer over the same source class that a definition expression
 * limits to that group. Execute first checks the license state and then dispatches on OutputType.
 * Both output paths validate the parameters, read the features sorted by the split fields through
 * GetFeaturesFromLayer, and group them by a CompositeIndex of their field values. Names are
 * OutputLayerName plus a separator, followed by either the field value or a running counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;
using static SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools.SplitLayerByAttribute
{
    public class SplitLayerByAttributesExecutor
    {
        #region private Instance Members

        /// <summary>
        /// Set only through the InputFeatureLayer setter, which also derives inputFeatureClass from
        /// it.
        /// </summary>
        private IFeatureLayer inputFeatureLayer;
        /// <summary>
        /// Derived from the layer, and null when the layer is null or fails LayerChecker;
        /// ValidateParameters rejects a null value, so every run needs a valid layer.
        /// </summary>
        private IFeatureClass inputFeatureClass;
        private bool createSpatialIndex;
        private bool inputLayerUseSelectedFeatures;
        private string outputLayerName;
        /// <summary>
        /// Must be an IWorkspace or an IFeatureDataset when OutputType is Container; for an
        /// IFeatureDataset its Workspace is used for edits and name checks.
        /// </summary>
        private object outputStorage;
        private List<string> fieldsToSplit;
        private DatasetNamePostfixType datasetNamePostfix;
        private bool saveExistingDefinitionExpression;
        private SplitByAttributesOutputType outputType;
        private bool removeExistingDatasets;
        /// <summary>
        /// Matters only for FeatureLayers output with postfix None, where it lets OutputLayerName
        /// be null or empty.
        /// </summary>
        private bool allowLayersWithoutPrefix;

        #endregion //private Instance Members

        #region Public Members

        /// <summary>
        /// Spatial indexes are on by default; the other flags start false, and the enums and
        /// references start at their defaults.
        /// </summary>
        public SplitLayerByAttributesExecutor()
        {
            this.CreateSpatialIndex = true;
        }

        /// <summary>
        /// The license window and state are checked on every call before any work starts. Only one
        /// property of the result is set, matching OutputType, and the other stays null. The
        /// FeatureLayers sequence is deferred: validation and layer building run only when the
        /// caller enumerates it, after this method has returned and the using block has ended.
        /// </summary>
        public ExecutionResult Execute(ITrackCancel trackCancel = null)
        {
            // When the license is bound to a host, the stored host ID must be present and equal to
            // this machine's code.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new global::IxdaVan.InvalidCastFault144();
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // Without a protection date, the start falls back to year 1, so it narrows
                    // nothing and any day limit counts from that year.
                    DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                    DateTime startDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                    // The window starts unbounded and is narrowed. validFrom becomes the latest of
                    // the start, creation and activation dates. validTo becomes the earliest of
                    // activation plus ActivationLimit, the expiration date (only when
                    // UseExpirationDate is set) and start plus DayLimit. For example, with start
                    // at day 0, activation at day 10, ActivationLimit 30 and DayLimit 60, the
                    // window is day 10 to day 40.
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    if (validFrom < startDate)
                        validFrom = startDate;

                    DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
                    if (creationDate.HasValue && validFrom < creationDate.Value)
                        validFrom = creationDate.Value;

                    DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
                    if (activationDate.HasValue)
                    {
                        if (validFrom < activationDate.Value)
                            validFrom = activationDate.Value;
                        int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                        if (activationLimit.HasValue && activationLimit.Value > 0
                            && validTo > activationDate.Value.AddDays(activationLimit.Value))
                            validTo = activationDate.Value.AddDays(activationLimit.Value);
                    }

                    DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
                    if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate && validTo > expirationDate.Value)
                        validTo = expirationDate.Value;

                    int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                    if (dayLimit.HasValue && dayLimit.Value > 0 && validTo > startDate.AddDays(dayLimit.Value))
                        validTo = startDate.AddDays(dayLimit.Value);

                    // Now is compared in UTC. validFrom gets one day of slack, so a start up to 24
                    // hours ahead of now still passes, while any moment after validTo fails.
                    DateTime now = DateTime.Now.ToUniversalTime();
                    if (!(validFrom <= now + new TimeSpan(1, 0, 0, 0)) || !(now <= validTo))
                        throw new global::IxdaVan.InvalidCastFault145();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription passes when the days left are unknown or positive. Otherwise
                    // it needs positive extra days, and unknown extra days fail.
                    TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                    {
                        TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                            throw new global::IxdaVan.InvalidCastFault146();
                    }
                    break;
                // A license with no usage type, or with a type not listed above, stops execution.
                case LicenseUsageType.None:
                    throw new global::IxdaVan.OutOfMemoryFault147();
                default:
                    throw new global::IxdaVan.MemberAccessFault148();
            }

            ExecutionResult result = new ExecutionResult();
            using (TrackCancelHelper trackCanceller = new TrackCancelHelper(trackCancel))
            {
                // Any other OutputType value returns a result with both properties null.
                switch (this.OutputType)
                {
                    case SplitByAttributesOutputType.Container:
                        result.FeatureClasses = this.CreateFeatureClasses(trackCanceller);
                        break;
                    case SplitByAttributesOutputType.FeatureLayers:
                        result.FeatureLayers = this.CreateFeatureLayers(trackCanceller);
                        break;
                }
            }
            return result;
        }

        #endregion //Public Members

        #region Public Properties

        public bool CreateSpatialIndex
        {
            get { return this.createSpatialIndex; }
            set { this.createSpatialIndex = value; }
        }

        public IFeatureLayer InputFeatureLayer
        {
            get { return this.inputFeatureLayer; }
            // Prefers the layer's display table cast to a feature class, which can carry joined
            // fields, and falls back to the layer's own FeatureClass.
            set
            {
                this.inputFeatureLayer = value;
                if (this.inputFeatureLayer == null || !LayerChecker.IsFeatureLayerValid(this.inputFeatureLayer, true)) 
                    this.inputFeatureClass = null;
                else 
                    this.inputFeatureClass = (this.inputFeatureLayer as IDisplayTable) != null ? (IFeatureClass) ((IDisplayTable)this.inputFeatureLayer).DisplayTable : this.inputFeatureLayer.FeatureClass;
            }
        }

        public bool InputLayerUseSelectedFeatures
        {
            get { return this.inputLayerUseSelectedFeatures; }
            set { this.inputLayerUseSelectedFeatures = value; }
        }

        public string OutputLayerName
        {
            get { return this.outputLayerName; }
            set { this.outputLayerName = value; }
        }

        public object OutputStorage
        {
            get { return this.outputStorage; }
            set { this.outputStorage = value; }
        }

        public List<string> FieldsToSplit
        {
            get { return this.fieldsToSplit; }
            set { this.fieldsToSplit = value; }
        }

        public DatasetNamePostfixType DatasetNamePostfix
        {
            get { return this.datasetNamePostfix; }
            set { this.datasetNamePostfix = value; }
        }

        public bool SaveExistingDefinitionExpression
        {
            get { return this.saveExistingDefinitionExpression; }
            set { this.saveExistingDefinitionExpression = value; }
        }

        public SplitByAttributesOutputType OutputType
        {
            get { return this.outputType; }
            set { this.outputType = value; }            
        }

        public bool RemoveExistingDatasets
        {
            get { return this.removeExistingDatasets; }
            set { this.removeExistingDatasets = value; }
        }

        public bool AllowLayersWithoutPrefix
        {
            get { return this.allowLayersWithoutPrefix; }
            set { this.allowLayersWithoutPrefix = value; }
        }

        #endregion //Public Properties

        #region Public Nested Type

        /// <summary>
        /// Carries the output of Execute; FeatureLayers may be a deferred sequence.
        /// </summary>
        public sealed class ExecutionResult
        {
            #region Public Properties

            public IEnumerable<IFeatureClass> FeatureClasses { get; set; }

            public IEnumerable<IFeatureLayer> FeatureLayers { get; set; }

            #endregion //Public Properties
        }

        #endregion //Public Nested Type

        #region private Utilities

        /// <summary>
        /// Turns one split-field value into the part of a feature-class name that follows the
        /// prefix. Null or DBNull gives a fixed fallback. Field types not listed, such as blob or
        /// geometry, leave the string empty and so also end in the fallback. Numbers and dates use
        /// Convert.ToString, so their text follows the current culture.
        /// </summary>
        private static string GetDatasetNameValue(object value, esriFieldType type)
        {
            if (Convert.IsDBNull(value) || value == null) 
                return global::IxdaVan.StringLookup.Decrypt("", 62651);
            string str = string.Empty;
            switch (type)
            {
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                    str = System.Convert.ToString(value);
                    break;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    // GUID values may arrive as a string or as a UID object; for any other type,
                    // str stays empty.
                    if (value is string) 
                        str = value as string;
                    else if (value is UID)
                        str = System.Convert.ToString(((IUID)((UID)value)).Value);
                    break;
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    str = System.Convert.ToString(value);
                    break;
            }
            // The trimmed text has a fixed pattern replaced by the same lookup string used after
            // the class-name prefix. Text that ends up empty falls back to the same value used for
            // null.
            str = Regex.Replace(str.Trim(), global::IxdaVan.StringLookup.Decrypt("", 59624), global::IxdaVan.StringLookup.Decrypt("", 59748));
            if (!string.IsNullOrEmpty(str)) return str;
            return global::IxdaVan.StringLookup.Decrypt("", 62651);
        }

        /// <summary>
        /// Layer aliases only trim the value, without the pattern replacement used for dataset
        /// names, so an alias can keep characters that a class name loses.
        /// </summary>
        private static string GetLayerNameValue(object value)
        {
            if (Convert.IsDBNull(value) || value == null)
                return global::IxdaVan.StringLookup.Decrypt("", 62651);
            string str = System.Convert.ToString(value);
            if (str == null) 
                str = string.Empty;
            string str1 = str.Trim();
            if (!string.IsNullOrEmpty(str1)) return str1;
            return global::IxdaVan.StringLookup.Decrypt("", 62651);
        }

        /// <summary>
        /// Builds the schema of one new class per group, copies the group's features into it inside
        /// its own edit session, and returns every class created. An exception that ends the group
        /// loop is logged, not thrown, and the classes made before it are still returned.
        /// </summary>
        private IEnumerable<IFeatureClass> CreateFeatureClasses(TrackCancelHelper trackCanceller)
        {
            trackCanceller.Message = BriteTra.Resources.Resource.Executor_ValidatingParameters;
            this.ValidateParameters();

            // The progressor maximum is the selected or total row count, so it matches the number
            // of features that will be read.
            double featureCount = 0d;
            if (this.InputFeatureLayer != null)
            {
                int selectedRows;
                int allRows;
                TableUtils.GetRowsCount((IAttributeTable)this.InputFeatureLayer, out selectedRows, out allRows);
                featureCount = this.InputLayerUseSelectedFeatures ? selectedRows : allRows;
            }
            else
                featureCount = this.inputFeatureClass.FeatureCount(new QueryFilterClass());
            trackCanceller.SetProgressorValues(0, (int)featureCount, 1);

            trackCanceller.Message = BriteTra.Resources.Resource.SplitLayerByAttributesExecutor_Message0;
            ITable table = (ITable)InputFeatureLayer;
            // The field indexes are kept in FieldsToSplit order; each position in a group key
            // holds the value of the field at the same position.
            int[] array = FieldsToSplit.Select(table.FindField).ToArray();
            Dictionary<CompositeIndex<object>, IFeatureClass> dictionary = new Dictionary<CompositeIndex<object>, IFeatureClass>();
            trackCanceller.VerifyCancellation<OperationCanceledException>();

            IWorkspace workspace = OutputStorage as IWorkspace ?? ((IFeatureDataset)OutputStorage).Workspace;
            global::IxdaVan.EditSession editSession = new global::IxdaVan.EditSession(workspace);
            // LINQ GroupBy reads the whole sorted cursor and buffers every feature before the
            // first group is yielded, so grouping does not depend on the sort.
            var groupsCollection = GetFeaturesFromLayer(InputFeatureLayer, FieldsToSplit, InputLayerUseSelectedFeatures, trackCanceller)
                .GroupBy(f => GetCompositeIndex(f, array));
            try
            {
                int z = 0;
                double processed = 0d;
                // The class-name prefix and the alias prefix use different separator strings; both
                // prefixes are empty when OutputLayerName is null or empty.
                var featureClassNamePrefix = OutputLayerName + (!String.IsNullOrEmpty(OutputLayerName)
                    ? global::IxdaVan.StringLookup.Decrypt("", 59748) : string.Empty);
                var featureLayerNamePrefix = OutputLayerName + (!String.IsNullOrEmpty(OutputLayerName)
                    ? global::IxdaVan.StringLookup.Decrypt("", 59818) : string.Empty);
                foreach (var group in groupsCollection)
                {
                    var currentCompositeIndex = group.Key;
                    string layerName = string.Empty;
                    string identityName = string.Empty;
                    // A field value names the class only for the Field postfix with exactly one
                    // split field. With several fields or postfix None, the counter z is used. For
                    // example, prefix P with postfix None gives P, a separator, then 0, 1, 2 in
                    // group order.
                    if (DatasetNamePostfix == DatasetNamePostfixType.Field && array.Length == 1)
                    {
                        object val = currentCompositeIndex[0];
                        identityName += GetDatasetNameValue(val, table.Fields.get_Field(array[0]).Type);
                        layerName += GetLayerNameValue(val);
                    }
                    if (DatasetNamePostfix == DatasetNamePostfixType.None || identityName.Length == 0)
                    {
                        if (identityName.Length == 0)
                        {
                            identityName += z;
                            layerName += z;
                        }
                        else
                        {
                            identityName += global::IxdaVan.StringLookup.Decrypt("", 59748) + z;
                            layerName += global::IxdaVan.StringLookup.Decrypt("", 59818) + z;
                        }

                        // z advances only for groups named by the counter, so counter names stay
                        // consecutive.
                        z++;
                    }
                    var featureClassName = featureClassNamePrefix + identityName;
                    var featureLayerName = featureLayerNamePrefix + layerName;

                    trackCanceller.VerifyCancellation<OperationCanceledException>();
                    // The schema is rebuilt from the input class for every group, and each new
                    // class gets its own field list and index map.
                    IFeatureClass templateClass = inputFeatureClass;
                    // The layer's spatial reference is tried first; the class's reference is used
                    // only when the layer gives none.
                    ISpatialReference spatialReference = GetSpatialReference(InputFeatureLayer as IGeoDataset) ??
                                                         GetSpatialReference(templateClass as IGeoDataset);
                    GxTableType gxTableType = TableUtils.DetectGxTableType((IDataset)workspace);
                    esriGeometryType geometryType = templateClass.ShapeType;
                    List<int> indices = new List<int>();
                    // indices collects the mapping from source fields to cloned fields.
                    // ResetIdFieldsMapping and UpdateFieldMappingEx then adjust it, and
                    // SmartAddFeature uses it to copy values.
                    IFields fields = FieldExtensionMethods.CloneFieldsEx(templateClass.Fields, gxTableType, geometryType, indices, null, new int[0]);
                    FieldExtensionMethods.UpdateAliases(fields, InputFeatureLayer as ILayerFields);
                    FieldExtensionMethods.ResetIdFieldsMapping(fields, indices);
                    // Field names are corrected for the target workspace type before the class is
                    // created.
                    DatasetUtils.CorrectFieldNames(((IDataset)templateClass).Workspace, workspace, gxTableType, ref fields);

                    IFeatureClass newClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, featureClassName, spatialReference, templateClass.FeatureType,
                        geometryType, fields, RemoveExistingDatasets);
                    // Remaps indices against the fields of the created class, since the target
                    // workspace may have changed names on creation.
                    FieldExtensionMethods.UpdateFieldMappingEx(fields, newClass.Fields, workspace as ISQLSyntax, indices);
                    // The alias is changed under a schema lock. A failure here is logged and the
                    // class is kept with its default alias.
                    if (!String.IsNullOrEmpty(featureLayerName))
                    {
                        try
                        {
                            IClassSchemaEdit edit = newClass as IClassSchemaEdit;
                            if (edit != null)
                                using (new global::IxdaVan.SchemaLockScope(newClass as ISchemaLock))
                                    edit.AlterAliasName(featureLayerName);
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e, global::IxdaVan.StringLookup.Decrypt("", 62540));
                        }
                    }

                    // Keys come from distinct groups, so Add does not meet a duplicate key here.
                    dictionary.Add(currentCompositeIndex, newClass);
                    // Each group gets a load-only scope and its own edit session. EndEdit always
                    // runs and receives the failed flag, so a failed copy ends that session in the
                    // failed state while the earlier groups stay as they are.
                    using (new global::IxdaVan.LoadOnlyScope(newClass))
                    {
                        editSession.BeginEdit();
                        bool failed = false;
                        try
                        {
                            try
                            {
                                foreach (var feature in group)
                                {
                                    trackCanceller.VerifyCancellation<OperationCanceledException>();
                                    FeatureClassUtils.SmartAddFeature(newClass, feature, indices);
                                    processed++;
                                    trackCanceller.Message = string.Format(BriteTra.Resources.Resource.SplitLayerByAttributesExecutor_Message1, processed, featureCount);
                                    trackCanceller.Step();
                                }
                            }
                            catch (Exception e)
                            {
                                failed = true;
                                Logger.Error(e, global::IxdaVan.StringLookup.Decrypt("", 60108));
                            }
                        }
                        finally
                        {
                            editSession.EndEdit(failed);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            // Spatial indexes are built only for shapefile workspaces, after all features have
            // been loaded.
            if (CreateSpatialIndex && workspace.IsShapefileWorkspace())
                foreach(IFeatureClass featureClass in dictionary.Values)
                {
                    trackCanceller.VerifyCancellation<OperationCanceledException>();
                    FeatureClassUtils.CreateSpatialIndex(featureClass);
                }
            trackCanceller.VerifyCancellation<OperationCanceledException>();
            return dictionary.Values;
        }

        /// <summary>
        /// An iterator: validation, the selection expression and each layer are produced only as
        /// the caller enumerates. Every layer points at the same input class and is limited to its
        /// group by a definition expression, so no features are copied.
        /// </summary>
        private IEnumerable<IFeatureLayer> CreateFeatureLayers(TrackCancelHelper trackCanceller)
        {
            trackCanceller.Message = BriteTra.Resources.Resource.Executor_ValidatingParameters;
            this.ValidateParameters();
            trackCanceller.VerifyCancellation<OperationCanceledException>();
            trackCanceller.Message = BriteTra.Resources.Resource.SplitLayerByAttributesExecutor_Message0;

            // A non-empty selection expression wins. Otherwise the definition selection expression
            // is ANDed with the existing definition expression, and that expression is used only
            // when SaveExistingDefinitionExpression is set.
            string selectionExpression = null;
            if (this.InputLayerUseSelectedFeatures)
                selectionExpression = LayerUtils.GetSelectionExpression(this.InputFeatureLayer);
            if (string.IsNullOrEmpty(selectionExpression))
                selectionExpression = SqlUtils.And(LayerUtils.GetDefinitionSelectionExpression(this.InputFeatureLayer), 
                    this.SaveExistingDefinitionExpression ? LayerUtils.GetDefinitionExpression(this.InputFeatureLayer) : null);

            ITable table = (ITable)this.InputFeatureLayer;
            int[] array = this.FieldsToSplit.Select(table.FindField).ToArray();
            IFields fields = table.Fields;
            IEnumerable<IGrouping<CompositeIndex<object>, IFeature>> enumerable = GetFeaturesFromLayer(this.InputFeatureLayer, this.FieldsToSplit, this.InputLayerUseSelectedFeatures, trackCanceller)
                .GroupBy(f => GetCompositeIndex(f, array));
            int i = 0;
            // The input dataset's workspace decides how GetEqualsExpression writes each field
            // comparison.
            IWorkspace workspace = ((IDataset)this.InputFeatureLayer).Workspace;
            string str1 = this.OutputLayerName + (!String.IsNullOrEmpty(this.OutputLayerName) ? global::IxdaVan.StringLookup.Decrypt("", 59748) : string.Empty);
            // Only the group keys are used here, although every feature is still read and buffered
            // by GroupBy.
            foreach (CompositeIndex<object> current in enumerable.Select(g => g.Key))
            {
                trackCanceller.VerifyCancellation<OperationCanceledException>();
                CompositeIndex<object> key = current;
                // For example, selection S and split fields A and B with key (1, x) give And(S, A
                // equals 1, B equals x), each comparison built for its field type.
                string definitionExpression = SqlUtils.And(new[] { selectionExpression }.Concat(
                    Enumerable.Range(0, array.Length).Select(index =>
                    {
                        IField field = fields.get_Field(array[index]);
                        return SqlUtils.GetEqualsExpression(field.Name, key[index], field.Type, workspace);
                    })));
                string namePostfix = string.Empty;
                // Follows the same naming rule as the class path, with counter i; layer names use
                // GetDatasetNameValue, not GetLayerNameValue.
                if (DatasetNamePostfix == DatasetNamePostfixType.Field && array.Length == 1)
                    namePostfix = GetDatasetNameValue(current[0], fields.get_Field(array[0]).Type);
                if (DatasetNamePostfix == DatasetNamePostfixType.None || string.IsNullOrEmpty(namePostfix))
                    namePostfix = namePostfix + i++;
                IFeatureLayer featureLayer = new FeatureLayerClass();
                featureLayer.Name = str1 + namePostfix;
                featureLayer.FeatureClass = this.inputFeatureClass;
                ((IFeatureLayerDefinition)featureLayer).DefinitionExpression = definitionExpression;
                yield return featureLayer;
            }
        }
        
        /// <summary>
        /// Sorts the selection set or the whole table ascending on each split field and yields each
        /// row as IFeature. The sort runs on the first MoveNext and can be cancelled through the
        /// helper. The cursor is released when enumeration ends or the enumerator is disposed.
        /// </summary>
        private IEnumerable<IFeature> GetFeaturesFromLayer(IFeatureLayer layer, IEnumerable<string> fieldsToSplit, bool useSelectedFeatures, TrackCancelHelper trackCanceller)
        {
            // This separator joins the field names into the single list that ITableSort.Fields
            // takes.
            string concatenator = global::IxdaVan.StringLookup.Decrypt("", 60992);
            
            ITableSort tableSort = new TableSortClass();
            if (useSelectedFeatures)
                tableSort.SelectionSet = LayerUtils.GetSelectionSet(layer);
            else
                tableSort.Table = (ITable)layer;
            tableSort.Fields = string.Join(concatenator, fieldsToSplit);
            foreach (string field in fieldsToSplit)
                tableSort.set_Ascending(field, true);
            tableSort.Sort(trackCanceller.TrackCancel);
            ICursor cursor = tableSort.Rows;
            try
            {
                IRow row;
                while ((row = cursor.NextRow()) != null)
                    yield return row as IFeature;
            }
            finally
            {
                if (cursor != null)
                    Marshal.ReleaseComObject(cursor);
            }
        }
        
        /// <summary>
        /// The checks run in order, so the storage is known to be a workspace or a feature dataset
        /// before the annotation check casts it. A prefix is required only with postfix None and
        /// either Container output or AllowLayersWithoutPrefix false. A null prefix and an empty
        /// one raise different exceptions. For example, FeatureLayers output with postfix None and
        /// AllowLayersWithoutPrefix true names layers by the counter alone.
        /// </summary>
        private void ValidateParameters()
        {
            if (this.inputFeatureClass == null) 
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 63583));
            if (this.OutputType == SplitByAttributesOutputType.Container && 
                this.OutputStorage == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 63314));
            if ((this.OutputType == SplitByAttributesOutputType.Container 
                    && !(this.OutputStorage is IWorkspace) && !(this.OutputStorage is IFeatureDataset)))
                throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314));
            bool prefixRequired = this.DatasetNamePostfix == DatasetNamePostfixType.None &&
                (this.OutputType == SplitByAttributesOutputType.Container || !this.AllowLayersWithoutPrefix);
            if (prefixRequired && this.OutputLayerName == null)
                throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 60296));
            if (prefixRequired && (this.OutputLayerName.Length == 0))
                throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 60296));
            // Annotation classes cannot be written to a shapefile workspace, so this pairing fails
            // during validation before any output is created.
            if (this.inputFeatureClass.FeatureType == esriFeatureType.esriFTAnnotation && this.OutputType ==
                SplitByAttributesOutputType.Container && (((this.OutputStorage as IWorkspace) ??
                                                  ((IFeatureDataset) this.OutputStorage).Workspace)
                                                .IsShapefileWorkspace()))
                throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), BriteTra.Resources.Resource.SplitLayerByAttributesExecutor_CreateAnnotationInShapefileError);
        }

        /// <summary>
        /// Returns null for a null dataset, or when the dataset throws NotImplementedException for
        /// its spatial reference; that exception is logged.
        /// </summary>
        private static ISpatialReference GetSpatialReference(IGeoDataset geoDataset)
        {
            if (geoDataset == null)
                return null;
            try
            {
                return geoDataset.SpatialReference;
            }
            catch (NotImplementedException e)
            {
                Logger.Error(e, global::IxdaVan.StringLookup.Decrypt("", 59732));
            }
            return null;
        }

        /// <summary>
        /// Fills one slot per field index in the same order. The hash update runs only after every
        /// slot is set, and the key is then used by GroupBy and as a dictionary key.
        /// </summary>
        private static CompositeIndex<object> GetCompositeIndex(IFeature feature, IList<int> fieldIndexes)
        {
            CompositeIndex<object> compositeIndex = new CompositeIndex<object>(fieldIndexes.Count);
            for (int i = 0; i < fieldIndexes.Count; i++)
                compositeIndex[i] = feature.get_Value(fieldIndexes[i]);
            compositeIndex.UpdateHashCode();
            return compositeIndex;
        }

        #endregion //private Utilities
    }
}
