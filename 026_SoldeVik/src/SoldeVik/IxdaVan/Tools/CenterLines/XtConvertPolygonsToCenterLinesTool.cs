/*
 * Defines a hidden geoprocessing tool that turns polygon features into center-line polylines.
 * ConstructParameters declares three parameters: an input polygon layer, an output feature class
 * and an optional id field name. UpdateParameters fills in a default output path and schema, and
 * ValidateParameterInternal checks each parameter by its name. Execute reads the same parameters,
 * records usage statistics and hands the work to Polygon2CenterLinesExecutor. SaveParametersState
 * and LoadParametersState copy the id field settings to and from the IdField property.
 */
namespace SoldeVik.IxdaVan.Tools.CenterLines
{
    using System.Collections.Generic;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geoprocessing;
    using global::IxdaVan;
    using SoldeVik.Common.Converters;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Validation;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.Tools.Customization;
    using SoldeVik.IxdaVan.Tools.Properties;

    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtConvertPolygonsToCenterLinesTool : XtBaseTool
    {
        #region Constants
        /// <summary>
        /// Only polygon layers are accepted as input; this is assigned to the input parameter's
        /// supported geometry types.
        /// </summary>
        private const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;
        /// <summary>
        /// Passed to GenerateDefaultOutputValue as the tool name used to build the default output
        /// path.
        /// </summary>
        public const string ToolNameToGenerateDefaultPath = "CenterLines";

        /// <summary>
        /// These strings are the keys used to look parameters up in IXtParameters, so they must
        /// match the names given in ConstructParameters.
        /// </summary>
        public static class ParameterNames
        {
            public const string InputFeatures = "in_features";
            public const string OutputFeatureClass = "out_feature_class";
            public const string IdFieldName = "id_field_name";
        }
        #endregion

        /// <summary>
        /// Holds the last computed answer. It starts as true, and when a check throws,
        /// CanBeExecutedInBackground returns whatever this held before the failed attempt.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtConvertPolygonsToCenterLinesTool()
            : base(Resources.PolygonCenterLinesDisplayName, Resources.LocalizedText263)
        {
        }

        #region IXtEsriTool Members

        /// <summary>
        /// Checks run in a fixed order and the first one that decides wins. An edit in progress or
        /// a personal geodatabase input forces false, an unset flag forces true, and otherwise the
        /// answer depends on the output workspace.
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

                // If the input belongs to a personal geodatabase, it can't be run in the background
                if (WorkspaceExtensions.IsPersonalGdbWorkspace(
                    (((XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures]).FeatureLayer.FeatureClass
                    as IDataset).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When the flag is unset, the output workspace is never examined and background
                // execution is allowed.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                var outputFeatureClassParam = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatureClass];
                IXtWorkspace outputWorkspace = outputFeatureClassParam.Workspace;
                // A missing output workspace counts as not personal, so an output whose workspace
                // is null yields true.
                _canBeExecutedInBackground = outputWorkspace == null || !outputWorkspace.IsPersonalGeodatabase();
            }
            catch
            {
                //don't fail just because something went wrong when trying to determine if this
                //can run in the background or not.
            }
            // The field is never set to null in this class, so this returns the value stored by
            // the last check that completed, or the value held before an exception was caught.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var inputParam = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required,
                        XtParameterDirection.Input)
            { SupportedGeometryTypes = InputFeaturesGeometryTypes };

            var outputFeatureClassParam = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatureClass,
                        XtParameterType.Required,
                        XtParameterDirection.Output);

            // The output schema is fixed as simple polyline features, whatever the polygon input
            // is.
            outputFeatureClassParam.GpParameterEdit.Schema = new GPFeatureSchemaClass
            {
                GeometryType = esriGeometryType.esriGeometryPolyline,
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified,
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified
            };

            // The output depends on the input, and the id field depends on both. This matches
            // ValidateFieldName reading both parameters when it checks the id field.
            outputFeatureClassParam.AddDependency(inputParam);

            var idField = new XtStringValueParameter(Name, ParameterNames.IdFieldName,
                XtParameterType.Optional, XtParameterDirection.Input);

            idField.AddDependency(inputParam);
            idField.AddDependency(outputFeatureClassParam);

            return new XtParameters { inputParam, outputFeatureClassParam, idField };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first. Then the default output path is generated from the input
            // and the tool name, its extension is set for a feature class, and the id field is
            // added to the output schema.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeaturesParam =
                (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            XtFeatureClassParameter outputFeatureClassParam = ((XtFeatureClassParameter)
                parameters[ParameterNames.OutputFeatureClass]);

            // A null environment manager passes null in place of its AoRef.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef,
                ToolNameToGenerateDefaultPath, outputFeatureClassParam, inputFeaturesParam);

            XtGpUtilities.UpdateOutputFileExtension(
                outputFeatureClassParam, XtDatasetType.FeatureClass);
            XtGpUtilities.SetupSchemaAdditionalFields(
                parameters[ParameterNames.InputFeatures],
                outputFeatureClassParam, parameters[ParameterNames.IdFieldName]);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result,
            IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Only the parameter being validated is checked; any other name falls through and the
            // result is returned unchanged.
            switch (param.Name)
            {
                case ParameterNames.InputFeatures:
                    // Input Features 
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                // The output must differ from the input and have a dataset name that is not too
                // long. An existing dataset is reported, using the runner's overwrite setting,
                // only when the tool is not invoked from a geoprocessing tool.
                case ParameterNames.OutputFeatureClass:
                    //Check that the input and the output aren't the same
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], param))
                        result.AddError(Resources.LocalizedText209, XtErrorType.ItemNameIfApplicable);
                    
                    var outputFeatureClassParam = param as IXtDataSourceParameter;
                    // ensure the output table's dataset name is not too long.
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputFeatureClassParam);

                    // Output Feature Class - only notify when not invoked from a geoprocessing tool
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outputFeatureClassParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case ParameterNames.IdFieldName:
                    // Field name validation reads the input and output parameters together with
                    // the id field. Its Error is passed straight to AddError.
                    XtGpUtilities.FieldValidationResult isValidIdFieldName =
                        XtGpUtilities.ValidateFieldName(
                            parameters[ParameterNames.InputFeatures],
                            parameters[ParameterNames.OutputFeatureClass],
                            param, null, true);
                    result.AddError(isValidIdFieldName.Error, XtErrorType.ItemNameIfApplicable);
                    break;
            }

            return result;
        }

        public override void Execute(SoldeVik.IxdaVan.Core.IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtFeatureLayerParameter inputLayer = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            // The layer's original object, cast to IFeatureLayer, is what the executor receives as
            // input.
            IFeatureLayer inputFeatureClass = inputLayer.Layer.OriginalObject as IFeatureLayer;
            bool canUseSelectedFeatures = inputLayer.CanUseSelectedObjects(gpEnvManager);

            // Selected features are used only when the environment allows selections and the layer
            // actually has some; otherwise the whole layer is processed.
            bool shouldUseSelectedFeatures = canUseSelectedFeatures && inputLayer.HasSelectedObjects;

            ParameterStatistics.WriteFeatureLayerInput(inputLayer, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputLayer, Name, shouldUseSelectedFeatures);

            object outputStorage;
            string outputName;

            {
                // This block only pulls the output name and storage location from the output
                // parameter, keeping its variables local.
                var outputFeatureClassParam = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatureClass];
                SoldeVikGPFeatureClassParameter outputFeatureClassGpParam = outputFeatureClassParam.GpParameter;
                ParameterStatistics.WriteFeatureClassInput(outputFeatureClassParam, Name);
                outputName = outputFeatureClassGpParam.FeatureClassName;
                // Output is written into the feature dataset when one is set, otherwise directly
                // into the workspace. Both are held as object for OutputStorage.
                outputStorage = (object)outputFeatureClassGpParam.FeatureDataset ?? outputFeatureClassGpParam.Workspace;
            }

            string idFieldName =
                ((XtStringValueParameter)parameters[ParameterNames.IdFieldName]).ValueAsText;

            // The id field is added only when the schema environment does not skip it and a
            // non-blank name was given. A whitespace-only name, for example, turns it off even
            // when the environment allows it.
            bool addIdField = !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager,
                SchemaEnvironment.ParameterNames.IdField, ParameterNames.IdFieldName)
                && !string.IsNullOrWhiteSpace(idFieldName);

            // The same decision is recorded in statistics before execution starts.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField,
                addIdField);
            var executor = new Polygon2CenterLinesExecutor
            {
                InputFeatureLayer = inputFeatureClass,
                UseSelectedFeatures = shouldUseSelectedFeatures,
                OutputStorage = outputStorage,
                OutputFeatureClassName = outputName,
                AddIdField = addIdField,
                IdFieldName = idFieldName
            };

            // With no tracker, the executor receives null for cancellation.
            executor.Execute(tracker == null ? null : tracker.TrackCancel, gpMessages);
        }

        /// <summary>
        /// Applies the saved id field settings to the id field parameter; nothing is applied while
        /// IdField is null.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            if (IdField != null)
            {
                XtStringValueParameter idFieldParam = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
                idFieldParam.AddField = IdField.Add;
                idFieldParam.Value = IdField.FieldName;
            }
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            // A new XtIdField is created on first save so that the parameter's add flag and value
            // always have somewhere to be stored.
            if (IdField == null)
            {
                IdField= new XtIdField();
            }
            var idFieldParam = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
            IdField.Add = idFieldParam.AddField;
            IdField.FieldName = idFieldParam.Value;
        }
        #endregion

        /// <summary>
        /// Hidden from customization. It holds the id field settings exchanged by the two state
        /// methods.
        /// </summary>
        [XtCustomizableProperty(IsHidden = true)]
        public XtIdField IdField { get; private set; }
        
    }
}
