/*
 * A geoprocessing tool that takes a polygon feature layer, an output feature class and an optional
 * ID field name, checks them, and passes them to SplitOverlappingPolygonsExecutor.
 * ConstructParameters wires the three parameters so the output and ID field depend on the input.
 * UpdateParameters fills a default output and its schema fields, and ValidateParameterInternal
 * checks each parameter by name. Execute reads the values, writes statistics, then runs the
 * executor. SaveParametersState and LoadParametersState copy the ID field choice between the
 * string parameter and the IdField property.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Tools
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public sealed class XtSplitOverlappingPolygonsTool : XtBaseTool
	{
		/// <summary>
		/// Assigned to the input parameter's SupportedGeometryTypes, so only polygon layers are
		/// accepted as input.
		/// </summary>
		internal const XtGeometryType InputFeaturesGeometryTypes = XtGeometryType.Polygon;

		public static class ParameterNames
		{
			public const string InputFeatures = "in_features";
			public const string OutputFeatures = "out_feature_class";
			public const string IdFieldName = "id_field_name";
		}

		public XtSplitOverlappingPolygonsTool()
			: base("SplitOverlappingPolygons", Resources.LocalizedText263)
		{ }

		/// <summary>
		/// Kept between calls: when a check throws, the catch below leaves this unchanged, so the
		/// method returns the result of the last call that succeeded, or true if none has.
		/// </summary>
		private bool? _canBeExecutedInBackground = true;
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			try
			{
				// The checks run in a fixed order and the first match decides. An edit in progress
				// or a personal geodatabase input always blocks background execution, before the
				// flag or the output are looked at.
				if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				var inputFc = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
				if (WorkspaceExtensions.IsPersonalGdbWorkspace((inputFc.FeatureLayer.FeatureClass as IDataset).Workspace))
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
				{
					_canBeExecutedInBackground = true;
					return _canBeExecutedInBackground.Value;
				}

				var outputFc = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
				var outputWorkspace = outputFc.Workspace;
				// Reached only when the flag is set. An output with no workspace yet counts as
				// allowed, so a tool whose output is not chosen can still run in the background.
				_canBeExecutedInBackground = outputWorkspace == null || !outputWorkspace.IsPersonalGeodatabase();
			}
			catch { }

			return _canBeExecutedInBackground.GetValueOrDefault();
		}

		[XtCustomizableProperty(IsHidden = true)]
		public bool FillInHoles
		{
			get;
			private set;
		}

		[XtCustomizableProperty(IsHidden = true)]
		public XtIdField IdField
		{
			get;
			private set;
		}

		public override IXtParameters ConstructParameters()
		{
			var inputFc = new XtFeatureLayerParameter(Name, ParameterNames.InputFeatures, XtParameterType.Required, XtParameterDirection.Input)
			{ 
				SupportedGeometryTypes = InputFeaturesGeometryTypes,
			};
			var outputFc = new XtFeatureClassParameter(Name, ParameterNames.OutputFeatures, XtParameterType.Required, XtParameterDirection.Output);
			// The output is always a simple polygon feature class. Its fields come from the first
			// dependency's ObjectID fields only, so the input must be added as that dependency.
			outputFc.GpParameterEdit.Schema = new GPFeatureSchemaClass() 
				{ 
					CloneDependency		= true, 
					GeometryType		= esriGeometryType.esriGeometryPolygon, 
					GeometryTypeRule	= esriGPSchemaGeometryType.esriGPSchemaGeometryMax,
					FeatureType			= esriFeatureType.esriFTSimple,
					FeatureTypeRule		= esriGPSchemaFeatureType.esriGPSchemaFeatureFirstDependency,
					FieldsRule			= esriGPSchemaFieldsType.esriGPSchemaFieldsFirstDependencyFIDsOnly 
				};
			var idFieldName = new XtStringValueParameter(Name, ParameterNames.IdFieldName, XtParameterType.Optional, XtParameterDirection.Input);
			// Dependency order matters: the input is added to the output before anything else,
			// which makes it the output's first dependency for the schema rules above. The ID
			// field depends on both input and output.
			idFieldName.AddDependency(inputFc);
			outputFc.AddDependency(inputFc);
			idFieldName.AddDependency(outputFc);

			return new XtParameters { inputFc, outputFc, idFieldName };
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			var fromFeatures = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
			var toFeatures = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];

			// Runs after the base update, so the default output name and schema fields are
			// refreshed each time the input changes.
			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, toFeatures, fromFeatures, false, false, false);
			XtGpUtilities.UpdateOutputFileExtension(toFeatures);
			XtGpUtilities.SetupSchemaAdditionalFields(parameters[ParameterNames.InputFeatures], parameters[ParameterNames.OutputFeatures], parameters[ParameterNames.IdFieldName]);
		}

		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			switch (param.Name)
			{
				case ParameterNames.InputFeatures:
					XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
					break;
				case ParameterNames.OutputFeatures:
					// Adds an error when the output refers to the same data as the input.
					if (!XtGpUtilities.ValidateInputNotOutput(parameters[ParameterNames.InputFeatures], param))
						result.AddError(Resources.LocalizedText209);

					IXtDataSourceParameter dsParam = param as IXtDataSourceParameter;
					XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dsParam);
					// The existence notice is skipped when called from the geoprocessing tool, and
					// otherwise follows the runner's overwrite setting.
					if (!invokedFromGpTool)
						XtParameterValidator.NotifyIfDatasetExists(result, dsParam, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
					break;
				case ParameterNames.IdFieldName:
					XtGpUtilities.FieldValidationResult idFieldValidationResult =
						XtGpUtilities.ValidateFieldName(parameters[ParameterNames.InputFeatures], parameters[ParameterNames.OutputFeatures], param);
					result.AddError(idFieldValidationResult.Error);
					break;
			}

			return result;
		}

		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			//// Get the input parameters from the tool parameter list.
			var inputFcParam = (XtFeatureLayerParameter)parameters[ParameterNames.InputFeatures];
			IFeatureLayer inputFeatureLayer = inputFcParam.Layer.OriginalObject as IFeatureLayer;
			// Selected features are used only when the environment allows it and the layer
			// actually has a selection. Otherwise the whole layer is processed.
			bool useSelected = inputFcParam.CanUseSelectedObjects(gpEnvManager) && inputFcParam.HasSelectedObjects;

			//// Get the output parameters
			var outputFcParam = (XtFeatureClassParameter)parameters[ParameterNames.OutputFeatures];
			var gpFeatureClass = outputFcParam.GpParameter;
			// A feature dataset takes priority over the workspace. The cast to object lets either
			// one be stored in OutputStorage.
			var outputStorage = gpFeatureClass.FeatureDataset ?? (object)gpFeatureClass.Workspace;

			var outputFcName = gpFeatureClass.FeatureClassName;

			var strParam = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
			string idFieldName = strParam.ValueAsText;
			// The ID field is added only when the environment skip status compares equal to false
			// and the name is not blank. For example, a name of "  " gives false even when
			// skipping is off.
			bool addIdField = XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, nameof(XtStringValueParameter), ParameterNames.IdFieldName) == false && !string.IsNullOrWhiteSpace(idFieldName);

			//// Create an instance of the model and invoke it
			SplitOverlappingPolygonsExecutor execute = new SplitOverlappingPolygonsExecutor()
			{
				InputFeatureLayer = inputFeatureLayer,
				UseSelectedFeatures = useSelected,
				OutputStorage = outputStorage,
				OutputFeatureClassName = outputFcName,
				AddIdField = addIdField,
				IdFieldName = idFieldName,
			};

			// Statistics are written before the executor runs, so they are recorded even if
			// execution throws.
			global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

			global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(inputFcParam, Name);
			global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(inputFcParam, Name, useSelected);
			global::IxdaVan.ParameterStatistics.WriteFeatureClassInput(outputFcParam, Name);

			// A null tracker passes a null cancel tracker, so the run cannot be cancelled.
			execute.Execute(tracker?.TrackCancel);

			if (gpMessages != null)
			{
				// This warning is added only after a successful run, only when messages are
				// supplied, and only when the input class has no Z values.
				if (!FeatureClassUtils.GetHasZ(inputFeatureLayer.FeatureClass))
					gpMessages.AddWarning(Resources.LocalizedString325);
			}
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			base.LoadParametersState(parameters);

			// Parameter values are overwritten only when saved ID field settings exist. Otherwise
			// the base state is left unchanged.
			if (IdField != null)
			{
				var idField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
				idField.AddField = IdField.Add;
				idField.Value = IdField.FieldName;
			}
		}

		public override void SaveParametersState(IXtParameters parameters)
		{
			base.SaveParametersState(parameters);

			// Created on first save so the assignments below always have a target.
			if (IdField == null)
				IdField = new XtIdField();

			var idField = (XtStringValueParameter)parameters[ParameterNames.IdFieldName];
			IdField.FieldName = idField.Value;
			IdField.Add = idField.AddField;
		}
	}
}
