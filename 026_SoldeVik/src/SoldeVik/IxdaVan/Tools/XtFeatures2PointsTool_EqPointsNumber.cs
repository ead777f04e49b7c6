/*
 * Configures and runs a geoprocessing tool that turns polyline or polygon features into a
 * requested number of points, written to a new point feature class. ConstructParameters builds the
 * input layer, output feature class, point count and optional ID field parameters, linked by
 * dependencies. UpdateParameters fills in a default output path and extension, and
 * ValidateParameterInternal checks each parameter by name. Execute reads the same four parameters
 * back by their name keys. It then hands them, with the equally spaced point category, to
 * FeaturesToPointsTool.
 */
using System;
using ESRI.ArcGIS.Carto;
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
using SoldeVik.IxdaVan.Tools.FeaturesToPoints;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools {
    // ReSharper disable once InconsistentNaming
    internal sealed class XtFeatures2PointsTool_EqPointsNumber : XtBaseTool
    {
        /// <summary>
        /// Public tool name that UpdateParameters passes when generating the default output path.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "FeaturesToPoints";
        /// <summary>
        /// These name keys tie together construction, filtering, validation and execution, so each
        /// must match across all four methods.
        /// </summary>
        private const string InputFeaturesParamName = "in_features";
        private const string OutputFeaturesParamName = "out_feature_class";
        private const string PointsNumberParamName = "points_number";
        private const string IdFieldNameParamName = "id_field_name";

        /// <summary>
        /// The base class receives the internal tool name and a localized display text.
        /// </summary>
        public XtFeatures2PointsTool_EqPointsNumber() :
            base("GeneratePointsAtRegularIntervals", Resources.LocalizedText263) {
        }

        /// <summary>
        /// Background execution is decided by the shared UI tool's static check, so both paths
        /// follow the same rule.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters) {
            return XtFeatures2PointsUITool.ToolCanBeExecutedInBackground(parameters);
        }

        public override IXtParameters ConstructParameters() {
            // SupportedGeometryTypes limits the input to polyline or polygon layers, so point
            // layers are not accepted.
            IXtParameter inLayer = new XtFeatureLayerParameter(
                Name,
                InputFeaturesParamName,
                XtParameterType.RequiredInput, XtParameterDirection.Input);
            ((XtFeatureLayerParameter)inLayer).SupportedGeometryTypes =
                XtGeometryType.Polyline | XtGeometryType.Polygon;

            XtFeatureClassParameter outFc = new XtFeatureClassParameter(
                Name,
                OutputFeaturesParamName,
                XtParameterType.RequiredInput, XtParameterDirection.Output);
            // CloneDependency bases the output schema on the parameter added as a dependency
            // below, while the geometry type is set to point and the feature type to simple.
            outFc.GpParameterEdit.Schema = new GPFeatureSchemaClass {
                CloneDependency = true,
                GeometryTypeRule = (esriGPSchemaGeometryType)3,
                GeometryType = esriGeometryType.esriGeometryPoint,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = (esriGPSchemaFeatureType)1
            };

            // Linking the output to the input layer lets the schema and the default output path
            // follow the chosen layer.
            outFc.AddDependency(inLayer, false);

            // The range 2 to 10000 and default 10 are repeated in pointsNumberIsNotValid and
            // Execute, so a change here must be made there too.
            IXtParameter pointsNumberParam = new XtIntValueParameter(
                Name,
                PointsNumberParamName,
                XtParameterType.RequiredInput, XtParameterDirection.Input) {
                    Minimum = 2,
                    Maximum = 10000,
                    Value = 10,
                    NumericFormat = "N0"
                };

            // AddField comes from the singleton UI tool's IdField, so this tool and the UI tool
            // share that state.
            XtIdField idField = XtSingleton<XtFeatures2PointsUITool>.Instance.IdField;

            IXtFieldParameter idFieldParameter = new XtStringValueParameter(
                Name,
                IdFieldNameParamName,
                XtParameterType.OptionalInput, XtParameterDirection.Input) {
                AddField = idField.Add
            };
            ((XtStringValueParameter)idFieldParameter).AddDependency(inLayer, false);
            ((XtStringValueParameter)idFieldParameter).AddDependency(outFc, false);

            // The collection initializer fixes the parameter order shown to the user.
            var parameters = new XtParameters { inLayer, outFc, pointsNumberParam, idFieldParameter };

            return parameters;
        }

        public override IXtParameters FilterParameters(IXtParameters parameters) {
            // Parameters are re-collected by name in the same order as in ConstructParameters.
            var filtered = new XtParameters();
            filtered.Add(parameters[InputFeaturesParamName]);
            filtered.Add(parameters[OutputFeaturesParamName]);
            filtered.Add(parameters[PointsNumberParamName]);
            filtered.Add(parameters[IdFieldNameParamName]);
            return filtered;
        }

        public override void UpdateParameters(
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null) {
            // Base updates run first, then the default output value is generated and its extension
            // adjusted.
            base.UpdateParameters(parameters, gpEnvManager);

            // Without an environment manager, a null reference is passed instead of AoRef.
            XtGpUtilities.GenerateDefaultOutputValue(
                gpEnvManager != null ? gpEnvManager.AoRef : null,
                ToolNameToGenerateDefaultPath,
                parameters[OutputFeaturesParamName],
                parameters[InputFeaturesParamName],
                false, false, false);

            // Runs after the default path is generated, so the generated value also gets the
            // shapefile feature class extension.
            XtGpUtilities.UpdateOutputFileExtension(
                parameters[OutputFeaturesParamName], XtDatasetType.FeatureClass_Shapefile);
        }

        protected override IXtValidationResult ValidateParameterInternal(
            IXtValidationResult result,
            IXtParameter param,
            IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null,
            bool invokedFromGpTool = false) {
            // Only the parameter being validated is checked; any other name returns the result
            // unchanged.
            switch (param.Name) {
                case InputFeaturesParamName:
                    // An empty input only raises a warning, so the tool can still run.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case OutputFeaturesParamName: {
                        // A localized error is added when the helper returns true for this input
                        // and output pair.
                        if (XtGpUtilities.ValidateInputNotOutput(
                            parameters[InputFeaturesParamName],
                            parameters[OutputFeaturesParamName])) {
                            result.AddError(Resources.LocalizedText209);
                        }

                        var outFcParam = param as IXtDataSourceParameter;
                        XtParameterValidator.ErrorIfDatasetNameIsTooLong(
                            result, outFcParam);

                        // The existing-dataset notice is skipped when called from the GP tool and
                        // otherwise uses the runner's overwrite setting.
                        if (!invokedFromGpTool) {
                            XtParameterValidator.NotifyIfDatasetExists(result, outFcParam,
                                XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                        }
                        break;
                    }
                case IdFieldNameParamName: {
                        XtGpUtilities.FieldValidationResult fieldValidation =
                            XtGpUtilities.ValidateFieldName(
                                parameters[InputFeaturesParamName],
                                parameters[OutputFeaturesParamName],
                                param, null, true, true);
                        // The field name error comes from a helper that sees the input, the output
                        // and this parameter.
                        result.AddError(fieldValidation.Error);
                        break;
                    }
                case PointsNumberParamName: {
                        double? pointsNumber =
                            ((IXtNumericParameter)parameters[PointsNumberParamName]).Value;
                        // The error text is formatted with the bounds 2 and 10000.
                        if (pointsNumberIsNotValid(pointsNumber)) {
                            result.AddError(string.Format(Resources.ResourceText03,
                                2,
                                10000));
                        }
                        break;
                    }
            }

            return result;
        }

        private static bool pointsNumberIsNotValid(double? pointsNumber) {
            // A null value counts as the default 10 and passes. For example, 1 and 10000.5 fail,
            // while 2 and 10000 pass.
            double num = pointsNumber ?? 10;
            return num < 2 ||
                   num > 10000;
        }

        public override void Execute(
            IXtParameters parameters,
            TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null) {
            // These casts assume the concrete parameter types created in ConstructParameters.
            IFeatureLayer inputLayer =
                ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).FeatureLayer;

            var outputParam = (XtFeatureClassParameter)parameters[OutputFeaturesParamName];
            // A missing point count falls back to 10, the same default used in validation.
            double pointsNumber =
                ((IXtNumericParameter)parameters[PointsNumberParamName]).Value ??
                10;

            string idFieldName = ((XtStringValueParameter)parameters[IdFieldNameParamName]).Value;
            // When the skip environment is set for the ID field, the name is blanked, which makes
            // AddIdField false below.
            bool skipIdField = XtGpUtilities.GetEnvironmentSkipStatus(
                gpEnvManager, XtGpConstants2.SkipProcessLayer, IdFieldNameParamName);
            if (skipIdField) {
                idFieldName = string.Empty;
            }

            SoldeVikGPFeatureClassParameter gpOutput = outputParam.GpParameter;

            // With no environment manager, overwriting is allowed. If OverwriteDataset returns
            // false, an error is reported and nothing runs.
            if (!XtGpUtilities.OverwriteDataset(gpOutput.GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput)) {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, outputParam.ValueAsText), gpMessages);
                return;
            }

            // A feature dataset is preferred as output storage, and the workspace is used only
            // when there is none.
            object outputStorage = (object)gpOutput.FeatureDataset ?? gpOutput.Workspace;
            string outputDatasetName = gpOutput.FeatureClassName;

            var uiTool = XtSingleton<XtFeatures2PointsUITool>.Instance;
            // The customizer is applied before Feature2PointsZAware is read, so its settings reach
            // ZAware.
            XtToolCustomizer.Apply(uiTool);

            // The selection is used only if the parameter allows it, the layer is non-null and has
            // a selection. Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5
            // becomes 12.
            new global::IxdaVan.FeaturesToPointsTool(
                new Features2PointsParameters {
                    InputLayer = inputLayer,
                    UseInputLayerSelection = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).CanUseSelectedObjects(gpEnvManager) &&
                        inputLayer != null && LayerUtils.HasSelection(inputLayer),
                    OutputStorage = outputStorage,
                    OutputDatasetName = outputDatasetName,
                    AddIdField = !string.IsNullOrEmpty(idFieldName),
                    IdFieldName = idFieldName,
                    PointType = PointCategory.FeaturesIntersectionEquallySpaced,
                    PointsNumber = Convert.ToInt32(pointsNumber),
                    ZAware = uiTool.Feature2PointsZAware
                }).Execute(tracker.TrackCancel);
        }
    }
}
