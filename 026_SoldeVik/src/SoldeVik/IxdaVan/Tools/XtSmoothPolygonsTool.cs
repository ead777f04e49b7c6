/*
 * Smooths the polygon features of an input layer and writes the result to a new polygon feature
 * class. ConstructParameters builds the parameters: input layer, output class, algorithm, error
 * handling, level of detail and an optional ID field. Every other method finds them by the name
 * constants at the end of the class, so it must run first. UpdateParameters and
 * ValidateParameterInternal keep the output schema, the level-of-detail switch and the value
 * checks consistent while the user edits. Execute reads the values, records statistics, clears any
 * existing output and hands the work to SmoothPolygonsExecutor. SaveParametersState and
 * LoadParametersState copy values between the parameters and the customizable properties.
 */
namespace SoldeVik.IxdaVan.Tools
{

	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geoprocessing;
	using ESRI.ArcGIS.Geometry;
	using System;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Enums;
	using SoldeVik.IxdaVan.Core.Geoprocessing;
	using SoldeVik.IxdaVan.Core.Utilities;
	using SoldeVik.IxdaVan.Core.Validation;
	using SoldeVik.IxdaVan.Statistics;
	using SoldeVik.IxdaVan.Tools.Customization;
	using SoldeVik.IxdaVan.Tools.Properties;
	using SoldeVik.IxdaVan.Tools.SmoothPolygons;
	using SoldeVik.Common.Converters;
	using SoldeVik.Utils.AL;
	using GpToolRunner = global::IxdaVan.GpToolRunner;
	using ParameterStatistics = global::IxdaVan.ParameterStatistics;
	using StatisticsRegistry = global::IxdaVan.StatisticsRegistry;
	using StringLookup = global::IxdaVan.StringLookup;

	/// <summary>
	/// The tool is registered as customizable in the Components group, but with IsHidden set it is
	/// kept out of the visible tool list.
	/// </summary>
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	internal sealed class XtSmoothPolygonsTool : XtBaseTool
	{
		/// <summary>
		/// Starts as true, and each call to CanBeExecutedInBackground overwrites it. If that method
		/// throws before assigning, the value from the previous call is returned, which is true on
		/// a first call.
		/// </summary>
		private bool? _canBeExecutedInBackground = true;

		/// <summary>
		/// Passes the tool name and its localized display text to the base. Name then owns every
		/// parameter and keys every statistics entry written below.
		/// </summary>
		public XtSmoothPolygonsTool()
			: base(StringLookup.Decrypt("", 63440), Resources.LocalizedText263)
		{
		}

		/// <summary>
		/// Gets or sets the smoothing algorithm.
		/// </summary>
		/// <value>
		/// The smoothing algorithm.
		/// </value>
		[XtCustomizableProperty(SmoothingAlgorithm.MappingStyle)]
		public SmoothingAlgorithm SmoothingAlgorithm
		{
			// Filled from the algorithm parameter by SaveParametersState and written back to it by
			// LoadParametersState.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the way how to handle topological errors.
		/// </summary>
		/// <value>
		/// The way how to handle topological errors.
		/// </value>
		[XtCustomizableProperty(HandlingTopologicalErrors.HandleOnlyFree, Values = new object[] { HandlingTopologicalErrors.HandleOnlyFree, HandlingTopologicalErrors.HandleAll })]
		public HandlingTopologicalErrors HandlingTopologicalErrors
		{
			// The attribute limits customization to the two listed values, with HandleOnlyFree as
			// the default, matching the parameter's default.
			get;
			set;
		}

		/// <summary>
		/// Gets the a name and a value of the field that can be used to join the output feature class with source table.
		/// </summary>
		/// <value>
		/// The ID field.
		/// </value>
		[XtCustomizableProperty]
		public XtIdField IdField
		{
			// Only SaveParametersState creates this object, so it stays null until the first save;
			// until then LoadParametersState leaves the ID field parameter untouched.
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the Level of detail at which polygons before smoothing are generalized.
		/// Not more then 500 and not less then 50.
		/// </summary>
		/// <value>
		/// The LOD.
		/// </value>
		[XtCustomizableProperty(100)]
		public int LOD
		{
			// SaveParametersState stores 0 here when the parameter is empty. Loading then puts 0
			// back into the parameter, and Execute later turns that out-of-range value into 100.
			get;
			set;
		}

		#region IXtTool Members

		/// <summary>
		/// Determines whether this instance can be executed in background.
		/// </summary>
		/// <param name="parameters">A tool parameters.</param>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			// The casts, feature class and workspace lookups can all throw; the empty catch then
			// keeps whatever value the field already held.
			try
			{
				// Is not possible to execute the tool SmoothPolygons in background mode
				// when the input geodatabase is a personal GDB.
				var inputParameter = (XtFeatureLayerParameter)parameters[XtSmoothPolygonsTool.InputFeaturesParamName];
				// A personal geodatabase input rules out background execution, whatever the output
				// location.
				if ((inputParameter.FeatureLayer.FeatureClass as IDataset).Workspace.IsPersonalGdbWorkspace())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}
				// If the parameter is not a SoldeVikGPFeatureClassParameter, as yields null, the
				// next line throws, and the earlier stored value is returned.
				var gpParameter = parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName].GpParameter as SoldeVikGPFeatureClassParameter;
				_canBeExecutedInBackground = !gpParameter.Workspace.IsPersonalGdbWorkspace();
			}
			catch
			{
			}
			return _canBeExecutedInBackground.GetValueOrDefault();
		}

		/// <summary> 
		/// Configures and returns a Collection of parameters.
		/// </summary>
		/// <returns>
		/// Returns a Collection of parameters associated with the <see cref="T:IXtTool" />.
		/// </returns>
		public override IXtParameters ConstructParameters()
		{
			// Order matters: the input must be added before the output and ID field, because their
			// dependencies look it up by name in this collection.
			var parameters = new XtParameters();

			var inputParameter = new XtFeatureLayerParameter(Name, XtSmoothPolygonsTool.InputFeaturesParamName, XtParameterType.Required, XtParameterDirection.Input);
			inputParameter.SupportedGeometryTypes = XtGeometryType.Polygon;
			parameters.Add(inputParameter);

			var outputParameter = new XtFeatureClassParameter(Name, XtSmoothPolygonsTool.OutputFeatureClassParamName, XtParameterType.Required, XtParameterDirection.Output);
			// The output schema is cloned from its dependency, the input layer. Its geometry is
			// forced to polygon and its feature type follows the first dependency.
			outputParameter.GpParameterEdit.Schema = new GPFeatureSchemaClass
			{
				CloneDependency = true,
				GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
				GeometryType = esriGeometryType.esriGeometryPolygon,
				FeatureType = esriFeatureType.esriFTSimple,
				FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency
			};
			// Binding the output to the input lets the schema cloning and default output naming in
			// UpdateParameters follow the chosen layer.
			outputParameter.AddDependency(parameters[XtSmoothPolygonsTool.InputFeaturesParamName], false);
			parameters.Add(outputParameter);

			parameters.Add(new XtEnumValueParameter<SmoothingAlgorithm>(Name, XtSmoothPolygonsTool.SmoothAlgorithmParamName, XtParameterType.Required, XtParameterDirection.Input, null) { Value = SmoothingAlgorithm.MappingStyle });

			// The filter accepts only enum values not greater than HandleOnlyFree, so the
			// parameter can offer nothing above it.
			parameters.Add(new XtEnumValueParameter<HandlingTopologicalErrors>(Name, XtSmoothPolygonsTool.HandlingErrorsParamName, XtParameterType.Required, XtParameterDirection.Input, x => x <= HandlingTopologicalErrors.HandleOnlyFree)
			{ Value = HandlingTopologicalErrors.HandleOnlyFree });

			// The 50–500 range and the 100 default are also hard-coded in
			// ValidateParameterInternal and Execute, so change all three together.
			var lodParameter = new XtIntValueParameter(Name, XtSmoothPolygonsTool.LevelOfDetailParamName, XtParameterType.Optional, XtParameterDirection.Input) { Minimum = 50, Maximum = 500, Value = 100 };
			parameters.Add(lodParameter);

			// Depends on both input and output, so it is refreshed when either changes;
			// SetupSchemaAdditionalFields uses it to extend the output schema.
			var idFieldParameter = new XtStringValueParameter(Name, XtSmoothPolygonsTool.IdFieldParamName, XtParameterType.Optional, XtParameterDirection.Input, null);
			idFieldParameter.AddDependency(parameters[XtSmoothPolygonsTool.InputFeaturesParamName], false);
			idFieldParameter.AddDependency(outputParameter, false);
			parameters.Add(idFieldParameter);

			return parameters;
		}

		/// <summary>
		/// Updates the tool parameters.
		/// </summary>
		/// <param name="parameters">The list of tool parameters.</param>
		/// <param name="gpEnvManager">The geoprocessing environment manager.</param>
		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			// The base update runs first; the tool-specific adjustments below act on its result.
			base.UpdateParameters(parameters, gpEnvManager);

			// Without an environment manager a null object reference is passed, and the default
			// output name is still derived from the input layer.
			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager != null ? gpEnvManager.AoRef : null, this.Name, parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName], parameters[XtSmoothPolygonsTool.InputFeaturesParamName], false, false, false);

			XtGpUtilities.UpdateOutputFileExtension(parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName], XtDatasetType.PolygonFeatureClass);
			var algorithm = ((XtEnumValueParameter<SmoothingAlgorithm>)parameters[XtSmoothPolygonsTool.SmoothAlgorithmParamName]).Value;
			// Level of detail applies only to MappingStyle, so the parameter is disabled for other
			// algorithms, and validation skips it when disabled.
			parameters[XtSmoothPolygonsTool.LevelOfDetailParamName].Enabled = algorithm == SmoothingAlgorithm.MappingStyle;

			// Adds the chosen ID field to the output schema, so the output carries a field for
			// joining back to the source.
			XtGpUtilities.SetupSchemaAdditionalFields(parameters[XtSmoothPolygonsTool.InputFeaturesParamName], parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName], parameters[XtSmoothPolygonsTool.IdFieldParamName]);
		}

		/// <summary>
		/// Validates the tool parameter.
		/// </summary>
		/// <param name="result">The result of the validation.</param>
		/// <param name="param">The parameter.</param>
		/// <param name="parameters">All parameters.</param>
		/// <param name="gpEnvManager">The geoprocessing environment.</param>
		/// <param name="invokedFromGpTool">indicates if the validation was invoked from the geoprocessing framework.</param>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			// Each case checks one parameter. Parameters without a case return the incoming result
			// unchanged.
			switch (param.Name)
			{
				case XtSmoothPolygonsTool.InputFeaturesParamName:
					XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
					break;

				case XtSmoothPolygonsTool.OutputFeatureClassParamName:
					// Rejects an output that resolves to the same dataset as the input.
					if (XtGpUtilities.ValidateInputNotOutput(parameters[XtSmoothPolygonsTool.InputFeaturesParamName], parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName]) == false)
					{
						result.AddError(Resources.LocalizedText209, XtErrorType.ValueIsNotValueOfType);
					}

					var outputParameter = param as IXtDataSourceParameter;
					XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, outputParameter);

					// The existence notice is given only outside the geoprocessing framework,
					// using the runner's global overwrite setting.
					if (!invokedFromGpTool)
					{
						XtParameterValidator.NotifyIfDatasetExists(result, outputParameter, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
					}

					break;
				case XtSmoothPolygonsTool.IdFieldParamName:
					// Checks the ID field name against the input and output fields. The error text
					// from that check is passed directly to the result.
					var nameResult = XtGpUtilities.ValidateFieldName(parameters[XtSmoothPolygonsTool.InputFeaturesParamName], parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName], param, null, true, true);
					result.AddError(nameResult.Error, XtErrorType.ValueIsNotValueOfType);
					break;
				case XtSmoothPolygonsTool.LevelOfDetailParamName:
					// For algorithms other than MappingStyle the level of detail is ignored, so no
					// range check is done.
					if (((XtEnumValueParameter<SmoothingAlgorithm>)parameters[XtSmoothPolygonsTool.SmoothAlgorithmParamName]).Value != SmoothingAlgorithm.MappingStyle)
					{
						break;
					}

					var lodParameter = (XtIntValueParameter)parameters[XtSmoothPolygonsTool.LevelOfDetailParamName];
					// A disabled parameter returns a fresh success result, dropping anything
					// already added to the incoming result.
					if (lodParameter.Enabled == false)
					{
						return XtValidationResultUtils.Success();
					}

					// From the geoprocessing framework an empty value is an error. Interactively
					// it passes, and Execute then uses 100. The bounds are inclusive: 50 and 500
					// pass, while 49 and 501 fail.
					if (invokedFromGpTool)
					{
						var currentValue = lodParameter.Value;
						if (currentValue == null)
						{
							result.AddError(string.Format(Resources.LocalizedText4710, 50, 500), XtErrorType.ValueIsNotValueOfType);
							break;
						}

						currentValue = lodParameter.Value;
						var value = currentValue.Value;
						if (value > 500d)
						{
							result.AddError(string.Format(Resources.LocalizedText4710, 50, 500), XtErrorType.ValueIsNotValueOfType);
						}
						else if (value < 50d)
						{
							result.AddError(string.Format(Resources.LocalizedText4710, 50, 500), XtErrorType.ValueIsNotValueOfType);
						}
					}
					else
					{
						var currentValue = lodParameter.Value;
						if (currentValue == null)
						{
							break;
						}

						currentValue = lodParameter.Value;
						var value = currentValue.Value;
						if (value > 500d)
						{
							result.AddError(string.Format(Resources.LocalizedText4710, 50, 500), XtErrorType.ValueIsNotValueOfType);
						}
						else if (value < 50d)
						{
							result.AddError(string.Format(Resources.LocalizedText4710, 50, 500), XtErrorType.ValueIsNotValueOfType);
						}
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Synchronously executes the tool.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="tracker">The tracker.</param>
		/// <param name="gpEnvManager">The geoprocessing environment manager.</param>
		/// <param name="gpMessages">The geoprocessing messages.</param>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			// Inputs
			var inputParameter = (XtFeatureLayerParameter)parameters[XtSmoothPolygonsTool.InputFeaturesParamName];
			var inputFeatureLayer = inputParameter.FeatureLayer;
			// Selected features are used only when the environment allows it and the layer
			// actually has a selection; otherwise all features are smoothed.
			var useSelectedFeatures = inputParameter.CanUseSelectedObjects(gpEnvManager) && inputParameter.HasSelectedObjects;
			var outputParameter = (XtFeatureClassParameter)parameters[XtSmoothPolygonsTool.OutputFeatureClassParamName];
			var gpParameter = outputParameter.GpParameter;
			// Usage statistics are written for the input layer, its feature count
			// (selection-aware) and the output class before any work starts.
			ParameterStatistics.WriteFeatureLayerInput(inputParameter, this.Name);
			ParameterStatistics.WriteFeatureLayerInputCount(inputParameter, this.Name, useSelectedFeatures);
			ParameterStatistics.WriteFeatureClassInput(outputParameter, this.Name);
			// Targets
			var sa = (XtEnumValueParameter<SmoothingAlgorithm>)parameters[XtSmoothPolygonsTool.SmoothAlgorithmParamName];
			var algorithm = sa.Value;
			ParameterStatistics.WriteEnumValue(sa, this.Name, StatisticsPropertyType.Algorithm);
			var he = (XtEnumValueParameter<HandlingTopologicalErrors>)parameters[XtSmoothPolygonsTool.HandlingErrorsParamName];
			var handlingErrors = he.Value;
			ParameterStatistics.WriteEnumValue(he, this.Name, StatisticsPropertyType.HandlingTopologicalErrors);
			var lodParameter = (XtIntValueParameter)parameters[XtSmoothPolygonsTool.LevelOfDetailParamName];
			// An empty value becomes 100, and any value outside 50–500 is also replaced by 100.
			// For example, 600 or a saved 0 both run with 100.
			var lod = Convert.ToInt32(lodParameter.Value.GetValueOrDefault(100));
			if ((lod < 50) || (lod > 500))
			{
				lod = 100;
			}
			if (algorithm == SmoothingAlgorithm.MappingStyle)
			{
				// The level of detail is recorded only for MappingStyle, relative to the default
				// of 100, because other algorithms ignore it.
				ParameterStatistics.WriteValuePosition(this.Name, lod, 100d, StatisticsPropertyType.LevelOfDetail);
			}
			var idFieldName = ((XtStringValueParameter)parameters[XtSmoothPolygonsTool.IdFieldParamName]).Value;
			// When the environment marks the ID field to be skipped, the name is cleared, so the
			// executor adds no join field.
			if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, StringLookup.Decrypt("", 57363), XtSmoothPolygonsTool.IdFieldParamName))
			{
				idFieldName = string.Empty;
			}
			// Records whether a join field will be added, judged by a non-empty field name.
			StatisticsRegistry.SetValue(this.Name, StatisticsPropertyType.AddInputIdField, !string.IsNullOrEmpty(idFieldName));

			// Handle overwrite
			var gpValue = gpParameter.GpParameter.Value;
			// Without an environment manager, overwriting is assumed allowed. If the existing
			// dataset cannot be replaced, an error is reported and the tool stops before the
			// executor runs.
			if (!XtGpUtilities.OverwriteDataset(gpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
			{
				this.ReportErrorMessage(String.Format(Resources.LocalizedString334, outputParameter.ValueAsText), gpMessages);
				return;
			}

			// Execute engine
			var executor = new SmoothPolygonsExecutor
			{
				InputFeatureLayer = inputFeatureLayer,
				UseSelectedFeatures = useSelectedFeatures,
				OutputFeatureClassName = gpParameter.FeatureClassName,
				OutputStorage = gpParameter.FeatureDataset ?? (object)gpParameter.Workspace,
				Algorithm = algorithm,
				HandlingErrors = handlingErrors,
				LevelOfDetail = lod,
				IdFieldName = idFieldName
			};
			// The output goes into the feature dataset when one is set, otherwise directly into
			// the workspace. Cancellation is checked through the tracker's TrackCancel.
			executor.Execute(tracker.TrackCancel, gpMessages);
		}

		/// <summary>
		/// Saves the tool settings to the state manager.
		/// </summary>
		/// <param name="parameters">The collection of parameters.</param>
		public override void SaveParametersState(IXtParameters parameters)
		{
			// The base state is saved first, then this tool's values are copied into the
			// customizable properties.
			base.SaveParametersState(parameters);
			var SimplificationAlgorithmParameter = (XtEnumValueParameter<SmoothingAlgorithm>)parameters[XtSmoothPolygonsTool.SmoothAlgorithmParamName];
			var LodParameter = (XtIntValueParameter)parameters[XtSmoothPolygonsTool.LevelOfDetailParamName];
			var HandlingTopologicalErrorsParameter = (XtEnumValueParameter<HandlingTopologicalErrors>)parameters[XtSmoothPolygonsTool.HandlingErrorsParamName];
			var IdFieldParameter = (XtStringValueParameter)parameters[XtSmoothPolygonsTool.IdFieldParamName];
			this.SmoothingAlgorithm = SimplificationAlgorithmParameter.Value;
			// GetValueOrDefault with no argument turns an empty level of detail into 0, not the
			// default 100.
			this.LOD = Convert.ToInt32(LodParameter.Value.GetValueOrDefault());
			this.HandlingTopologicalErrors = HandlingTopologicalErrorsParameter.Value;
			// IdField is created lazily, so one instance is reused across saves and only its Add
			// flag and name change.
			if (this.IdField == null)
			{
				this.IdField = new XtIdField();
			}
			this.IdField.Add = IdFieldParameter.AddField;
			this.IdField.FieldName = IdFieldParameter.Value;
		}

		/// <summary>
		/// Loads the tool settings from the state manager.
		/// </summary>
		/// <param name="parameters">The collection of parameters.</param>
		public override void LoadParametersState(IXtParameters parameters)
		{
			// Reverses SaveParametersState: the stored property values are pushed back into the
			// matching parameters.
			base.LoadParametersState(parameters);
			var SimplificationAlgorithmParameter = (XtEnumValueParameter<SmoothingAlgorithm>)parameters[XtSmoothPolygonsTool.SmoothAlgorithmParamName];
			SimplificationAlgorithmParameter.Value = this.SmoothingAlgorithm;
			var HandlingTopologicalErrorsParameter = (XtEnumValueParameter<HandlingTopologicalErrors>)parameters[XtSmoothPolygonsTool.HandlingErrorsParamName];
			HandlingTopologicalErrorsParameter.Value = this.HandlingTopologicalErrors;
			var LodParameter = (XtIntValueParameter)parameters[XtSmoothPolygonsTool.LevelOfDetailParamName];
			// The stored value is assigned as is, even 0 or an out-of-range value. Validation and
			// Execute deal with it later.
			LodParameter.Value = this.LOD;
			// Without a saved IdField, the ID field parameter keeps its constructed state.
			if (IdField != null)
			{
				var idFieldParameter = (XtStringValueParameter)parameters[XtSmoothPolygonsTool.IdFieldParamName];
				idFieldParameter.AddField = IdField.Add;
				idFieldParameter.Value = IdField.FieldName;
			}
		}

		#endregion IXtTool Members

		#region Param Names

		/// <summary>
		/// These names are the only keys used to find parameters, so renaming one affects
		/// construction, updates, validation, execution and state handling at once.
		/// </summary>
		public const string InputFeaturesParamName = "in_features";
		public const string OutputFeatureClassParamName = "out_feature_class";
		public const string SmoothAlgorithmParamName = "smooth_alg";
		public const string HandlingErrorsParamName = "handling_errors";
		public const string LevelOfDetailParamName = "level_of_detail";
		public const string IdFieldParamName = "id_field_name";

		#endregion Param Names

		private const string PointFeatureClassSuffix = "_Point";

	}
}
