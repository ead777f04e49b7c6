/*
 * Provides the rectangular-fishnet tool: it declares the tool's parameters, keeps them consistent
 * while they are edited, validates them one by one, and on execution copies their values into a
 * FishnetBuilder that writes the output feature class. Every method addresses the shared parameter
 * collection through the name keys declared at the top of the class. UpdateParameters ties the row
 * count to the row height and the column count to the column width through the extent, so that
 * whichever pair is not being edited follows from the other. Execute first applies customization
 * to the shared XtCreateFishnetTool singleton, reads its cell-generation origin, and then fills
 * the builder before running it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Fishnet;
using SoldeVik.IxdaVan.Tools.Properties;
using ParameterStatistics = IxdaVan.ParameterStatistics;
using GpToolRunner = IxdaVan.GpToolRunner;

namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// Rectangular fishnet tool whose shared checks (background execution, extent validation,
	/// geographic-extent test) are delegated to static members of XtCreateFishnetTool.
	/// </summary>
	internal sealed class XtCreateFishnetTool_Rectangular : XtBaseTool
	{
		/// <summary>
		/// Parameter names used as lookup keys in every method; only these const names can appear
		/// as case labels in ValidateParameterInternal.
		/// </summary>
		private const string OutFeatureClassName = "OUT_FEATURE_CLASS";
		private const string ExtentName = "EXTENT";
		private const string RowIdFieldName = "ID_FIELD_NAME_1";
		private const string ColumnIdFieldName = "ID_FIELD_NAME_2";
		private const string RowHeightUnitsName = "ROW_HEIGHT_UNITS";
		private const string ColumnWidthUnitsName = "COLUMN_WIDTH_UNITS";
		private const string NumRowsName = "NUM_ROWS";
		private const string NumColumnsName = "NUM_COLUMNS";
		/// <summary>
		/// The names below are static readonly rather than const, so ValidateParameterInternal
		/// cannot switch on them; the overlay name is therefore tested in its default branch.
		/// </summary>
		private static readonly string RowCellSizeTypeName = cached.bhl.p21296;
		private static readonly string ColumnCellSizeTypeName = cached.bhl.p21309;
		private static readonly string RowIndexTypeName = cached.bhl.p21285;
		private static readonly string ColumnIndexTypeName = cached.bhl.p21127;
		private static readonly string GeometryTypeName = cached.bhl.p21280;
		private static readonly string RotationAngleName = cached.bhl.p21282;
		private static readonly string OverlayLayerName = cached.bhl.p21290;

		public XtCreateFishnetTool_Rectangular()
			: base(Resources.tool_create_fishnet_rect, Resources.LocalizedText253)
		{
		}

		/// <summary>
		/// Background execution follows the same rule as the shared fishnet tool for the given
		/// parameters.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			return XtCreateFishnetTool.ToolCanBeExecutedInBackground(parameters);
		}

		/// <summary>
		/// Builds a fresh set of parameters, wires the dependencies between them, and returns them
		/// grouped as output and extent, then row settings, column settings, geometry type, angle
		/// and overlay.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
			IXtParameter extParam = new XtExtentParameter
			(
				Resources.category_parameters_options,
				ExtentName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			XtDoubleValueParameter angleParam = new XtDoubleValueParameter
				(
					Resources.category_parameters_options,
					RotationAngleName,
					XtParameterType.Optional,
					XtParameterDirection.Input
				)
			{
				// Lowering the minimum to double.MinValue lets negative rotation angles through.
				Minimum = double.MinValue
			};

			XtFeatureLayerParameter overlayParam = new XtFeatureLayerParameter
				(
					Resources.category_parameters_options,
					OverlayLayerName,
					XtParameterType.Optional,
					XtParameterDirection.Input
				)
			{
				// The overlay layer accepts point, multipoint, polyline and polygon layers.
				SupportedGeometryTypes = XtGeometryType.Point | XtGeometryType.Multipoint | XtGeometryType.Polyline | XtGeometryType.Polygon
			};

			XtFeatureClassParameter outFcParam = new XtFeatureClassParameter
			(
				Resources.category_parameters_options,
				OutFeatureClassName,
				XtParameterType.Required,
				XtParameterDirection.Output
			);

			XtEnumValueParameter<RectangleSideParameter> paramC1Type = new XtEnumValueParameter<RectangleSideParameter>
			(
				Resources.category_parameters_options,
				RowCellSizeTypeName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			XtEnumValueParameter<RectangleSideParameter> paramC2Type = new XtEnumValueParameter<RectangleSideParameter>
			(
				Resources.category_parameters_options,
				ColumnCellSizeTypeName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			IXtParameter param1 = new XtIntValueParameter
			(
				Resources.category_parameters_options,
				NumRowsName,
				XtParameterType.Optional,
				XtParameterDirection.Input
			);

			IXtParameter param2 = new XtIntValueParameter
			(
				Resources.category_parameters_options,
				NumColumnsName,
				XtParameterType.Optional,
				XtParameterDirection.Input
			);

			XtEnumValueParameter<IndexType> paramIndexRow = new XtEnumValueParameter<IndexType>
			(
				Resources.category_parameters_options,
				RowIndexTypeName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			XtEnumValueParameter<IndexType> paramIndexColumn = new XtEnumValueParameter<IndexType>
			(
				Resources.category_parameters_options,
				ColumnIndexTypeName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			XtEnumValueParameter<FishnetGeometryType> param5 = new XtEnumValueParameter<FishnetGeometryType>
			(
				Resources.category_parameters_options,
				GeometryTypeName,
				XtParameterType.Required,
				XtParameterDirection.Input
			);

			// Seeds the output schema with the geometry type parameter's initial value;
			// UpdateParameters overwrites it on every update.
			outFcParam.GpParameterEdit.Schema = new GPFeatureSchemaClass() { GeometryType = param5.Value };

			IXtParameter param6 = new XtStringValueParameter
			(
				Resources.category_parameters_options,
				RowIdFieldName,
				XtParameterType.Optional,
				XtParameterDirection.Input,
				null
			);
			// Both index field-name parameters depend on the output feature class, against whose
			// schema their names are validated.
			param6.AddDependency(outFcParam, false);

			IXtParameter param7 = new XtStringValueParameter
			(
				Resources.category_parameters_options,
				ColumnIdFieldName,
				XtParameterType.Optional,
				XtParameterDirection.Input,
				null
			);
			param7.AddDependency(outFcParam, false);

			IXtParameter param8 = new XtLengthValueParameter
			(
				Resources.category_parameters_options,
				RowHeightUnitsName,
				XtParameterType.Optional,
				XtParameterDirection.Input
			);
			// Both cell-size length parameters depend on the extent, with the dependency flag set
			// to true, unlike the field-name dependencies.
			param8.AddDependency(extParam, true);

			IXtParameter param9 = new XtLengthValueParameter
			(
				Resources.category_parameters_options,
				ColumnWidthUnitsName,
				XtParameterType.Optional,
				XtParameterDirection.Input
			);
			param9.AddDependency(extParam, true);

			return new XtParameters
			{
				outFcParam,
				extParam,
				paramC1Type,
				param1,
				param8,
				paramIndexRow,
				param6,
				paramC2Type,
				param2,
				param9,
				paramIndexColumn,
				param7,
				param5,
				angleParam,
				overlayParam
			};
		}

		/// <summary>
		/// Returns a new collection holding the fifteen named parameters in the same order
		/// ConstructParameters uses; any other entries in the input are dropped, and a missing name
		/// is looked up exactly as given.
		/// </summary>
		public override IXtParameters FilterParameters(IXtParameters parameters)
		{
			var CustomParameters = new XtParameters();
			CustomParameters.Add(parameters[OutFeatureClassName]);
			CustomParameters.Add(parameters[ExtentName]);
			CustomParameters.Add(parameters[RowCellSizeTypeName]);
			CustomParameters.Add(parameters[NumRowsName]);
			CustomParameters.Add(parameters[RowHeightUnitsName]);
			CustomParameters.Add(parameters[RowIndexTypeName]);
			CustomParameters.Add(parameters[RowIdFieldName]);
			CustomParameters.Add(parameters[ColumnCellSizeTypeName]);
			CustomParameters.Add(parameters[NumColumnsName]);
			CustomParameters.Add(parameters[ColumnWidthUnitsName]);
			CustomParameters.Add(parameters[ColumnIndexTypeName]);
			CustomParameters.Add(parameters[ColumnIdFieldName]);
			CustomParameters.Add(parameters[GeometryTypeName]);
			CustomParameters.Add(parameters[RotationAngleName]);
			CustomParameters.Add(parameters[OverlayLayerName]);
			return CustomParameters;
		}

		/// <summary>
		/// Runs after the base update and is repeated on each edit, so every value it sets is
		/// derived from the current state and never accumulated across calls.
		/// </summary>
		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			XtGpUtilities.UpdateOutputFileExtension(parameters[OutFeatureClassName], XtDatasetType.FeatureClass);

			XtIntValueParameter numRowsParam = parameters[NumRowsName] as XtIntValueParameter;
			XtIntValueParameter numColumnsParam = parameters[NumColumnsName] as XtIntValueParameter;
			XtLengthValueParameter rowHeightsParam = parameters[RowHeightUnitsName] as XtLengthValueParameter;
			XtLengthValueParameter rowWidthsParam = parameters[ColumnWidthUnitsName] as XtLengthValueParameter;

			// Each axis is in either Count or Size mode, and only the matching input is enabled;
			// the other is computed further below.
			RectangleSideParameter rowCellSizeType = (parameters[RowCellSizeTypeName] as XtEnumValueParameter<RectangleSideParameter>).Value;
			((XtBaseParameter<SoldeVikGPInt32Parameter>)numRowsParam).Enabled = (rowCellSizeType == RectangleSideParameter.Count);
			((XtBaseParameter<SoldeVikGPLinearUnitParameter>)rowHeightsParam).Enabled = (rowCellSizeType == RectangleSideParameter.Size);

			RectangleSideParameter columnCellSizeType = (parameters[ColumnCellSizeTypeName] as XtEnumValueParameter<RectangleSideParameter>).Value;
			((XtBaseParameter<SoldeVikGPInt32Parameter>)numColumnsParam).Enabled = (columnCellSizeType == RectangleSideParameter.Count);
			((XtBaseParameter<SoldeVikGPLinearUnitParameter>)rowWidthsParam).Enabled = (columnCellSizeType == RectangleSideParameter.Size);

			IndexType rowIndexType = (parameters[RowIndexTypeName] as XtEnumValueParameter<IndexType>).Value;
			// An index field name is editable only when that axis is indexed at all.
			parameters[RowIdFieldName].Enabled = (rowIndexType != IndexType.None);

			IndexType columnIndexType = (parameters[ColumnIndexTypeName] as XtEnumValueParameter<IndexType>).Value;
			parameters[ColumnIdFieldName].Enabled = (columnIndexType != IndexType.None);

			// The output schema's extra fields are cleared and rebuilt from scratch so that a
			// renamed or disabled index field does not linger.
			IGPFeatureSchema outputSchema = (((XtFeatureClassParameter)parameters[OutFeatureClassName]).GpParameter3.Schema as IGPFeatureSchema);
			outputSchema.AdditionalFields = null;
			Dictionary<string, esriFieldType> additionalFields = new Dictionary<string, esriFieldType>();
			// The column field is added first; alphabetical index types produce a string field,
			// and every other type, block-letter ones included, produces an integer field.
			if (columnIndexType != IndexType.None)
			{
				var field = (XtStringValueParameter)parameters[ColumnIdFieldName];
				if (!field.IsEmpty)
					additionalFields.Add(field.Value, (columnIndexType == IndexType.AlphabeticalAscending || columnIndexType == IndexType.AlphabeticalDescending) ? esriFieldType.esriFieldTypeString : esriFieldType.esriFieldTypeInteger);
			}
			if (rowIndexType != IndexType.None)
			{
				var field = (XtStringValueParameter)parameters[RowIdFieldName];
				// When the row field has the same name as the column field, it is skipped, so the
				// column's field type wins for that name.
				if ((!field.IsEmpty) && (!additionalFields.ContainsKey(field.Value)))
					additionalFields.Add(field.Value, (rowIndexType == IndexType.AlphabeticalAscending || rowIndexType == IndexType.AlphabeticalDescending) ? esriFieldType.esriFieldTypeString : esriFieldType.esriFieldTypeInteger);
			}
			outputSchema.AdditionalFields = MakeFields(additionalFields);
			outputSchema.GeometryType = (parameters[GeometryTypeName] as XtEnumValueParameter<FishnetGeometryType>).Value;

			XtExtentParameter extentParameter = parameters[ExtentName] as XtExtentParameter;
			// Without a usable extent, neither count nor size can be derived, so the remaining
			// synchronization is skipped.
			if
			(
				   extentParameter.Value == null
				|| extentParameter.Extent.IsEmpty
			)
				return;
			// Extent height and width are in this spatial reference's units, so every conversion
			// goes through it.
			ISpatialReference srIn = (ISpatialReference)extentParameter.Extent.SpatialReference.OriginalObject;
			double? newValue;
			switch (rowCellSizeType)
			{
				// In Count mode the height follows the count: for an extent 1000 units high and 4
				// rows, 1000 / 4 = 250 map units, converted into the height parameter's units; a
				// null or non-positive count leaves the height as it is.
				case RectangleSideParameter.Count:
					if (!(numRowsParam.Value > 0))
						break;
					newValue = extentParameter.Extent.Height / numRowsParam.Value;
					rowHeightsParam.Value = UnitConverter.ConvertUnits((double)newValue, srIn, rowHeightsParam.Units);
					break;
				case RectangleSideParameter.Size:
					// In Size mode an empty height is first seeded from an existing row count, and
					// later edits to the height drive the count.
					if ((!rowHeightsParam.Value.HasValue) && (numRowsParam.Value.HasValue))
					{
						newValue = extentParameter.Extent.Height / numRowsParam.Value;
						rowHeightsParam.Value = UnitConverter.ConvertUnits((double)newValue, srIn, rowHeightsParam.Units);
					}
					else if (rowHeightsParam.Value > 0)
					{
						// The height is converted back to map units, and the count is the whole
						// number of cells that fit: 1000 / 300 gives 3 rows, while a 1500-unit
						// cell, being taller than the extent, gives 1.
						double value2 = UnitConverter.ConvertUnits((double)rowHeightsParam.Length, rowHeightsParam.Units, srIn);
						numRowsParam.Value = (value2 > extentParameter.Extent.Height ? 1 : (int)(extentParameter.Extent.Height / value2));
					}
					break;
			}

			// Columns mirror the row logic, using extent width, the column count and the width
			// parameter.
			switch (columnCellSizeType)
			{
				case RectangleSideParameter.Count:
					if (numColumnsParam.Value > 0)
					{
						newValue = extentParameter.Extent.Width / numColumnsParam.Value;
						rowWidthsParam.Value = UnitConverter.ConvertUnits((double)newValue, srIn, rowWidthsParam.Units);
					}
					break;
				case RectangleSideParameter.Size:
					if ((rowWidthsParam.Value == null) && (numColumnsParam.Value != null))
					{
						newValue = extentParameter.Extent.Width / numColumnsParam.Value;
						rowWidthsParam.Value = UnitConverter.ConvertUnits((double)newValue, srIn, rowWidthsParam.Units);
					}
					else if (rowWidthsParam.Value > 0)
					{
						double value2 = UnitConverter.ConvertUnits((double)rowWidthsParam.Length, rowWidthsParam.Units, srIn);
						numColumnsParam.Value = (value2 > extentParameter.Extent.Width ? 1 : (int)(extentParameter.Extent.Width / value2));
					}
					break;
			}
		}

		/// <summary>
		/// Turns the name-to-type map into optional, editable, nullable fields whose alias equals
		/// the name; entries with a null or empty name are skipped.
		/// </summary>
		private IFieldsEdit MakeFields(Dictionary<string, esriFieldType> fields)
		{
			IFieldsEdit resultFields = new FieldsClass();
			foreach (KeyValuePair<string, esriFieldType> pair in fields)
			{
				if (string.IsNullOrEmpty(pair.Key))
					continue;
				IFieldEdit field = new FieldClass();
				field.Required = false;
				field.Name = pair.Key;
				field.AliasName = pair.Key;
				field.Editable = true;
				field.Type = pair.Value;
				field.IsNullable = true;
				resultFields.AddField(field);
			}

			return resultFields;
		}

		/// <summary>
		/// Checks one parameter by name and adds any error or warning to the result it was given,
		/// which is also returned.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			switch (param.Name)
			{
				// Name length is always checked, but the existing-dataset notice, which depends on
				// the runner's overwrite setting, is raised only outside a geoprocessing run.
				case OutFeatureClassName:
					IXtDataSourceParameter dataSetParam = param as IXtDataSourceParameter;
					XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, dataSetParam);
					if (invokedFromGpTool)
						break;
					XtParameterValidator.NotifyIfDatasetExists(result, dataSetParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
					break;
				case ExtentName:
					// Extent checks come from the shared fishnet tool; its message is added as an
					// error.
					result.AddError(XtCreateFishnetTool.ValidateExtent((XtExtentParameter)param), XtErrorType.None);
					break;
				// The row field name is checked only while enabled, and an empty name is an error
				// of its own.
				case RowIdFieldName:
					if (!param.Enabled)
						break;
					if (param.IsEmpty)
					{
						result.AddError(Resources.LocalizedString242, XtErrorType.None);
						break;
					}
					// A non-empty, enabled column field name is passed as an extra numeric field,
					// so that the validator sees it among the output's fields and can catch a
					// clash between the two names.
					List<IXtField> row_additionalFields = new List<IXtField>();
					var param1 = (XtStringValueParameter)parameters[ColumnIdFieldName];

					if ((!param1.IsEmpty) && (param1.Enabled))
						row_additionalFields.Add
						(
							XtAoFactory.Instance.ConstructXtField
							(
								param1.Value,
								XtFieldType.Numeric
							)
						);

					XtGpUtilities.FieldValidationResult row_validationResult =
					XtGpUtilities.ValidateFieldName
					(
						rowIdParameter: null,
						outputDataParameter: parameters[OutFeatureClassName],
						currentParameter: param,
						additionalFields: row_additionalFields,
						forceNonEmpty: false,
						requireString: false
					);
					// Row names are validated without requiring a string field, while the column
					// branch below passes requireString true.
					result.AddError(row_validationResult.Error, XtErrorType.None);
					break;
				case ColumnIdFieldName:
					if (!param.Enabled)
						break;
					if (param.IsEmpty)
					{
						result.AddError(Resources.LocalizedString242, XtErrorType.None);
						break;
					}
					List<IXtField> column_additionalFields = new List<IXtField>();
					var param2 = (XtStringValueParameter)parameters[RowIdFieldName];

					if ((!param2.IsEmpty) && (param2.Enabled))
						column_additionalFields.Add
						(
							XtAoFactory.Instance.ConstructXtField
							(
								param2.Value,
								XtFieldType.Numeric
							)
						);

					XtGpUtilities.FieldValidationResult column_validationResult =
					XtGpUtilities.ValidateFieldName
					(
						rowIdParameter: null,
						outputDataParameter: parameters[OutFeatureClassName],
						currentParameter: param,
						additionalFields: column_additionalFields,
						forceNonEmpty: false,
						requireString: true
					);
					result.AddError(column_validationResult.Error, XtErrorType.None);
					break;
				// Cell-height checks apply only in Size mode, and the missing or non-positive
				// length error is raised only when the tool is run from geoprocessing, not while
				// parameters are edited.
				case RowHeightUnitsName:
					if
					(
						((XtEnumValueParameter<RectangleSideParameter>)parameters[RowCellSizeTypeName]).Value
						== RectangleSideParameter.Size
					)
					{
						var param3 = (param as XtLengthValueParameter);
						if
						(
							(param3.Enabled && invokedFromGpTool)
							&& (param3.IsEmpty || param3.Length <= 0.0)
						)
							result.AddError(Resources.LocalizedString203, XtErrorType.None);
						// With a geographic extent, a height in any unit other than XY units or
						// unknown produces a warning, not an error.
						Units cellHeightUnits = param3.XtUnits;
						if
						(
							XtCreateFishnetTool.IsExtentGeographic(parameters)
							&& (cellHeightUnits != Units.XYUnit)
							&& (cellHeightUnits != Units.Unknown)
						)
							result.AddWarning(Resources.LocalizedString383, XtWarningType.None);
					}
					break;
				case ColumnWidthUnitsName:
					if
					(
						((XtEnumValueParameter<RectangleSideParameter>)parameters[ColumnCellSizeTypeName]).Value
						== RectangleSideParameter.Size
					)
					{
						var param4 = (param as XtLengthValueParameter);
						if
						(
							(param4.Enabled && invokedFromGpTool)
							&& (param4.IsEmpty || param4.Length <= 0.0)
						)
							result.AddError(Resources.LocalizedString203, XtErrorType.None);
						Units cellWidthUnits = param4.XtUnits;
						if
						(
							XtCreateFishnetTool.IsExtentGeographic(parameters)
							&& cellWidthUnits != Units.XYUnit
							&& cellWidthUnits != Units.Unknown
						)
							result.AddWarning(Resources.LocalizedString383, XtWarningType.None);
					}
					break;
				// A row count is required to be positive only while it is enabled and the call
				// comes from a geoprocessing run; null counts as empty.
				case NumRowsName:
					var param5 = (param as XtIntValueParameter);
					if
					(
						((XtBaseParameter<SoldeVikGPInt32Parameter>)param5).Enabled
						&& invokedFromGpTool
					)
					{
						if
						(
							(((XtBaseParameter<SoldeVikGPInt32Parameter>)param5).IsEmpty)
							|| (param5.Value <= 0)
						)
							result.AddError(Resources.LocalizedString193, XtErrorType.None);
					}
					break;
				case NumColumnsName:
					var param6 = (param as XtIntValueParameter);
					if
					(
						((XtBaseParameter<SoldeVikGPInt32Parameter>)param6).Enabled
						&& invokedFromGpTool
					)
					{
						if
						(
							(((XtBaseParameter<SoldeVikGPInt32Parameter>)param6).IsEmpty)
							|| (param6.Value <= 0)
						)
							result.AddError(Resources.LocalizedString193, XtErrorType.None);
					}
					break;
				default:
					// The overlay name is static readonly, so it is matched here; an overlay layer
					// without records produces a warning.
					if (param.Name == OverlayLayerName)
						XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
					break;
			}
			return result;
		}

		/// <summary>
		/// Copies every parameter value into a new FishnetBuilder, records usage statistics along
		/// the way, and finally runs the builder with the optional cancel tracker.
		/// </summary>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			XtCreateFishnetTool currentTool = XtSingleton<XtCreateFishnetTool>.Instance;
			// Customization must be applied to the singleton before its CellsGenerationOrigin is
			// read.
			XtToolCustomizer.Apply(currentTool);

			FishnetBuilder fb = new FishnetBuilder();
			fb.CellsGenerationOrigin = currentTool.CellsGenerationOrigin;

			XtFeatureClassParameter outClassParam = (XtFeatureClassParameter)parameters[OutFeatureClassName];
			SoldeVikGPFeatureClassParameter outGpClass = outClassParam.GpParameter;
			// Output goes into the feature dataset when one is set, otherwise directly into the
			// workspace.
			fb.OutputStorage = outGpClass.FeatureDataset ?? (object)outGpClass.Workspace;
			fb.OutputFeatureClassName = outGpClass.FeatureClassName;
			ParameterStatistics.WriteFeatureClassInput(outClassParam, Name);

			XtEnumValueParameter<RectangleSideParameter> paramC1Type = (XtEnumValueParameter<RectangleSideParameter>)parameters[RowCellSizeTypeName];
			XtEnumValueParameter<RectangleSideParameter> paramC2Type = (XtEnumValueParameter<RectangleSideParameter>)parameters[ColumnCellSizeTypeName];
			ParameterStatistics.WriteEnumValue(paramC1Type, Name, StatisticsPropertyType.RowParameter);
			ParameterStatistics.WriteEnumValue(paramC2Type, Name, StatisticsPropertyType.ColumnParameter);

			var paramOutputType = (XtEnumValueParameter<FishnetGeometryType>)parameters[GeometryTypeName];
			fb.OutputFeatureClassGeometryType = paramOutputType.Value;

			// Cells are always built as polygons; the output geometry type set above is a separate
			// setting.
			fb.CellType = CellType.Polygon;

			XtExtentParameter extParam = (XtExtentParameter)parameters[ExtentName];
			fb.Extent = extParam.Value;
			fb.CreateSpatialIndex = true;
			XtDoubleValueParameter angleParam = (XtDoubleValueParameter)parameters[RotationAngleName];
			// A missing rotation angle becomes 0, for both the builder and the statistics.
			fb.RotationAngle = angleParam.Value.GetValueOrDefault();
			ParameterStatistics.WriteEnumValue(paramOutputType, Name, StatisticsPropertyType.GeometryType);
			ParameterStatistics.WriteValuePosition(Name, angleParam.Value.GetValueOrDefault(), 0, StatisticsPropertyType.FishnetRotationAngle);

			XtFeatureLayerParameter overlayLayerParam = (XtFeatureLayerParameter)parameters[OverlayLayerName];

			fb.OverlayLayer = !overlayLayerParam.IsEmpty ? overlayLayerParam.FeatureLayer : null;
			if (fb.OverlayLayer != null)
			{
				// Only the overlay's selected features are used when selection is allowed in this
				// environment, a selection exists, and the parameter asks for it; otherwise it is
				// false.
				fb.OnlyOverlayLayerSelection = ((overlayLayerParam.CanUseSelectedObjects(gpEnvManager) && overlayLayerParam.HasSelectedObjects) ? overlayLayerParam.UseSelectedObjects : false);
				ParameterStatistics.WriteFeatureLayerOverlay(overlayLayerParam, Name);
				ParameterStatistics.WriteFeatureLayerSplitCount(overlayLayerParam, Name, fb.OnlyOverlayLayerSelection);
			}

			XtIntValueParameter nRow = (XtIntValueParameter)parameters[NumRowsName];
			var rowHeights = (XtLengthValueParameter)parameters[RowHeightUnitsName];

			// Count and size are both passed whatever the mode, with missing values becoming 0;
			// UpdateParameters is what keeps the pair consistent with the extent.
			fb.RectParameters.RowCount = Convert.ToInt32(nRow.Value.GetValueOrDefault());
			fb.RectParameters.CellHeight = rowHeights.Length.GetValueOrDefault();
			fb.RectParameters.CellHeightUnits = rowHeights.XtUnits;
			ParameterStatistics.WriteLengthValue(rowHeights, Name, StatisticsPropertyType.RowHeightUnits);

			XtEnumValueParameter<IndexType> paramIndexType = (XtEnumValueParameter<IndexType>)parameters[RowIndexTypeName];

			ParameterStatistics.WriteEnumValue(paramIndexType, Name, StatisticsPropertyType.RowsIndexType);

			IndexType indexType = paramIndexType.Value;
			bool showRows = (indexType != IndexType.None);
			// With indexing off, no field name or style is set on the builder for rows.
			if (showRows)
			{
				fb.RectParameters.RowIndexFieldName = ((XtStringValueParameter)parameters[RowIdFieldName]).Value;
				// Each index type sets a style and a direction: numeric maps to Numeric, block
				// letters to DoubleAlphabetic, alphabetical to Alphabetic, and every descending
				// type sets the invert flag.
				switch (indexType)
				{
					case IndexType.NumericAscending:
						fb.RectParameters.RowIndexStyle = IndexStyle.Numeric;
						fb.RectParameters.InvertRowIndex = false;
						break;
					case IndexType.BlockLetterAscending:
						fb.RectParameters.RowIndexStyle = IndexStyle.DoubleAlphabetic;
						fb.RectParameters.InvertRowIndex = false;
						break;
					case IndexType.AlphabeticalAscending:
						fb.RectParameters.RowIndexStyle = IndexStyle.Alphabetic;
						fb.RectParameters.InvertRowIndex = false;
						break;
					case IndexType.NumericDescending:
						fb.RectParameters.RowIndexStyle = IndexStyle.Numeric;
						fb.RectParameters.InvertRowIndex = true;
						break;
					case IndexType.BlockLetterDescending:
						fb.RectParameters.RowIndexStyle = IndexStyle.DoubleAlphabetic;
						fb.RectParameters.InvertRowIndex = true;
						break;
					case IndexType.AlphabeticalDescending:
						fb.RectParameters.RowIndexStyle = IndexStyle.Alphabetic;
						fb.RectParameters.InvertRowIndex = true;
						break;
				}
			}

			// Column settings mirror the row settings: count, width with its units, then the
			// optional index field and its style.
			XtLengthValueParameter columnWidths = (XtLengthValueParameter)parameters[ColumnWidthUnitsName];
			XtIntValueParameter nColumn = (XtIntValueParameter)parameters[NumColumnsName];
			fb.RectParameters.ColumnCount = Convert.ToInt32(nColumn.Value.GetValueOrDefault());
			fb.RectParameters.CellWidth = columnWidths.Length.GetValueOrDefault();
			fb.RectParameters.CellWidthUnits = columnWidths.XtUnits;
			ParameterStatistics.WriteLengthValue(columnWidths, Name, StatisticsPropertyType.ColumnWidthUnits);

			XtEnumValueParameter<IndexType> paramIndexType2 = (XtEnumValueParameter<IndexType>)parameters[ColumnIndexTypeName];
			ParameterStatistics.WriteEnumValue(paramIndexType2, Name, StatisticsPropertyType.ColumnsIndexType);

			IndexType indexType2 = paramIndexType2.Value;
			bool showColumns = (indexType2 != IndexType.None);
			if (showColumns)
			{
				fb.RectParameters.ColumnIndexFieldName = ((XtStringValueParameter)parameters[ColumnIdFieldName]).Value;
				switch (indexType2)
				{
					case IndexType.NumericAscending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.Numeric;
						fb.RectParameters.InvertColumnIndex = false;
						break;
					case IndexType.BlockLetterAscending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.DoubleAlphabetic;
						fb.RectParameters.InvertColumnIndex = false;
						break;
					case IndexType.AlphabeticalAscending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.Alphabetic;
						fb.RectParameters.InvertColumnIndex = false;
						break;
					case IndexType.NumericDescending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.Numeric;
						fb.RectParameters.InvertColumnIndex = true;
						break;
					case IndexType.BlockLetterDescending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.DoubleAlphabetic;
						fb.RectParameters.InvertColumnIndex = true;
						break;
					case IndexType.AlphabeticalDescending:
						fb.RectParameters.ColumnIndexStyle = IndexStyle.Alphabetic;
						fb.RectParameters.InvertColumnIndex = true;
						break;
				}
			}
			// A null tracker passes a null cancel handle to the builder.
			fb.Execute((tracker != null) ? tracker.TrackCancel : null);
		}
	}
}
