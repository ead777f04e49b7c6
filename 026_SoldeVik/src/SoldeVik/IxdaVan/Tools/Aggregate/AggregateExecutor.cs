/*
 * Builds a grouped summary table or feature class from an input layer or table after first
 * checking that the current license is usable. Execute checks the host and the usage window, then
 * builds the output schema. The schema is a set of header fields, then one FirstValue copy of each
 * group-by field, then one field per requested aggregation. In parallel it builds a list that maps
 * each output position to an input field index and an AggregationSpec. That list is handed to
 * AggregationCursor, which turns each entry into an Aggregator and, if geometry is being
 * aggregated, also uses an IGeometryCollector chosen from the input shape type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using IxdaVan;
using static SoldeVik.Common.Licensing.License;


namespace SoldeVik.IxdaVan.Tools.Aggregate
{
	/// <summary>
	/// Each instance is bound to one Parameters object, and Execute reads it to create and fill the
	/// output dataset. The static helpers can also be used on their own to preview output schemas
	/// and to test which aggregations apply to which field types.
	/// </summary>
	public sealed class AggregateExecutor
	{
		/// <summary>
		/// GetNewNameAndAlias puts these prefixes in front of field names and aliases. Looking up
		/// an aggregation type that is not listed here throws KeyNotFoundException.
		/// </summary>
		public static readonly IDictionary<AggregationType, string> FieldsPrefixes = new Dictionary<AggregationType, string>()
		{
			{ AggregationType.Average, "AVG"},
			{ AggregationType.Count, "COUNT"},
			{ AggregationType.StandardDeviation, "STD"},
			{ AggregationType.FirstValue, "FDPn"},
			{ AggregationType.LastValue, "VDPn"},
			{ AggregationType.Maximum, "MAX"},
			{ AggregationType.Minimum, "MIN"},
			{ AggregationType.Sum, "SUM"},
			{ AggregationType.Variance, "MAJ"}
		};

		#region Fields

		/// <summary>
		/// Set once by the constructor, so Execute never sees a null value here.
		/// </summary>
		Parameters parameters;

		#endregion



		#region Construction and Destruction

		/// <summary>
		/// Rejects null at construction, so Execute never has to check it. The fields inside
		/// parameters are not validated here.
		/// </summary>
		public AggregateExecutor(Parameters parameters)
		{
			if (parameters == null)
				throw new System.ArgumentNullException("parameters", "Invalid paramaters, cannot execute the job");
			this.parameters = parameters;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the created output table. Any license condition that fails throws before the
		/// input is read or the output dataset is created.
		/// </summary>
		public ITable Execute(ITrackCancel trackCancel)
		{
			// When the license is bound to a host, a missing HostID counts as a mismatch, and
			// either case stops execution.
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
					throw new InvalidOperationException();
			}

			// Perpetual and Trial are checked against a date window, and Subscription against the
			// remaining days. None and any unknown usage type throw.
			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
					{
						DateTime? protectionDateValue = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
						// A missing protection date becomes year 1, so any DayLimit below is then
						// counted from year 1.
						DateTime protectionDate = protectionDateValue.HasValue
							? protectionDateValue.Value
							: new DateTime(1, 1, 1);
						// The window start is raised to the latest of the protection, creation and
						// activation dates. The window end is lowered to the earliest of the
						// limits that follow.
						DateTime startDateLimit = DateTime.MinValue;
						DateTime endDateLimit = DateTime.MaxValue;
						if (startDateLimit < protectionDate)
							startDateLimit = protectionDate;

						DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
						if (creationDate.HasValue && startDateLimit < creationDate.Value)
							startDateLimit = creationDate.Value;

						DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
						if (activationDate.HasValue)
						{
							if (startDateLimit < activationDate.Value)
								startDateLimit = activationDate.Value;

							// Example: if activation was on day D with a limit of 30, the window
							// ends at D+30, unless an earlier end already applies. A limit of zero
							// or less adds no end.
							int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
							if (activationLimit.HasValue && activationLimit.Value > 0
								&& endDateLimit > activationDate.Value.AddDays(activationLimit.Value))
							{
								endDateLimit = activationDate.Value.AddDays(activationLimit.Value);
							}
						}

						DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
						// The expiration date is used only when the license says so through
						// UseExpirationDate.
						if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate
							&& endDateLimit > expirationDate.Value)
						{
							endDateLimit = expirationDate.Value;
						}

						// DayLimit is counted from the protection date, not from activation.
						int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
						if (dayLimit.HasValue && dayLimit.Value > 0
							&& endDateLimit > protectionDate.AddDays(dayLimit.Value))
						{
							endDateLimit = protectionDate.AddDays(dayLimit.Value);
						}

						// The one-day tolerance applies only to the start. A clock up to a day
						// earlier than the start still passes, but any moment after the end fails.
						TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
						DateTime now = DateTime.Now.ToUniversalTime();
						if (!(startDateLimit <= now + tolerance) || !(now <= endDateLimit))
							throw new InvalidCastException();
						if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
							throw new SystemException();
						break;
					}
				case LicenseUsageType.Subscription:
					{
						// Execution is blocked only when the days left are known and used up and
						// there are also no extra days left. If DaysLeftByUsageType is null,
						// execution continues.
						TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
						if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
						{
							TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
							if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
								throw new NotSupportedFault008();
						}
						break;
					}
				case LicenseUsageType.None:
					throw new SysFault009();
				default:
					throw new NotSupportedFault010();
			}


			var inputTable = this.parameters.InputTable;
			IFields inputFields;


			IEnumerable<IXtField> groupByFields;
			IDictionary<IXtField, IEnumerable<FieldAggregationInfo>> fieldSummaryParameters;

			inputFields = inputTable.AttributeTable.Fields;
			groupByFields = this.parameters.GroupByFields;
			fieldSummaryParameters = this.parameters.AggregationInfo;


			// Geometry is aggregated only for feature layers with a geometry mode other than None.
			// Otherwise shapeTypes stays null and the output is a plain table.
			bool doGeomAggregation =
				(inputTable is IFeatureLayer
					&& this.parameters.GeometryAggregation != GeometryAggregationType.None);

			double customGeomGridSize = 0;


			Tuple<esriGeometryType, esriGeometryType> shapeTypes = null;
			bool hasZ = false, hasM = false;
			if (doGeomAggregation)
			{
				// Input Layer Geometry Type
				esriGeometryType inputShapeType = ((IFeatureLayer)inputTable)
					.GetShapeType();
				// Output Layer Geometry Type
				esriGeometryType outputShapeType = GetOutputGeometryType(
					inputShapeType,
					this.parameters.GeometryAggregation);

				shapeTypes = Tuple.Create(inputShapeType, outputShapeType);

				// Does Input Layer have Z or M
				int shapeFieldIndex = inputFields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
				if (shapeFieldIndex >= 0)
				{
					var geomDef = inputFields.get_Field(shapeFieldIndex).GeometryDef;
					if (geomDef != null)
					{
						hasZ = geomDef.HasZ;
						hasM = geomDef.HasM;
					}
				}
			}

			// The factory starts the schema with its own header fields, which are the ones that
			// carry no aggregation.
			var resultXtFields = doGeomAggregation
				? XtAoFactory.Instance.ConstructFeatureClassXtFields(((IGeoDataset)inputTable).SpatialReference, shapeTypes.Item2, hasZ, hasM)
				: XtAoFactory.Instance.ConstructTableXtFields();


			// Each position in fieldMapping is the output field position of the same index. Header
			// fields get input index -1 and a null spec, so MakeOperator skips them.
			var fieldMapping = new List<Tuple<int, AggregationSpec>>();
			fieldMapping.AddRange(Enumerable
				.Repeat(-1, resultXtFields.Count)
				.Select(i => new Tuple<int, AggregationSpec>(i, null)));
			// Group-by fields must be merged before the summary fields, and the mapping entries
			// must be added in the same order. If the two orders differ, the output positions no
			// longer match the fields.
			MergeFields(resultXtFields, groupByFields);

			var groupByFieldIndexes = groupByFields.Select(f => GetFieldIndex(inputTable, f.Name));

			fieldMapping.AddRange(groupByFieldIndexes.Select(
				i => Tuple.Create(i, new AggregationSpec(AggregationType.FirstValue, true))));

			MergeFields(resultXtFields, fieldSummaryParameters);

			// The dictionary and each value sequence are enumerated again here in the same order
			// that MergeFields used. This keeps each summary field paired with its output
			// position.
			fieldMapping.AddRange(
				fieldSummaryParameters.SelectMany(map => map.Value.Select(param => Tuple.Create(
					GetFieldIndex(inputTable, map.Key.Name),
					new AggregationSpec(
						param.Aggregation,
						false)
					))));

			// The schema is converted to native IFields here because the workspace correction and
			// the dataset creation below work on ArcObjects fields.
			var originalFields = resultXtFields.Bridge.OriginalObject as IFields;

			// OutputStorage may be a workspace itself or a dataset inside one. Anything else fails
			// the IDataset cast.
			var workspace = parameters.OutputStorage as IWorkspace 
				?? ((IDataset)parameters.OutputStorage).Workspace;


			// Passed by ref because the correction may replace the field collection to suit the
			// target workspace.
			DatasetUtils.CorrectFields(workspace, ref originalFields);

			originalFields.UpdateAliases(parameters.InputTable as ILayerFields);

			// Any dataset with the same name in the output storage is deleted before it is created
			// again.
			var outputTable = (doGeomAggregation)
				? (ITable)CreateFeatureClass(this.parameters.OutputStorage, this.parameters.OutputDatasetName, shapeTypes.Item2,
					((IGeoDataset)inputTable).SpatialReference, originalFields)
				: CreateTable(this.parameters.OutputStorage, this.parameters.OutputDatasetName, originalFields);


			var syntax = workspace as ISQLSyntax;

			IList<Tuple<int, AggregationSpec>> mappingList = fieldMapping;
			// The mapping is passed by ref because it can be adjusted to match the fields the
			// workspace actually created. The ISQLSyntax is null when the workspace does not
			// provide it.
			originalFields.UpdateFieldMapping(outputTable.Fields, syntax, ref mappingList);

			// customGeomGridSize is always 0 here, so the BoundingGeometry hull computer gets the
			// value 180 from ConvertToCellSize.
			IGeometryCollector geomAggregator = doGeomAggregation
				? GetAggregationParameters(shapeTypes.Item1, this.parameters.GeometryAggregation, this.parameters.BufferSize, this.parameters.BufferUnits, customGeomGridSize)
				: null;

			PrepareDataForConverter(groupByFields, inputTable, outputTable);
			PrepareDataForConverter(fieldSummaryParameters, inputTable, outputTable);

			// Only the input indexes of the mapping are passed, so header fields appear as -1.
			var groupConverterData = PrepareDataForConverter(
				inputTable,
				groupByFields,
				this.parameters.UseOrder,
				fieldMapping.Select(x => x.Item1).ToList());

			var operation = new AggregationCursor(inputTable,
				this.parameters.UseSelection, outputTable,
				groupConverterData, fieldMapping, geomAggregator);
			// Does the grouping and writing. trackCancel is passed on so the run can be cancelled.
			operation.Run(trackCancel, null);

			// A spatial index is built only for shapefile outputs, and only after all rows have
			// been written.
			if (outputTable is IFeatureClass &&
				((IDataset)outputTable).IsShapefileDataset())
			{
				(outputTable as IFeatureClass).CreateSpatialIndex();
			}

			return outputTable;
		}

		#endregion

		/// <summary>
		/// For geo feature layers with a display feature class, indexes come from that class, so
		/// they match the rows the layer returns. Otherwise the attribute table is used. A name
		/// that is not found gives -1.
		/// </summary>
		private static int GetFieldIndex(IAttributeTable inputLayer, string name)
		{
			if (!(inputLayer is IGeoFeatureLayer))
				return inputLayer.AttributeTable.FindField(name);

			var fc = (inputLayer as IGeoFeatureLayer).DisplayFeatureClass;

			if (fc == null)
				return inputLayer.AttributeTable.FindField(name);

			return fc.FindField(name);
		}

		/// <summary>
		/// Uses the same source order as GetFieldIndex, so the OID field comes from the same field
		/// set used for grouping.
		/// </summary>
		private static IField GetOIDField(IAttributeTable inputLayer)
		{
			ITable table = inputLayer.AttributeTable;
			if (!(inputLayer is IGeoFeatureLayer))
				return table.Fields.get_Field(table.FindField(table.OIDFieldName));

			var fc = (inputLayer as IGeoFeatureLayer).DisplayFeatureClass;

			if (fc == null)
				return table.Fields.get_Field(table.FindField(table.OIDFieldName));

			return fc.Fields.get_Field(fc.FindField(fc.OIDFieldName));
		}

		#region Checking Field Types

		/// <summary>
		/// Numeric and OID fields accept every aggregation. Text and Date accept only FirstValue,
		/// LastValue and Count, and every other field type accepts none.
		/// </summary>
		public static bool IsAggregationTypeApplicable(
			XtFieldType fieldType,
			AggregationType aggregation)
		{
			switch (fieldType)
			{
				case XtFieldType.SmallInteger:
				case XtFieldType.Integer:
				case XtFieldType.Single:
				case XtFieldType.Float:
				case XtFieldType.OID:
					return true;
				case XtFieldType.Text:
				case XtFieldType.Date:
					return aggregation == AggregationType.FirstValue
						|| aggregation == AggregationType.LastValue
						|| aggregation == AggregationType.Count;
				default:
					return false;
			}
		}

		#endregion

		/// <summary>
		/// A null aggregation is named as FirstValue. Example: Average on field POP with alias
		/// Population gives AVG_POP and AVG_Population.
		/// </summary>
		public static Tuple<string, string> GetNewNameAndAlias(IXtField field, AggregationType? aggregation)
		{
			var aggrType = aggregation ?? AggregationType.FirstValue;
			var prefix = FieldsPrefixes[aggrType];
			var name = field.Name;
			var newName = prefix + "_" + name;
			var newAlias = prefix + "_" + field.Alias;
			return Tuple.Create(newName, newAlias);
		}

		#region Output table schema

		/// <summary>
		/// Predicts the output fields without creating anything. It builds the same kind of
		/// header-plus-fields schema as Execute and returns the validated group-by and aggregation
		/// fields without the header fields.
		/// </summary>
		public static IXtFields GetSchemaFields(
			XtDatasetType outputDatasetType,
			IXtWorkspace outputWorkspace,
			IEnumerable<IXtField> groupByFields,
			IEnumerable<Tuple<IXtField, AggregationType?>> aggregationFields)
		{
			IXtFields resultFields = null;
			switch (outputDatasetType)
			{
				case XtDatasetType.Table:
					resultFields = XtAoFactory.Instance.ConstructTableXtFields();
					break;
				case XtDatasetType.FeatureClass:
					resultFields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
					break;
			}

			int headerFieldsCount = resultFields.Count;
			if (groupByFields != null)
			{
				// Group-by fields keep their own names here. Only aggregation fields are renamed
				// with a prefix.
				resultFields.Add(groupByFields.Select(
					f => GetXtFieldForSummaryOperation(f, AggregationType.FirstValue)));
			}
			if (aggregationFields != null)
			{
				resultFields.Add(aggregationFields.Select(t =>
				{
					var field = GetXtFieldForSummaryOperation(t.Item1,
						t.Item2 ?? AggregationType.FirstValue);
					var names = GetNewNameAndAlias(t.Item1, t.Item2);
					field.Name = names.Item1;
					field.Alias = names.Item2;
					return field;
				}));
			}
			// Validation adjusts the names and types for the target workspace. The results are
			// then read in order after the header fields, so the header count taken before the
			// additions is what separates the two.
			var validationResults = resultFields.Validate(outputWorkspace, null,
					0, null, null);
			var result = XtAoFactory.Instance.ConstructXtFields();
			result.Add(validationResults.Skip(headerFieldsCount).Select(vr => vr.ValidField));
			return result;
		}

		#endregion

		#region Prepare Data for GroupConverter

		/// <summary>
		/// OrderField is set to the input OID field only when useOrder is true, so rows can be
		/// ordered within groups. Group indexes use the same field lookup as the mapping.
		/// </summary>
		static GroupConverterData PrepareDataForConverter(IAttributeTable inputLayer,
			IEnumerable<IXtField> groupByFields, bool useOrder, List<int> fieldMapping)
		{
			return new GroupConverterData
			{
				GroupFieldIndexes = groupByFields.Select(f => GetFieldIndex(inputLayer, f.Name)).ToList(),
				FieldMapping = fieldMapping,
				OrderField = (!useOrder) ? null : GetOIDField(inputLayer),
			};
		}

		/// <summary>
		/// Maps each input field index to pairs of aggregation and output field index, where the
		/// output index is found by OutputName. ToDictionary throws ArgumentException if two keys
		/// give the same input index.
		/// </summary>
		static Dictionary<int, IEnumerable<Tuple<AggregationType, int>>> PrepareDataForConverter(
			IDictionary<IXtField, IEnumerable<FieldAggregationInfo>> fieldSummary,
			IAttributeTable inputTable, ITable outputTable)
		{
			return fieldSummary.ToDictionary(
					map => GetFieldIndex(inputTable, map.Key.Name),
					map => map.Value.Select(a => Tuple.Create(a.Aggregation, outputTable.FindField(a.OutputName))));
		}
		/// <summary>
		/// Maps each group-by input index to the output field with the same name. Duplicate input
		/// indexes make ToDictionary throw.
		/// </summary>
		static Dictionary<int, int> PrepareDataForConverter(
			IEnumerable<IXtField> groupByFields,
			IAttributeTable inputTable, ITable outputTable)
		{
			return groupByFields.ToDictionary(
					a => GetFieldIndex(inputTable, a.Name),
					a => outputTable.FindField(a.Name));
		}

		#endregion

		#region Aggregated geometry

		/// <summary>
		/// With PreserveGeometry, points become multipoints so that one output shape can hold all
		/// of a group's points. The other input types keep their own type.
		/// </summary>
		public static esriGeometryType GetOutputGeometryType(
			esriGeometryType inputGeometryType,
			GeometryAggregationType geometryAggregation)
		{
			switch (geometryAggregation)
			{
				case GeometryAggregationType.None:
					return esriGeometryType.esriGeometryNull;
				case GeometryAggregationType.PreserveGeometry:
					if (inputGeometryType == esriGeometryType.esriGeometryPoint)
						return esriGeometryType.esriGeometryMultipoint;
					else
						return inputGeometryType;
				case GeometryAggregationType.BoundingGeometry:
				case GeometryAggregationType.BoundingPolygon:
					return esriGeometryType.esriGeometryPolygon;
				case GeometryAggregationType.BoundingEnvelope:
					return esriGeometryType.esriGeometryPolyline;
				default:
					return esriGeometryType.esriGeometryNull;
			}
		}

		#endregion

		#region Workspace dependant methods / workarounds

		/// <summary>
		/// Any feature class with the same name is removed first, so existing output is overwritten
		/// without asking.
		/// </summary>
		static IFeatureClass CreateFeatureClass(
			object storage,
			string name,
			esriGeometryType geometryType,
			ISpatialReference spatialReference,
			IFields fields)
		{
			var workspace = storage as IWorkspace ?? ((IDataset)storage).Workspace;

			if (workspace.NameExists(esriDatasetType.esriDTFeatureClass, name))
				workspace.RemoveDatasetForcibly(esriDatasetType.esriDTFeatureClass, name);

			return SoldeVik.Utils.AL.FeatureClassUtils.CreateFeatureClass(storage, name, spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, fields, true);
		}

		/// <summary>
		/// As with feature classes, a table that already exists under this name is forcibly removed
		/// before the new one is created.
		/// </summary>
		static ITable CreateTable(object workspace, string name, IFields fields)
		{
			var ws = workspace as IWorkspace ?? ((IDataset)workspace).Workspace;
			if (ws.NameExists(esriDatasetType.esriDTTable, name))
				ws.RemoveDatasetForcibly(esriDatasetType.esriDTTable, name);

			return SoldeVik.Utils.AL.TableUtils.CreateTable(ws, name, fields, "");
		}

		#endregion
		/// <summary>
		/// Group-by fields are cloned before the conversion. The conversion then clones the field
		/// again with editable options and FirstValue typing.
		/// </summary>
		static void MergeFields(
			IXtFields outputFields,
			IEnumerable<IXtField> groupByFields)
		{
			outputFields.Add(groupByFields.Select(f =>
				GetXtFieldForSummaryOperation(f.Clone(null), AggregationType.FirstValue)));
		}

		/// <summary>
		/// Adds one output field for each requested aggregation of a source field, named by its
		/// OutputName and OutputAlias. One source field with three aggregations gives three output
		/// fields.
		/// </summary>
		static void MergeFields(IXtFields outputFields,
			IDictionary<IXtField, IEnumerable<FieldAggregationInfo>> fieldSummaryParameters)
		{
			outputFields.Add(fieldSummaryParameters.SelectMany(map =>
				map.Value.Select(param =>
				{
					var field = GetXtFieldForSummaryOperation(map.Key, param.Aggregation);
					field.Name = param.OutputName;
					field.Alias = param.OutputAlias;
					return field;
				})));
		}

		/// <summary>
		/// Prepares output field for execution.
		/// </summary>
		static IXtField GetXtFieldForSummaryOperation(IXtField field,
			AggregationType aggr)
		{
			// The result is an editable clone, so the caller's field is not changed when the type,
			// name or alias are set later.
			var result = field.Clone(new FieldCloneOptions
			{
				Editable = true,
				ForceSetEditable = true,
				TurnOidIntoInteger = true
			});

			XtFieldType type = field.Type;
			if (field.Type == XtFieldType.OID)
				type = XtFieldType.Integer;

			// Count always gives Integer, and Sum, Average, Variance and StandardDeviation always
			// give Float. Other aggregations keep the source type, with OID mapped to Integer.
			// Example: an Integer field with Average gives a Float output field.
			switch (aggr)
			{
				case AggregationType.Count:
					type = XtFieldType.Integer;
					break;
				case AggregationType.Sum:
				case AggregationType.Average:
				case AggregationType.Variance:
				case AggregationType.StandardDeviation:
					type = XtFieldType.Float;
					break;
			}
			result.Type = type;
			return result;
		}

		static IGeometryCollector GetAggregationParameters(
			esriGeometryType geometryType,
			GeometryAggregationType geometryAggregation,
			double bufferSize,
			esriUnits bufferUnits,
			double customGridSize = 0)
		{
			// The result depends on both the mode and the input shape. BoundingEnvelope supports
			// only point inputs, and BoundingPolygon supports point and polyline inputs. Other
			// combinations return null.
			switch (geometryAggregation)
			{
				case GeometryAggregationType.BoundingGeometry:
					// Buffer size and units are used only in this mode.
					return new GeometryAccumulator(ConvertToCellSize(customGridSize), bufferSize, bufferUnits);
				case GeometryAggregationType.PreserveGeometry:
					return new GeometryAccumulator2(GetOutputGeometryType(geometryType, geometryAggregation));
				case GeometryAggregationType.BoundingEnvelope:
					if (geometryType == esriGeometryType.esriGeometryPoint
						|| geometryType == esriGeometryType.esriGeometryMultipoint)
						return new UnprojectedOperator(false);
					return null;
				case GeometryAggregationType.BoundingPolygon:
					if (geometryType == esriGeometryType.esriGeometryPoint
						|| geometryType == esriGeometryType.esriGeometryMultipoint)
						return new SimplifyOperator();
					if (geometryType == esriGeometryType.esriGeometryPolyline)
						return new PolygonUnionOperator();
					return null;
				default:
					return null;
			}
		}

		static IHullComputer ConvertToCellSize(double gridSize)
		{
			// The grid size is treated as a percentage added to 180. Example: 0 gives 180, and 50
			// gives 180 + 90 = 270.
			return new HullComputer(180 + (gridSize * 180.0) / 100.0);
		}

		#region Nested types

		/// <summary>
		/// Describes one requested aggregation of a source field. OutputName is both the new
		/// field's name and the key used to find it in the created table.
		/// </summary>
		public sealed class FieldAggregationInfo
		{
			public AggregationType Aggregation { get; set; }

			public string OutputName { get; set; }

			public string OutputAlias { get; set; }
		}

		/// <summary>
		/// Holds all the inputs for Execute. GroupByFields and AggregationInfo must be non-null,
		/// because Execute enumerates both without checking.
		/// </summary>
		public sealed class Parameters
		{
			public IAttributeTable InputTable { get; set; }

			public bool UseSelection { get; set; }

			public object OutputStorage { get; set; }

			public string OutputDatasetName { get; set; }

			public IEnumerable<IXtField> GroupByFields { get; set; }

			public IDictionary<IXtField, IEnumerable<FieldAggregationInfo>> AggregationInfo { get; set; }

			public bool UseOrder { get; set; }

			public GeometryAggregationType GeometryAggregation { get; set; }

			public double BufferSize { get; set; }

			public esriUnits BufferUnits { get; set; }
		}

		/// <summary>
		/// Pairs an aggregation with the IsRowCount flag. Group-by mapping entries set the flag,
		/// and summary entries leave it unset.
		/// </summary>
		private sealed class AggregationSpec
		{
			public AggregationSpec(AggregationType aggregation, bool isRowCount)
			{
				Aggregation2 = aggregation;
				IsRowCount = isRowCount;
			}

			public AggregationType Aggregation2 { get; private set; }

			public bool IsRowCount { get; private set; }
		}

		/// <summary>
		/// Runs the grouped pass over the input. It turns each mapped output position into an
		/// Aggregator, and these feed an AggregatingRowWriter along with the optional geometry
		/// collector.
		/// </summary>
		private sealed class AggregationCursor :
			GroupedRowOperation
		{

			#region Constructors

			public AggregationCursor(IAttributeTable inputTable,
				bool useSelection,
				ITable outputTable,
				GroupConverterData data,
				List<Tuple<int, AggregationSpec>> aggregationOperations,
				IGeometryCollector geomAggregator)
				: base(inputTable, useSelection, null, outputTable, data)
			{

				AggregationOperations = aggregationOperations;
				GeomAggregator = geomAggregator;
			}

			private List<Tuple<int, AggregationSpec>> AggregationOperations { get; set; }

			private IGeometryCollector GeomAggregator { get; set; }
			#endregion

			#region GroupedRowOperation Members

			protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
			{
				// The index from Select is the output field position, so it must be taken before
				// filtering. Entries with a null spec, which are the header fields, are dropped
				// after indexing so the later positions do not shift.
				return new AggregatingRowWriter(this, GeomAggregator,
					AggregationOperations
					.Select((x, i) => new { operation = x, outputFieldIndex = i })
					.Where(x => x.operation != null && x.operation.Item2 != null)
					.Select(x => GetAggregator(x.operation.Item2.Aggregation2, x.operation.Item1, x.outputFieldIndex))
					.ToList());
			}

			#region Getting aggregator

			/// <summary>
			/// Builds one aggregator per requested aggregation. Any aggregation type not handled
			/// below throws ArgumentException.
			/// </summary>
			static Aggregator GetAggregator(AggregationType aggr, int inputFieldIndex, int outputFieldIndex)
			{
				switch (aggr)
				{
					case AggregationType.Count:
						{
							int f1 = inputFieldIndex;
							int f2 = outputFieldIndex;
							// Count only counts values that are neither null nor DBNull, so empty
							// attributes do not add to the count.
							Predicate<object> cond = (x => x != null && !Convert.IsDBNull(x));
							return new CountAggregator(f1, f2, cond);
						}
					case AggregationType.FirstValue:
						return new FirstValueAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.LastValue:
						return new LastValueAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.Sum:
						return new SumAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.Average:
						return new AverageAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.Minimum:
						return new MinAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.Maximum:
						return new MaxAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.Variance:
						return new VarianceAggregator(inputFieldIndex, outputFieldIndex);
					case AggregationType.StandardDeviation:
						return new StandardDeviationAggregator(inputFieldIndex, outputFieldIndex);
					default:
						break;
				}
				throw new System.ArgumentException("invalid summary information", "info");
			}

			#endregion

			#endregion
		}

		#endregion
	}
}
