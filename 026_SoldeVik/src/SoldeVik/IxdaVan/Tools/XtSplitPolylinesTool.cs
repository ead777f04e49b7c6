/*
 * Defines a geoprocessing tool that splits the polylines of an input layer into a new feature
 * class, using the method chosen in the SplitPolylineMethod parameter. ConstructParameters builds
 * the parameter set and its dependencies. UpdateParameters derives the default output name and
 * enables only the options the chosen method uses, and ValidateParameterInternal checks each
 * option only while that method is selected. Execute reads the parameter values into a
 * SplitPolylinesParameters object and hands it to PolylineSplitExecutor. SaveParametersState and
 * LoadParametersState copy the method, segment length, segment count and ID field between the
 * parameters and the persisted settings properties.
 */
#region

using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.SplitPolylines;
using IxdaVan;

#endregion

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Registered as a customizable tool in the Components group. The public properties in the
    /// Settings region hold the values that SaveParametersState and LoadParametersState move to and
    /// from the parameters.
    /// </summary>
    [Serializable]
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
    internal class XtSplitPolylinesTool : XtBaseTool
    {
        #region Settings fields

        /// <summary>
        /// Holds the most recent background decision. The method below returns it even when an
        /// exception stops the checks partway, so a failure repeats the previous answer, or true on
        /// the very first call.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        #endregion

        #region Public members

        public XtSplitPolylinesTool()
            : base(Name, Resources.LocalizedText263) {}

        /// <summary>
        /// Applies the rules in order and the first match wins. An active edit session, a personal
        /// geodatabase input or a personal geodatabase split layer each force foreground execution.
        /// If the flag is not set the answer is true; otherwise background is allowed only when the
        /// output workspace is not a personal geodatabase.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // While an edit session is in progress the tool must run in the foreground,
                // whatever the layers are.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // never allow execution in background if the input layer is a personal gdb.
                if ((((XtFeatureLayerParameter)parameters[ParameterNames.InputFeatureLayer]).FeatureLayer.FeatureClass
                        as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // The split layer is optional, so IsEmpty is tested first and its FeatureLayer is
                // only dereferenced when a layer was actually given.
                var inFeatureLayer = (XtFeatureLayerParameter)parameters[ParameterNames.SplitLayer];
                if (!inFeatureLayer.IsEmpty &&
                    (inFeatureLayer.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When this flag check passes, the output workspace is never inspected and
                // background execution is allowed.
                if (NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                // Only this last rule depends on the output location: a personal geodatabase
                // output disables background execution.
                var outputGpParam =
                    parameters[ParameterNames.OutputFeatureClass].GpParameter as SoldeVikGPFeatureClassParameter;
                _canBeExecutedInBackground = !outputGpParam.Workspace.IsPersonalGdbWorkspace();
            }
            catch { }
            // Any exception from the checks above is swallowed, and the stored value is returned
            // instead.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Builds eight parameters: the required input layer, output feature class and split
        /// method, followed by the optional method-specific inputs and the ID field.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputFeatureLayerParam = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatureLayer,
                XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Polyline
            };
            // Specify the parameters.
            var outputFeatureClassParam = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatureClass,
                XtParameterType.Required, XtParameterDirection.Output);

            // Give the output a schema dependency to the "InputFeatureLayer" parameter.
            outputFeatureClassParam.GpParameterEdit.Schema = new GPFeatureSchemaClass
                                                             {
                                                                 CloneDependency = true,
                                                                 GeometryType = esriGeometryType.esriGeometryPolyline,
                                                                 GeometryTypeRule =
                                                                     esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
                                                                 FeatureType = esriFeatureType.esriFTSimple,
                                                                 FeatureTypeRule =
                                                                     esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
                                                             };

            // configure the various options:
            var splitMethodParam =
                new XtEnumValueParameter<SplitPolylineMethod>(Name, ParameterNames.SplitMethod,
                XtParameterType.Required, XtParameterDirection.Input);
            // Optional because only the segment-count method reads it; ValidateParameterInternal
            // demands it only when that method is chosen and the call comes from the GP tool.
            var segmentCountParam = new XtIntValueParameter(Name, ParameterNames.SegmentCount, XtParameterType.Optional,
                XtParameterDirection.Input);
            // The split layer may hold points, polylines or polygons; points and multipoints
            // additionally enable the SegmentLengthUnits value in UpdateParameters.
            var splitLayerParam = new XtFeatureLayerParameter(Name, ParameterNames.SplitLayer, XtParameterType.Optional,
                XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Polyline | XtGeometryType.Polygon };
            var segmentLengthParam = new XtLengthValueParameter(Name, ParameterNames.SegmentLength,
                XtParameterType.Optional, XtParameterDirection.Input);

            // Despite its name, Execute treats this length as the split tolerance for a point or
            // multipoint split layer, not as a unit choice for the segment length.
            var segmentLengthUnitsParam = new XtLengthValueParameter(Name, ParameterNames.SegmentLengthUnits,
                XtParameterType.Optional, XtParameterDirection.Input);

            // Name of a field that receives the input feature ID; UpdateParameters adds it to the
            // output schema.
            var idFieldParam = new XtStringValueParameter(Name, ParameterNames.IdField, XtParameterType.Optional, XtParameterDirection.Input);

            // Make the schema depend on the input layer.
            outputFeatureClassParam.AddDependency(inputFeatureLayerParam, false);
            // Segment length, segment count and split layer are each tied to the split method,
            // since whether they are used depends on it. SegmentLengthUnits gets no dependency
            // here, although UpdateParameters also enables it from the method.
            segmentLengthParam.AddDependency(splitMethodParam, true);
            segmentCountParam.AddDependency(splitMethodParam, true);
            splitLayerParam.AddDependency(splitMethodParam, true);
            // The ID field depends on both the input and the output, matching the schema setup
            // done at the end of UpdateParameters.
            idFieldParam.AddDependency(inputFeatureLayerParam, false);
            idFieldParam.AddDependency(outputFeatureClassParam, false);

            // put the parameters into a list.
            var parameters = new XtParameters
                             {
                                 inputFeatureLayerParam,
                                 outputFeatureClassParam,
                                 splitMethodParam,
                                 segmentLengthParam,
                                 segmentCountParam,
                                 splitLayerParam,
                                 segmentLengthUnitsParam,
                                 idFieldParam
                             };
            return parameters;
        }

         
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            // The base update runs first; the default output name is then derived from the input
            // layer, and the file extension is set for a feature class.
            base.UpdateParameters(parameters, gpEnvManager);

            // update the schema dataset name:
            XtGpUtilities.GenerateDefaultOutputValue(
                (gpEnvManager != null ? gpEnvManager.AoRef : null), Name,
                parameters[ParameterNames.OutputFeatureClass],
                parameters[ParameterNames.InputFeatureLayer], false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(parameters[ParameterNames.OutputFeatureClass],
                XtDatasetType.FeatureClass);

            // The method read here drives every enable flag below.
            var splitMethod =
                ((XtEnumValueParameter<SplitPolylineMethod>)(parameters[ParameterNames.SplitMethod])).Value;

            // At most one of these three options is enabled at a time. With AtVertices, which is
            // the saved default, all three are disabled.
            parameters[ParameterNames.SegmentCount].Enabled = splitMethod == SplitPolylineMethod.UseSegCount;
            parameters[ParameterNames.SegmentLength].Enabled = splitMethod == SplitPolylineMethod.UseSegLen;
            parameters[ParameterNames.SplitLayer].Enabled = splitMethod == SplitPolylineMethod.ByParentLayer;

            // The as-cast result is only dereferenced after the IsEmpty test, because the &&
            // operator short-circuits.
            var inFeatureLayer = parameters[ParameterNames.SplitLayer] as XtFeatureLayerParameter;
            var segLengthUnitsParam = parameters[ParameterNames.SegmentLengthUnits];
            // The tolerance field is enabled only for ByParentLayer with a non-empty point or
            // multipoint split layer. For example, choosing a polygon split layer disables it even
            // though ByParentLayer is selected.
            segLengthUnitsParam.Enabled = splitMethod == SplitPolylineMethod.ByParentLayer &&
                                          !parameters[ParameterNames.SplitLayer].IsEmpty &&
                                          (inFeatureLayer.ShapeType == XtGeometryType.Point ||
                                           inFeatureLayer.ShapeType == XtGeometryType.Multipoint);

            // Give the result field a schema dependency on the input layer and id field
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InputFeatureLayer], parameters[ParameterNames.OutputFeatureClass], new[] { parameters[ParameterNames.IdField] });
        }

        /// <summary>
        /// Called once for each parameter; it adds errors or warnings to the passed-in result and
        /// returns that same object. Checks for a method-specific option are skipped whenever
        /// another method is selected.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            var splitMethod =
                ((XtEnumValueParameter<SplitPolylineMethod>)(parameters[ParameterNames.SplitMethod])).Value;

            switch (param.Name)
            {
                case ParameterNames.InputFeatureLayer:
                    // An input with no records produces only a warning, not an error.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case ParameterNames.OutputFeatureClass:
                    // The output must differ from the input dataset.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatureLayer],
                        parameters[ParameterNames.OutputFeatureClass]))
                        result.AddError(Resources.LocalizedText209);

                    var outParam = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outParam);

                    // The existence notice is shown only in the dialog path and uses the runner's
                    // global overwrite setting; a GP tool invocation skips it.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outParam,
                            XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;

                case ParameterNames.SegmentLength:
                    if (splitMethod != SplitPolylineMethod.UseSegLen)
                        break;

                    XtLengthValueParameter xtLengthValueParameter = (XtLengthValueParameter) param;
                    // A missing length is an error only when called from the GP tool, so the
                    // dialog accepts an empty field while the user is still editing.
                    if ((xtLengthValueParameter.IsEmpty || !xtLengthValueParameter.Length.HasValue) && invokedFromGpTool)
                        result.AddError(Resources.LocalizedString542);

                    // Length is nullable, and a lifted comparison with null is false, so a null
                    // length adds no error here. A value of 0 or -5, however, does.
                    if (xtLengthValueParameter.Length <= 0.0)
                        result.AddError(Resources.LocalizedString495);
                    break;

                case ParameterNames.SegmentCount:
                    if (splitMethod != SplitPolylineMethod.UseSegCount)
                        break;

                    var xtIntValueParameter = (XtIntValueParameter)(param);
                    if ((xtIntValueParameter.IsEmpty || xtIntValueParameter.Value == null) && invokedFromGpTool)
                        result.AddError(Resources.LocalizedString533);

                    // At least two segments are needed: 1 is rejected and 2 is accepted, which
                    // matches Min = 2 on the SegmentCount setting. A null value compares false and
                    // passes this check.
                    if (xtIntValueParameter.Value <= 1)
                        result.AddError(Resources.LocalizedString505);
                    break;

                case ParameterNames.SplitLayer:
                    if (splitMethod != SplitPolylineMethod.ByParentLayer)
                        break;

                    var inFeatures = (XtFeatureLayerParameter) param;
                    if (inFeatures.IsEmpty && invokedFromGpTool)
                        result.AddError(Resources.LocalizedText0113);

                    // The split layer must not be the same dataset as the input layer.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatureLayer],
                        parameters[ParameterNames.SplitLayer]))
                        result.AddError(Resources.LocalizedText0213);

                    XtParameterValidator.WarnIfNoRecords(result, inFeatures);
                    break;
                case ParameterNames.SegmentLengthUnits:
                    if (splitMethod != SplitPolylineMethod.ByParentLayer)
                        break;

                    // The tolerance is validated under the same conditions that enable it in
                    // UpdateParameters: ByParentLayer with a non-empty point or multipoint split
                    // layer.
                    var xtFeatureLayerParameter = (XtFeatureLayerParameter) (parameters[ParameterNames.SplitLayer]);
                    if (xtFeatureLayerParameter.IsEmpty)
                        break;

                    if (xtFeatureLayerParameter.ShapeType != XtGeometryType.Point && xtFeatureLayerParameter.ShapeType != XtGeometryType.Multipoint)
                        break;

                    // Only negative values are rejected. Zero is accepted and makes Execute set
                    // UseTolerance to false.
                    if (((XtLengthValueParameter) param).Length < 0.0)
                        result.AddError(Resources.LocalizedString523);
                    break;
                case ParameterNames.IdField:
                    // The ID field name is validated against both the input and the output, and
                    // the resulting error is added to the result.
                    var validateFieldNameResult = XtGpUtilities.ValidateFieldName(parameters[ParameterNames.InputFeatureLayer], parameters[ParameterNames.OutputFeatureClass], param);
                    result.AddError(validateFieldNameResult.Error);
                    break;
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Execute converts the parameter values into a SplitPolylinesParameters object,
            // records statistics, stops if the output may not be overwritten, and otherwise runs
            // PolylineSplitExecutor.
            var inputLayerParam = (XtFeatureLayerParameter)(parameters[ParameterNames.InputFeatureLayer]);
            IFeatureLayer inputLayer = inputLayerParam.FeatureLayer;
            // Only the selected features are processed when the environment allows selections and
            // the input layer has a non-empty selection; otherwise the whole layer is used.
            var useSelectedFeatures = inputLayerParam.CanUseSelectedObjects(gpEnvManager) && inputLayer != null && inputLayer.HasSelection();

            // pull out the processing info:
            var outFeaturesParam = (XtFeatureClassParameter)(parameters[ParameterNames.OutputFeatureClass]);
            SoldeVikGPFeatureClassParameter outputGpParam = outFeaturesParam.GpParameter;

            // Log the statistics data.
            ParameterStatistics.WriteFeatureLayerInput(inputLayerParam, Name);
            ParameterStatistics.WriteFeatureLayerInputCount(inputLayerParam, Name, useSelectedFeatures);
            ParameterStatistics.WriteFeatureClassInput(outFeaturesParam, Name);

            // The output goes into the feature dataset when one is set, and otherwise directly
            // into the workspace. The value is typed as object so that either kind can be passed
            // on.
            var outputStorage = (outputGpParam.FeatureDataset != null)
                                ? outputGpParam.FeatureDataset
                                : (object)(outputGpParam.Workspace);
            string outLayerName = outputGpParam.FeatureClassName;

            var splitMethodParam =
                (XtEnumValueParameter<SplitPolylineMethod>)(parameters[ParameterNames.SplitMethod]);
            ParameterStatistics.WriteEnumValue(splitMethodParam, Name, StatisticsPropertyType.SplitMethod);
            var splitMethod = splitMethodParam.Value;

            // pick up the optional local parameters:
            var segLength = ((XtLengthValueParameter)(parameters[ParameterNames.SegmentLength]));
            var segCount = ((XtIntValueParameter)(parameters[ParameterNames.SegmentCount]));
            var segLengthUnits = ((XtLengthValueParameter) parameters[ParameterNames.SegmentLengthUnits]);
            // An empty or null tolerance becomes 0.0; for example, a value of 5 yields Tolerance 5
            // with UseTolerance true.
            double tolerance = segLengthUnits.IsEmpty ? 0.0 : segLengthUnits.Length ?? 0.0;

            var inputLayerForLookup = (XtFeatureLayerParameter)parameters[ParameterNames.SplitLayer];
            // The split layer is null when the parameter is empty, so the checks below skip it.
            var splitLayer = inputLayerForLookup.IsEmpty
                                 ? null
                                 : inputLayerForLookup.FeatureLayer;

            // pick up the selection option.
            var useSplitLayerSelection = false;
            // The split layer's selection is used only if selections are allowed, the layer is
            // valid and something is selected.
            if (inputLayerForLookup.CanUseSelectedObjects(gpEnvManager) && splitLayer != null &&
                splitLayer.IsFeatureLayerValid(true) && splitLayer.HasSelection())
                useSplitLayerSelection = true;

            var inputIdField = ((XtStringValueParameter) parameters[ParameterNames.IdField]).Value;
            // The ID field is added only when the environment does not mark it as skipped and the
            // name is not blank; otherwise IdFieldName is passed as an empty string.
            var addIdField = !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "IO", ParameterNames.IdField) &&
                             !string.IsNullOrWhiteSpace(inputIdField);

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

            // Split-layer statistics are written only when that layer is actually used, which is
            // the ByParentLayer method.
            if (splitMethod == SplitPolylineMethod.ByParentLayer)
            {
                ParameterStatistics.WriteFeatureLayerSplit(inputLayerForLookup, Name);
                ParameterStatistics.WriteFeatureLayerLabelCount(inputLayerForLookup, Name, useSplitLayerSelection);
            }

            // setup the parameters object:
            var splitPolylinesParameters= new SplitPolylinesParameters
                                      {
                                          InputFeatureLayer = inputLayer,
                                          UseSelectedFeatures = useSelectedFeatures,
                                          OutputStorage = outputStorage,
                                          OutputFeatureClassName = outLayerName,
                                          SplitMethod = splitMethod,
                                          Interval = (segLength.IsEmpty ? 0.0 : (segLength.Length ?? 0.0)),
                                          IntervalUnits = segLength.Units,
                                          SegCount = (segCount.IsEmpty ? 0 : Convert.ToInt32(segCount.Value)),
                                          UseTolerance = tolerance > 0.0,
                                          Tolerance = tolerance,
                                          ToleranceUnits = segLengthUnits.Units,
                                          SplitLayer = ((splitLayer != null) && splitLayer.IsFeatureLayerValid(true))
                                                           ? splitLayer
                                                           : null,
                                          UseSplitLayerSelection = useSplitLayerSelection,
                                          AddIdField = addIdField,
                                          IdFieldName = addIdField ? inputIdField : string.Empty
                                      };

            // A null environment manager counts as permission to overwrite, and an existing
            // dataset is then replaced.
            var overwriteDataset =
                XtGpUtilities.OverwriteDataset(outputGpParam.GpParameter.Value,
                                               ((gpEnvManager == null) || gpEnvManager.OverwriteOutput));
            // When overwriting is not permitted, an error naming the output is reported and
            // nothing is written.
            if (!overwriteDataset)
            {
                ReportErrorMessage(
                    string.Format(Resources.LocalizedString334,
                                  ((XtBaseParameter<SoldeVikGPFeatureClassParameter>) outFeaturesParam).ValueAsText),
                    gpMessages);
                return;
            }

            // The executor does the actual splitting; the cancel tracker is passed when one was
            // supplied, so a long run can be cancelled.
            var splitPolyLines = new PolylineSplitExecutor(splitPolylinesParameters);
            splitPolyLines.Execute((tracker != null) ? tracker.TrackCancel : null);
        }

        #endregion // IXToolsTool Members

        #region Settings

        // These are all properties that we actually persist into the saved settings XML. Note that these MUST be the same names as the corresponding
        // parameter names so that the default parameter loading can work.

        /// <summary>
        /// Gets or sets the split method.
        /// </summary>
        /// <value>The split method.</value>
        [XtCustomizableProperty(SplitPolylineMethod.AtVertices, IsHidden = true)]
        public SplitPolylineMethod SplitMethod { get; set; }
        
        /// <summary>
        /// Gets or sets the number of segments.
        /// </summary>
        /// <value>The number of segments.</value>
        [XtCustomizableProperty(10, Min = 2, IsHidden = true)]
        public int SegmentCount { get; set; }

        /// <summary>
        /// Gets or sets the segment length.
        /// </summary>
        /// <value>The segment length.</value>
        [XtCustomizableProperty(null, IsHidden = true)]
        public SegmentLengthConfig SegmentLength { get; set; }

        /// <summary>
        /// Gets or sets the name of the ID field.
        /// </summary>
        /// <value>The name of the ID field.</value>
        [XtCustomizableProperty(null, IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Persisted segment length and its units, defaulting to 10 feet.
        /// </summary>
        [Serializable]
        public sealed class SegmentLengthConfig
        {
            [XtCustomizableProperty(10.0)]
            public double Value { get; set; }

            [XtCustomizableProperty(Units.Feet)]
            public Units Units { get; set; }
        }

        /// <summary>
        /// Copies the current parameter values into the settings properties, creating the
        /// SegmentLength and IdField holders the first time they are needed.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);

            var splitMethod = (XtEnumValueParameter<SplitPolylineMethod>)(parameters[ParameterNames.SplitMethod]);
            SplitMethod = splitMethod.Value;

            if (SegmentLength == null)
                SegmentLength = new SegmentLengthConfig();

            var segLength = (XtLengthValueParameter)(parameters[ParameterNames.SegmentLength]);
            // An empty length is stored as 0.0.
            SegmentLength.Value = segLength.Value ?? 0.0;
            SegmentLength.Units = segLength.XtUnits;

            var segCount = ((XtIntValueParameter)(parameters[ParameterNames.SegmentCount]));
            // An empty count is stored as 0, which lies below the declared minimum of 2;
            // ValidateParameterInternal rejects it once the count method is used again.
            SegmentCount = segCount.Value != null ? Convert.ToInt32(segCount.Value.Value) : 0;


            // IdField has a private setter, so this method is where the holder gets created.
            if (IdField == null)
                IdField = new XtIdField();
            
            var idFieldParam = ((XtStringValueParameter) parameters[ParameterNames.IdField]);
            IdField.Add = idFieldParam.AddField;
            IdField.FieldName = idFieldParam.Value;
        }

        /// <summary>
        /// Reverses SaveParametersState after the base load. SegmentLength and IdField are applied
        /// only when they exist, while SegmentCount is always written with whatever value the
        /// property holds.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var splitMethodParam = (XtEnumValueParameter<SplitPolylineMethod>)(parameters[ParameterNames.SplitMethod]);
            splitMethodParam.Value = SplitMethod;

            if (SegmentLength != null)
            {
                var segLength = (XtLengthValueParameter) (parameters[ParameterNames.SegmentLength]);
                segLength.Value = SegmentLength.Value;
                segLength.XtUnits = SegmentLength.Units;
            }

            ((XtIntValueParameter) (parameters[ParameterNames.SegmentCount])).Value = SegmentCount;

            // The add flag is restored together with the field name, so both are set from the
            // saved state.
            if (IdField != null)
            {
                var idFieldParam = (XtStringValueParameter) parameters[ParameterNames.IdField];
                idFieldParam.AddField = IdField.Add;
                idFieldParam.Value = IdField.FieldName;
            }
        }

       
        #endregion
    }
}
