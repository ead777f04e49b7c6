/*
 * Runs a geoprocessing tool that computes statistics for each feature of an input layer and writes
 * them to a new polygon feature class. ConstructParameters builds the input layer, output feature
 * class and statistics parameters, with the last two depending on the input. UpdateParameters
 * narrows the statistics on offer to those that fit the input. It then rebuilds the output
 * schema's extra fields from the current selection, and ValidateParameterInternal checks each
 * parameter by name. Execute logs the parameter usage, handles overwriting and resolves the output
 * workspace, then hands all the work to FeatureStatisticsExecutor with ClassOutput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    internal sealed class XtFeatureStatisticsTool_OutputFeatureClass : XtBaseTool
    {
        #region Fields

        /// <summary>
        /// Holds the last answer from CanBeExecutedInBackground; if a lookup there throws before
        /// assigning, the earlier value (initially true) is returned.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Constructor

        public XtFeatureStatisticsTool_OutputFeatureClass()
            : base(ToolNames.OutputFeatureClass,Resources.LocalizedText313)
        { }

        #endregion

        #region Overriden Methods

        #region Public Methods

        /// <summary>
        /// Returns false when the input feature class or the output workspace is a personal
        /// geodatabase, otherwise true; the output is only inspected when the input is not
        /// personal.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                //Feature Class in FGDB/SDE allows background execution, but in PGDB not.
                if ((((XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures]).FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                }
                else
                {
                    XtFeatureClassParameter parameter = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
                    // The output workspace comes from the raw GP parameter, so this can be
                    // evaluated before the output dataset exists.
                    _canBeExecutedInBackground = (!parameter.GpParameter.Workspace.IsPersonalGdbWorkspace());
                }
            }
            catch { }

            // The field is never set to null in this class, so this returns the stored flag.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            // Input may be points, multipoints, lines or polygons; other geometry types are not
            // offered.
            XtFeatureLayerParameter InputFeatures = new XtFeatureLayerParameter(ParameterNames.DisplayNames.InputFeatures, ParameterNames.InputFeatures, XtParameterType.Required, XtParameterDirection.Input)
            {
                // only input point, line and polygons
                SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
            };

            // build output features parameter
            XtFeatureClassParameter OutputFeatures = new XtFeatureClassParameter(ParameterNames.DisplayNames.OutputFeatures, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output);
            // Describes the output as simple polygon features carrying only FID fields from the
            // dependency; the statistic fields are supplied later through AdditionalFields in
            // UpdateParameters.
            OutputFeatures.GpParameterEdit.Schema = new GPFeatureSchemaClass()
            {
                CloneDependency = true,
                FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsAllFIDsOnly,
                GeometryType = esriGeometryType.esriGeometryPolygon,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMin,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };

            // Links the output to the input so its schema and default value are derived from the
            // chosen layer.
            OutputFeatures.AddDependency(InputFeatures, false);

            // Starts with every FeatureStatistics value as a key; UpdateParameters later restricts
            // AvailableKeys to what the current input supports.
            XtParametersParameter<FeatureStatistics> Statistics = new XtParametersParameter<FeatureStatistics>(
                ParameterNames.DisplayNames.Statistics,
                ParameterNames.Statistics,
                XtParameterType.Required,
                XtFeatureStatisticsTool.GetFeatureStatisticsDescriptions(false),
                ((FeatureStatistics[])Enum.GetValues(typeof(FeatureStatistics))).Cast<FeatureStatistics>());

            Statistics.AddDependency(InputFeatures, false);

            // build and return parameters collection
            XtParameters parameters = new XtParameters();
            parameters.Add(InputFeatures);
            parameters.Add(OutputFeatures);
            parameters.Add(Statistics);

            return parameters;
        }

        /// <summary>
        /// Builds a new collection holding only these three parameters, in the same order as
        /// ConstructParameters.
        /// </summary>
        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            XtParameters filteredParams = new XtParameters();
            filteredParams.Add(parameters[ParameterNames.InputFeatures]);
            filteredParams.Add(parameters[ParameterNames.OutputFeatures]);
            filteredParams.Add(parameters[ParameterNames.Statistics]);

            return filteredParams;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            XtFeatureClassParameter outputFeatures = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];

            // Proposes an output name derived from the input when none is set; the GP environment
            // is passed only if a manager exists.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, Name, outputFeatures, inputFeatures);
            // Adjusts the output path's extension to suit a polygon feature class in the chosen
            // workspace.
            XtGpUtilities.UpdateOutputFileExtension(outputFeatures, XtDatasetType.Fc_PolygonFeatureClass);

            XtParametersParameter<FeatureStatistics> statistics = (XtParametersParameter<FeatureStatistics>)parameters[ParameterNames.Statistics];
            IEnumerable<FeatureStatistics> availableFeatureStatistics = XtFeatureStatisticsTool.GetFeatureStatistics(FeatureStatisticsOutputType.ClassOutput);

            // Without an OID field the enum's default value is removed from the choices; an empty
            // input skips this check.
            if (!inputFeatures.IsEmpty && !inputFeatures.HasOID)
            {
                availableFeatureStatistics = availableFeatureStatistics.Where(p => p != default(FeatureStatistics)).ToList();
            }

            // With an input, only statistics valid both for class output and for the input's shape
            // type remain. With no input, every class-output statistic is offered.
            statistics.AvailableKeys = (!inputFeatures.IsEmpty) ? availableFeatureStatistics.Intersect(XtFeatureStatisticsTool.GetFeatureStatistics(inputFeatures.ShapeType)) : availableFeatureStatistics;

            //make sure selections are valid
            statistics.MakeValueValid();

            // reset the schema rules
            IGPFeatureSchema schema = outputFeatures.GpParameter3.Schema as IGPFeatureSchema;
            // The schema is null when the output parameter carries no feature schema, in which
            // case no fields are added.
            if (schema != null)
            {
                //otherwise the schema will be null and it will inherit the input
                IFieldsEdit additionalFields = (IFieldsEdit)(new FeatureClassDescriptionClass().RequiredFields);
                // Starts from the required fields of a fresh feature class description and appends
                // one field per selected statistic, built from its key and value.
                var selectedValues = statistics.SelectedParameters;
                if (selectedValues.Count > 0)
                {
                    foreach (var pair in selectedValues)
                    {
                        additionalFields.AddField(XtFeatureStatisticsTool.ConstructField(pair.Key, pair.Value));
                    }
                }
                // Replaces the previous additional fields on every update, so fields of statistics
                // that were deselected disappear from the schema.
                schema.AdditionalFields = additionalFields;
            }
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                // An input with no records produces only a warning, not an error.
                case ParameterNames.InputFeatures:
                    //warn if the dataset is empty
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                // Statistics are checked against the output workspace; with no output chosen the
                // check is skipped.
                case ParameterNames.Statistics:
                    XtFeatureClassParameter outputFeatures = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
                    if (outputFeatures.IsEmpty)
                        break;

                    XtParametersParameter<FeatureStatistics> statistics = (XtParametersParameter<FeatureStatistics>)param;

                    IXtWorkspace workspace = outputFeatures != null ? outputFeatures.Workspace : null;
                    if (workspace != null)
                    {
                        // Returns the validator's own result instead of the accumulated one passed
                        // in.
                        return XtParameterValidator.ValidateParametersParameter<FeatureStatistics>(statistics, null, workspace, null, ValidationDatasetType.Shapefile);
                    }
                    break;
                // Output checks run only when a value is set: it must differ from the input, which
                // is a non-retryable error.
                case ParameterNames.OutputFeatures:
                    if (!param.IsEmpty)
                    {
                        XtFeatureClassParameter outputfeatures = (XtFeatureClassParameter)param;
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], outputfeatures))
                            result.AddError(Resources.LocalizedText209, XtErrorType.NonRetryableError);

                        IXtDataSourceParameter outputDSParam = param as IXtDataSourceParameter;
                        // The name-length and existing-dataset checks are skipped when validation
                        // comes from the GP tool itself.
                        if (!invokedFromGpTool)
                        {
                            XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputDSParam);
                        }
                        if(!invokedFromGpTool)
                            XtParameterValidator.NotifyIfDatasetExists(result, outputDSParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    }
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            // Selected features are used only when the environment permits selection and the layer
            // actually has a selection.
            bool useSelection = inputFeatures.CanUseSelectedObjects(gpEnvManager) && inputFeatures.HasSelectedObjects;

            XtFeatureClassParameter outputFeature = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
            XtParametersParameter<FeatureStatistics> statistics = (XtParametersParameter<FeatureStatistics>)parameters[ParameterNames.Statistics];

            // Records which input, input count, output and statistics were used before any work is
            // done.
            ParameterStatistics.WriteFeatureLayerInput(inputFeatures, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeatures, Name, useSelection);
            ParameterStatistics.WriteFeatureClassInput(outputFeature, Name);
            ParameterStatistics.WriteSelectedParameterNames(Name, statistics);

            SoldeVikGPFeatureClassParameter gpParameter = outputFeature.GpParameter;

            // Without an environment manager overwriting is allowed; if the existing output cannot
            // be overwritten, an error is reported and nothing runs.
            if (!XtGpUtilities.OverwriteDataset(gpParameter.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, outputFeature.ValueAsText), gpMessages);
                return;
            }

            // A feature dataset takes precedence over the workspace as the output container.
            object workspaceObject = (object)gpParameter.FeatureDataset ?? gpParameter.Workspace;
            // If the container is a feature dataset, its owning workspace is taken. Example:
            // output inside a feature dataset gives that dataset as workspaceObject and its
            // geodatabase as outputWorkspace.
            IWorkspace outputWorkspace = workspaceObject as IWorkspace ?? ((IDataset)workspaceObject).Workspace;

            string outputFeatureClassName = gpParameter.FeatureClassName;

            // Customizations are applied to the shared tool instance before its
            // DirectionCalculationMethod is read below.
            Tools.Customization.XtToolCustomizer.Apply(XtSingleton<XtFeatureStatisticsTool>.Instance);

            FeatureStatisticsExecutor featuresStatisticsExecutor = new FeatureStatisticsExecutor();
            // Field descriptions are built for the resolved output workspace; no cancel tracking
            // is passed when no tracker was given.
            featuresStatisticsExecutor.Execute(inputFeatures.FeatureLayer, useSelection, outputFeatureClassName, workspaceObject,
                                 XtFeatureStatisticsTool.GetFixedFieldsDescriptions(statistics.SelectedParameters, outputWorkspace, new FeatureClassDescriptionClass()),
                                 FeatureStatisticsOutputType.ClassOutput, XtSingleton<XtFeatureStatisticsTool>.Instance.DirectionCalculationMethod,
                                 useMultipatch : false, tracking: (tracker != null) ? tracker.TrackCancel : null);

        }

        #endregion
        #endregion
    }
}
