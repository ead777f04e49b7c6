/*
 * Provides a geoprocessing tool that fills an angle field on point features from a baseline line
 * layer and then sets the point layer's renderer to rotate symbols by that field.
 * ConstructParameters builds seven parameters that are looked up by name everywhere else.
 * ValidateParameterInternal dispatches each parameter to its own checks, and UpdateParameters
 * derives the default output and its schema. Execute reads the values, converts the buffer, runs
 * FeatureLabelCalculator and then ApplyRotationStyle. SaveParametersState and LoadParametersState
 * copy values between the parameters and the customizable properties so they persist between runs.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.RotatePointSymbols
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	internal sealed class XtRotatePointSymbolsTool : XtBaseTool
	{
		#region Names

		public const string ToolNameToGenerateDefaultPath = "RotatePointSymbols";
		/// <summary>
		/// These names are the keys used both to index the parameter collection and to match cases
		/// in the ValidateParameterInternal switch, so renaming one changes both lookups.
		/// </summary>
		public const string InputFeaturesParamName = "in_features";
		public const string BaselineFeatures = "in_baseline";
		public const string OutputFeaturesParamName = "out_feature_class";
		public const string RotationStyleParamName = "rotation_style";
		public const string BufferParamName = "buffer";
		public const string AngleFieldParamName = "angle_field_name";
		public const string AngleCorrectionParamName = "angle_correction";
		#endregion

		#region Fields
		/// <summary>
		/// Cached answer kept across calls to CanBeExecutedInBackground and returned from its catch
		/// block; it starts as true and is only ever set to true or false, so it is never null.
		/// </summary>
		private bool? _canBeExecutedInBackground = true;
		#endregion

		#region Constructors

		public XtRotatePointSymbolsTool()
			: base("Point symbol TransformTextOptions", Resources.LocalizedText263)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Stays null until the first SaveParametersState, and while it is null LoadParametersState
		/// leaves the buffer parameter untouched.
		/// </summary>
		[XtCustomizableProperty(null, IsHidden = true)]
		public BufferConfig Buffer { get; set; }

		[XtCustomizableProperty("Angle", IsHidden = true)]
		public string AngleFieldName { get; set; }

		[XtCustomizableProperty(RotationStyle.Geographic, IsHidden = true)]
		public RotationStyle RotationStyle { get; set; }

		[XtCustomizableProperty(0, IsHidden = true)]
		public double AngleCorretion { get; set; }

		#endregion

		#region Tool Option Methods
		/// <summary>
		/// Returns false while an edit is in progress or when the input lives in a personal
		/// geodatabase or a shapefile workspace. Otherwise the cache is reset to true only when
		/// IsFlagNotSet returns true, and in any other case the previous answer is kept. Any
		/// exception, such as a failed cast of the input parameter, returns the cached value.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			try
			{
				if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				var dataset = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]).FeatureLayer.FeatureClass as ESRI.ArcGIS.Geodatabase.IDataset;
				var workspace = dataset.Workspace;
				if (workspace.IsPersonalGdbWorkspace() || workspace.IsShapefileWorkspace())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				if (global::IxdaVan.NullableFlagChecks.IsFlagNotSet())
					_canBeExecutedInBackground = true;

				return _canBeExecutedInBackground.Value;
			}
			catch
			{
				return _canBeExecutedInBackground.GetValueOrDefault();
			}
		}
		#endregion

		#region Parameters Methods

		public override IXtParameters ConstructParameters()
		{
			// Input features
			var featuresParam = new XtFeatureLayerParameter(Name, InputFeaturesParamName,
																	  XtParameterType.Required, XtParameterDirection.Input)
			{
				SupportedGeometryTypes = XtGeometryType.Point
			};

			var baselineFeaturesParam = new XtFeatureLayerParameter(Name, BaselineFeatures, XtParameterType.Required, XtParameterDirection.Input)
			{
				SupportedGeometryTypes = XtGeometryType.Line | XtGeometryType.Polyline
			};

			var outputFeaturesParam = new XtFeatureLayerParameter(Name, OutputFeaturesParamName, XtParameterType.Output, XtParameterDirection.Output);
			// CloneDependency makes the output schema derive from the dependency added next, the
			// input features.
			outputFeaturesParam.GpParameterEdit.Schema = new ESRI.ArcGIS.Geoprocessing.GPFeatureSchemaClass
			{
				CloneDependency = true
			};
			outputFeaturesParam.AddDependency(featuresParam);

			var rotationStyle = new XtEnumValueParameter<RotationStyle>(Name, RotationStyleParamName, XtParameterType.Required,
																					XtParameterDirection.Input)
			{
				Value = RotationStyle.Geographic,
			};

			var bufferParam = new XtLengthValueParameter(Name, BufferParamName, XtParameterType.Optional, XtParameterDirection.Input)
			{
				Minimum = 0
			};

			// Defaults to "ANGLE" and depends on both the input and the output, so it is tied to
			// changes in either.
			var angleField = new XtStringValueParameter(Name, AngleFieldParamName, XtParameterType.Required, XtParameterDirection.Input, null)
			{
				ValueAsText = @"ANGLE"
			};
			angleField.AddDependency(featuresParam);
			angleField.AddDependency(outputFeaturesParam);

			// The same plus or minus 360 range is checked again in ValidateAngleCorrection.
			var angleCorrection = new XtDoubleValueParameter(Name, AngleCorrectionParamName, XtParameterType.Optional, XtParameterDirection.Input)
			{
				Value = 0,
				Minimum = -360, Maximum = 360
			};

			return new XtParameters
			{
				featuresParam,
				baselineFeaturesParam,
				angleField,
				rotationStyle,
				bufferParam,
				angleCorrection,
				outputFeaturesParam,
			};
		}

		/// <summary>
		/// Parameters whose names match no case get no messages, and the same result object is
		/// returned in every case.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null,
			bool invokedFromGpTool = false)
		{
			switch (param.Name)
			{
				// Valida if the features param is not readonly, if the features are locked or if the table in the workspace can be edited
				case InputFeaturesParamName:
					// When neither a table nor a workspace can be resolved, the input gets no edit
					// checks at all.
					var table = XtCalculateGeometryTool.GetTableOrWorkspace((XtFeatureLayerParameter)param);
					if (table == null)
						break;

					// ReSharper disable once InvertIf
					if (table.IsReadOnly())
						result.AddError(Resources.ResourceText083, XtErrorType.Undefined);
					else if (table.IsBeingEdited())
						result.AddError(Resources.LocalizedText045, XtErrorType.Undefined);
					else if (table.HasMultipleLocks())
						result.AddError(Resources.LocalizedText489, XtErrorType.Undefined);
					else
					{
						// If the table's edit state couldn't be determined use the workspace to determine if the table can be edited.
						var workspace = (table as ESRI.ArcGIS.Geodatabase.IWorkspace) ?? table.Workspace;
						// The can-edit and can-add-field checks run independently, so both errors
						// can appear together. Exceptions are swallowed, and a TryGet that returns
						// false adds nothing, so an undeterminable state never blocks the tool.
						try
						{
							bool canEdit;
							if (workspace.TryGetCanEdit(out canEdit))
							{
								if (!canEdit)
								{
									result.AddError(Resources.LocalizedString246, XtErrorType.Undefined);
								}
							}
						}
						catch
						{
						}

						// If the table's edit state couldn't be determined use the workspace to determine if new fields can be added.
						try
						{
							bool canAddField;
							if (workspace.TryGetCanAddField(out canAddField))
							{
								if (!canAddField)
								{
									result.AddError(Resources.LocalizedString256, XtErrorType.Undefined);
								}
							}
						}
						catch
						{
						}
					}
					break;

				case BaselineFeatures:
					// An empty baseline layer only produces a warning, not an error.
					XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
					break;

				case BufferParamName:
					ValidateBuffer(result, param);
					break;
				case AngleFieldParamName:
					ValidateAngleFieldName(result, param, parameters);
					break;
				case AngleCorrectionParamName:
					ValidateAngleCorrection(result, param);
					break;
			}
			return result;
		}

		/// <summary>
		/// The base update runs first, then the default output path and extension are derived from
		/// the input before the schema is adjusted.
		/// </summary>
		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			var featuresParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
			var outpuFeatures = (XtFeatureLayerParameter)parameters[OutputFeaturesParamName];


			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name,
					outpuFeatures, featuresParam,
					generateFileGdb: false, forceExtension: false);

			outpuFeatures.UpdateOutputFileExtension(XtDatasetType.AnyWorkspace);

			XtGpUtilities.SetupSchemaAdditionalFields(parameters[InputFeaturesParamName], parameters[OutputFeaturesParamName], parameters[AngleFieldParamName]);

			// we're not cloning fields, but might add one with the angle for every point
			var newFields = ((XtStringValueParameter)parameters[AngleFieldParamName]);

			// Assigned after SetupSchemaAdditionalFields, so this single Float field named by the
			// angle parameter is the last value this method gives AdditionalFields. It is set only
			// when the output schema is a feature schema and the angle name is not empty.
			if (outpuFeatures.GpParameter3.Schema is ESRI.ArcGIS.Geoprocessing.IGPFeatureSchema schema && !newFields.IsEmpty)
			{
				var fields = XtAoFactory.Instance.ConstructXtFields();
				fields.Add(XtAoFactory.Instance.ConstructXtField(newFields.Value, XtFieldType.Float));

				schema.AdditionalFields = fields.Bridge.OriginalObject as ESRI.ArcGIS.Geodatabase.IFields;
			}
		}
		#endregion

		#region Executing Methods
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
			XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
		{
			var featuresParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
			var featureLayer = featuresParam.Layer?.OriginalObject as IFeatureLayer;
			// The selection is used only when the environment allows selected objects and the
			// layer actually has a selection; otherwise all features are processed. The baseline
			// flag below follows the same rule.
			var targetFeaturesSelected = featuresParam.CanUseSelectedObjects(gpEnvManager) && featureLayer != null && featureLayer.HasSelection();

			var baselineParam = (XtFeatureLayerParameter)parameters[BaselineFeatures];
			var baselineLayer = baselineParam.Layer?.OriginalObject as IFeatureLayer;
			var baselineSelected = baselineParam.CanUseSelectedObjects(gpEnvManager) && baselineLayer != null && baselineLayer.HasSelection();

			var angleField = (XtStringValueParameter)parameters[AngleFieldParamName];
			var rotationStyle = (XtEnumValueParameter<RotationStyle>)parameters[RotationStyleParamName];

			var spatialReference = (featureLayer.FeatureClass as ESRI.ArcGIS.Geodatabase.IGeoDataset).SpatialReference;
			var bufferUnit = (XtLengthValueParameter) parameters[BufferParamName];

			// A null length is passed on as null. A value is converted with ConvertUnits from the
			// parameter's units using the input feature class's spatial reference.
			double? bufferLength = bufferUnit.Length.HasValue
				? bufferUnit.Length.Value.ConvertUnits(bufferUnit.Units, spatialReference)
				: bufferUnit.Length;
			var correction = ((XtDoubleValueParameter)parameters[AngleCorrectionParamName]).Value.GetValueOrDefault();
			var supportsExpressionIndexes = true;

			var featureClass = featureLayer.FeatureClass;
			// LoadOnlyMode is turned off when the feature class takes part in any relationship
			// class, or when it is a dimension feature class in a file geodatabase.
			if (featureClass.get_RelationshipClasses(ESRI.ArcGIS.Geodatabase.esriRelRole.esriRelRoleAny).AsEnumerable().Any()
				|| (featureClass.FeatureType == ESRI.ArcGIS.Geodatabase.esriFeatureType.esriFTDimension && ((ESRI.ArcGIS.Geodatabase.IDataset)featureClass).Workspace.IsFileGdbWorkspace()))
			{
				supportsExpressionIndexes = false;
			}

			// Run gets the cancel tracker when one was supplied and null otherwise.
			new global::IxdaVan.FeatureLabelCalculator((IAttributeTable)featuresParam.Layer.OriginalObject, baselineParam.Layer.OriginalObject as IFeatureLayer, angleField.Value, bufferLength, correction,
				rotationStyle.Value, targetFeaturesSelected, baselineSelected)
			{
				LoadOnlyMode = supportsExpressionIndexes
			}.Run(tracker?.TrackCancel, null);


			// Apply rotation style
			ApplyRotationStyle(featureLayer, rotationStyle.Value, angleField.Value);
		}

		/// <summary>
		/// Sets <paramref name="featureLayer"/> rotation style to <paramref name="rotationStyle"/> and assigns <paramref name="rotationField"/>
		/// as the field holding the rotation angle.
		/// </summary>
		private void ApplyRotationStyle(IFeatureLayer featureLayer, RotationStyle rotationStyle, string rotationField)
		{
			// Every exception is logged and not rethrown, so Execute finishes even if the renderer
			// cannot be updated.
			try
			{
				var geoFeatureLayer = (IGeoFeatureLayer)featureLayer;
				IRotationRenderer rotationRenderer = null;

				try
				{
					// The renderer is copied rather than changed in place, and the copy replaces
					// it; the persist-stream copy is used only when cloning throws.
					rotationRenderer = ((IClone)geoFeatureLayer.Renderer).Clone() as IRotationRenderer;
				}
				catch
				{
					// Cloning didn't work. Using the slow alternative.
					rotationRenderer = global::IxdaVan.ArcGisExtensions.CopyPersistStream((IPersistStream)geoFeatureLayer.Renderer) as IRotationRenderer;
				}

				// A renderer that does not implement IRotationRenderer yields null from the cast
				// and is only logged.
				if (rotationRenderer != null)
				{
					rotationRenderer.RotationField = rotationField;
					// Geographic maps to geographic rotation and any other RotationStyle value
					// maps to arithmetic rotation.
					rotationRenderer.RotationType = (rotationStyle == RotationStyle.Geographic) ? esriSymbolRotationType.esriRotateSymbolGeographic : esriSymbolRotationType.esriRotateSymbolArithmetic;
					geoFeatureLayer.Renderer = (IFeatureRenderer)rotationRenderer;
					Logger.Info("Rotation style and field of the target layer have been updated.");
				}
				else
				{
					Logger.Error("Unable to find rotation renderer.");
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Unable to change rotation style and field of the features in the target layer.");
			}
		}
		#endregion

		#region ValidateParameterInternal Helpers
		private static void ValidateBuffer(IXtValidationResult result, IXtParameter param)
		{
			var bufferParam = (XtLengthValueParameter)param;

			// An empty text, an empty parameter or a missing value skips validation, so an unset
			// optional buffer is accepted.
			if (bufferParam == null || string.IsNullOrEmpty(bufferParam.ValueAsText) || bufferParam.IsEmpty || !bufferParam.Value.HasValue)
				return;

			var value = bufferParam.Value;

			// For example, -2 reports the negative-value error, 0 passes, and a value above
			// Maximum reports the second error.
			switch (value)
			{
				case var n when n < 0:
					result.AddError(Resources.LocalizedString032, XtErrorType.Undefined);
					break;
				case var num when num > bufferParam.Maximum:
					result.AddError(Resources.LocalizedString052, XtErrorType.Undefined);
					break;
			}
		}

		private static void ValidateAngleCorrection(IXtValidationResult result, IXtParameter param)
		{
			var correctionParam = (XtDoubleValueParameter) param;

			if (correctionParam == null || correctionParam.IsEmpty || !correctionParam.Value.HasValue)
				return;

			var value = correctionParam.Value;
			// A zero correction is skipped early. Otherwise only magnitudes strictly above 360 are
			// rejected, so -360 and 360 pass while -400 fails.
			if (value == null || value == 0)
				return;

			if (Math.Abs(value.Value) > 360)
			{
				result.AddError(Resources.LocalizedString022, XtErrorType.Undefined);
			}
		}

		private static void ValidateAngleFieldName(IXtValidationResult result, IXtParameter param, IXtParameters parameters)
		{
			// The field name is read from the collection rather than from param, and the check
			// needs both the name and a resolvable input layer.
			var angleField = (XtStringValueParameter)parameters[AngleFieldParamName];
			if (angleField == null || angleField.IsEmpty)
				return;

			var featuresParam = (XtFeatureLayerParameter)parameters[InputFeaturesParamName];
			if (featuresParam == null || featuresParam.IsEmpty)
				return;

			var layer = featuresParam.Layer?.OriginalObject as IFeatureLayer;
			if (layer == null)
				return;

			var fields = layer.FeatureClass.Fields;
			var fieldName = angleField.Value;

			var fieldIndex = fields.FindField(fieldName);
			// An existing Double field only draws a warning, while an existing field of any other
			// type is an error. Both cases return before the name-validity check.
			if (fieldIndex >= 0)
			{
				// Check if the existent field type
				if (fields.Field[fieldIndex].Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble)
					result.AddWarning(string.Format(Resources.ResourceText133, fieldName), XtWarningType.Undefined);
				else
					result.AddError(string.Format(Resources.ResourceText123, fieldName), XtErrorType.Undefined);
				return;
			}

			// The name is validated against the input and output only when no field of that name
			// exists yet.
			var fieldStatus = XtGpUtilities.ValidateFieldName(parameters[InputFeaturesParamName],
				parameters[OutputFeaturesParamName], param, null, true, true);
			result.AddError(fieldStatus.Error, XtErrorType.Undefined);
		}

		#endregion

		#region Parameters Presets
		/// <summary>
		/// Holds the persisted buffer length and units; the value defaults to null and the units
		/// default to millimeters.
		/// </summary>
		public sealed class BufferConfig
		{
			[XtCustomizableProperty(null)]
			public double? Value { get; set; }

			[XtCustomizableProperty(Units.Millimeters)]
			public Units Units { get; set; }
		}

		public override void SaveParametersState(IXtParameters parameters)
		{
			base.SaveParametersState(parameters);
			// Buffer is created on first save, and a null correction is stored as 0.
			Buffer = Buffer ?? new BufferConfig();
			var bufferParam = (XtLengthValueParameter)parameters[BufferParamName];
			Buffer.Value = bufferParam.Value;
			Buffer.Units = bufferParam.XtUnits;
			AngleFieldName = ((XtStringValueParameter) parameters[AngleFieldParamName]).Value;
			RotationStyle = ((XtEnumValueParameter<RotationStyle>)parameters[RotationStyleParamName]).Value;
			AngleCorretion = ((XtDoubleValueParameter)parameters[AngleCorrectionParamName]).Value.GetValueOrDefault();
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			base.LoadParametersState(parameters);

			// The buffer is restored only when it was saved before, but the angle field, rotation
			// style and correction are always written back from the properties.
			if (Buffer != null)
			{
				var bufferParam = (XtLengthValueParameter)parameters[BufferParamName];
				bufferParam.Value = Buffer.Value;
				bufferParam.XtUnits = Buffer.Units;
			}

			((XtStringValueParameter)parameters[AngleFieldParamName]).Value = AngleFieldName;
			((XtEnumValueParameter<RotationStyle>)parameters[RotationStyleParamName]).Value = RotationStyle;
			((XtDoubleValueParameter)parameters[AngleCorrectionParamName]).Value = AngleCorretion;
		}
		#endregion
	}
}
