/*
 * Configures and runs a geoprocessing tool that reads a polygon feature layer and writes an output
 * feature class, optionally in a chosen coordinate system, through SquareOffPolygonsExecutor.
 * ConstructParameters builds six parameters linked by dependencies. UpdateParameters and
 * ValidateParameterInternal keep the output name, schema and coordinate-system parameter in step
 * with the input and check each value. Execute reads the final values, records statistics and
 * hands everything to the executor. LoadParametersState and SaveParametersState move values
 * between the dialog and the customizable properties, and SetOutputCoordinateSystem restores a
 * custom coordinate system from its saved well-known text or from the active map.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using System.Collections.Generic;
using System.Linq;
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
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.ArcGlobe;
using ESRI.ArcGIS.Schematic;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.ArcScene;
 
namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// A custom IxdaVan tool named 'Square Off Polygons'.
	/// </summary>
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public sealed class XtSquareOffPolygonsTool : XtBaseTool
	{
		#region Parameter names

		/// <summary>
		/// Each constant is the key used both when the parameters are created in
		/// ConstructParameters and when every other method looks them up through the IXtParameters
		/// indexer, so a key must match in both places or the casts and lookups fail.
		/// </summary>
		public static class ParameterNames
		{
			public const string InputFeatures = "in_features";
			public const string OutputFeatures = "out_feature_class";
			public const string OutputCSOption = "output_cs_source";
			public const string OutputCS = "output_cs";
			public const string MaxDeviation = "max_deviation";
			public const string IdFieldName = "id_field_name";
		}

		#endregion

	    /// <summary>
	    /// Assigned to the input parameter's SupportedGeometryTypes, so only polygon layers are
	    /// offered as input.
	    /// </summary>
	    internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;

        /// <summary>
        /// Written in ConstructParameters (reset to Output), in LoadParametersState (restored
        /// value) and in UpdateParameters whenever the option parameter holds a different value.
        /// </summary>
        private OutputCSOption _currentOutputCSOption;
        private Dictionary<string, ISpatialReference> _otherCS = new Dictionary<string, ISpatialReference>();


		#region Constructors

		/// <summary>
		/// Class constructor.
		/// </summary>
		public XtSquareOffPolygonsTool()
            : base(Resources.Strings.SquareOff_Name, Properties.Resources.LocalizedText263)
		{

		}

		#endregion

		#region Overridden members
	    /// <summary>
	    /// Cached answer of the last check; it starts as true, and when an exception interrupts a
	    /// later check, the value from the previous call is what gets returned.
	    /// </summary>
	    private bool? _canBeExecutedInBackground = true;

        /// <summary>
        /// Checks run in a fixed order and the first match decides: an edit in progress gives
        /// false, a personal geodatabase input gives false, an unset flag gives true, and otherwise
        /// the result is true only when the output workspace is unknown or is not a personal
        /// geodatabase.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                // An active edit session rules out background execution regardless of the data
                // involved.
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // A failed cast or a layer without a feature class throws here; the exception is
                // swallowed below and the cached value is returned.
                XtFeatureLayerParameter inputFl = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
                if (WorkspaceExtensions.IsPersonalGdbWorkspace((inputFl.FeatureLayer.FeatureClass as IDataset).Workspace))
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // When the flag is not set, the output workspace is never inspected.
                if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
                {
                    _canBeExecutedInBackground = true;
                    return _canBeExecutedInBackground.Value;
                }

                XtFeatureClassParameter outputFc = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
                // A null output workspace counts as allowed, so background execution stays
                // possible before an output has been chosen.
                _canBeExecutedInBackground = outputFc.Workspace == null || !outputFc.Workspace.IsPersonalGeodatabase();
            }
            catch
            {
            }

            // Every exception is ignored; the caller gets whatever value was last cached, which is
            // true on the first call.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

         
		/// <summary>
		/// Constructs the list of parameters.
		/// </summary>
		/// <returns>
		/// An IXtParameters containing the list of constructed parameters.
		/// </returns>
		public override IXtParameters ConstructParameters()
		{
			#region Input features parameter

			// Required polygon input that every dependent parameter follows.
			XtFeatureLayerParameter inputFeatures = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required, XtParameterDirection.Input) { SupportedGeometryTypes = InputFeaturesGeometryTypes };

			#endregion

			#region Output features parameter

			// The output schema clones its dependency (the input), keeps polygon geometry and
			// simple features, and carries over all fields, so the output mirrors the input's
			// structure.
			XtFeatureClassParameter outputFeatures = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output) { GpParameterEdit = { Schema = new GPFeatureSchemaClass { CloneDependency = true, GeometryType = esriGeometryType.esriGeometryPolygon, GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax, FeatureType = esriFeatureType.esriFTSimple, FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency, FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsAll } } };

			#endregion

			#region Output coordinate system option parameter

			// Each construction resets the option to Output, which matches the disabled state
			// given to the coordinate-system parameter below.
			_currentOutputCSOption = OutputCSOption.Output;
			XtEnumValueParameter<OutputCSOption> outputCSOption = new XtEnumValueParameter<OutputCSOption>(Name, ParameterNames.OutputCSOption, XtParameterType.Required, XtParameterDirection.Input) { Value = _currentOutputCSOption };

			#endregion

			#region Output coordinate system parameter

			// Starts disabled because the default option takes the coordinate system from the
			// input; UpdateParameters enables it only for Custom.
			XtCoordinateSystemParameter outputCS = new XtCoordinateSystemParameter(Name, ParameterNames.OutputCS, XtParameterType.Required, XtParameterDirection.Input) { Enabled = false };

			#endregion

			#region Maximum deviation parameter

			// max deviation
			XtIntValueParameter maxDeviation = new XtIntValueParameter(Name, ParameterNames.MaxDeviation, XtParameterType.Required, XtParameterDirection.Input) { Minimum = 1, Maximum = 44, Value = 10, NumericFormat = Constants.FormatSignificantLocalized };

			#endregion

			#region Id field name parameter

			// id field parameters
			XtStringValueParameter idFieldName = new XtStringValueParameter(Name, ParameterNames.IdFieldName, XtParameterType.Optional, XtParameterDirection.Input);

			#endregion

			#region Add parameter dependencies

			// These dependencies let the output schema and the id field check react when the input
			// changes; the id field also depends on the output to detect name clashes there.
			outputFeatures.AddDependency(inputFeatures);
			idFieldName.AddDependency(inputFeatures);
			idFieldName.AddDependency(outputFeatures);

			#endregion

			#region Construct parameter list

			// The order in this collection is the order the parameters appear in the dialog.
			XtParameters parameters = new XtParameters { inputFeatures, outputFeatures, outputCSOption, outputCS, maxDeviation, idFieldName };
            return parameters;
			#endregion
		}

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first so the tool-specific adjustments below act on its
            // results.
            base.UpdateParameters(parameters, gpEnvManager);

            XtFeatureLayerParameter inputFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
            XtFeatureClassParameter outputFeatures = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
            // Derives a default output name from the input when none has been set.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, Name, outputFeatures, inputFeatures, false, false, false);
            XtGpUtilities.UpdateOutputFileExtension(outputFeatures, XtDatasetType.FeatureClass);

            // Adds the optional id field to the output schema so the field shows up in the
            // declared output.
            XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InputFeatures],
                                            parameters[ParameterNames.OutputFeatures],
                                            new[] { parameters[ParameterNames.IdFieldName] });

            XtCoordinateSystemParameter outputCsParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
            XtEnumValueParameter<OutputCSOption> outputCsSourceParameter = (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];

            // Keeps the field in step with the option the user last picked.
            if (!outputCsSourceParameter.Value.Equals(_currentOutputCSOption))
                _currentOutputCSOption = outputCsSourceParameter.Value;

            OutputCSOption outputCSOption = outputCsSourceParameter.Value;
            switch (outputCSOption)
            {
                case OutputCSOption.Output:
                    outputCsParameter.Enabled = false;
                    // With the Output option the coordinate system follows the input feature
                    // class's spatial reference, or null when no layer is chosen yet; the user
                    // cannot edit it because the parameter stays disabled.
                    outputCsParameter.Value = inputFeatures == null || inputFeatures.FeatureLayer == null ? null : ((IGeoDataset)inputFeatures.FeatureLayer.FeatureClass).SpatialReference;
                    break;

                case OutputCSOption.Custom:
                    // With Custom the current value is left alone so the user's choice, or the
                    // value restored by SetOutputCoordinateSystem, survives.
                    outputCsParameter.Enabled = true;
                    break;
            }
        }

		/// <summary>
        /// Validates an input parameter's value. Provides messages to be displayed
        /// when an error or warning condition exists.
		/// </summary>
        /// <param name="result">The results of the validation.</param>
		/// <param name="param">The parameter whose value is being validated.</param>
		/// <param name="parameters">The current list of all parameters.</param>
		/// <returns>An IXtValidationResult.</returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            string paramName = param.Name;
            switch (paramName)
            {
                case ParameterNames.InputFeatures:
                    // An input with no records only produces a warning, not an error.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case ParameterNames.OutputFeatures:
                    // Writing the output over the input is reported as an error.
                    if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], param))
                        result.AddError(Properties.Resources.LocalizedText209, XtErrorType.None);

                    IXtDataSourceParameter outputDataSource = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputDataSource);
                    // The existing-dataset notice is skipped when the call comes from the
                    // geoprocessing tool itself.
                    if (!invokedFromGpTool)
                        XtParameterValidator.NotifyIfDatasetExists(result, outputDataSource, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case ParameterNames.IdFieldName:
                    XtGpUtilities.FieldValidationResult fvr = XtGpUtilities.ValidateFieldName(parameters[ParameterNames.InputFeatures], parameters[ParameterNames.OutputFeatures], param, null, true, true);
                    // The field check's error text is passed to AddError as returned.
                    result.AddError(fvr.Error, XtErrorType.None);
                    break;
                case ParameterNames.MaxDeviation:
                    var maxDeviationParam = (XtIntValueParameter)param;
                    // An empty or null value produces no range error here.
                    if (maxDeviationParam.IsEmpty)
                        break;
                    double? maxDeviationValue = maxDeviationParam.Value;
                    if (maxDeviationValue == null)
                        break;

                    const int maxDeviationMinimum = 1;
                    const int maxDeviationMaximum = 44;
                    // For example 45 or 0 adds the range error, while 1, 10 and 44 pass.
                    if (maxDeviationValue < maxDeviationMinimum || maxDeviationValue > maxDeviationMaximum)
                        result.AddError(string.Format(Properties.Resources.LocalizedText1813, maxDeviationMinimum, maxDeviationMaximum),
                                        XtErrorType.None);
                    break;
                default:
                    break;
            }

            return result;
        }

	    /// <summary>
		/// the Internal execution of the tool.
		/// </summary>
		/// <param name="parameters">The list of required parameters for the tool.</param>
		/// <param name="tracker">The tracker for canceling the executing operation.</param>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
            // get parameters
			XtFeatureLayerParameter inputFeaturesParameter = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];

			XtFeatureClassParameter outputFeaturesParameter = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
            XtCoordinateSystemParameter outputCSParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
            // Read as a nullable double; it is unwrapped further down.
            double? maxDeviationValue = ((XtIntValueParameter)parameters[ParameterNames.MaxDeviation]).Value;
            string addFieldName = ((XtStringValueParameter)parameters[ParameterNames.IdFieldName]).ValueAsText;
            
            // Takes the underlying layer object; the as-cast gives null when that object is not an
            // IFeatureLayer.
            var inputFeatureLayer = inputFeaturesParameter.Layer.OriginalObject as IFeatureLayer;
            var inputFeatures = inputFeatureLayer;
			// A selection is honoured only when the environment allows selected objects and the
			// layer actually has some; otherwise all features are processed.
			bool useSelectionSet = inputFeaturesParameter.CanUseSelectedObjects(gpEnvManager) && inputFeaturesParameter.HasSelectedObjects;

            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputFeaturesParameter, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputFeaturesParameter, Name, useSelectionSet);
            global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputFeaturesParameter, Name);

			// output feature class and layer names
			string outputFeatureClassName = outputFeaturesParameter.GpParameter.FeatureClassName;

			// output workspace, which may be different from the current workspace
			object outputWorkspace = outputFeaturesParameter.GpParameter.FeatureDataset != null ? (object)outputFeaturesParameter.GpParameter.FeatureDataset : outputFeaturesParameter.GpParameter.Workspace;

            // An id field is added only when a name was given; null or an empty string means none.
            bool addIdField = !string.IsNullOrEmpty(addFieldName);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

            // Because the parameter is required, the value is read directly; the 10 passed to the
            // statistics call is the same default the parameter starts with.
            double maxDeviation = maxDeviationValue.Value;
            global::IxdaVan.ParameterStatistics.WriteValuePosition(Name, maxDeviation, 10d, StatisticsPropertyType.MaximumDeviation);

            // The output spatial reference comes straight from the coordinate-system parameter,
            // which under the Output option UpdateParameters has set to the input's spatial
            // reference.
            var plugin = new SquareOffPolygonsExecutor
            {
                InputFeatureLayer = inputFeatures,
                UseSelectedFeatures = useSelectionSet,
                OutputStorage = outputWorkspace,
                OutputSpatialReference = outputCSParameter.Value,
                OutputFeatureClassName = outputFeatureClassName,
                AddIdField = addIdField,
                IdFieldName = addFieldName,
                MaxDeviation = maxDeviation
            };
            // With no tracker, null is passed and the run cannot be cancelled through it.
            plugin.Execute(tracker == null ? null : tracker.TrackCancel);
        }

        /// <summary>
        /// Called after the tool dialog is loaded.  The passed in IXtParameters object 
        /// contains the list of all loaded parameters and is the signal to 'Load' the
        /// tool last saved state (via SaveParametersState(...))
        /// </summary>
        /// <param name="parameters">The complete list of parameters for this tool.</param>
        public override void LoadParametersState(IXtParameters parameters)
        {
        	// The base state is loaded first, and the tool-specific properties below then override
        	// the matching parameters.
        	base.LoadParametersState(parameters);

			XtIntValueParameter maxDeviationParam = (XtIntValueParameter)parameters[ParameterNames.MaxDeviation];
			// Restores the saved deviation, which defaults to 10 through the customizable
			// property.
			maxDeviationParam.Value = MaxDeviation;

            XtEnumValueParameter<OutputCSOption> outputCsSourceParameter = (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];
            outputCsSourceParameter.Value = OutputCSOptionValue;
            // Aligning the field with the restored option means the next UpdateParameters sees no
            // change.
            _currentOutputCSOption = OutputCSOptionValue;
            
            // IdField stays null until SaveParametersState has run once, so nothing is restored
            // before then.
            if (IdField != null)
            {
                XtStringValueParameter idparm = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
                idparm.AddField = IdField.Add;
                idparm.Value = IdField.FieldName;
            }

            // Only the Custom option needs a restored coordinate system; under Output,
            // UpdateParameters takes it from the input.
            if (OutputCSOptionValue == OutputCSOption.Custom)
            {
                XtCoordinateSystemParameter outputCsParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
                SetOutputCoordinateSystem(outputCsParameter);
            }
        }

        /// <summary>
        /// This is called when the tool dialog is unloading.  Persist the state of the
        /// tool's parameters. You can get at the IXtParameters list from the UI tool and
        /// persist from there, or persist on a per parameter level.  Lastly you can persist
        /// 'global' variables that are tracked outside the scope of the IBaseTool or its UITool.
        /// </summary>
        /// <param name="parameters">The complete parameter list for the tool.</param>
        public override void SaveParametersState(IXtParameters parameters)
        {
            // The base state is saved first; the properties below carry the tool-specific values.
            base.SaveParametersState(parameters);
        	XtEnumValueParameter<OutputCSOption> outputCSOptionParam = (XtEnumValueParameter<OutputCSOption>)parameters[ParameterNames.OutputCSOption];
        	OutputCSOptionValue = outputCSOptionParam.Value;

            XtIntValueParameter maxDeviationParam = (XtIntValueParameter)parameters[ParameterNames.MaxDeviation];
            double? value = maxDeviationParam.Value;
			// A missing value is stored as 0.
			MaxDeviation = (int)(value.HasValue ? value.GetValueOrDefault() : 0);
			// Created on first save so the assignments below always have an object.
			if(IdField == null)
                IdField = new XtIdField();
			XtStringValueParameter idparm = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
            
			IdField.Add = idparm.AddField;
			IdField.FieldName = idparm.Value;
			
            XtCoordinateSystemParameter xtCSParameter = (XtCoordinateSystemParameter)parameters[ParameterNames.OutputCS];
            // Well-known text is kept only for Custom; any other option clears it, and
            // LoadParametersState then does not restore a coordinate system.
            if (OutputCSOptionValue == OutputCSOption.Custom)
                WellKnownText = SpatialReference.ToWellKnownText(xtCSParameter.Value);
            else
                WellKnownText = string.Empty;
        }

		#endregion

		#region Custom properties

		/// <summary>
		/// Gets the output coordinate system option.
		/// </summary>
		[XtCustomizableProperty(OutputCSOption.Output)]
		public OutputCSOption OutputCSOptionValue { get; set; }

		/// <summary>
		/// Gets the maximum deviation.
		/// </summary>
		[XtCustomizableProperty(10, IsHidden = true)]
        public int MaxDeviation { get; set; }

		/// <summary>
		/// Gets the id field name.
		/// </summary>
        [XtCustomizableProperty(null, IsHidden = true)]
        public XtIdField IdField { get; private set; }

        /// <summary>
        /// Gets the output CS's well known text.
        /// </summary>
        [XtCustomizableProperty("", IsHidden = true)]
        public string WellKnownText { get; private set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Sets the custom output coordinate system, either from the saved well known text or from the current data frame.
		/// </summary>
		/// <param name="outputCSParameter">The output CS parameter which contains the spatial reference in IXtParameters.</param>
		public void SetOutputCoordinateSystem(XtCoordinateSystemParameter outputCSParameter)
		{
			// Saved well-known text takes priority; without it the focus map's spatial reference
			// is used, or null when the application document is not an IMxDocument.
			if (!string.IsNullOrEmpty(WellKnownText))
			{
				ISpatialReference spatialReference = SpatialReference.FromWellKnownText(WellKnownText);
				outputCSParameter.Value = spatialReference;
			}
			else
			{
				IMxDocument currentMxDoc = ArcGisUtils.Application.Document as IMxDocument;
                outputCSParameter.Value = currentMxDoc != null ? currentMxDoc.FocusMap.SpatialReference : null;
			}
		}        
		#endregion
	}
}
