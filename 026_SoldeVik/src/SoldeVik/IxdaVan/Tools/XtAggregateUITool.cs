/*
 * Presents table aggregation and feature aggregation as one tool, with GeometryAggregation
 * deciding which of two shared delegate tools does the work. ConstructParameters merges both
 * tools' parameters into one set. UpdateParameters and GetRealTool pick a delegate by whether
 * GeometryAggregation is None. ValidateParameterInternal sends each parameter, by name, to one of
 * the static validators below. LoadParametersState and SaveParametersState copy
 * GeometryAggregation and UseOrder between the parameter set and the customizable properties at
 * the end of the class, so these values persist between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Aggregate;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// The attribute registers the tool in the Components customization group with IsHidden set.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public class XtAggregateUITool : XtBaseTool
    {
        /// <summary>
        /// Holds the same string that the constructor passes to the base class as the tool name.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "AggregateByAttributes";
        /// <summary>
        /// Both delegates come from XtSingleton rather than being created here, so this class does
        /// not own them. Most overrides below forward to one of them.
        /// </summary>
        private XtAggregate2TableTool _aggregateTableTool = XtSingleton<XtAggregate2TableTool>.Instance;
        private XtAggregateFeaturesTool _aggregateFeaturesTool = XtSingleton<XtAggregateFeaturesTool>.Instance;

        /// <summary>
        /// Passes the tool name and its localized display text to XtBaseTool.
        /// </summary>
        public XtAggregateUITool()
            : base("AggregateByAttributes", Resources.LocalizedText313)
        {
        }

        #region Implementation of IXtTool

        /// <summary>
        /// Background eligibility is decided by the table tool alone, whatever the geometry
        /// aggregation setting.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return _aggregateTableTool.CanBeExecutedInBackground(parameters);
        }

        /// <summary>
        /// Builds one parameter set that both delegates can read. It starts from the feature tool's
        /// parameters, adds the table tool's InputTable and OutputTable, then adds a required
        /// InputTableView parameter.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            // merge features tool's parameters with table tool's parameters
            IXtParameters parameters = _aggregateFeaturesTool.ConstructParameters();
            var tableFeatureLayerParam = (XtFeatureLayerParameter)parameters["TableFeatureLayer"];
            // The variable is named oidFieldParam but holds the GroupField parameter.
            var oidFieldParam = (XtFieldsParameter)parameters["GroupField"];
            var aggregationTypesParam = (XtParameterizedFieldsParameter<AggregationType>)parameters["AggregationType"];
            var outputFeatureClassParam = (XtDatasetParameter)parameters["OutputFeatureClass"];

            IXtParameters tableParameters = _aggregateTableTool.ConstructParameters();
            var tableParam = (XtTableViewParameter)tableParameters["InputTable"];
            var outputTableParam = (XtTableParameter)tableParameters["OutputTable"];
            // Cross-links the two halves: the table tool's output gets a dependency on the feature
            // layer input. GroupField, AggregationType and OutputFeatureClass each get a
            // dependency on the table tool's InputTable.
            outputTableParam.AddDependency(tableFeatureLayerParam, false);
            oidFieldParam.AddDependency(tableParam, false);
            aggregationTypesParam.AddDependency(tableParam, false);
            outputFeatureClassParam.AddDependency(tableParam, false);

            parameters.Add(tableParam);
            parameters.Add(outputTableParam);

            // InputTableView is the parameter that ValidateParameterInternal uses to validate
            // whichever input is active for the current mode.
            var dataTypeParam = new XtTableViewParameter(Name, "InputTableView", XtParameterType.Required, XtParameterDirection.Input, false);
            parameters.Add(dataTypeParam);

            return parameters;
        }

        /// <summary>
        /// The GeometryAggregation value held before this call picks the delegate. When it is None
        /// (table mode), the table tool updates the parameters only if the input table has a
        /// workspace; otherwise only the geometry aggregation choices are refreshed. In feature
        /// mode, the feature tool updates the parameters only if a feature layer can be read.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            #region Update GeometryAggregation show/hide state

            var geometryAggregationParam = (XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"];
            var prevGeometryAggregation = geometryAggregationParam.Value;

            if (prevGeometryAggregation == GeometryAggregationType.None)
            {
                var tableParam = (XtTableViewParameter)parameters["InputTable"];
                if (tableParam.Workspace != null)
                {
                    _aggregateTableTool.UpdateParameters(parameters, gpEnvManager);
                }
                else
                {
                    _aggregateFeaturesTool.UpdateGeometryAggregation(geometryAggregationParam, XtGeometryType.None, tableParam.IsEmpty);
                }
            }
            else
            {
                var featureLayerParam = (XtFeatureLayerParameter)parameters["TableFeatureLayer"];
                IFeatureLayer featureLayer = null;
                // Any exception from reading FeatureLayer is swallowed, so an unreadable layer is
                // handled the same way as a missing one.
                try
                {
                    featureLayer = featureLayerParam.FeatureLayer;
                }
                catch { }
                if (featureLayer != null)
                {
                    _aggregateFeaturesTool.UpdateParameters(parameters, gpEnvManager);
                }
                else
                {
                    _aggregateFeaturesTool.UpdateGeometryAggregation(geometryAggregationParam, XtGeometryType.None, featureLayerParam.IsEmpty);
                }
            }

            // A delegate may have changed the value during its update. Restoring None keeps the
            // user in table mode when they were already in it.
            if (prevGeometryAggregation == GeometryAggregationType.None)
            {
                geometryAggregationParam.Value = GeometryAggregationType.None;
            }

            // In table mode, the choice list is rebuilt from the input table's shape type, and the
            // value is then forced back to None. For example, with a polygon table and a previous
            // value of None: the table tool updates, the value is set to None, the options are
            // rebuilt for polygons, and the value stays None whatever UpdateGeometryAggregation
            // left in it.
            if (geometryAggregationParam.Value == GeometryAggregationType.None)
            {
                var inputTableParam = (XtTableViewParameter)parameters["InputTable"];
                XtGeometryType shapeType = inputTableParam.ShapeType;
                _aggregateFeaturesTool.UpdateGeometryAggregation(geometryAggregationParam, shapeType, inputTableParam.IsEmpty);
                geometryAggregationParam.Value = GeometryAggregationType.None;
            }
            #endregion
        }

        /// <summary>
        /// Routes validation by parameter name. Any name not listed below gets the result back
        /// unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            string name = param.Name;

            if (name == "InputTableView")
            {
                // In feature mode the feature layer is validated. In table mode the table is
                // validated, and only that overload takes invokedFromGpTool.
                if (((XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"]).Value != GeometryAggregationType.None)
                {
                    return ValidateInputDataset(result, parameters["TableFeatureLayer"]);
                }
                return ValidateInputDataset(result, parameters["InputTable"], invokedFromGpTool);
            }

            if (name == "OutputFeatureClass")
            {
                // The feature tool is passed into a parameter typed as XtAggregate2TableTool; its
                // GetOutputDatasetType decides which field limit applies to shapefile output.
                return ValidateOutputDataset(_aggregateFeaturesTool, result, param, parameters, invokedFromGpTool);
            }

            if (name == "OutputTable")
            {
                return ValidateOutputTable(_aggregateTableTool, result, param, parameters, invokedFromGpTool);
            }

            if (name == "AggregationType")
            {
                return ValidateAggregation(result, param);
            }

            if (name == "GeometryAggregation")
            {
                return ValidateGeometryAggregation(result, param, parameters);
            }

            return result;
        }

        /// <summary>
        /// Execution is forwarded unchanged to the table tool; GetRealTool is where the feature
        /// tool can be chosen instead.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            _aggregateTableTool.Execute(parameters, tracker, gpEnvManager, gpMessages);
        }

        public override IXtTool GetRealTool(IXtParameters parameters)
        {
            // None selects the table tool and every other value selects the feature tool. The cast
            // gives both branches of the conditional operator a common type.
            return ((XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"]).Value == GeometryAggregationType.None ?
                (IXtTool)_aggregateTableTool : _aggregateFeaturesTool;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // The base state is loaded first, and then the two customizable properties override
            // their parameters. UseOrder true maps to GeometryOrderFirst and false maps to
            // GeometryOrderLast.
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"]).Value = GeometryAggregation;
            ((XtEnumValueParameter<UseGeometryOrderType>)parameters["UseOrder"]).Value = UseOrder ? UseGeometryOrderType.GeometryOrderFirst : UseGeometryOrderType.GeometryOrderLast;
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var newAggregationValue = ((XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"]).Value;
            // This is the inverse of the mapping in LoadParametersState. Only GeometryOrderFirst
            // stores true; any other enum value stores false.
            UseOrder = ((XtEnumValueParameter<UseGeometryOrderType>)parameters["UseOrder"]).Value == UseGeometryOrderType.GeometryOrderFirst;
            GeometryAggregation = newAggregationValue;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Used to validate table parameter
        /// </summary>
        public static IXtValidationResult ValidateInputDataset(IXtValidationResult result, IXtParameter param, bool invokedFromGpTool)
        {
            // Checks run in this order: an empty parameter is skipped, an earlier formal error
            // stops further checks, then the table and OID checks run. The no-records warning is
            // added even when one of those errors was added.
            XtTableViewParameter typedParam = (XtTableViewParameter)param;

            // ignore validation for empty parameter
            if (typedParam.IsEmpty)
            {
                return result;
            }

            // parameter is not empty, but it was already validated with errors
            if (result.HasError(XtErrorType.Formal))
            {
                return result;
            }

            // When invokedFromGpTool is true, a null Table is not reported here, and control falls
            // through to the OID check.
            if (!invokedFromGpTool && typedParam.Table == null)
            {
                // make sure that there is an input table specified
                result.AddError(Resources.LocalizedString062);
            }
            else if (!typedParam.HasOID)
            {
                // ensure OID column is present in the table
                result.AddError(Resources.LocalizedString082);
            }

            // if the parameter is not empty, warn isn't there are no records in the dataset
            XtParameterValidator.WarnIfNoRecords(result, typedParam);

            return result;
        }

        /// <summary>
        /// Used to validate feature layer parameter
        /// </summary>
        public static IXtValidationResult ValidateInputDataset(IXtValidationResult result, IXtParameter param)
        {
            // Follows the same order as the table overload but has no null-table check. The
            // missing-OID error and the no-records warning can both be added.
            XtFeatureLayerParameter typedParam = (XtFeatureLayerParameter)param;

            // ignore validation for empty parameter
            if (typedParam.IsEmpty)
            {
                return result;
            }

            // parameter is not empty, but it was already validated with errors
            if (result.HasError(XtErrorType.Formal))
            {
                return result;
            }

            // ensure OID column is present in the dataset
            if (!typedParam.HasOID)
            {
                result.AddError(Resources.LocalizedString082);
            }

            // if the parameter is not empty, warn isn't there are no records in the dataset
            XtParameterValidator.WarnIfNoRecords(result, typedParam);

            return result;
        }

        /// <summary>
        /// Used to validate OutputFeatureClass parameter
        /// </summary>
        public static IXtValidationResult ValidateOutputDataset(XtAggregate2TableTool tool, IXtValidationResult result, IXtParameter param, IXtParameters parameters, bool invokedFromGpTool)
        {
            // Every error returns at once, so at most one of the errors from these checks is
            // added. A null param passes the cast as null and is treated as empty.
            var outputTableParam = (XtDatasetParameter)param;
            if (outputTableParam == null || outputTableParam.IsEmpty)
            {
                return result;
            }

            // make sure output doesn't overwrite input
            var inputParam = parameters["TableFeatureLayer"];
            if (inputParam != null && !inputParam.IsEmpty && !XtGpUtilities.ValidateInputNotOutput(inputParam, param))
            {
                result.AddError(Resources.LocalizedText209);
                return result;
            }

            var aggregatedParam = (XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"];

            // The output type is nullable. If it is neither Table nor FeatureClass, the base field
            // count below stays 0.
            XtDatasetType? outputDataType = tool.GetOutputDatasetType(parameters);
            string outputTableName;
            IWorkspace outputWorkspaceObject;
            IFeatureDataset outputDatasetObject;
            XtGpUtilities.ParseTableOrFeatureClassPath(outputTableParam.ValueAsText, out outputTableName, out outputWorkspaceObject, out outputDatasetObject);
            if (outputWorkspaceObject != null)
            {
                if (outputWorkspaceObject.IsShapefileWorkspace())
                {
                    var aggregationsParam = (XtParameterizedFieldsParameter<AggregationType>)parameters["AggregationType"];
                    var groupFieldsParam = (XtFieldsParameter)parameters["GroupField"];

                    int fieldCount = 0;
                    if (outputDataType == XtDatasetType.Table)
                    {
                        fieldCount = XtAoFactory.Instance.ConstructTableXtFields().Count;
                    }
                    else if (outputDataType == XtDatasetType.FeatureClass)
                    {
                        fieldCount = XtAoFactory.Instance.ConstructFeatureClassXtFields().Count;
                    }
                    // Concat keeps duplicates, so a field that is both grouped and aggregated
                    // counts twice. For example, 2 base fields plus 250 group fields plus 4
                    // aggregations gives 256, which is over 255 and raises the error.
                    if (fieldCount + groupFieldsParam.SelectedFields.Concat(aggregationsParam.SelectedFields).Count() > 255)
                    {
                        result.AddError(Resources.LocalizedString172);
                        return result;
                    }
                }
            }

            // A path inside a feature dataset is accepted only for feature class output with a
            // geometry aggregation other than None.
            if (
                (outputDatasetObject != null) &&
                ((outputDataType == XtDatasetType.Table) || (aggregatedParam.Value == GeometryAggregationType.None))
               )
            {
                    result.AddError(Resources.LocalizedString182);
                    return result;
            }

            string errMsg;
            esriTableNameErrorType errType;
            // An empty parsed name fails before CheckOutputTableName is called. The error message
            // and error type that it returns are not used; one generic error is added instead.
            if (String.IsNullOrEmpty(outputTableName) || !TableUtils.CheckOutputTableName(outputTableName, outputWorkspaceObject, out errMsg, out errType))
            {
                result.AddError(Resources.LocalizedString122);
                return result;
            }

            // see if output table name is too long
            XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputTableParam);

            // warn if dataset with this name already exists
            if (!invokedFromGpTool)
            {
                // do not do the check if tool is being run as gp tool via dialog since it will become a prompt which would get in the way
                XtParameterValidator.NotifyIfDatasetExists(result,
                                                           outputTableParam,
                                                           XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }

            return result;
        }

        /// <summary>
        /// Used to validate OutputTable parameter
        /// </summary>
        public static IXtValidationResult ValidateOutputTable(XtAggregate2TableTool tool, IXtValidationResult result, IXtParameter param, IXtParameters parameters, bool invokedFromGpTool)
        {
            // Mirrors ValidateOutputDataset for table mode, with two differences: the input
            // compared is InputTable, and the output type is fixed to Table.
            var outputTableParam = (XtTableParameter)param;
            if (outputTableParam == null || outputTableParam.IsEmpty)
            {
                return result;
            }

            // make sure output doesn't overwrite input
            var inputParam = parameters["InputTable"];
            if (inputParam != null && !inputParam.IsEmpty && !XtGpUtilities.ValidateInputNotOutput(inputParam, param))
            {
                result.AddError(Resources.LocalizedText209);
                return result;
            }

            // Because the output type is fixed to Table, the table field count applies to
            // shapefile output, and any feature dataset location is rejected below.
            XtDatasetType outputDataType = XtDatasetType.Table;
            string outputTableName;
            IWorkspace outputWorkspaceObject;
            IFeatureDataset outputDatasetObject;
            XtGpUtilities.ParseTableOrFeatureClassPath(outputTableParam.ValueAsText, out outputTableName, out outputWorkspaceObject, out outputDatasetObject);
            if (outputWorkspaceObject != null)
            {
                if (outputWorkspaceObject.IsShapefileWorkspace())
                {
                    var aggregationsParam = (XtParameterizedFieldsParameter<AggregationType>)parameters["AggregationType"];
                    var groupFieldsParam = (XtFieldsParameter)parameters["GroupField"];

                    int fieldCount = 0;
                    if (outputDataType == XtDatasetType.Table)
                    {
                        fieldCount = XtAoFactory.Instance.ConstructTableXtFields().Count;
                    }
                    else if (outputDataType == XtDatasetType.FeatureClass)
                    {
                        fieldCount = XtAoFactory.Instance.ConstructFeatureClassXtFields().Count;
                    }
                    // Counts the same way as in ValidateOutputDataset: base fields plus selected
                    // group and aggregation fields, with duplicates kept, against a limit of 255.
                    if (fieldCount + groupFieldsParam.SelectedFields.Concat(aggregationsParam.SelectedFields).Count() > 255)
                    {
                        result.AddError(Resources.LocalizedString172);
                        return result;
                    }
                }
            }

            if (
                (outputDatasetObject != null) &&
                (outputDataType == XtDatasetType.Table)
               )
            {
                result.AddError(Resources.LocalizedString182);
                return result;
            }

            string errMsg;
            esriTableNameErrorType errType;
            if (String.IsNullOrEmpty(outputTableName) || !TableUtils.CheckOutputTableName(outputTableName, outputWorkspaceObject, out errMsg, out errType))
            {
                result.AddError(Resources.LocalizedString122);
                return result;
            }

            // see if output table name is too long
            XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputTableParam);

            // warn if dataset with this name already exists
            if (!invokedFromGpTool)
            {
                // do not do the check if tool is being run as gp tool via dialog since it will become a prompt which would get in the way
                XtParameterValidator.NotifyIfDatasetExists(result,
                                                           outputTableParam,
                                                           XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }

            return result;
        }

        /// <summary>
        /// Used to validate AggregationType parameter
        /// </summary>
        public static IXtValidationResult ValidateAggregation(IXtValidationResult result, IXtParameter param)
        {
            // A null parameter would throw at the IsEmpty check, since this cast is not followed
            // by a null check.
            XtParameterizedFieldsParameter<AggregationType> parameterizedFieldParam = (XtParameterizedFieldsParameter<AggregationType>)param;
            if (parameterizedFieldParam.IsEmpty)
            {
                return result;
            }

            // Each selected field/aggregation pair with no aggregation gets First as its
            // aggregation. Every pair that IsAggregationTypeApplicable rejects for the field's
            // type becomes one formatted line naming the field and the aggregation, and all lines
            // are joined with newlines into a single error.
            result.AddError(String.Join(Environment.NewLine, parameterizedFieldParam
                                        .SelectedParameterizedFields
                                        .Select(t => Tuple.Create(t.Item1, t.Item2 ?? AggregationType.First))
                                        .Where(t => !AggregateExecutor.IsAggregationTypeApplicable(t.Item1.Type, t.Item2))
                                        .Select(t => String.Format(Resources.LocalizedText42, t.Item1.Name, t.Item2))));

            return result;
        }

        /// <summary>
        /// Checks the chosen aggregation against the feature layer's shape type, and only when a
        /// feature layer is set.
        /// </summary>
        public static IXtValidationResult ValidateGeometryAggregation(IXtValidationResult result, IXtParameter param, IXtParameters parameters)
        {
            var geometryAggregationParam = (XtEnumValueParameter<GeometryAggregationType>)param;
            if (geometryAggregationParam == null)
            {
                return result;
            }

            var inputJoinTable = (XtFeatureLayerParameter)parameters["TableFeatureLayer"];
            if (inputJoinTable != null && 
                    !inputJoinTable.IsEmpty)
            {
                var shapeType = inputJoinTable.ShapeType;

                // Polyline input rejects Envelope. MultiPoint input rejects both Central and
                // Envelope. Other shape types pass this check with any value.
                switch (shapeType)
                {
                    case XtGeometryType.Polyline:
                        if (geometryAggregationParam.Value == GeometryAggregationType.Envelope)
                        {
                            result.AddError(Resources.LocalizedText44);
                        }
                        break;
                    case XtGeometryType.MultiPoint:
                        if ((geometryAggregationParam.Value == GeometryAggregationType.Central) ||
                            (geometryAggregationParam.Value == GeometryAggregationType.Envelope))
                        {
                            result.AddError(Resources.LocalizedText43);
                        }
                        break;
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Keeps the two output paths in step when the mode changes. Leaving table mode copies
        /// OutputTable into OutputFeatureClass, and entering table mode copies the other way.
        /// </summary>
        public void UpdateOutputParameters(IXtParameters parameters, GeometryAggregationType oldAggregationValue)
        {
            var aggregationType = ((XtEnumValueParameter<GeometryAggregationType>)parameters["GeometryAggregation"]).Value;
            // This branch runs whenever the old value was None, even if the new value is also
            // None.
            if (oldAggregationValue == GeometryAggregationType.None)
            {
                var tablePath = parameters["OutputTable"].ValueAsText;
                // The case-insensitive compare skips the write when the paths differ only in
                // letter case.
                if (String.Compare(parameters["OutputFeatureClass"].ValueAsText, tablePath, true) != 0)
                {
                    parameters["OutputFeatureClass"].ValueAsText = tablePath;
                }
            }
            else if (aggregationType == GeometryAggregationType.None)
            {
                var featureDatasetPath = parameters["OutputFeatureClass"].ValueAsText;
                if (String.Compare(parameters["OutputTable"].ValueAsText, featureDatasetPath, true) != 0)
                {
                    parameters["OutputTable"].ValueAsText = featureDatasetPath;
                }
            }
        }

        /// <summary>
        /// Adds the GeometryAggregation parameter, an optional Distance parameter in meters and an
        /// optional UseOrder parameter, in that order, to the given set under the given tool name.
        /// </summary>
        public static void AddParameters(IXtParameters parameters, string name)
        {
            var geomParam = new XtEnumValueParameter<GeometryAggregationType>(name, "GeometryAggregation");
            var distanceParam = new XtLengthValueParameter(name, "Distance", XtParameterType.Optional, XtParameterDirection.Input)
            {
                Minimum = Double.MinValue,
                XtUnits = Units.Meters
            };
            var allowedGeometryAggregations = new List<GeometryAggregationType> { GeometryAggregationType.Concave_Hull, GeometryAggregationType.Convex_Hull };
            // Restricts the offered geometry aggregations to Concave_Hull and Convex_Hull, passing
            // the newly built parameter's current value back in.
            geomParam.ReInitialize(allowedGeometryAggregations.ToArray(), geomParam.Value);
            var orderParam = new XtEnumValueParameter<UseGeometryOrderType>(name, "UseOrder", XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(geomParam);
            parameters.Add(distanceParam);
            parameters.Add(orderParam);
        }

        #region Customization methods

        [XtCustomizableProperty((VisibleAggregationType)109)]
        public VisibleAggregationType VisibleAggregation { get; set; }

        /// <summary>
        /// Defaults to None, which means table mode. LoadParametersState writes it into the
        /// GeometryAggregation parameter, and SaveParametersState reads it back.
        /// </summary>
        [XtCustomizableProperty(GeometryAggregationType.None)]
        public GeometryAggregationType GeometryAggregation { get; set; }

        /// <summary>
        /// Defaults to true, which LoadParametersState maps to GeometryOrderFirst.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool UseOrder { get; set; }

        #endregion
    }
}
