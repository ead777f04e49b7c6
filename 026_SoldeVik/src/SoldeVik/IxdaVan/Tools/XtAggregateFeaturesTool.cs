/*
 * Aggregates the features of an input feature layer into a new feature class, grouped by chosen
 * fields, with per-field aggregations and an optional geometry aggregation. ConstructParameters
 * builds the parameter set and its dependencies, and UpdateParameters keeps the output default,
 * output schema, enabled states and offered geometry aggregation types in step with the current
 * input. ValidateParameterInternal sends each parameter to a matching validator. Execute reads
 * every parameter value, records usage statistics under the tool Name, checks whether the output
 * may be overwritten, and then hands the work to AggregateExecutor. The only mutable state is the
 * background-execution flag, which carries over from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Aggregate;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtAggregateFeaturesTool : XtAggregate2TableTool
    {
        /// <summary>
        /// Statistics keys for the geometry aggregation choice and the convex hull settings; the
        /// convex hull key extends the geometry key.
        /// </summary>
        private const string GeometryAggregationPrefix = "Aggregation.Geometry";
        private const string ConvexHullAggregationPrefix = "Aggregation.Geometry.ConvexHull";

        /// <summary>
        /// Geometry aggregation types offered while the input is empty: only None and ConvexHull,
        /// not the shape-specific types.
        /// </summary>
        private static readonly GeometryAggregationType[] AllGeometryAggregationTypes =
        {
            GeometryAggregationType.None, GeometryAggregationType.ConvexHull
        };

        /// <summary>
        /// Maps each statistics property type to its key prefix; Execute merges this map into the
        /// catalog under the tool Name before any value is written.
        /// </summary>
        private static readonly Dictionary<StatisticsPropertyType, string> StatisticsPropertyPrefixes =
            new Dictionary<StatisticsPropertyType, string>
            {
                [StatisticsPropertyType.GroupByFieldsCount] = GroupByFieldsPrefix,
                [StatisticsPropertyType.AggregationCount] = AggregationFieldsPrefix,
                [StatisticsPropertyType.GeometryAggregation] = GeometryAggregationPrefix,
                [StatisticsPropertyType.ConvexHull] = ConvexHullAggregationPrefix
            };

        /// <summary>
        /// The tool name passed here becomes Name, which later serves as the owner of parameters
        /// and the key for statistics.
        /// </summary>
        public XtAggregateFeaturesTool()
            : base("Aggregate Features", Properties.Resources.LocalizedText313)
        {
        }

        /// <summary>
        /// Starts as true and is kept between calls, so a call that cannot decide returns the
        /// result of the previous call.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        
        /// <summary>
        /// An input whose attribute table lives in a personal geodatabase forces false; otherwise
        /// the output workspace decides. If the output path yields no workspace, or any step throws
        /// (for example, a parameter that is missing or of another type), the stored value is
        /// returned unchanged.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Only run in the background if neither the input nor the output dataset is in a personal geodatabase
            try
            {
                var inDataset = (parameters[ParameterNames.InputDataset] as XtFeatureLayerParameter)
                    .GpParameter.FeatureLayer as IAttributeTable;
                if (inDataset?.AttributeTable is IDataset ds && ds.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                }
                else
                {
                    // Only the workspace part of the parsed output path is needed here; the name
                    // and feature dataset are discarded.
                    XtGpUtilities.ParseTableOrFeatureClassPath(
                        ((XtDatasetParameter) parameters[ParameterNames.OutputDataset]).ValueAsText,
                        out _, out var outputWorkspace, out _);
                    if (outputWorkspace != null)
                    {
                        _canBeExecutedInBackground = !outputWorkspace.IsPersonalGdbWorkspace();
                    }
                }
            }
            catch { }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }
        
        /// <summary>
        /// Creates the input layer, output dataset, group-by fields and aggregation fields
        /// parameters and wires their dependencies. XtAggregateUITool.AddParameters then appends
        /// the remaining parameters.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inDataset = new XtFeatureLayerParameter(Name, ParameterNames.InputDataset)
                { SupportedGeometryTypes = XtGeometryType.All };
            var outDataset = new XtDatasetParameter(Name, ParameterNames.OutputDataset, direction: XtParameterDirection.Output);
            var groupByFields = new XtFieldsParameter(Name, ParameterNames.GroupByFields);
            var aggregationFields = new XtParameterizedFieldsParameter<AggregationType>(
                Name, ParameterNames.AggregationFields, XtParameterType.Optional);

            // Output Dataset
            var gpOutputParameter = (IGPParameterEdit3) outDataset.GpParameter3;
            // The edit interface is needed to set these properties: the domain is cleared, and the
            // type, value and schema are set to feature class forms, so UpdateParameters can later
            // replace the schema.
            gpOutputParameter.Domain = null;
            gpOutputParameter.DataType = new DEFeatureClassTypeClass();
            gpOutputParameter.Value = new DEFeatureClassClass();
            gpOutputParameter.Schema = new GPFeatureSchemaClass();
            // The output depends on the input without taking its schema, because UpdateParameters
            // builds the output schema itself.
            outDataset.AddDependency(inDataset, includeSchema: false);

            // GroupByFields
            groupByFields.AddFilters(GroupByFieldTypes);
            groupByFields.AddDependency(inDataset, includeSchema: false);

            // Aggregation Fields
            aggregationFields.AddFilters(AggregationFieldTypes);
            aggregationFields.AddDependency(inDataset, includeSchema: false);
            // The aggregation fields depend on both the input and the group-by parameter, and take
            // the group-by schema as well.
            aggregationFields.AddDependency(groupByFields, includeSchema: true);

            var parameters = new XtParameters
            {
                inDataset, outDataset, groupByFields, aggregationFields
            };

            // Other parameters
            XtAggregateUITool.AddParameters(parameters, Name);

            return parameters;
        }

        /// <summary>
        /// Builds a new collection of seven parameters looked up by name, in a fixed order whatever
        /// the source order. Any other parameter in the source is dropped.
        /// </summary>
        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            var result = new XtParameters();
            result.Add(parameters[ParameterNames.InputDataset]);
            result.Add(parameters[ParameterNames.OutputDataset]);
            result.Add(parameters[ParameterNames.GroupByFields]);
            result.Add(parameters[ParameterNames.AggregationFields]);
            result.Add(parameters[ParameterNames.GeometryAggregationType]);
            result.Add(parameters[ParameterNames.ConvexHullLength]);
            result.Add(parameters[ParameterNames.UseGeometryOrderType]);
            return result;
        }


        /// <summary>
        /// Reads and records every parameter, refuses a forbidden overwrite, splits the output
        /// path, then runs AggregateExecutor synchronously with the tracker's cancel object.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Done first, so the prefixes are in the catalog before any statistic for this tool is
            // written below.
            StatisticsPropertyCatalog.MergeRuleGroup(Name, StatisticsPropertyPrefixes);
            IEnumerable<IXtField> groupByFields = null;;
            GeometryAggregationType geometryAggregationType;
            bool useOrder;
            
            var inDatasetParameter = (XtFeatureLayerParameter) parameters[ParameterNames.InputDataset];
            ParameterStatistics.WriteFeatureLayerInput(inDatasetParameter, Name);
            var inDatasetFeatureLayer = inDatasetParameter.GpParameter.FeatureLayer;
            var inputTable = inDatasetFeatureLayer as IAttributeTable;

            // Get Use Selection flag
            var useSelection = inDatasetParameter.CanUseSelectedObjects(gpEnvManager) &&
                               inDatasetParameter.HasSelectedObjects;
            ParameterStatistics.WriteFeatureLayerInputCount(inDatasetParameter, Name, useSelection);
            
            // Get other parameters
            groupByFields = ((XtFieldsParameter)parameters[ParameterNames.GroupByFields]).SelectedFields;
            // A null selection counts as zero group-by fields.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.GroupByFieldsCount, 
                groupByFields != null ? groupByFields.Count() : 0);
            var aggregations =
                ((XtParameterizedFieldsParameter<AggregationType>)parameters[ParameterNames.AggregationFields])
                .SelectedParameterizedFields;
            // Writes each distinct aggregation type in brackets, joined with no separator, with
            // null types counted as Default; for example, two fields with no type give
            // "[Default]".
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AggregationTypes, 
                string.Join(string.Empty, aggregations.Select(f => f.Item2 ?? AggregationType.Default).Distinct()
                    .Select(a => $"[{a}]")));

            var geometryAggregationParameter = (XtEnumValueParameter<GeometryAggregationType>)
                parameters[ParameterNames.GeometryAggregationType];
            geometryAggregationType = geometryAggregationParameter.Value;
            ParameterStatistics.WriteEnumValue(geometryAggregationParameter, Name, StatisticsPropertyType.GeometryAggregation);

            var convexHullLengthParameter = (XtLengthValueParameter) parameters[ParameterNames.ConvexHullLength];
            // A missing length becomes 0.
            var convexHullLength = convexHullLengthParameter.Value ?? 0d;
            var units = convexHullLengthParameter.Units;
            // The length and its units are recorded only when ConvexHull is chosen, although the
            // length is passed to the executor in every case.
            if (geometryAggregationType == GeometryAggregationType.ConvexHull)
            {
                ParameterStatistics.WriteValuePosition(Name, convexHullLength, 0d, StatisticsPropertyType.Buffer);
                ParameterStatistics.WriteBufferUnits(convexHullLengthParameter, Name);
            }
            
            // Order is used only when the Spatial option is chosen.
            useOrder = ((XtEnumValueParameter<UseGeometryOrderType>) 
                parameters[ParameterNames.UseGeometryOrderType])
                .Value == UseGeometryOrderType.Spatial;
            // Polygon aggregation records the flag under UseOrderPolyline, Frame records it under
            // UseOrderPolygon, and other types record nothing.
            if (geometryAggregationType == GeometryAggregationType.Polygon)
            {
                StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseOrderPolyline, useOrder);
            }
            else if (geometryAggregationType == GeometryAggregationType.Frame)
            {
                StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseOrderPolygon, useOrder);
            }
            
            // Get the output dataset parameters
            var outDatasetParameter = (XtDatasetParameter)parameters[ParameterNames.OutputDataset];
            ParameterStatistics.WriteDatasetOutput(outDatasetParameter, Name);
            var outDatasetValue = outDatasetParameter.GpParameter.GpValue;
            var outDatasetName = outDatasetValue.GetAsText();
            // Overwriting is allowed when no environment manager is supplied or when it permits
            // overwriting. On refusal, an error naming the output is reported, with the message
            // chosen by whether the input layer is non-null, and nothing is executed.
            if (!XtGpUtilities.OverwriteDataset(outDatasetValue,
                gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(inDatasetFeatureLayer != null
                    ? Properties.Resources.LocalizedString334
                    : Properties.Resources.LocalizedString414, outDatasetName),
                    gpMessages);
                return;
            }

            // The output goes into the parsed feature dataset when there is one, otherwise
            // straight into the parsed workspace.
            XtGpUtilities.ParseTableOrFeatureClassPath(outDatasetName, out var outDatasetOutputName, out var outDatasetWorkspace, out var outDatasetFeatureDataset);

            // Perform the aggregation
            var aggregationParameters = new AggregateExecutor.Parameters
            {
                InputTable = inputTable,
                UseSelection = useSelection,
                GroupByFields = groupByFields,
                AggregationInfo = GenerateAggregationInfo((XtParameterizedFieldsParameter<AggregationType>) parameters[ParameterNames.AggregationFields]),
                GeometryAggregation = geometryAggregationType,
                OutputStorage = outDatasetFeatureDataset ?? (object) outDatasetWorkspace,
                OutputDatasetName = outDatasetOutputName,
                BufferSize = convexHullLength,
                BufferUnits = units,
                UseOrder = useOrder
            };
            // A null tracker passes a null cancel object to the executor.
            var checkAndSelect = new AggregateExecutor(aggregationParameters);
            checkAndSelect.Execute(tracker?.TrackCancel);
        }

        /// <summary>
        /// Input, output and geometry aggregation are validated by XtAggregateUITool and
        /// aggregation fields by the base class; any other parameter gets the result back
        /// unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case ParameterNames.InputDataset:
                {
                    return XtAggregateUITool.ValidateInputDataset(result, param);
                }
                case ParameterNames.OutputDataset:
                {
                    return XtAggregateUITool.ValidateOutputDataset(this, result, param, parameters, invokedFromGpTool);
                }
                case ParameterNames.AggregationFields:
                    return base.ValidateParameterInternal(result, param, parameters, gpEnvManager, invokedFromGpTool);
                case ParameterNames.GeometryAggregationType:
                {
                    return XtAggregateUITool.ValidateGeometryAggregation(result, param, parameters);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs in this order: default output value and extension, group-by pruning, output schema,
        /// enabled states, offered geometry types, and finally the output properties of the
        /// aggregation fields.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            var inDatasetParameter = (XtFeatureLayerParameter)parameters[ParameterNames.InputDataset];
            var geometryAggregationParameter = (XtEnumValueParameter<GeometryAggregationType>)parameters[ParameterNames.GeometryAggregationType];
            var geometryAggregationType = geometryAggregationParameter.Value;
            var convexHullLengthParameter = parameters[ParameterNames.ConvexHullLength];
            var useOrderTypeParameter = parameters[ParameterNames.UseGeometryOrderType];
            
            // Update the output schema for the output dataset
            var outDatasetParameter = (XtDatasetParameter)parameters[ParameterNames.OutputDataset];
            // Fills in a default output value derived from the input parameter.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outDatasetParameter, inDatasetParameter, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outDatasetParameter, XtDatasetType.AllDatasets);
            // A null workspace skips the schema update below and leaves the aggregation fields
            // without an output workspace.
            XtGpUtilities.ParseTableOrFeatureClassPath(outDatasetParameter.ValueAsText, out _, out var workspace, out _);

            // Write group by fields to the output schema as selected
            var groupByFieldsParameter = (XtFieldsParameter)parameters[ParameterNames.GroupByFields];
            var groupByFields = groupByFieldsParameter.SelectedFields;
            // Pruning runs only when the collection holds exactly eight parameters.
            if (parameters.Count == 8)
            {
                UpdateSelectedGroupByFields(inDatasetParameter, groupByFieldsParameter);
            }

            // Write aggregation fields to the output schema
            if (workspace != null)
            {
                var aggregationParameter = (XtParameterizedFieldsParameter<AggregationType>)
                    parameters[ParameterNames.AggregationFields];
                var aggregationFields = aggregationParameter.SelectedParameterizedFields;
                // Schema fields are computed as if for a table in the output workspace; the
                // feature schema then adds the geometry type derived from the input shape and the
                // chosen geometry aggregation.
                var outFields = AggregateExecutor.GetSchemaFields(XtDatasetType.Table,
                    XtAoFactory.Instance.ConstructXtWorkspace(workspace), groupByFields, aggregationFields).Bridge
                   .OriginalObject as IFields;
                var schema = new GPFeatureSchemaClass();
                schema.AdditionalFields = outFields;
                schema.GeometryType =
                    AggregateExecutor.GetOutputGeometryType(inDatasetParameter.ShapeType.ToEsriGeometryType(),
                        geometryAggregationType);
                
                ((IGPParameterEdit3) outDatasetParameter.GpParameter3).Schema = schema;
            }

            // Enable ConvexHull parameters
            convexHullLengthParameter.Enabled = geometryAggregationType == GeometryAggregationType.ConvexHull;
            // Enable UseGeometryOrder parameters
            useOrderTypeParameter.Enabled =
                geometryAggregationType == GeometryAggregationType.Polygon
                || geometryAggregationType == GeometryAggregationType.Frame;

            // Narrows the geometry types to those valid for the input shape, keeping the current
            // value as the one passed in.
            UpdateGeometryAggregation(geometryAggregationParameter, inDatasetParameter.ShapeType, inDatasetParameter.IsEmpty);

            // Pass the output dataset properties to the aggregation fields
            if (parameters[ParameterNames.AggregationFields] is IXtOutputProperties outputProperties)
            {
                outputProperties.OutputDatasetType = XtDatasetType.Table;
                outputProperties.OutputWorkspace = workspace != null
                    ? XtAoFactory.Instance.ConstructXtWorkspace(workspace)
                    : null;
            }
        }

        /// <summary>
        /// Does nothing when the input is missing, empty or has no feature layer, because there are
        /// no fields to compare against.
        /// </summary>
        private void UpdateSelectedGroupByFields(XtFeatureLayerParameter inDatasetParameter,
            XtFieldsParameter groupByFieldsParameter)
        {
            if (inDatasetParameter == null || inDatasetParameter.IsEmpty
                                           || inDatasetParameter.GpParameter.FeatureLayer == null)
            {
                return;
            }

            UpdateSelectedGroupByFields(inDatasetParameter.Fields, groupByFieldsParameter);
        }
        
        /// <summary>
        /// Collects the input field names and clears the whole group-by selection (sets it to null)
        /// as soon as one selected name is not among them. For example, with input fields A and B
        /// and selection A, C, the whole selection is cleared, not just C. Names are compared
        /// exactly, with case counting, and an empty selection is left as it is.
        /// </summary>
        public static void UpdateSelectedGroupByFields(IXtFields inFields, 
            XtFieldsParameter groupByFieldsParameter)
        {
            var fieldNames = new HashSet<string>();
            foreach (var field in inFields)
            {
                fieldNames.Add(field.Name);
            }

            var selectedFields = groupByFieldsParameter.SelectedFields.ToArray();

            for (var i = 0; i < selectedFields.Length; i++)
            {
                var fieldName = selectedFields[i];
                if (!fieldNames.Contains(fieldName.Name))
                {
                    groupByFieldsParameter.SelectedFields = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Groups the selected fields by name, so a field chosen twice gets one key, namely its
        /// first field object, with one entry for each choice. Each entry gets its output name and
        /// alias from AggregateExecutor.GetNewNameAndAlias and the Default type when none is set.
        /// The inner Select is deferred, so names are computed each time a value is enumerated.
        /// </summary>
        private IDictionary<IXtField, IEnumerable<AggregateExecutor.FieldAggregationInfo>> GenerateAggregationInfo(
            XtParameterizedFieldsParameter<AggregationType> aggregationParameter)
        {
            return aggregationParameter.SelectedParameterizedFields
                .GroupBy(t => t.Item1.Name)
                .ToDictionary(g => g.First().Item1,
                    g => g.Select(t =>
                    {
                        var nameAndAlias = AggregateExecutor.GetNewNameAndAlias(t.Item1, t.Item2);
                        return new AggregateExecutor.FieldAggregationInfo
                        {
                            Aggregation = t.Item2 ?? AggregationType.Default,
                            OutputName = nameAndAlias.Item1,
                            OutputAlias = nameAndAlias.Item2
                        };
                    }));
        }

        /// <summary>
        /// Returns null while the input is missing, of another type or empty, or the geometry
        /// aggregation parameter is of another type; otherwise it returns Table.
        /// </summary>
        public override XtDatasetType? GetOutputDatasetType(IXtParameters parameters)
        {
            if (!(parameters[ParameterNames.InputDataset] is XtFeatureLayerParameter inDatasetParameter)
                || (inDatasetParameter).IsEmpty)
            {
                return null;
            }

            if (!(parameters[ParameterNames.GeometryAggregationType] is XtEnumValueParameter<GeometryAggregationType>))
            {
                return null;
            }

            return XtDatasetType.Table;
        }

        /// <summary>
        /// An empty input offers None and ConvexHull. Otherwise Linear and ConvexHull are the base
        /// list: MultiPoint replaces it with None alone, Point and Polyline add Polygon and Frame,
        /// Polygon adds Frame, and any other shape keeps the base list. For example, Polyline
        /// offers Linear, ConvexHull, Polygon and Frame.
        /// </summary>
        public void UpdateGeometryAggregation(XtEnumValueParameter<GeometryAggregationType> geometryAggregationParameter,
            XtGeometryType shapeType, bool inputEmpty)
        {
            if (inputEmpty)
            {
                geometryAggregationParameter.ReInitialize(AllGeometryAggregationTypes, geometryAggregationParameter.Value);
                return;
            }

            var aggregationTypes = new List<GeometryAggregationType> {GeometryAggregationType.Linear, GeometryAggregationType.ConvexHull};
            switch (shapeType)
            {
                case XtGeometryType.MultiPoint:
                    aggregationTypes = new List<GeometryAggregationType> {GeometryAggregationType.None};
                    break;
                case XtGeometryType.Point:
                case XtGeometryType.Polyline:
                    aggregationTypes.Add(GeometryAggregationType.Polygon);
                    aggregationTypes.Add(GeometryAggregationType.Frame);
                    break;
                case XtGeometryType.Polygon:
                    aggregationTypes.Add(GeometryAggregationType.Frame);
                    break;
            }
            
            geometryAggregationParameter.ReInitialize(aggregationTypes.ToArray(), geometryAggregationParameter.Value);
        }
    }
}
