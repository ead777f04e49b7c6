/*
 * Defines a hidden geoprocessing tool that reads polygon features and writes a polyline feature
 * class, taking a minimum and a maximum cutoff length as its other two inputs. The framework calls
 * ConstructParameters to build the four parameters, UpdateParameters to fill in a default output
 * path, ValidateParameterInternal once per parameter, and Execute to hand the values to
 * OutsideCenterLinesExecutor, which performs the run. Every method finds its parameters by the
 * name constants in ParameterNames, so those strings tie the methods together. SaveParametersState
 * and LoadParametersState copy the two distances and their units to and from the four hidden
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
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

namespace SoldeVik.IxdaVan.Tools.OutsideCenterLines
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtCenterLinesOutsideTool : XtBaseTool
    {
        #region Tool Parameters

        #region Tool Parameter Names

        /// <summary>
        /// Keys used to look parameters up in the IXtParameters collection. ConstructParameters,
        /// validation, execution and state persistence all use the same strings, so a renamed key
        /// must be changed in every lookup.
        /// </summary>
        public static class ParameterNames
        {
            /// <summary>
            /// Names of parameters used in the tool.
            /// </summary>
            public const string InFeaturesParameterName = "in_features";
            public const string OutFeatureClassParameterName = "out_feature_class";
            public const string CutoffDistanceMinParameterName = "cutoff_distance_min";
            public const string CutoffDistanceMaxParameterName = "cutoff_distance_max";
        }

        #endregion

        #region Tool parameters serialization

        /// <summary>
        /// Hidden persisted copies of the cutoff distances. They are nullable because
        /// SaveParametersState copies the parameter values as they stand, including an empty value.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public double? CutoffDistanceMax { get; private set; }

        [XtCustomizableProperty(IsHidden = true)]
        public double? CutoffDistanceMin { get; private set; }

        /// <summary>
        /// Units are stored as the integer value of the parameter's XtUnits and cast back to Units
        /// when the state is loaded.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public int UnitsMin { get; private set; }

        [XtCustomizableProperty(IsHidden = true)]
        public int UnitsMax { get; private set; }

        #endregion

        #endregion

        /// <summary>
        /// Serves both as the tool name passed to the base class and as the seed for the default
        /// output name in UpdateParameters.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "CenterLinesOutside";

        #region Constructors
        public XtCenterLinesOutsideTool()
            : base(ToolNameToGenerateDefaultPath, Resources.LocalizedText263)
        {
        }

       #endregion

        #region GIS Logic

        /// <summary>
        /// Holds the last background answer across calls, starting at true. When any check below
        /// throws, the catch leaves this field unchanged, so the method returns whatever the
        /// previous call decided.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        private const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;

        public override bool CanBeExecutedInBackground(Core.IXtParameters parameters)
        {
            try
            {
                // An edit session in progress rules out background execution before any parameter
                // is read.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return false;
                }

                // If the input parameter or its layer is missing, the dereference throws, and the
                // catch keeps the previous answer.
                var featureLayerParameter = parameters[ParameterNames.InFeaturesParameterName] as XtFeatureLayerParameter;
                var intputDataset = featureLayerParameter.FeatureLayer.FeatureClass as IDataset;

                // Input stored in a personal geodatabase forces foreground execution, whatever the
                // output is.
                if (intputDataset != null && intputDataset.Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                }
                else
                {
                    // When IsFlagNotSet reports true, background execution is allowed without
                    // looking at the output. Otherwise the output workspace decides.
                    if (NullableFlagChecks.IsFlagNotSet())
                    {
                        _canBeExecutedInBackground = true;
                    }
                    else
                    {
                        var parameter = parameters[ParameterNames.OutFeatureClassParameterName] as XtFeatureClassParameter;
                        // An output that has no workspace yet still counts as background-capable.
                        // Only a personal geodatabase output blocks it.
                        _canBeExecutedInBackground = parameter.Workspace == null || !((IXtWorkspace)parameter.Workspace).IsPersonalGeodatabase();
                    }
                }
            }
            catch
            {
                // ignored
            }

            // The field is only ever assigned true or false, so GetValueOrDefault never falls back
            // to its default here.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Construct parameters required for the tool.
        /// </summary>
        /// <returns></returns>
        public override Core.IXtParameters ConstructParameters()
        {
            #region Create Parameters

            // Create input parameters.
            var inFeaturesParam = new XtFeatureLayerParameter(Name, ParameterNames.InFeaturesParameterName, XtParameterType.Required, XtParameterDirection.Input)
                                      { SupportedGeometryTypes = XtGeometryType.Polygon };

            // Create output parameters.
            var outFeaturesParam = new XtFeatureClassParameter(Name, ParameterNames.OutFeatureClassParameterName, XtParameterType.Required, XtParameterDirection.Output);
            // The output schema declares simple polyline features with the "as specified" rules,
            // so the output geometry type is not taken from the polygon input.
            outFeaturesParam.GpParameterEdit.Schema = new GPFeatureSchemaClass
                                                          {
                                                              GeometryType = esriGeometryType.esriGeometryPolyline,
                                                              GeometryTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                                                              FeatureType = esriFeatureType.esriFTSimple,
                                                              FeatureTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
                                                          };

            // Both cutoffs are required length values, each with its own units. They may be
            // entered in different units, which validation reconciles before comparing them.
            var cutoffDistanceMimParam = new XtLengthValueParameter(Name, ParameterNames.CutoffDistanceMinParameterName, XtParameterType.Required, XtParameterDirection.Input);

            var cutoffDistanceMaxParam = new XtLengthValueParameter(Name, ParameterNames.CutoffDistanceMaxParameterName, XtParameterType.Required, XtParameterDirection.Input);

            #endregion

            #region Add Other Parameter Dependencies

            outFeaturesParam.AddDependency(inFeaturesParam);
            #endregion

            #region Prepare parameters collection and return

            // Pack all the parameters into a IXtParameters collection and return to the framework.
            var parameters = new XtParameters();
            // Later lookups go by name, not by position in this collection.
            parameters.Add(inFeaturesParam);
            parameters.Add(outFeaturesParam);
            parameters.Add(cutoffDistanceMimParam);
            parameters.Add(cutoffDistanceMaxParam);

            return parameters;
            #endregion
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, before the output default is generated.
            base.UpdateParameters(parameters, gpEnvManager);

            // Generate default output feature class name.
            XtFeatureLayerParameter inputFeaturesParam = (XtFeatureLayerParameter)parameters[ParameterNames.InFeaturesParameterName];
            XtFeatureClassParameter outputFeaturesParam = (XtFeatureClassParameter)parameters[ParameterNames.OutFeatureClassParameterName];
            // Builds a default output value from the tool name and the input parameter. Without an
            // environment manager, null is passed in place of its reference.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null,
                ToolNameToGenerateDefaultPath, outputFeaturesParam, inputFeaturesParam);
            // Adjusts the output's file extension for a feature dataset, so it has to run after
            // the default value is set.
            XtGpUtilities.UpdateOutputFileExtension(outputFeaturesParam, XtDatasetType.Feature);
        }

        /// <summary>
        /// Validate the value of a provided <see cref="IXtParameter" /> implementation. Validation should be executed based on the type of
        /// parameter being validated. The method will return a <see cref="IXtValidationResult" /> implementation that will inform the caller
        /// what to do with the parameter's value and what action was taken by the validation method, if any (setting default values etc.).
        /// </summary>
        /// <param name="result"></param>
        /// <param name="param">The parameter being validated.</param>
        /// <param name="parameters">The complete collection of all parameters provide to the tool. This is used to validate parameters against
        /// other parameters in the set.</param>
        /// <param name="gpEnvManager">Can be used to access GP environments.</param>
        /// <param name="invokedFromGpTool">True, if this method is being executed from the GP Tool itself.</param>
        /// <returns>A validation result object with information about the tool parameter and value.</returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Only the parameter named in param is checked on each call. Errors and warnings are
            // added to the given result, which is returned as passed in.
            switch (param.Name)
            {
                case ParameterNames.InFeaturesParameterName:
                    // An input with no records only produces a warning, not an error.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;

                case ParameterNames.OutFeatureClassParameterName:
                    {
                        // Rejects an output that is the same dataset as the input.
                        if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InFeaturesParameterName], param))
                            result.AddError(Resources.LocalizedText209, XtErrorType.BadParameterValue);

                        //check that the dataset path length does not exceed the maximum allowed
                        var dsParam = param as IXtDataSourceParameter;
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dsParam);

                        // The notice about an existing dataset uses the runner's overwrite
                        // setting. It is skipped when the call comes from the GP tool itself.
                        if (!invokedFromGpTool)
                            XtParameterValidator.NotifyIfDatasetExists(result, dsParam,
                                XtSingleton<GpToolRunner>.Instance.OverwriteOutput);

                        break;
                    }

                case ParameterNames.CutoffDistanceMaxParameterName:
                    {
                        var cutoffDistanceMinParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMinParameterName];
                        var cutoffDistanceMaxParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMaxParameterName];
                        double? cutoffDistanceMax = cutoffDistanceMaxParam.Length;

                        // A null length compares as false in C#, so an empty maximum adds no error
                        // here. A zero or negative maximum does.
                        if (cutoffDistanceMax <= 0.0)
                            result.AddError(Resources.LocalizedText474, XtErrorType.BadParameterValue);

                        // The min/max comparison needs both values, so validation stops here when
                        // either one is empty.
                        if (cutoffDistanceMinParam.Length == null || cutoffDistanceMaxParam.Length == null)
                            break;

                        // Make sure that the minimum distance is less than the maximum distance
                        double distance1 = (double)cutoffDistanceMinParam.Value;
                        esriUnits units1 = cutoffDistanceMinParam.Units;
                        double distance2 = (double)cutoffDistanceMaxParam.Value;
                        esriUnits units2 = cutoffDistanceMaxParam.Units;
                        // The minimum is converted into the maximum's units before comparing. For
                        // example, min 2 kilometers and max 1500 meters: 2 km becomes 2000 m, and
                        // 1500 <= 2000 adds an error. Equal values are rejected as well.
                        double convDistance1 = UnitConverter.ConvertUnits(distance1, units1, units2);

                        if (distance2 <= convDistance1)
                            result.AddError(Resources.LocalizedText015, XtErrorType.BadParameterValue);

                        break;
                    }
                // Mirrors the maximum case, so the ordering error is reported on whichever of the
                // two parameters is being validated. Here zero is allowed, but a negative minimum
                // is not.
                case ParameterNames.CutoffDistanceMinParameterName:
                    {
                        var cutoffDistanceMinParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMinParameterName];
                        var cutoffDistanceMaxParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMaxParameterName];
                        double? cutoffDistanceMin = cutoffDistanceMinParam.Length;

                        if (cutoffDistanceMin < 0.0)
                            result.AddError(Resources.LocalizedText464, XtErrorType.BadParameterValue);

                        if (cutoffDistanceMinParam.Length == null || cutoffDistanceMaxParam.Length == null)
                            break;

                        // Make sure that the minimum distance is less than the maximum distance
                        double distance1 = (double)cutoffDistanceMinParam.Value;
                        esriUnits units1 = cutoffDistanceMinParam.Units;
                        esriUnits units2 = cutoffDistanceMaxParam.Units;
                        // Uses the same conversion as the maximum case. For example, min 500
                        // meters and max 1 kilometer gives 0.5 km, and 1 > 0.5 passes.
                        double convDistance1 = UnitConverter.ConvertUnits(distance1, units1, units2);
                        double distance2 = (double)cutoffDistanceMaxParam.Value;

                        if (distance2 <= convDistance1)
                            result.AddError(Resources.LocalizedText015, XtErrorType.BadParameterValue);

                        break;
                    }
            }

            return result;
        }

        public override void Execute(Core.IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
                                     IGPMessages gpMessages = null)
        {
            var inputFeatureLayerParameter = (XtFeatureLayerParameter)parameters[ParameterNames.InFeaturesParameterName];

            var inFeatureLayer = inputFeatureLayerParameter.Layer.OriginalObject as IFeatureLayer;
            // Only selected features are processed when the parameter allows selection in this
            // environment and the layer has a selection. Otherwise all features are used.
            var useSelectedInFeatures = inputFeatureLayerParameter.CanUseSelectedObjects(gpEnvManager) && inputFeatureLayerParameter.HasSelectedObjects;

            // Records input and output parameter statistics under the tool name before the
            // executor is built.
            ParameterStatistics.WriteFeatureLayerInput(inputFeatureLayerParameter, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputFeatureLayerParameter, Name, useSelectedInFeatures);

            var outputParam = (XtFeatureClassParameter)parameters[ParameterNames.OutFeatureClassParameterName];
            var outputFeatureClass = outputParam.GpParameter;

            ParameterStatistics.WriteFeatureClassInput(outputParam, Name);

            // The output is written into the chosen feature dataset when there is one, otherwise
            // directly into the workspace.
            object outputFeatures = outputFeatureClass.FeatureDataset ?? outputFeatureClass.Workspace;
            string outputFeatureClassName = outputFeatureClass.FeatureClassName;

            var lengthCutoffDistanceMin = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMinParameterName];
            var lengthCutoffDistanceMax = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMaxParameterName];

            // An empty value becomes 0 here rather than throwing.
            double cutoffDistanceMin = lengthCutoffDistanceMin.Value.GetValueOrDefault();
            double cutoffDistanceMax = lengthCutoffDistanceMax.Value.GetValueOrDefault();

            esriUnits unitsMin = lengthCutoffDistanceMin.Units;
            esriUnits unitsMax = lengthCutoffDistanceMax.Units;

            // Each cutoff is passed at half the entered length, still in its own units. For
            // example, 10 meters entered becomes 5 meters for the executor, and no unit conversion
            // happens here. A spatial index is always requested for the output.
            var executor = new OutsideCenterLinesExecutor
                           {
                               InputLayer = inFeatureLayer,
                               InputLayerUseSelectedFeatures = useSelectedInFeatures,
                               OutputStorage = outputFeatures,
                               CreateSpatialIndex = true,
                               OutputFeatureClassName = outputFeatureClassName,
                               CutoffDistanceMin = cutoffDistanceMin / 2,
                               CutoffDistanceMax = cutoffDistanceMax / 2,
                               UnitsMin = unitsMin,
                               UnitsMax = unitsMax
                           };
            // With no tracker, null is passed as the cancel handle.
            executor.Execute(tracker != null ? tracker.TrackCancel : null);
        }

        #endregion

        #region UI State Persistence

        public override void LoadParametersState(IXtParameters parameters)
        {
            // Base state is restored first, then the four cutoff settings are applied on top of
            // it.
            base.LoadParametersState(parameters);

            var cutoffDistanceMinParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMinParameterName];
            var cutoffDistanceMaxParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMaxParameterName];

            // Writes the saved values back as they were stored, including null.
            cutoffDistanceMinParam.Value = CutoffDistanceMin;
            cutoffDistanceMaxParam.Value = CutoffDistanceMax;
            // The stored integers are cast back to Units, the same enum that SaveParametersState
            // read them from.
            cutoffDistanceMinParam.XtUnits = (Units)UnitsMin;
            cutoffDistanceMaxParam.XtUnits = (Units)UnitsMax;
        }
       
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var cutoffDistanceMinParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMinParameterName];
            var cutoffDistanceMaxParam = (XtLengthValueParameter)parameters[ParameterNames.CutoffDistanceMaxParameterName];

            // Stores the values as entered and the units as the integer of XtUnits.
            // LoadParametersState reverses exactly these four assignments.
            CutoffDistanceMin = cutoffDistanceMinParam.Value;
            CutoffDistanceMax = cutoffDistanceMaxParam.Value;
            UnitsMin = (int)cutoffDistanceMinParam.XtUnits;
            UnitsMax = (int)cutoffDistanceMaxParam.XtUnits;            
        }

        #endregion

    }
}
