/*
 * Defines a hidden geoprocessing tool that turns polygon features into polyline features through
 * SplitAdjacentPolylinesTool, recording left and right FIDs and, optionally, an identifier field.
 * ConstructParameters builds the four parameters. UpdateParameters keeps the output path, the file
 * extension, the schema fields and the identifier field's enabled state in step with the inputs,
 * and ValidateParameterInternal checks parameters by name. Execute reads the parameters, writes
 * usage statistics, checks overwrite permission and hands a SplitAdjacentPolylinesParameters
 * object to the converter. SaveParametersState and LoadParametersState copy the split method and
 * identifier field settings to and from the customizable properties.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(group: XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtPolygons2PolylinesTool : XtBaseTool
    {
        /// <summary>
        /// UpdateParameters passes the same text as a literal when it generates the default output
        /// path.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "PolygonsToPolylines";

        /// <summary>
        /// These are the names under which the parameters are stored and looked up; the methods
        /// below index parameters with identical string literals, so changing a value here means
        /// changing those literals too.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string OutputFeatureClassParamName = "out_feature_class";
        public const string SplitMethodParamName = "method";
        public const string IdFieldParamName = "id_field_name";

        /// <summary>
        /// Fixed names given to the converter as its primary and secondary field names in Execute;
        /// they are not exposed as parameters.
        /// </summary>
        private const string DefaultLeftFidFieldName = "LEFT_FID";
        private const string DefaultRightFidFieldName = "RIGHT_FID";

        /// <summary>
        /// Holds the last result of CanBeExecutedInBackground; when a check there throws, the
        /// swallowed exception leaves this value in place, so the method returns the previous
        /// result, or true before any result was stored.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtPolygons2PolylinesTool()
            : base(HelpUrl.ToolReferenceBaseUrl + "polygons-to-polylines", Properties.Resources.ToolIcon)
        {
        }

        #region IXTool Members

        /// <summary>
        /// Decides whether the tool may run on a background thread, checking in order: an edit in
        /// progress, an input in a personal geodatabase, the state reported by IsFlagNotSet, and
        /// finally an output in a personal geodatabase. For example, an input in a file
        /// geodatabase, IsFlagNotSet returning false and an output in a personal geodatabase yield
        /// false at the last step.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                //Transforming to a personal geodatabase is not allowed in a geoprocessing background thread because it uses an ArcMap-mode only extension.
                SoldeVikGPFeatureClassParameter outFc;
                XtFeatureLayerParameter inputParam = (XtFeatureLayerParameter)parameters["in_features"];
                // The input workspace is checked before the flag, so an input in a personal
                // geodatabase gives false whatever IsFlagNotSet reports.
                if ((inputParam.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When this reports true, the output location is never inspected and background
                // execution is allowed.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                outFc = parameters["out_feature_class"].GpParameter as SoldeVikGPFeatureClassParameter;
                // Reached only when no edit is in progress, the input is not in a personal
                // geodatabase and the flag check returned false, so the result depends solely on
                // the output workspace.
                _canBeExecutedInBackground = !outFc.Workspace.IsPersonalGdbWorkspace();
            }
            catch { }

            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            XtFeatureClassParameter outFc;
            XtStringValueParameter paramIdField;
            XtParameters parameters = new XtParameters();
            // Only polygon layers are offered as input.
            parameters.Add(new XtFeatureLayerParameter(Name, "in_features", XtParameterType.Required, XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.Polygon });

            outFc = new XtFeatureClassParameter(Name, "out_feature_class", XtParameterType.Required, XtParameterDirection.Output);
            // The output schema clones the input's schema but is forced to simple polyline
            // features, so fields follow the input while the geometry becomes lines.
            outFc.GpParameterEdit.Schema = new ESRI.ArcGIS.Geoprocessing.GPFeatureSchemaClass()
                                      {
                                          CloneDependency = true,
                                          GeometryTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                                          GeometryType = esriGeometryType.esriGeometryPolyline,
                                          FeatureType = esriFeatureType.esriFTSimple,
                                          FeatureTypeRule = ESRI.ArcGIS.Geoprocessing.esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
                                      };
            // The dependency on the input lets the cloned schema follow the chosen layer.
            outFc.AddDependency(parameters["in_features"], false);
            parameters.Add(outFc);

            parameters.Add(new XtEnumValueParameter<SplitAdjacentPolylinesMethod>(Name, "method", XtParameterType.Required, XtParameterDirection.Input));

            // Optional identifier field whose AddField starts from the customizable IdField
            // setting; it depends on both the input and the output parameters.
            paramIdField = new XtStringValueParameter(Name, "id_field_name", XtParameterType.Optional, XtParameterDirection.Input)
            {
                AddField = IdField.Add
            };
            paramIdField.AddDependency(parameters["in_features"], false);
            paramIdField.AddDependency(outFc, false);

            parameters.Add(paramIdField);

            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            // gpEnvManager may be null, in which case a null AoRef is passed.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, "PolygonsToPolylines", parameters["out_feature_class"],
                parameters["in_features"]);

            XtGpUtilities.UpdateOutputFileExtension(parameters["out_feature_class"], XtDatasetType.FeatureClass);

            XtGpUtilities.SetupSchemaAdditionalFields(parameters["in_features"], parameters["out_feature_class"], parameters["id_field_name"]);

            // With LeftRightOnly, Execute never adds an identifier field, so the field is cleared,
            // stops adding a field and is disabled; any other method re-enables it, but a value
            // cleared here stays empty.
            if (((XtEnumValueParameter<SplitAdjacentPolylinesMethod>)parameters["method"]).Value == SplitAdjacentPolylinesMethod.LeftRightOnly)
            {
                ((XtStringValueParameter)parameters["id_field_name"]).AddField = false;
                ((XtStringValueParameter)parameters["id_field_name"]).Value = string.Empty;
                parameters["id_field_name"].Enabled = false;
            }
            else
                parameters["id_field_name"].Enabled = true;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
                                                     IXtParameter param,
                                                     IXtParameters parameters,
                                                     XtGpEnvManager gpEnvManager = null,
                                                     bool invokedFromGpTool = false)
        {
            // Only three parameter names are handled here; the method parameter gets no extra
            // validation.
            switch (param.Name)
            {
                case "in_features":
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);

                    break;

                case "out_feature_class":
                    // Writing into the input dataset adds an error, and the name-length and
                    // existence checks still run afterwards.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters["in_features"], parameters["out_feature_class"]))
                        result.AddError(Properties.Resources.OutputIsInputError, XtErrorType.UnhandledError);

                    IXtDataSourceParameter par = param as IXtDataSourceParameter;

                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, par);

                    // The existence notice is skipped when validation is invoked from the
                    // geoprocessing tool.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, par, XtSingleton<GpToolRunner>.Instance.DatasetExistsMessage);

                    break;

                case "id_field_name":
                    XtGpUtilities.FieldValidationResult error =
                        XtGpUtilities.ValidateFieldName(parameters["in_features"], parameters["out_feature_class"], param, null, true, true);

                    result.AddError(error.Error, XtErrorType.UnhandledError);

                    break;
            }

            return result;
        }

        public override void Execute(IXtParameters parameters,
                                     TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null,
                                     IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter paramInFeature = (XtFeatureLayerParameter)parameters["in_features"];
            IFeatureLayer inLayer = paramInFeature.FeatureLayer;

            // The selection is used only when the environment allows it and the layer actually has
            // selected features; otherwise UseInputLayerSelection is false.
            bool useInputLayerSel = paramInFeature.CanUseSelectedObjects(gpEnvManager) &&
                                    paramInFeature.HasSelectedObjects;

            XtFeatureClassParameter outFc = (XtFeatureClassParameter)parameters["out_feature_class"];
            SoldeVikGPFeatureClassParameter paramOutGpFc = (SoldeVikGPFeatureClassParameter)parameters["out_feature_class"].GpParameter;

            ParameterStatistics.WriteFeatureLayerInput(paramInFeature, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(paramInFeature, Name, useInputLayerSel);
            ParameterStatistics.WriteFeatureClassInput(outFc, Name);

            // When the output path names a feature dataset, it takes precedence over the workspace
            // as the place where the new class is created.
            object outputStorage = paramOutGpFc.FeatureDataset ?? paramOutGpFc.Workspace;
            string outputDatasetName = paramOutGpFc.FeatureClassName;

            XtEnumValueParameter<SplitAdjacentPolylinesMethod> paramSplitMethod = (XtEnumValueParameter<SplitAdjacentPolylinesMethod>)parameters["method"];

            SplitAdjacentPolylinesMethod splitMethod = paramSplitMethod.Value;

            ParameterStatistics.WriteEnumValue(paramSplitMethod, Name, StatisticsPropertyType.SplitAdjacentPolylinesMethod);

            XtStringValueParameter paramOutIdField = (XtStringValueParameter)parameters["id_field_name"];
            string outputIdFieldName = paramOutIdField.Value;

            //If skipping is enabled for the field remove the value.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "in_features", "id_field_name"))
                outputIdFieldName = string.Empty;

            // This flag only feeds the statistics entry below; the converter's own AddIdField is
            // computed from the split method and the field name, without paramOutIdField.AddField.
            bool addInputIdField = paramOutIdField.AddField && !string.IsNullOrEmpty(outputIdFieldName);

            #region [Invariant Statistics]

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addInputIdField);

            #endregion

            // With no environment manager, overwriting is treated as permitted; if
            // OverwriteDataset returns false, the error is reported and nothing is converted.
            if (!XtGpUtilities.OverwriteDataset(paramOutGpFc.GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Properties.Resources.LocalizedString334, outFc.ValueAsText), gpMessages);

                return;
            }

            var converter = new SplitAdjacentPolylinesParameters
            {
                InputLayer = inLayer,
                UseInputLayerSelection = useInputLayerSel,
                OutputStorage = outputStorage,
                OutputDatasetName = outputDatasetName,
                SplitMethod = splitMethod,
            };

            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "in_features", "id_field_name"))
                outputIdFieldName = string.Empty;

            // Example: method LeftRightAndAdjacentId with the name POLY_ID gives AddIdField true
            // and IdFieldName POLY_ID. Method LeftRightOnly with the same name gives false and an
            // empty IdFieldName, as does an empty or skipped name under any method.
            converter.AddIdField = converter.SplitMethod != SplitAdjacentPolylinesMethod.LeftRightOnly && !string.IsNullOrEmpty(outputIdFieldName);
            converter.IdFieldName = converter.AddIdField ? outputIdFieldName : string.Empty;
            converter.PrimaryFieldName = DefaultLeftFidFieldName;
            converter.SecondaryFieldName = DefaultRightFidFieldName;

            // tracker may be null, in which case no cancel tracker is passed to the converter.
            new SplitAdjacentPolylinesTool(converter).Execute(tracker?.TrackCancel);
        }

        #region XtBaseTool Members

        /// <summary>
        /// Copies the current method and identifier field choice into the customizable properties,
        /// creating IdField first if it is still null.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var paramSplitMethod = (XtEnumValueParameter<SplitAdjacentPolylinesMethod>)parameters["method"];
            SplitAdjacentPolylinesMethod = paramSplitMethod.Value;

            if (IdField == null)
                IdField = new XtIdField();

            var paramIdField = (XtStringValueParameter)parameters["id_field_name"];

            IdField.Add = paramIdField.AddField;
            IdField.FieldName = paramIdField.Value;
        }

        /// <summary>
        /// Always restores the saved method, but restores the identifier field only when an IdField
        /// is present, so without one the parameter keeps its current add flag and value.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            ((XtEnumValueParameter<SplitAdjacentPolylinesMethod>)parameters["method"]).Value = SplitAdjacentPolylinesMethod;

            if (IdField != null)
            {
                XtStringValueParameter paramIdField = (XtStringValueParameter)parameters["id_field_name"];

                paramIdField.AddField = IdField.Add;
                paramIdField.Value = IdField.FieldName;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating the split method for the adjacent polylines.
        /// </summary>
        /// <value>
        /// The adjacent polylines split method.
        /// </value>
        [XtCustomizableProperty(SplitAdjacentPolylinesMethod.LeftRightAndAdjacentId)]
        public SplitAdjacentPolylinesMethod SplitAdjacentPolylinesMethod { get; set; }

        /// <summary>
        /// Gets the output identifier field.
        /// </summary>
        /// <value>
        /// The output identifier field.
        /// </value>
        [XtCustomizableProperty(null)]
        public XtIdField IdField { get; private set; }

        #endregion

        #endregion
        #endregion
    }
}
