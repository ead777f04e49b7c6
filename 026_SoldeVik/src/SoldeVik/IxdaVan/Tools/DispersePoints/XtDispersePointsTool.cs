/*
 * Collects a point layer, a tolerance, a radius, a disperse method and pattern, and optional extra
 * output fields, then hands them to DispersePointsExecutor, which writes an output point feature
 * class and, when a second output is given, a polyline feature class of leader lines.
 * ConstructParameters builds the eight parameters and their schemas and dependencies.
 * UpdateParameters keeps defaults, enabled state and the extra-field schema in step with what the
 * user picked, and ValidateParameterInternal checks one parameter at a time. Execute reads the
 * values, records statistics, reconciles units, checks overwrite permission and runs the executor.
 * SaveParametersState and LoadParametersState copy values to and from the customizable properties
 * at the end of the class.
 */
#region References

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

#endregion

namespace SoldeVik.IxdaVan.Tools.DispersePoints
{
    /// <summary>
    /// Registers the tool as customizable in the Components group while keeping it hidden.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtDispersePointsTool : XtBaseTool
    {
        /// <summary>
        /// Default field name used by FidConfig.FieldName, as the attribute argument further down.
        /// </summary>
        private const string FidDefaultFieldName = "ORIG_OID";
        /// <summary>
        /// Default for OriginalPointConfig.XFieldName.
        /// </summary>
        private const string PointXDefaultFieldName = "ORIG_X";
        /// <summary>
        /// Default for OriginalPointConfig.YFieldName.
        /// </summary>
        private const string PointYDefaultFieldName = "ORIG_Y";
        private const string DispersePrefix = "Disperse";

        /// <summary>
        /// Keeps the last answer between calls to CanBeExecutedInBackground and starts as true. A
        /// call that reaches none of the assignments in that method returns whatever an earlier
        /// call stored.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Field type for each extra output field key. ConstructParameters indexes this for every
        /// DispersePointsParameter member, so a member missing here makes that method throw
        /// KeyNotFoundException.
        /// </summary>
        public static readonly IDictionary<DispersePointsParameter, XtFieldType> ParametersFieldTypes =
            new Dictionary<DispersePointsParameter, XtFieldType>
            {
                {DispersePointsParameter.Fid, XtFieldType.Integer},
                {DispersePointsParameter.PointX, XtFieldType.Double},
                {DispersePointsParameter.PointY, XtFieldType.Double}
            };

        /// <summary>
        /// Prefixes per statistics property, registered for this tool by MergeRuleGroup at the
        /// start of Execute, before any ParameterStatistics call writes values.
        /// </summary>
        private static readonly Dictionary<StatisticsPropertyType, string> StatisticsPropertiesPrefixes =
            new Dictionary<StatisticsPropertyType, string>
            {
                [StatisticsPropertyType.Tolerance] = global::IxdaVan.StringLookup.Decrypt("", 57735),
                [StatisticsPropertyType.ToleranceUnits] = global::IxdaVan.StringLookup.Decrypt("", 57735),
                [StatisticsPropertyType.Radius] = global::IxdaVan.StringLookup.Decrypt("", 57735),
                [StatisticsPropertyType.RadiusUnits] = global::IxdaVan.StringLookup.Decrypt("", 57735),
                [StatisticsPropertyType.Method] = global::IxdaVan.StringLookup.Decrypt("", 57735)
            };

        /// <summary>
        /// Passes the tool's looked-up name and its localized text to the base tool.
        /// </summary>
        public XtDispersePointsTool()
            : base(global::IxdaVan.StringLookup.Decrypt("", 58064), Resources.LocalizedText263)
        {
        }

        /// <summary>
        /// Answers false as soon as the input layer's workspace or the output point workspace is a
        /// personal geodatabase. Otherwise the answer depends on the optional line output, and only
        /// when that output has a value.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception, such as a failed cast or a null workspace on a parameter that is not
            // yet filled in, is swallowed. The method then falls through to the stored field
            // value.
            try
            {
                // The input feature class is cast to IDataset to reach its workspace. If the class
                // does not implement it, the null result throws inside the try.
                if ((((XtFeatureLayerParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)])
                        .FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if ((parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)].GpParameter as
                        SoldeVikGPFeatureClassParameter).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // Only a non-empty line output is inspected. When it is empty, the field keeps its
                // previous value rather than being reset to true.
                if (!parameters[global::IxdaVan.StringLookup.Decrypt("", 63633)].GpParameter.GpValue.IsEmpty())
                    _canBeExecutedInBackground =
                        !(parameters[global::IxdaVan.StringLookup.Decrypt("", 63633)].GpParameter as
                            SoldeVikGPFeatureClassParameter).Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // ignored
            }

            // GetValueOrDefault would yield false only if the field were null. The shown code only
            // ever assigns true or false to it.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the parameters in a fixed order and wires the dependencies: the output points,
        /// the extra-field parameter and the output lines follow the input points, and the output
        /// lines also follow the output points.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            XtFeatureClassParameter outputLinesParameter;
            GPFeatureSchemaClass gpLinesSchema;
            IFieldsEdit additionalFields;
            IFieldEdit fidField;
            // Only point layers are accepted as input.
            IXtParameter inputPointsParameter = new XtFeatureLayerParameter(Name, global::IxdaVan.StringLookup.Decrypt("", 58925),
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Point
            };

            var outputPointsParameter = new XtFeatureClassParameter(Name, global::IxdaVan.StringLookup.Decrypt("", 58315),
                XtParameterType.Required, XtParameterDirection.Output);

            // The point output schema clones its dependency, the input layer, and fixes the result
            // to simple point features.
            outputPointsParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                CloneDependency = true,
                FeatureTypeRule = (esriGPSchemaFeatureType) 1,
                FeatureType = esriFeatureType.esriFTSimple,
                GeometryTypeRule = (esriGPSchemaGeometryType) 3,
                GeometryType = esriGeometryType.esriGeometryPoint
            };
            // Makes the point output depend on the input, which the cloning schema above relies
            // on.
            outputPointsParameter.AddDependency(inputPointsParameter, false);

            var toleranceParam = new XtLengthValueParameter(Name, global::IxdaVan.StringLookup.Decrypt("", 62696),
                XtParameterType.Required, XtParameterDirection.Input);

            var radiusParam = new XtLengthValueParameter(Name, global::IxdaVan.StringLookup.Decrypt("", 63596),
                XtParameterType.Required, XtParameterDirection.Input);
            // Ties the radius parameter to the tolerance parameter, matching the cross-check in
            // ValidateParameterInternal, where the radius must exceed the tolerance.
            radiusParam.AddDependency(toleranceParam, true);

            var methodParam = new XtEnumValueParameter<DispersePointsMethod>(Name, global::IxdaVan.StringLookup.Decrypt("", 62355),
                XtParameterType.Required, XtParameterDirection.Input);

            var patternParam = new XtEnumValueParameter<DispersePointsPattern>(Name,
                global::IxdaVan.StringLookup.Decrypt("", 63233), XtParameterType.Required, XtParameterDirection.Input);

            // Supplies the default output field name for each key. Like ParametersFieldTypes, it
            // must contain every enum member, or the indexer in the ToDictionary lambda throws.
            var fidParamDescriptions = new Dictionary<DispersePointsParameter, string>
            {
                {DispersePointsParameter.Fid, global::IxdaVan.StringLookup.Decrypt("", 59030)},
                {DispersePointsParameter.PointX, global::IxdaVan.StringLookup.Decrypt("", 58028)},
                {DispersePointsParameter.PointY, global::IxdaVan.StringLookup.Decrypt("", 59600)}
            };
            // Builds one description per enum member, taking the display name and description from
            // the enum and the default name and type from the two dictionaries above.
            var fidParameterDescriptions = Enum.GetValues(typeof(DispersePointsParameter))
                .Cast<DispersePointsParameter>()
                .ToDictionary(
                    a => a, a => new XtParameterDescription
                    {
                        DisplayName = a.GetEnumDisplayName(), Description = a.GetEnumDescription(),
                        DefaultFieldName = fidParamDescriptions[a], FieldType = ParametersFieldTypes[a]
                    });

            // Optional parameter through which the user picks which extra fields to write and what
            // to name them.
            var fidsParameter = new XtParametersParameter<DispersePointsParameter>(Name,
                global::IxdaVan.StringLookup.Decrypt("", 63170), XtParameterType.Optional, fidParameterDescriptions,
                null);
            fidsParameter.AddDependency(inputPointsParameter, false);

            // Optional polyline output. The executor only makes leader lines when it has a value.
            outputLinesParameter = new XtFeatureClassParameter(Name, global::IxdaVan.StringLookup.Decrypt("", 63633),
                XtParameterType.Optional, XtParameterDirection.Output);
            // Unlike the point schema, this one does not clone its dependency, so its geometry
            // comes only from the rule set here: simple polyline features.
            gpLinesSchema = new GPFeatureSchemaClass
            {
                CloneDependency = false,
                FeatureTypeRule = (esriGPSchemaFeatureType) 1,
                FeatureType = esriFeatureType.esriFTSimple,
                GeometryTypeRule = (esriGPSchemaGeometryType) 3,
                GeometryType = esriGeometryType.esriGeometryPolyline
            };

            // The line schema starts with two nullable, editable integer fields.
            additionalFields = new FieldsClass();
            fidField = new FieldClass();

            // The first extra integer field uses the same lookup arguments as the Fid entry's
            // default field name.
            fidField.Name = global::IxdaVan.StringLookup.Decrypt("", 59030);
            fidField.AliasName = global::IxdaVan.StringLookup.Decrypt("", 59030);
            fidField.Type = esriFieldType.esriFieldTypeInteger;
            fidField.IsNullable = true;
            fidField.Required = false;
            fidField.Editable = true;
            additionalFields.AddField(fidField);

            // The same FieldClass variable is reused for the second field. A new instance is
            // created first, so the field already added is not changed.
            fidField = new FieldClass();
            fidField.Name = global::IxdaVan.StringLookup.Decrypt("", 61356);
            fidField.AliasName = global::IxdaVan.StringLookup.Decrypt("", 61356);
            fidField.Type = esriFieldType.esriFieldTypeInteger;
            fidField.IsNullable = true;
            fidField.Required = false;
            fidField.Editable = true;
            additionalFields.AddField(fidField);

            ((IGPFeatureSchema) gpLinesSchema).AdditionalFields = additionalFields;
            // The schema is attached only after its AdditionalFields are set.
            outputLinesParameter.GpParameterEdit.Schema = gpLinesSchema;

            // Registers the line output's dependency on the input point layer.
            outputLinesParameter.AddDependency(inputPointsParameter, false);

            // Registers the line output's dependency on the point output as well.
            outputLinesParameter.AddDependency(outputPointsParameter, true);

            // Collects the eight parameters in their fixed order.
            var parameters = new XtParameters();
            parameters.Add(inputPointsParameter);
            parameters.Add(outputPointsParameter);
            parameters.Add(toleranceParam);
            parameters.Add(radiusParam);
            parameters.Add(methodParam);
            parameters.Add(patternParam);
            parameters.Add(fidsParameter);
            parameters.Add(outputLinesParameter);

            return parameters;
        }

        /// <summary>
        /// The base update runs first, and the dependent state is then recomputed on every call
        /// from the current method, input layer and selected extra fields.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // Needed twice below: for default output naming and for deciding which extra-field
            // keys are offered.
            var inputPoints = (XtFeatureLayerParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)];
            // Derives a default value for the point output from the input layer. A null
            // gpEnvManager passes a null AoRef.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)], inputPoints,
                false, false, false);

            // Both outputs get extensions suited to a feature class.
            XtGpUtilities.UpdateOutputFileExtension(parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)],
                XtDatasetType.FeatureClass);
            XtGpUtilities.UpdateOutputFileExtension(parameters[global::IxdaVan.StringLookup.Decrypt("", 63633)],
                XtDatasetType.FeatureClass);

            //Disperse method
            var method = ((XtEnumValueParameter<DispersePointsMethod>) parameters[global::IxdaVan.StringLookup.Decrypt("", 62355)])
                .Value;
            //Disperse pattern
            parameters[global::IxdaVan.StringLookup.Decrypt("", 63233)].Enabled = method == DispersePointsMethod.Pattern;

            // Reads the IGPFeatureSchema from the parameter under this key. If there is none, the
            // method returns before the extra-field schema is touched.
            var outputLinesSchema =
                ((XtFeatureClassParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)])
                .GpParameter3.Schema as IGPFeatureSchema;

            var fidsParam = (XtParametersParameter<DispersePointsParameter>) parameters[
                global::IxdaVan.StringLookup.Decrypt("ToolParameter", 63170)];
            var fidsParamKeys = Enum.GetValues(typeof(DispersePointsParameter)).Cast<DispersePointsParameter>();

            // The Fid key is offered only when the input has an object ID field.
            fidsParam.AvailableKeys = inputPoints.HasOID
                ? fidsParamKeys
                : fidsParamKeys.Where(p => p != DispersePointsParameter.Fid);

            // Runs after the available keys are narrowed, so the selection read below matches the
            // keys now offered.
            fidsParam.MakeValueValid();

            // Returns early when no schema was found above, leaving its extra fields untouched.
            if (outputLinesSchema == null)
                return;

            // Clears the schema's extra fields before rebuilding them, so a key the user has just
            // deselected does not linger.
            outputLinesSchema.AdditionalFields = null;

            // The user's current picks, keyed by extra-field kind and holding the chosen field
            // names.
            var selectedParameters = fidsParam.SelectedParameters;

            // When nothing is selected, the extra fields stay null.
            if (selectedParameters.Count > 0)
            {
                // Each selected key becomes a field with the user's name and the type from
                // GetFieldType. For example, PointX picked with the name ORIG_X adds one Double
                // field called ORIG_X.
                var fields = XtAoFactory.Instance.ConstructXtFields();
                fields.Add(selectedParameters.Select(p =>
                    XtAoFactory.Instance.ConstructXtField(p.Value, GetFieldType(p.Key))));
                outputLinesSchema.AdditionalFields = fields.Bridge.OriginalObject as IFields;
            }
        }

        /// <summary>
        /// Checks only the parameter passed in, chosen by its name, and returns the same result
        /// object with any errors or warnings added.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false)
        {
            string paramName = param.Name;

            // The input only warns when it holds no records. It never gets an error here.
            if (paramName == global::IxdaVan.StringLookup.Decrypt("", 58925))
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            else if (paramName == global::IxdaVan.StringLookup.Decrypt("", 58315))
            {
                // The point output is rejected when it points at the input dataset.
                if (!XtGpUtilities.ValidateInputNotOutput(parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)], param))
                    result.AddError(Resources.LocalizedText209, XtErrorType.NullOrEmpty);

                var paramOut = param as IXtDataSourceParameter;

                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, paramOut);
                // The existence notice, which takes the runner's overwrite setting into account,
                // is skipped when a geoprocessing tool invokes validation.
                if (!invokedFromGpTool)
                    XtParameterValidator.NotifyIfDatasetExists(result, paramOut, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
            }
            else if (paramName == global::IxdaVan.StringLookup.Decrypt("", 62696))
            {
                // Length is nullable. A null tolerance makes the comparison false, so it passes,
                // as does zero or any positive value. Only a negative value gets the error.
                var tolerance = ((XtLengthValueParameter) param).Length;
                if (!(tolerance < 0.0))
                    return result;

                result.AddError(Resources.LocalizedText386, XtErrorType.NullOrEmpty);
            }
            else if (paramName == global::IxdaVan.StringLookup.Decrypt("", 63596))
            {
                // The radius is checked against the tolerance. A null radius passes both tests,
                // because the comparison is false and CheckToleranceRadius returns true for a
                // missing value.
                var tolerance = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 62696)];
                var radius = (XtLengthValueParameter) param;
                // Zero or negative radius fails. So does a radius that is not larger than the
                // tolerance; for example, tolerance 5 m with radius 0.004 km becomes 4 m, and 4 >
                // 5 is false, so it is an error.
                if (radius.Length <= 0.0 || !CheckToleranceRadius(tolerance, radius))
                    result.AddError(Resources.LocalizedText376, XtErrorType.NullOrEmpty);
            }
            else
            {
                if (paramName == global::IxdaVan.StringLookup.Decrypt("", 63633))
                {
                    // The path test runs only when a line output is given, since the line output
                    // is optional.
                    if (!string.IsNullOrWhiteSpace(((IXtDataSourceParameter) param).DataSourcePath))
                    {
                        // The comparison ignores case, so the line output may not reuse the point
                        // output's path even when the letter case differs.
                        if (string.Compare(((IXtDataSourceParameter) param).DataSourcePath,
                            ((IXtDataSourceParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)]).DataSourcePath,
                            true) == 0)
                            result.AddError(Resources.LocalizedText396, XtErrorType.NullOrEmpty);
                    }

                    var paramOut = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, paramOut);
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, paramOut, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                }
                else if (paramName == global::IxdaVan.StringLookup.Decrypt("", 63170))
                {
                    // With an empty input, inputFields is null and is passed on as such.
                    var inputPoints = (XtFeatureLayerParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)];
                    var inputFields = !inputPoints.IsEmpty ? inputPoints.Fields : null;

                    var outputLines = (XtFeatureClassParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)];
                    // The workspace comes from the parameter under the point output key. The
                    // extra-field names are validated only once that output has a workspace,
                    // because field-name rules depend on it.
                    var workspace = !outputLines.IsEmpty ? outputLines.Workspace : null;

                    if (workspace != null)
                        return XtParameterValidator.ValidateParametersParameter((IXtParametersParameter<DispersePointsParameter>) param,
                            null, workspace, inputFields, ValidationDatasetType.FeatureClass, null, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Every parameter is read and written to statistics before any dataset is touched. Only
        /// after both overwrite checks pass does the executor run.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            DispersePointsMethod method;
            DispersePointsPattern pattern;

            var paramName = Name;
            var statisticsPrefixes = StatisticsPropertiesPrefixes;
            // Registers this tool's statistics prefixes before the ParameterStatistics calls
            // below.
            global::IxdaVan.StatisticsPropertyCatalog.MergeRuleGroup(paramName, statisticsPrefixes);

            var inputPoints = (XtFeatureLayerParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)];
            var pointsLayer = inputPoints.Layer.OriginalObject as IFeatureLayer;
            // Uses only the selected features when the layer has a selection and the input
            // parameter allows selected objects in this environment.
            var selectionOnly = LayerUtils.HasSelection(pointsLayer) && inputPoints.CanUseSelectedObjects(gpEnvManager);

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputPoints, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputPoints, Name, selectionOnly);

            var methodParam = (XtEnumValueParameter<DispersePointsMethod>) parameters[
                global::IxdaVan.StringLookup.Decrypt("ToolParameter", 62355)];
            method = methodParam.Value;
            global::IxdaVan.ParameterStatistics.WriteEnumValue(methodParam, Name, StatisticsPropertyType.Method);
            var patternParam =
                (XtEnumValueParameter<DispersePointsPattern>) parameters[
                    global::IxdaVan.StringLookup.Decrypt("ToolParameter", 63233)];
            pattern = patternParam.Value;
            // The pattern is read and recorded even when the method is not Pattern. The executor
            // receives it in every case.
            global::IxdaVan.ParameterStatistics.WriteEnumValue(patternParam, Name, StatisticsPropertyType.ClustersPattern);

            var toleranceParam = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 62696)];
            // A missing tolerance becomes 0. The 0.0 and 1.0 passed to WriteValuePosition for
            // tolerance and radius equal the ToleranceConfig and RadiusConfig defaults.
            var tolerance = toleranceParam.Length.GetValueOrDefault();
            global::IxdaVan.ParameterStatistics.WriteToleranceUnits(toleranceParam, Name);
            global::IxdaVan.ParameterStatistics.WriteValuePosition(Name, tolerance, 0.0, StatisticsPropertyType.Tolerance);

            var radiusParam = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63596)];
            var radius = radiusParam.Length.GetValueOrDefault();
            global::IxdaVan.ParameterStatistics.WriteRadiusUnits(radiusParam, Name);
            global::IxdaVan.ParameterStatistics.WriteValuePosition(Name, radius, 1.0, StatisticsPropertyType.Radius);
            var unitsTolerance = toleranceParam.Units;
            var unitsRadius = radiusParam.Units;

            // When both values share a unit, they pass through raw, labelled with that unit.
            var measureUnits = unitsTolerance;
            // One MeasureUnits cannot describe two different units. Each value is therefore
            // converted against the input layer's spatial reference, and the unit handed on
            // becomes unknown.
            if (unitsTolerance != unitsRadius)
            {
                var spatialReference = ((IGeoDataset) pointsLayer).SpatialReference;
                tolerance = UnitConverter.ConvertUnits(tolerance, unitsTolerance, (ISpatialReferenceInfo) spatialReference);
                radius = UnitConverter.ConvertUnits(radius, unitsRadius, (ISpatialReferenceInfo) spatialReference);
                measureUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriUnknownUnits;
            }

            var addParams = (XtParametersParameter<DispersePointsParameter>) parameters[
                global::IxdaVan.StringLookup.Decrypt("ToolParameter", 63170)];

            var fidsDictionary = addParams.SelectedParameters;
            global::IxdaVan.ParameterStatistics.WriteSelectedParameterNames(Name, addParams);

            // A field is added only when its key is selected and carries a non-empty name. An
            // empty name turns the option off.
            var addOID = fidsDictionary.ContainsKey(DispersePointsParameter.Fid) &&
                         !string.IsNullOrEmpty(fidsDictionary[DispersePointsParameter.Fid]);
            var addX = fidsDictionary.ContainsKey(DispersePointsParameter.PointX) &&
                       !string.IsNullOrEmpty(fidsDictionary[DispersePointsParameter.PointX]);
            var addY = fidsDictionary.ContainsKey(DispersePointsParameter.PointY) &&
                       !string.IsNullOrEmpty(fidsDictionary[DispersePointsParameter.PointY]);

            var outputPoints = (XtFeatureClassParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)];
            var outputPointsGpParameter = outputPoints.GpParameter;
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputPoints, Name);
            var outputLines = (XtFeatureClassParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63633)];
            var outputLinesGpParameter = outputLines.GpParameter;
            global::IxdaVan.ParameterStatistics.WriteFeatureClassOutputLines(outputLines, Name);

            // Options are filled directly from the values gathered above. Storage prefers the
            // output's feature dataset and falls back to its workspace.
            var disperseExecutor = new DispersePointsExecutor
            {
                InputLayer = pointsLayer,
                UseSelectedFeatures = selectionOnly,
                OutputPointsStorage = (object) outputPointsGpParameter.FeatureDataset ?? outputPointsGpParameter.Workspace,
                OutputPointsFCName = outputPointsGpParameter.FeatureClassName,
                Tolerance = tolerance,
                DisperseRadius = radius,
                MeasureUnits = measureUnits,
                Method = (SoldeVik.Utils.Configurator.Configs.DisperseMethod) Enum.Parse(
                    typeof(SoldeVik.Utils.Configurator.Configs.DisperseMethod), method.ToString(), true),
                Pattern = (SoldeVik.Utils.Configurator.Configs.DispersePattern) Enum.Parse(
                    typeof(SoldeVik.Utils.Configurator.Configs.DispersePattern), pattern.ToString(), true),
                AddOID = addOID,
                OIDFieldName = addOID ? fidsDictionary[DispersePointsParameter.Fid] : string.Empty,
                AddX = addX,
                XFieldName = addX ? fidsDictionary[DispersePointsParameter.PointX] : string.Empty,
                AddY = addY,
                YFieldName = addY ? fidsDictionary[DispersePointsParameter.PointY] : string.Empty,
                GenerateLeaderLines = !outputLinesGpParameter.HasEmptyValue,
                OutputLinesStorage = outputLinesGpParameter.HasEmptyValue
                    ? null
                    : (object) outputLinesGpParameter.FeatureDataset ?? outputLinesGpParameter.Workspace,
                OutputLinesFCName = !outputLinesGpParameter.HasEmptyValue
                    ? outputLinesGpParameter.FeatureClassName
                    : string.Empty,
                CreateSpatialIndex = true
            };

            // Overwriting is allowed when there is no environment manager, and otherwise follows
            // its OverwriteOutput setting. A refusal reports the path and stops before the
            // executor runs.
            if (!outputPointsGpParameter.GpValue.OverwriteDataset(gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(
                    string.Format(Resources.LocalizedString334, ((IXtDataSourceParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58315)]).DataSourcePath),
                    gpMessages);
                return;
            }

            // The line output is checked only when lines will be made.
            if (disperseExecutor.GenerateLeaderLines)
                if (!outputLinesGpParameter.GpValue.OverwriteDataset(gpEnvManager == null ||
                                                                     gpEnvManager.OverwriteOutput))
                {
                    ReportErrorMessage(
                        string.Format(Resources.LocalizedString334, ((IXtDataSourceParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63633)]).DataSourcePath),
                        gpMessages);
                    return;
                }

            // Passes the cancel tracker when one was given, and null otherwise.
            disperseExecutor.Execute(tracker?.TrackCancel);
        }

        /// <summary>
        ///     Saves the parameter values into the tool's customizable properties.
        /// </summary>
        /// <param name="parameters">Tool parameters</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            // Method and pattern are copied straight into the customizable properties.
            DisperseMethod = ((XtEnumValueParameter<DispersePointsMethod>) parameters[global::IxdaVan.StringLookup.Decrypt("", 62355)]).Value;
            DispersePattern = ((XtEnumValueParameter<DispersePointsPattern>) parameters[global::IxdaVan.StringLookup.Decrypt("", 63233)]).Value;

            // Config objects are created on demand, so a missing one never throws on save.
            if (Tolerance == null)
                Tolerance = new ToleranceConfig();
            var tolerenceParameter = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 62696)];
            // A null value is saved as 0, and the unit is saved alongside the value.
            Tolerance.Value = tolerenceParameter.Value ?? 0.0;
            Tolerance.Units = tolerenceParameter.XtUnits;

            if (Radius == null)
                Radius = new RadiusConfig();
            var radiusParameter = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63596)];
            // A null radius is likewise saved as 0.
            Radius.Value = radiusParameter.Value ?? 0.0;
            Radius.Units = radiusParameter.XtUnits;

            // Both field configs are created when missing, before the selection is copied into
            // them.
            if (Fid == null)
                Fid = new FidConfig();
            if (OriginalPoint == null)
                OriginalPoint = new OriginalPointConfig();

            var outputParameters = ((XtParametersParameter<DispersePointsParameter>) parameters[global::IxdaVan.StringLookup.Decrypt("", 63170)]).SelectedParameters;
            // Add records only whether the key is selected. The field name is overwritten only in
            // that case, so an unselected key keeps its earlier name.
            var containsKey = Fid.Add = outputParameters.TryGetValue(DispersePointsParameter.Fid, out var value);

            if (containsKey)
                Fid.FieldName = value;

            // The same variable takes each lookup result in turn, so each flag reflects only its
            // own key.
            OriginalPoint.AddX = containsKey = outputParameters.TryGetValue(DispersePointsParameter.PointX, out value);

            if (containsKey)
                OriginalPoint.XFieldName = value;

            OriginalPoint.AddY = containsKey = outputParameters.TryGetValue(DispersePointsParameter.PointY, out value);

            if (containsKey)
                OriginalPoint.YFieldName = value;
        }

        /// <summary>
        ///     Loads the parameter values from the tool's customizable properties.
        /// </summary>
        /// <param name="parameters">Tool parameters</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
            // The base load runs first. Values are then restored from the customizable properties,
            // and each part is skipped when its config object is missing.
            base.LoadParametersState(parameters);

            ((XtEnumValueParameter<DispersePointsMethod>) parameters[global::IxdaVan.StringLookup.Decrypt("", 62355)]).Value = DisperseMethod;
            ((XtEnumValueParameter<DispersePointsPattern>) parameters[global::IxdaVan.StringLookup.Decrypt("", 63233)]).Value = DispersePattern;

            // Without a saved tolerance config, the parameter keeps its current value.
            if (Tolerance != null)
            {
                var tolerenceParameter = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 62696)];
                tolerenceParameter.Value = Tolerance.Value;
                tolerenceParameter.XtUnits = Tolerance.Units;
            }

            if (Radius != null)
            {
                var radiusParameter = (XtLengthValueParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63596)];
                radiusParameter.Value = Radius.Value;
                radiusParameter.XtUnits = Radius.Units;
            }

            // Field settings are restored only when both configs exist, because the three keys are
            // filled from the two objects together.
            if (Fid != null && OriginalPoint != null)
            {
                var outputParameters =
                    (XtParametersParameter<DispersePointsParameter>) parameters[
                        global::IxdaVan.StringLookup.Decrypt("ToolParameter", 63170)];
                var fieldsDictionary = outputParameters.Descriptions;

                var descriptionDictionary = new Dictionary<DispersePointsParameter, string>
                {
                    {DispersePointsParameter.Fid, Fid.FieldName},
                    {DispersePointsParameter.PointX, OriginalPoint.XFieldName},
                    {DispersePointsParameter.PointY, OriginalPoint.YFieldName}
                };

                // Saved names become the default field names in the parameter's descriptions. The
                // indexer requires every key to exist in Descriptions.
                foreach (var keyValuePair in descriptionDictionary)
                    fieldsDictionary[keyValuePair.Key].DefaultFieldName = keyValuePair.Value;

                var addDictionary = new Dictionary<DispersePointsParameter, bool>
                {
                    {DispersePointsParameter.Fid, Fid.Add},
                    {DispersePointsParameter.PointX, OriginalPoint.AddX},
                    {DispersePointsParameter.PointY, OriginalPoint.AddY}
                };

                // Selects exactly the keys whose saved Add flag is true.
                outputParameters.SelectedParametersKeys =
                    from addValuePair in addDictionary where addValuePair.Value select addValuePair.Key;
            }
        }

        /// <summary>
        /// Returns true, meaning no conflict, whenever either length is missing. Otherwise it
        /// converts the radius into the tolerance's units if they differ and requires the radius to
        /// be strictly larger.
        /// </summary>
        internal static bool CheckToleranceRadius(XtLengthValueParameter toleranceParam,
            XtLengthValueParameter radiusParam)
        {
            var tolerenceUnits = toleranceParam.Units;
            var radiusValue = radiusParam.Length;
            var radiusUnits = radiusParam.Units;
            var toleranceValue = toleranceParam.Length;
            if (!toleranceValue.HasValue || !radiusValue.HasValue)
                return true;

            var num = radiusValue.Value;
            switch (tolerenceUnits)
            {
                // The lone pattern case acts as an if statement: it converts only when the two
                // unit values differ.
                case var _ when tolerenceUnits != radiusUnits:
                    num = UnitConverter.ConvertUnits(num, radiusUnits, tolerenceUnits);
                    break;
            }

            // Equality fails. For example, tolerance 2 m and radius 2 m give 2 > 2, which is
            // false.
            return num > toleranceValue.Value;
        }

        /// <summary>
        /// Gives the same types as ParametersFieldTypes: Integer for Fid and Double for either
        /// coordinate. Any other value throws ArgumentException.
        /// </summary>
        private XtFieldType GetFieldType(DispersePointsParameter parameter)
        {
            switch (parameter)
            {
                case DispersePointsParameter.Fid:
                    return XtFieldType.Integer;
                case DispersePointsParameter.PointX:
                case DispersePointsParameter.PointY:
                    return XtFieldType.Double;
            }

            throw new ArgumentException(global::IxdaVan.StringLookup.Decrypt("", 62477), global::IxdaVan.StringLookup.Decrypt("", 62392));
        }

        /// <summary>
        /// Stored default method, restored by LoadParametersState. It is Radius unless saved
        /// otherwise.
        /// </summary>
        [XtCustomizableProperty(DispersePointsMethod.Radius)]
        public DispersePointsMethod DisperseMethod { get; set; }

        /// <summary>
        /// Stored default pattern, Random until a saved value replaces it.
        /// </summary>
        [XtCustomizableProperty(DispersePointsPattern.Random)]
        public DispersePointsPattern DispersePattern { get; set; }

        /// <summary>
        /// Null until the first save. Load skips the tolerance when it is null.
        /// </summary>
        [XtCustomizableProperty]
        public ToleranceConfig Tolerance { get; set; }

        [XtCustomizableProperty]
        public RadiusConfig Radius { get; set; }

        /// <summary>
        /// Load restores field settings only when this and OriginalPoint are both set.
        /// </summary>
        [XtCustomizableProperty]
        public FidConfig Fid { get; set; }

        [XtCustomizableProperty]
        public OriginalPointConfig OriginalPoint { get; set; }

        /// <summary>
        /// Saved tolerance, with a default value of 0 in unknown units.
        /// </summary>
        public sealed class ToleranceConfig
        {
            [XtCustomizableProperty(0.0)]
            public double Value { get; set; }

            [XtCustomizableProperty(Units.UnknownUnits)]
            public Units Units { get; set; }
        }

        /// <summary>
        /// Saved radius, with a default of 1 in unknown units, which exceeds the tolerance default
        /// as validation requires.
        /// </summary>
        public sealed class RadiusConfig
        {
            [XtCustomizableProperty(1.0)]
            public double Value { get; set; }

            [XtCustomizableProperty(Units.UnknownUnits)]
            public Units Units { get; set; }
        }

        /// <summary>
        /// Saved object ID field option. It is on by default, with the name ORIG_OID.
        /// </summary>
        public sealed class FidConfig
        {
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }

            [XtCustomizableProperty(FidDefaultFieldName)]
            public string FieldName { get; set; }
        }

        /// <summary>
        /// Saved coordinate field options. Both are off by default, with the names ORIG_X and
        /// ORIG_Y.
        /// </summary>
        public sealed class OriginalPointConfig
        {
            [XtCustomizableProperty(false)]
            public bool AddX { get; set; }

            [XtCustomizableProperty(PointXDefaultFieldName)]
            public string XFieldName { get; set; }

            [XtCustomizableProperty(false)]
            public bool AddY { get; set; }

            [XtCustomizableProperty(PointYDefaultFieldName)]
            public string YFieldName { get; set; }
        }
    }
}
