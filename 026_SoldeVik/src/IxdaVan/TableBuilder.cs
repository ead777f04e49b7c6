/*
 * Builds a summary table that describes a set of input fields. It first assembles an output
 * schema: an OID column, then one column per requested field property, per statistic and per extra
 * value. It then creates the table in the workspace taken from Source. For each input field it
 * pairs an input index with output column indices, producing aggregators for statistics and fixed
 * values for properties and extras. Both sets are keyed by the input index and handed to
 * StatisticsOperation, which runs over the rows of Table, or the selection when SelectedOnly is
 * set.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using XProps = SoldeVik.IxdaVan.Core.Enums.FieldProperties;
using XStats = SoldeVik.IxdaVan.Core.Enums.FieldStatistics;

namespace IxdaVan
{
	internal sealed class TableBuilder
	{
		#region Sub-classes

		/// <summary>
		/// Every key in statisticNames, propertyNames and extraNames must also be present in the
		/// matching types dictionary, and every extraNames key must be present in extraFieldValues.
		/// Otherwise the dictionary indexers in Build and CreateOutSchema throw
		/// KeyNotFoundException.
		/// </summary>
		public sealed class TableBuildOptions
		{
			public IAttributeTable Table { get; set; }

			public bool SelectedOnly { get; set; }

			/// <summary>
			/// Must be either an IWorkspace or an object castable to IDataset. Any other value
			/// makes the IDataset cast in Build throw.
			/// </summary>
			public object Source { get; set; }

			public IDatasetName TableName { get; set; }

			public IDictionary<XStats, string> statisticNames;

			public IDictionary<XProps, string> propertyNames;

			public IDictionary<ExtraFields, string> extraNames;

			/// <summary>
			/// For each extra kind, a list of (input field name, value) pairs. Lookup matches the
			/// name exactly, and the first matching pair wins.
			/// </summary>
			public Dictionary<ExtraFields, List<Tuple<string, string>>> extraFieldValues;

			/// <summary>
			/// When Table is null, a field's position in this sequence is used as its input index,
			/// counting from 0.
			/// </summary>
			public IEnumerable<IXtField> fields;

			public IReadOnlyDictionary<XStats, XtFieldType> statisticTypes;

			public IReadOnlyDictionary<XProps, XtFieldType> propertyTypes;

			public IReadOnlyDictionary<ExtraFields, XtFieldType> extraTypes;
		}

		/// <summary>
		/// Supplies the aggregators and additional values built in Build to the base aggregation
		/// run, instead of deriving them from the base constructor's arguments.
		/// </summary>
		private sealed class StatisticsOperation : TableAggregateOperation
		{
			readonly List<Aggregator> _aggregators;
			readonly Dictionary<int, List<Tuple<int, object>>> _additionalValues;
			readonly IAttributeTable _attributeTable;

			public StatisticsOperation(IAttributeTable inTable, bool inTableSelectionSet, ITable outTable, List<Aggregator> aggregators, Dictionary<int, List<Tuple<int, object>>> additionalValues) : base(inTable, inTableSelectionSet, null, outTable)
			{
				_attributeTable = inTable;
				_aggregators = aggregators;
				_additionalValues = additionalValues;
			}

			protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
			{
				// Without an attribute table there is no input to read. The method returns a null
				// cursor and a count of -1 and does not call the base implementation.
				if (_attributeTable != null)
				{
					return base.CreateInputCursor(tracker, out count);
				}
				count = -1;
				return null;
			}

			protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
			{
				return new TableAggregateOperation.AggregateRowOperation(this, _aggregators, _additionalValues);
			}
		}

		#endregion

		/// <summary>
		/// Holds the options object passed to the constructor, not a copy. Changes made to it
		/// before Build runs are seen by Build.
		/// </summary>
		readonly TableBuildOptions _params;

		public TableBuilder(TableBuildOptions p)
		{
			if (p == null)
			{
				throw new ArgumentNullException("p");
			}
			this._params = p;
		}

		public ITable Build(ITrackCancel trackCancel)
		{
			// Columns are added in a fixed order: OID, properties, statistics, extras. Output
			// indices are nevertheless looked up by name further down.
			IFields outSchema = CreateOutSchema(
				                    _params.propertyNames,
				                    _params.propertyTypes,
				                    _params.statisticNames,
				                    _params.statisticTypes,
				                    _params.extraNames,
				                    _params.extraTypes,
				                    _params.TableName as ITableName
			                    );
			IWorkspace outWorkspace = _params.Source as IWorkspace;
			if (!(_params.Source is IWorkspace))
			{
				outWorkspace = ((IDataset)_params.Source).Workspace;
			}
			// The schema is passed by ref and may be replaced. For that reason every output column
			// index below comes from FindField on the created table rather than from schema
			// positions.
			DatasetUtils.CorrectFields(outWorkspace, ref outSchema);
			ITable outTable = GetOutTable(_params.Source, _params.TableName.Name, outSchema);
			List<Aggregator> aggregators = new List<Aggregator>();
			Dictionary<int, List<Tuple<int, object>>> summary = new Dictionary<int, List<Tuple<int, object>>>();
			IFields inSchema = _params.Table != null ? ((ITable)_params.Table).Fields : null;
			int nameIndex = 0;
			foreach (IXtField field in _params.fields)
			{
				int inIdx;
				// With no input table, fields A, B and C get input indices 0, 1 and 2.
				if (inSchema == null)
				{
					inIdx = nameIndex++;
				}
				else
				{
					// FindField returns -1 for a name that is not in the input table. That -1 is
					// passed on as the input index.
					inIdx = inSchema.FindField(field.Name);
				}
				foreach (KeyValuePair<XStats, string> statistic in _params.statisticNames)
				{
					int outFieldIdx = outTable.FindField(statistic.Value);
					// Statistics whose column is not in the created table get no aggregator at
					// all.
					if (outFieldIdx < 0)
					{
						continue;
					}
					// An inapplicable statistic still gets a NoOpAggregator for its column.
					// GetAggregator returns null only for statistic kinds it does not map, and
					// those are dropped by the null check.
					Aggregator aggregator = IsStatisticApplicable(field, statistic.Key)
						                        ? GetAggregator(statistic.Key, inIdx, outFieldIdx)
						                        : new NoOpAggregator();
					if (aggregator != null)
					{
						aggregators.Add(aggregator);
					}
				}
				foreach (KeyValuePair<XProps, string> property in _params.propertyNames)
				{
					int outFieldIdx = outTable.FindField(property.Value);
					if (outFieldIdx >= 0)
					{
						// Properties are not aggregated. A value computed once from the field
						// definition is recorded against the field's input index.
						SaveAdditionalField(summary, property.Key, inIdx, outFieldIdx, field);
					}
				}
				if (_params.extraNames != null)
				{
					foreach (KeyValuePair<ExtraFields, string> extraField in _params.extraNames)
					{
						int outFieldIdx = outTable.FindField(extraField.Value);
						// The indexer throws if extraFieldValues lacks this kind. An empty result,
						// meaning no pair for this field name, causes the extra value to be
						// skipped.
						string value = GetTranslatedFieldValue(_params.extraFieldValues[extraField.Key], field.Name);
						if (outFieldIdx >= 0 && !string.IsNullOrEmpty(value))
						{
							SaveAdditionalField(summary, inIdx, outFieldIdx, value);
						}
					}
				}
			}
			StatisticsOperation operation = new StatisticsOperation(_params.Table, _params.SelectedOnly, outTable, aggregators, summary);
			operation.Run(trackCancel, null);
			return outTable;
		}

		/// <summary>
		/// Linear scan with an exact, case-sensitive comparison. An empty list or no match gives
		/// String.Empty.
		/// </summary>
		static string GetTranslatedFieldValue(List<Tuple<string, string>> translations, string fieldName)
		{
			foreach (Tuple<string, string> translation in translations)
			{
				if (translation.Item1 == fieldName)
				{
					return translation.Item2;
				}
			}
			return String.Empty;
		}

		#region Datatype check

		/// <summary>
		/// OID and GlobalID fields allow only Count, and geometry allows Count and CountNulls.
		/// Other types are checked per statistic: Sum on a Double is allowed, Minimum on a Guid is
		/// not, and Mean on anything outside the four numeric types is not.
		/// </summary>
		public static bool IsStatisticApplicable(IXtField inField, XStats statistics)
		{
			XtFieldType type = inField.Type;
			switch (type)
			{
				case XtFieldType.OID:
				case XtFieldType.GlobalID:
					return statistics == XStats.Count;
				case XtFieldType.Geometry:
					return statistics == XStats.Count || statistics == XStats.CountNulls;
			}
			switch (statistics)
			{
				case XStats.Count:
					return true;
				case XStats.CountNulls:
					// CountNulls is only meaningful when the field can hold nulls.
					return inField.IsNullable;
				case XStats.CountDistinct:
					return type != XtFieldType.Blob && type != XtFieldType.Raster && type != XtFieldType.Xml;
				case XStats.First:
				case XStats.Last:
				case XStats.Minimum:
				case XStats.Maximum:
					return type != XtFieldType.Blob && type != XtFieldType.Raster && type != XtFieldType.Xml && type != XtFieldType.Guid;
				case XStats.Range:
				case XStats.Sum:
				case XStats.Mean:
				case XStats.StandardDeviation:
				case XStats.Variance:
					return type == XtFieldType.SmallInteger || type == XtFieldType.Integer || type == XtFieldType.Single || type == XtFieldType.Double;
				default:
					return false;
			}
		}

		#endregion

		#region Util methods

		/// <summary>
		/// Resolves the workspace the same way Build does. If the name already exists there, the
		/// old dataset is removed forcibly before the new table is created under the same name.
		/// </summary>
		static ITable GetOutTable(object output, string name, IFields fields)
		{
			IWorkspace ws = output as IWorkspace;
			if (!(output is IWorkspace))
			{
				ws = ((IDataset)output).Workspace;
			}
			if (DatasetUtils.NameExists(ws, esriDatasetType.esriDTFeatureClass, name))
			{
				DatasetUtils.RemoveDatasetForcibly(ws, esriDatasetType.esriDTTable, name);
			}
			return TableUtils.CreateTable(ws, name, fields, String.Empty);
		}

		/// <summary>
		/// The OID field is built from the output table name, which is null when TableName is not
		/// an ITableName. The GeometryDef property column gets length 1024 because it receives the
		/// spatial reference as text. Extra columns are added only when both the names and the
		/// types dictionaries are non-null.
		/// </summary>
		static IFields CreateOutSchema(IDictionary<XProps, string> properties, IReadOnlyDictionary<XProps, XtFieldType> propertiesTypes, IDictionary<XStats, string> statistics, IReadOnlyDictionary<XStats, XtFieldType> statisticsTypes, IDictionary<ExtraFields, string> extraFields, IReadOnlyDictionary<ExtraFields, XtFieldType> extraFieldsTypes, ITableName tableName)
		{
			IFieldsEdit outSchema = new FieldsClass();
			IFieldEdit id = GpUtils.CreateOidField(tableName);

			outSchema.AddField(id);

			foreach (KeyValuePair<XProps, string> propName in properties)
			{
				outSchema.AddField(CreateField(propName.Value, propertiesTypes[propName.Key], (propName.Key == FieldProperties.GeometryDef) ? 1024 : -1));
			}
			foreach (KeyValuePair<XStats, string> statName in statistics)
			{
				outSchema.AddField(CreateField(statName.Value, statisticsTypes[statName.Key]));
			}
			if (extraFields != null && extraFieldsTypes != null)
			{
				foreach (KeyValuePair<ExtraFields, string> extraName in extraFields)
				{
					outSchema.AddField(CreateField(extraName.Value, extraFieldsTypes[extraName.Key]));
				}
			}
			return outSchema;
		}

		/// <summary>
		/// Every created column is nullable, editable and not required. The length is set only when
		/// it is positive, so the default of -1 leaves the field type's own default in place.
		/// </summary>
		static IField CreateField(string name, XtFieldType type, int length = -1)
		{
			IFieldEdit f = new FieldClass();
			IFieldEdit edit = f;
			edit.Name = name;
			f.AliasName = name;
			f.Type = XtFieldUtils.ToEsriFieldType(type);
			f.Editable = true;
			f.IsNullable = true;
			edit.Required = false;

			if (length > 0)
			{
				f.Length = length;
			}
			return f;
		}

		/// <summary>
		/// Maps each statistic to an aggregator that reads the input column and writes the result
		/// column. Unmapped kinds return null.
		/// </summary>
		static Aggregator GetAggregator(XStats statistic, int index, int resultIndex)
		{
			switch (statistic)
			{
				case XStats.Mean:
					return new AverageAggregator(index, resultIndex);
				case XStats.Count:
					// Count counts only values that are neither null nor DBNull.
					return new CountAggregator(index, resultIndex, x => x != null && !Convert.IsDBNull(x));
				case XStats.StandardDeviation:
					return new StandardDeviationAggregator(index, resultIndex);
				case XStats.First:
					return new FirstValueAggregator(index, resultIndex);
				case XStats.Last:
					return new LastValueAggregator(index, resultIndex);
				case XStats.Maximum:
					return new MaxAggregator(index, resultIndex);
				case XStats.Minimum:
					return new MinAggregator(index, resultIndex);
				case XStats.Range:
					return new RangeAggregator(index, resultIndex);
				case XStats.Sum:
					return new SumAggregator(index, resultIndex);
				case XStats.Variance:
					return new VarianceAggregator(index, resultIndex);
				case XStats.CountNulls:
					return new CountAggregator2(index, resultIndex);
				case XStats.CountDistinct:
					return new UniqueValueAggregator(index, resultIndex);
			}
			return null;
		}

		/// <summary>
		/// Groups values by input index. Each input field may have several (output index, value)
		/// pairs, one per column it fills.
		/// </summary>
		static void SaveAdditionalField(Dictionary<int, List<Tuple<int, object>>> additionalValues, int inFieldIndex, int outFieldIndex, string value)
		{
			List<Tuple<int, object>> list;
			if (!additionalValues.TryGetValue(inFieldIndex, out list))
			{
				additionalValues[inFieldIndex] = list = new List<Tuple<int, object>>();
			}
			list.Add(new Tuple<int, object>(outFieldIndex, value));
		}

		/// <summary>
		/// Type and GeometryType are stored as enum names, and GeometryDef as spatial reference
		/// text. The value stays null when the field has no GeometryDef or the property kind is not
		/// handled. It is still recorded, so the column receives null.
		/// </summary>
		static void SaveAdditionalField(Dictionary<int, List<Tuple<int, object>>> additionalValues, FieldProperties fieldProperty, int inFieldIndex, int outFieldIndex, IXtField inField)
		{
			object value = null;
			switch (fieldProperty)
			{
				case FieldProperties.Name:
					value = inField.Name;
					break;
				case FieldProperties.Type:
				{
					XtFieldType itemType2 = inField.Type;
					value = itemType2.ToString();
				}
					break;
				case FieldProperties.Alias:
					value = inField.Alias;
					break;
				case FieldProperties.Precision:
					value = inField.Precision;
					break;
				case FieldProperties.DefaultValue:
					value = inField.DefaultValue;
					break;
				case FieldProperties.Editable:
					value = inField.Editable;
					break;
				case FieldProperties.Length:
					value = inField.Length;
					break;
				case FieldProperties.Nullable:
					value = inField.IsNullable;
					break;
				case FieldProperties.Required:
					value = inField.Required;
					break;
				case FieldProperties.Scale:
					value = inField.Scale;
					break;
				case FieldProperties.GeometryType:
				{
					XtGeometryDef geom = inField.GeometryDef;
					if (geom != null)
					{
						XtGeometryType geometryType = geom.GeometryType;
						value = geometryType.ToString();
					}
				}
					break;
				case FieldProperties.GeometryDef:
				{
					XtGeometryDef geom = inField.GeometryDef;
					if (geom != null)
					{
						value = XtGeometryUtils.SpatialReferenceToString(geom.SpatialReference);
					}
				}
					break;
				case FieldProperties.GeometryHasZ:
				{
					XtGeometryDef geom = inField.GeometryDef;
					if (geom != null)
					{
						value = geom.HasZ;
					}
				}
					break;
				case FieldProperties.GeometryHasM:
				{
					XtGeometryDef geom = inField.GeometryDef;
					if (geom != null)
					{
						value = geom.HasM;
					}
				}
					break;
			}
			List<Tuple<int, object>> list;
			if (!additionalValues.TryGetValue(inFieldIndex, out list))
			{
				additionalValues[inFieldIndex] = list = new List<Tuple<int, object>>();
			}
			list.Add(new Tuple<int, object>(outFieldIndex, value));
		}

		#endregion
	}
}
