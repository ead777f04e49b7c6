/*
 * Wraps a split-polygons operation as a customizable geoprocessing tool whose cutting layer must
 * hold polygons and whose split layer must hold polylines. ConstructParameters builds the
 * parameter set and its dependencies. UpdateParameters and ValidateParameterInternal keep the
 * buffer inputs and the output in step as the user edits. Execute copies the parameter values into
 * a SplitPolygonsParameters object and runs SplitPolygonsTool. SaveParametersState and
 * LoadParametersState move the buffer method, buffer size and ID-field choice between the
 * parameters and the customizable properties, so a saved state can be restored later.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using IxdaVan;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Statistics;

namespace SoldeVik.IxdaVan.Tools {
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtSplitPolygonsTool : XtBaseTool {
        /// <summary>
        /// Starts as true and is reassigned by each branch of CanBeExecutedInBackground, so if that
        /// method throws, it returns whatever the previous call left here.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtSplitPolygonsTool() : base(Name, Resources.LocalizedText263) { }

        /// <summary>
        /// The checks run in a fixed order and the first match wins: an edit in progress, then a
        /// cutting or split input whose workspace IsPersonalGdbWorkspace reports, then
        /// IsFlagNotSet, and finally the output workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try {
                if (NullableFlagChecks.IsEditInProgress()) {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // Both inputs are cast straight to feature layers, so a missing layer or a
                // non-dataset feature class throws and falls through to the catch.
                if (WorkspaceExtensions.IsPersonalGdbWorkspace((((XtFeatureLayerParameter)parameters[XtSplitPolygonsToolParameters.CuttingFeatures]).FeatureLayer.FeatureClass as IDataset).Workspace) ||
                    WorkspaceExtensions.IsPersonalGdbWorkspace((((XtFeatureLayerParameter)parameters[XtSplitPolygonsToolParameters.SplitFeatures]).FeatureLayer.FeatureClass as IDataset).Workspace)) {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                if (NullableFlagChecks.IsFlagNotSet()) {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // If the output is not a SoldeVikGPFeatureClassParameter, the as-cast yields null
                // and the next line throws, leaving the earlier value in place.
                var output2 = parameters[XtSplitPolygonsToolParameters.Output].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !WorkspaceExtensions.IsPersonalGdbWorkspace(output2.Workspace);
            }
            catch (Exception) {
            }
            // Every branch assigns a non-null value, so GetValueOrDefault only returns false when
            // false was actually stored.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var cuttedFeatures = new XtFeatureLayerParameter(Name, XtSplitPolygonsToolParameters.CuttingFeatures,
                XtParameterType.Required, XtParameterDirection.Input) {
                    SupportedGeometryTypes = XtGeometryType.Polygon
                };

            var output = new XtFeatureClassParameter(Name, XtSplitPolygonsToolParameters.Output, XtParameterType.Required, XtParameterDirection.Output);

            var splitFeatures = new XtFeatureLayerParameter(Name, XtSplitPolygonsToolParameters.SplitFeatures,
                XtParameterType.Required, XtParameterDirection.Input) {
                    SupportedGeometryTypes = XtGeometryType.Polyline
                };

            var idFieldName = new XtStringValueParameter(Name, XtSplitPolygonsToolParameters.IdFieldName, XtParameterType.ValueInTool,
                XtParameterDirection.Input);

            var bufferMethod = new XtEnumValueParameter<BufferType>(Name, XtSplitPolygonsToolParameters.BufferMethodRef,
                XtParameterType.Required, XtParameterDirection.Input, null);

            var fieldToUseAsBufferDistance = new XtFieldParameter(Name, XtSplitPolygonsToolParameters.FieldBufferDistance, XtParameterType.ValueInTool,
                XtParameterDirection.Input);

            var bufferDistance = new XtLengthValueParameter(Name, XtSplitPolygonsToolParameters.BufferDistance, XtParameterType.ValueInTool,
                XtParameterDirection.Input);

            // The output schema clones its dependency, but the geometry is forced to polygon and
            // the feature type is taken from the first dependent, which is the cutting layer added
            // just below.
            output.GpParameterEdit.Schema = new GPFeatureSchema {
                CloneDependency = true, 
                GeometryType = esriGeometryType.esriGeometryPolygon, 
                GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax, 
                FeatureType = esriFeatureType.esriFTSimple,
                FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependent
            };
            output.AddDependency(cuttedFeatures, false);
            // The ID field depends on both the cutting layer and the output, so
            // SetupSchemaAdditionalFields in UpdateParameters can add the chosen field to the
            // output schema.
            idFieldName.AddDependency(cuttedFeatures, false);
            idFieldName.AddDependency(output, false);
            // Text fields are accepted alongside the numeric types, so each feature can supply its
            // buffer distance as a string.
            fieldToUseAsBufferDistance.AddFilters(new[] { XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer, XtFieldType.SmallInteger, XtFieldType.String });
            fieldToUseAsBufferDistance.AddDependency(splitFeatures, false);
            // The buffer field and the fixed distance both depend on the buffer method, so
            // changing the method refreshes them. The distance also depends on the cutting layer,
            // whose spatial reference ValidateBuffer uses.
            fieldToUseAsBufferDistance.AddDependency(bufferMethod, true);
            bufferDistance.AddDependency(cuttedFeatures, false);
            bufferDistance.AddDependency(bufferMethod, true);

            // The order here is the order the parameters appear in the collection, with the buffer
            // method placed before the two inputs that depend on it.
            return new XtParameters { cuttedFeatures, output, splitFeatures, idFieldName, bufferMethod, fieldToUseAsBufferDistance, bufferDistance };
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            // A default output value is derived from the cutting features. When no environment
            // manager is given, the AoRef argument is null.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, parameters[XtSplitPolygonsToolParameters.Output],
                parameters[XtSplitPolygonsToolParameters.CuttingFeatures]);
            XtGpUtilities.UpdateOutputFileExtension(parameters[XtSplitPolygonsToolParameters.Output], XtDatasetType.FeatureClass);
            var bufferType = ((XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef]).Value;
            // Only one buffer input stays enabled at a time. With BufferType.None, both the field
            // input and the distance input are disabled.
            parameters[XtSplitPolygonsToolParameters.FieldBufferDistance].Enabled = bufferType == BufferType.Field;
            parameters[XtSplitPolygonsToolParameters.BufferDistance].Enabled = bufferType == BufferType.Fixed;
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[XtSplitPolygonsToolParameters.CuttingFeatures],
                                                      parameters[XtSplitPolygonsToolParameters.Output],
                                                      parameters[XtSplitPolygonsToolParameters.IdFieldName]);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
            XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {

            string paramName = param.Name;
            if (paramName == XtSplitPolygonsToolParameters.CuttingFeatures) {
                // Both input layers only get a warning when empty, not an error, so an empty layer
                // can still be run.
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }
            else if (paramName == XtSplitPolygonsToolParameters.SplitFeatures) {
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }
            else if (paramName == XtSplitPolygonsToolParameters.Output) {
                // Rejects an output that ValidateInputNotOutput judges to be the same dataset as
                // the cutting input. The name-length and exists checks still run after this error.
                if (!XtGpUtilities.ValidateInputNotOutput(parameters[XtSplitPolygonsToolParameters.CuttingFeatures],
                                                         parameters[XtSplitPolygonsToolParameters.Output])) {

                    result.AddError(Resources.LocalizedText209);
                }
                var p = param as IXtDataSourceParameter;
                XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, p);
                // The "dataset exists" notice is skipped when validation comes from the
                // geoprocessing tool itself, and it uses the runner's overwrite setting rather
                // than the environment manager.
                if (!invokedFromGpTool) {
                    XtParameterValidator.NotifyIfDatasetExists(result, p, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                }
            }
            else if (paramName == XtSplitPolygonsToolParameters.IdFieldName) {
                XtGpUtilities.FieldValidationResult validationResult = XtGpUtilities.ValidateFieldName(parameters[XtSplitPolygonsToolParameters.CuttingFeatures],
                                                                                                      parameters[XtSplitPolygonsToolParameters.Output], param);
                result.AddError(validationResult.Error);
            }
            else if (paramName == XtSplitPolygonsToolParameters.BufferDistance) {
                result.AddError(ValidateBuffer(param, parameters, invokedFromGpTool));
            }
            else if (paramName == XtSplitPolygonsToolParameters.FieldBufferDistance) {
                var field = (XtFieldParameter)param;
                // A buffer field is required only when the method is Field and validation comes
                // from the geoprocessing tool. Interactive validation lets it stay empty.
                if (((XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef]).Value == BufferType.Field && invokedFromGpTool) {
                    if (field.SelectedField == null) {
                        result.AddError(Resources.LocalizedString365);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns an error text, or string.Empty when the buffer distance passes. The empty check
        /// applies only to the Fixed method from the geoprocessing tool, but the size check below
        /// runs for every method.
        /// </summary>
        private string ValidateBuffer(IXtParameter param, IXtParameters parameters, bool invokedFromGpTool)
        {
            var buffer = (XtLengthValueParameter)param;
            if (((XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef]).Value == BufferType.Fixed && invokedFromGpTool) {
                if (buffer.IsEmpty || !buffer.Length.HasValue) {
                    return Resources.LocalizedString375;
                }
            }

            // The size check is skipped when the cutting layer is not a feature layer or
            // GetSemiMajorAxis returns null.
            var layer = ((XtFeatureLayerParameter)parameters[XtSplitPolygonsToolParameters.CuttingFeatures]).Layer?.OriginalObject as IFeatureLayer;
            if (layer != null) {
                double? smAxis = GeometryUtils.GetSemiMajorAxis((layer.FeatureClass as IGeoDataset).SpatialReference);
                if (smAxis != null) {
                    // A missing length counts as 0, which never exceeds the limit.
                    double bufferDistance = buffer.Length.GetValueOrDefault();
                    esriUnits units = buffer.Units;
                    double dist = UnitConverter.ConvertUnits(bufferDistance, units, esriUnits.esriMeters);
                    // The limit is twice the semi-major axis in meters. For example, an axis of
                    // 6378137 gives a limit of 12756274, so a 13000-kilometer buffer converts to
                    // 13000000 meters and is rejected, while 12000 kilometers passes.
                    double? lenght = 2*smAxis;
                    if (dist > lenght.GetValueOrDefault() && lenght != null) {
                        return Resources.LocalizedString335;
                    }
                }
            }
            return string.Empty;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var toolParameters = new SplitPolygonsParameters();

            var cuttingFeatures = (XtFeatureLayerParameter)parameters[XtSplitPolygonsToolParameters.CuttingFeatures];
            // If the layer is not an IFeatureLayer, InputLayer is null and the selection flag
            // below stays false.
            toolParameters.InputLayer = cuttingFeatures.Layer.OriginalObject as IFeatureLayer;
            toolParameters.UseInputLayerSelection = cuttingFeatures.CanUseSelectedObjects(gpEnvManager)
                                             && toolParameters.InputLayer != null
                                             && LayerUtils.HasSelection(toolParameters.InputLayer);

            var output = (XtFeatureClassParameter)parameters[XtSplitPolygonsToolParameters.Output];
            var outputGeoDataset = output.GpParameter;
            ParameterStatistics.WriteFeatureLayerInput(cuttingFeatures, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(cuttingFeatures, Name, toolParameters.UseInputLayerSelection);
            ParameterStatistics.WriteFeatureClassInput(output, Name);

            // Output goes into its feature dataset when one is set, otherwise straight into the
            // workspace.
            object oStorage = outputGeoDataset.FeatureDataset ?? outputGeoDataset.Workspace;
            toolParameters.OutputStorage = oStorage;
            toolParameters.OutputDatasetName = outputGeoDataset.FeatureClassName;
            // The method is always ByFeatures; no other SplitPolygonsMethod is chosen here.
            toolParameters.Method = SplitPolygonsMethod.ByFeatures;

            var splitterParameter = (XtFeatureLayerParameter)parameters[XtSplitPolygonsToolParameters.SplitFeatures];
            if (!splitterParameter.IsEmpty) {
                var splitter = splitterParameter.Layer.OriginalObject as IFeatureLayer;
                // A splitter layer that fails LayerChecker.IsLayerValid is passed on as null, and
                // selection use then stays false.
                toolParameters.SourceLayer = splitter != null && LayerChecker.IsLayerValid(splitter, true) ? splitter : null;
                toolParameters.UseSourceSelection = splitterParameter.CanUseSelectedObjects(gpEnvManager) && toolParameters.SourceLayer != null
                                                           && LayerUtils.HasSelection(toolParameters.SourceLayer);
                ParameterStatistics.WriteFeatureLayerSplit(splitterParameter, Name);
                ParameterStatistics.WriteFeatureLayerLabelCount(splitterParameter, Name, toolParameters.UseSourceSelection);
            }
            var idField = (XtStringValueParameter)parameters[XtSplitPolygonsToolParameters.IdFieldName];
            string value = idField.Value;
            // When the workspace environment marks the ID field as skipped, the value is cleared,
            // which also turns off AddIdField below.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, XtGpEnvironments.WorkspaceEnvironment, XtSplitPolygonsToolParameters.IdFieldName)) {
                value = string.Empty;
            }
            // The statistics flag needs both the AddField switch and a non-blank name. The tool
            // itself adds the field whenever the name is non-blank, whatever the switch says.
            bool addInputIdField = idField.AddField && !string.IsNullOrWhiteSpace(value);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addInputIdField);
            toolParameters.AddIdField = !string.IsNullOrWhiteSpace(value);
            toolParameters.IdFieldName = toolParameters.AddIdField ? value : string.Empty;

            var bufferMethodParam = (XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef];
            BufferType bufferMethod = bufferMethodParam.Value;
            // Maps the method by name, ignoring case, so BufferType.Field becomes the
            // SplitPolygonsBufferSource member named Field. Enum.Parse throws if no member of that
            // name exists.
            toolParameters.BufferSource = (SplitPolygonsBufferSource)Enum.Parse(typeof(SplitPolygonsBufferSource), bufferMethod.ToString(), true);
            ParameterStatistics.WriteEnumValue(bufferMethodParam, Name, StatisticsPropertyType.Buffer);

            var bufferValueParam = parameters[XtSplitPolygonsToolParameters.BufferDistance] as XtLengthValueParameter;
            // The distance and units are copied only when a value is present. Otherwise the
            // defaults of SplitPolygonsParameters are kept, and this happens regardless of the
            // buffer method.
            if (!bufferValueParam.IsEmpty) {
                double? bufferValue = bufferValueParam.Value;
                if (bufferValue != null) {
                    toolParameters.BufferDistance = bufferValueParam.Value.Value;
                    toolParameters.BufferUnits = bufferValueParam.Units;
                }
            }
            var bufferFieldParam = parameters[XtSplitPolygonsToolParameters.FieldBufferDistance] as XtFieldParameter;
            toolParameters.BufferFieldName = bufferFieldParam.IsEmpty ? string.Empty : bufferFieldParam.SelectedFieldName;

            // With no environment manager, overwriting is allowed. If OverwriteDataset refuses, no
            // splitting runs and only an error message naming the output is reported.
            if (XtGpUtilities.OverwriteDataset(((SoldeVikGPParameterBase)outputGeoDataset).GpParameter.Value, gpEnvManager == null || gpEnvManager.OverwriteOutput)) {
                var splitPoly = new SplitPolygonsTool(toolParameters);
                // Passes null as the cancel tracker when none was supplied.
                splitPoly.Execute(tracker == null ? null : tracker.TrackCancel);
            }
            else {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, output.ValueAsText), gpMessages);
            }
        }

        #region Customizable Properties

        /// <summary>
        /// The buffer method defaults to None when no customized value exists.
        /// </summary>
        [XtCustomizableProperty(BufferType.None)]
        public BufferType BufferType { get; set; }

        [XtCustomizableProperty]
        public BufferValueConfig Buffer { get; set; }

        [XtCustomizableProperty]
        public XtIdField IdField { get; set; }

        public sealed class BufferValueConfig
        {
            [XtCustomizableProperty(0d)]
            public double Value { get; set; }

            [XtCustomizableProperty(Units.Meters)]
            public Units Units { get; set; }
        }

        #endregion

        #region IXtBackgroundTool Overrides

        /// <summary>
        /// Always stores the current buffer method. It creates Buffer and IdField on first use, so
        /// LoadParametersState can later skip them while they are still null.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters) {
            base.SaveParametersState(parameters);

            var bufferType = (XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef];
            BufferType bufferMethod = bufferType.Value;
            BufferType = bufferMethod;
            if (Buffer == null) {
                Buffer = new BufferValueConfig();
            }
            var bufferSize = (XtLengthValueParameter)parameters[XtSplitPolygonsToolParameters.BufferDistance];
            // A missing distance is saved as 0 together with the current units.
            Buffer.Value = bufferSize.Value == null ? 0 : bufferSize.Value.Value;
            Buffer.Units = bufferSize.XtUnits;

            if (IdField == null) {
                IdField = new XtIdField();
            }
            var idName = (XtStringValueParameter)parameters[XtSplitPolygonsToolParameters.IdFieldName];
            IdField.Add = idName.AddField;
            IdField.FieldName = idName.Value;
        }

        /// <summary>
        /// The buffer method is always restored, even if the state was never saved. The buffer size
        /// and ID field are restored only when their configs exist.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters) {
            base.LoadParametersState(parameters);

            var bufferType = (XtEnumValueParameter<BufferType>)parameters[XtSplitPolygonsToolParameters.BufferMethodRef];
            bufferType.Value = BufferType;

            if (Buffer != null) {
                var bufferSize = (XtLengthValueParameter)parameters[XtSplitPolygonsToolParameters.BufferDistance];
                // Restoring overwrites any distance already entered, including with 0 when nothing
                // was saved.
                bufferSize.Value = Buffer.Value;
                bufferSize.XtUnits = Buffer.Units;
            }

            if (IdField != null) {
                var idName = (XtStringValueParameter)parameters[XtSplitPolygonsToolParameters.IdFieldName];
                idName.AddField = IdField.Add;
                idName.Value = IdField.FieldName;
            }
        }

        #endregion
    }
}
