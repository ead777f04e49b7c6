/*
 * Exposes a feature-to-point conversion as a parameter-driven tool. It takes a polygon or polyline
 * input layer and writes a point output feature class, with an optional point category and an
 * optional ID field name. ConstructParameters builds the four parameters and their dependencies,
 * UpdateParameters derives the default output path, extension and schema fields from the input,
 * and ValidateParameterInternal checks each parameter by name. Execute reads the values, resolves
 * where the output is stored and hands a Features2PointsParameters object to FeaturesToPointsTool.
 * The XtFeatures2PointsUITool singleton supplies the ID field definition and the Z-awareness
 * setting.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.FeaturesToPoints;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Represents a tool which generates points.
    /// </summary>
    internal sealed class XtFeatures2PointsTool : XtBaseTool
    {
        /// <summary>
        /// Passed as the tool name to GenerateDefaultOutputValue when a default output path is
        /// generated.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "FeaturesToPoints";

        /// <summary>
        /// These names are the keys every method uses to look up parameters in the collection, so
        /// each one must match the name given at construction.
        /// </summary>
        private const string InputFeaturesParamName = "in_features";
        private const string OutputFeaturesParamName = "out_feature_class";
        private const string PointTypeParamName = "point_type";
        private const string IdFieldNameParamName = "id_field_name";

        #region Constructors

        public XtFeatures2PointsTool()
            : base("Feature to Point",
            Properties.Resources.LocalizedText263)
        {
        }
        #endregion

        #region Base members overrides

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return XtFeatures2PointsUITool.ToolCanBeExecutedInBackground(parameters);
        }

        public override IXtParameters ConstructParameters()
        {
            // The flag combination limits the input to polygon and polyline layers.
            XtFeatureLayerParameter inFeaturesParam = new XtFeatureLayerParameter(Name, InputFeaturesParamName, XtParameterType.Required,
                XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline
            };

            var outFeaturesParam = new XtFeatureClassParameter(Name, OutputFeaturesParamName, XtParameterType.Required,
                XtParameterDirection.Output);
            // The output schema fixes the geometry as point and the feature type as simple,
            // whatever the input geometry is, and sets CloneDependency to true.
            outFeaturesParam.GpParameterEdit.Schema = new GPFeatureSchemaClass()
            {
                CloneDependency = true,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                GeometryType = esriGeometryType.esriGeometryPoint,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };

            // The predicate returns false for Centroid and InteriorPoint and true for every other
            // category.
            XtEnumValueParameter<PointCategory> pointTypeParam = new XtEnumValueParameter<PointCategory>(Name, PointTypeParamName,
                XtParameterType.Optional, XtParameterDirection.Input, x => (x != PointCategory.Centroid) && (x != PointCategory.InteriorPoint));

            // AddField is bound to the UI singleton's IdField.Add, so the added field's definition
            // comes from that shared instance.
            XtStringValueParameter idFieldNameParam = new XtStringValueParameter(Name, IdFieldNameParamName, XtParameterType.Optional,
                XtParameterDirection.Input, null)
            {
                AddField = XtSingleton<XtFeatures2PointsUITool>.Instance.IdField.Add
            };

            // The output depends on the input, and the ID field depends on both the input and the
            // output.
            idFieldNameParam.AddDependency(inFeaturesParam, false);
            outFeaturesParam.AddDependency(inFeaturesParam, false);
            idFieldNameParam.AddDependency(outFeaturesParam, false);

            XtParameters parameters = new XtParameters();
            // The order of these Add calls sets the positional order of the tool's parameters.
            parameters.Add(inFeaturesParam);
            parameters.Add(outFeaturesParam);
            parameters.Add(pointTypeParam);
            parameters.Add(idFieldNameParam);

            return parameters;
        }

        public override IXtParameters FilterParameters(IXtParameters parameters)
        {
            // Rebuilds the collection with only the four known parameters in the same order as at
            // construction, and drops any other entries.
            XtParameters new_parameters = new XtParameters();

            new_parameters.Add(parameters[InputFeaturesParamName]);
            new_parameters.Add(parameters[OutputFeaturesParamName]);
            new_parameters.Add(parameters[PointTypeParamName]);
            new_parameters.Add(parameters[IdFieldNameParamName]);

            return new_parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first. When there is no environment manager, a null reference
            // is passed when the default output path is generated from the input.
            base.UpdateParameters(parameters, gpEnvManager);
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, ToolNameToGenerateDefaultPath,
                parameters[OutputFeaturesParamName], parameters[InputFeaturesParamName]);
            XtGpUtilities.UpdateOutputFileExtension(parameters[OutputFeaturesParamName], XtDatasetType.FeatureClass);
            // Adds the ID field parameter's field to the output schema as an additional field,
            // after the file extension is fixed.
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[InputFeaturesParamName], parameters[OutputFeaturesParamName],
                new IXtParameter[] { parameters[IdFieldNameParamName] });
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, 
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            string name = param.Name;
            // Dispatches on the parameter name, and parameters with other names return the result
            // unchanged.
            if (name == InputFeaturesParamName)
            {
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }

            else if (name == OutputFeaturesParamName)
            {
                // Adds an error when the output refers to the same dataset as the input.
                if (!XtGpUtilities.ValidateInputNotOutput(parameters[InputFeaturesParamName], parameters[OutputFeaturesParamName]))
                    result.AddError(Properties.Resources.LocalizedText209);

                var outDatasetParam = param as IXtDataSourceParameter;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outDatasetParam);

                // The existence notice is skipped when validation comes from the GP tool, and
                // otherwise uses the runner's OverwriteOutput setting.
                if (!invokedFromGpTool)
                    XtParameterValidator.NotifyIfDatasetExists(result, outDatasetParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
            }
            else if (name == IdFieldNameParamName)
            {
                // Checks the name against the input and output, with generateValidNameIfInvalid
                // set, and copies the check's Error into the result.
                var fieldValidationResult = XtGpUtilities.ValidateFieldName(parameters[InputFeaturesParamName], parameters[OutputFeaturesParamName],
                    param, null, checkForValidName: true, generateValidNameIfInvalid: true);
                result.AddError(fieldValidationResult.Error);
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, SoldeVik.Common.Converters.TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputLayerParameter = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
            IFeatureLayer inputFeatureLayer = inputLayerParameter.FeatureLayer;
            string idFieldName = ((XtStringValueParameter)parameters[IdFieldNameParamName]).Value;
            XtFeatureClassParameter outputFCParameter = (XtFeatureClassParameter)parameters[OutputFeaturesParamName];

            // When the cartography environment marks the ID field as skipped, the name is cleared,
            // which later makes AddIdField false.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "cartography", IdFieldNameParamName))
                idFieldName = string.Empty;

            var outFcParam = outputFCParameter.GpParameter;
            // Without an environment manager, overwriting is allowed. If the overwrite check
            // fails, an error is reported and nothing is produced.
            if (!XtGpUtilities.OverwriteDataset(outFcParam.GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Properties.Resources.LocalizedString334, outputFCParameter.ValueAsText), gpMessages);
                return;
            }
            // The output goes into the feature dataset when one is set, and otherwise directly
            // into the workspace.
            object outStorage = outFcParam.FeatureDataset;
            if (outStorage == null)
                outStorage = outFcParam.Workspace;
            string outDatasetName = outFcParam.FeatureClassName;

            var uiTool = XtSingleton<XtFeatures2PointsUITool>.Instance;
            // The customizer is applied before Feature2PointsZAware is read below, so the
            // customized value is the one used.
            XtToolCustomizer.Apply(uiTool);

            Features2PointsParameters prms = new Features2PointsParameters()
            {
                InputLayer = inputFeatureLayer,

                UseInputLayerSelection = inputLayerParameter.CanUseSelectedObjects(gpEnvManager) && inputFeatureLayer != null &&
                    LayerUtils.HasSelection(inputFeatureLayer),

                OutputStorage = outStorage,
                OutputDatasetName = outDatasetName,

                AddIdField = !string.IsNullOrEmpty(idFieldName),
                IdFieldName = idFieldName,

                PointType = ((XtEnumValueParameter<PointCategory>)parameters[PointTypeParamName]).Value,

                ZAware = uiTool.Feature2PointsZAware
            };

            var tool = new global::IxdaVan.FeaturesToPointsTool(prms);
            tool.Execute(tracker.TrackCancel);
        }
        #endregion
    }
}
