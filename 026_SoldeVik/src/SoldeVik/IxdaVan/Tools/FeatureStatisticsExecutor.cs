/*
 * Computes per-feature geometry statistics for a feature layer and writes them either back into
 * the layer's own feature class or into a newly created table or polygon feature class. Execute
 * first runs the license checks. It then picks or creates the output table and makes sure each
 * requested statistic has a field there. Finally it hands the source layer, output table and
 * field-index map to the nested FeatureStatisticsConverter, whose Run drives a cursor over the
 * chosen input rows. For each row, an update or insert operator calls the shared
 * CalculateStatistics, which fills one value per requested parameter and either sets it on the
 * feature or copies it into a reused row buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using FieldDescription = SoldeVik.Utils.AL.FieldNameValidator.FieldDescription;
using ObriNo.Licensing.Core;
using IxdaVan;
using BriteTra.Resources;
namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// Entry point for the statistics tool; it keeps no state between calls, so each Execute call
	/// stands alone.
	/// </summary>
	public sealed class FeatureStatisticsExecutor
	{
		/// <summary>
		/// The output field layout comes only from parametersFieldDescriptions: each key is a
		/// statistic to compute and its FieldDescription gives the output field name and type.
		/// outputStorage must be an IWorkspace for OutputTable and may be a workspace or a dataset
		/// for OutputFeatureClass; it is not used for UpdateInputTable.
		/// </summary>
		public ITable Execute(IFeatureLayer inputLayer, bool useSelected, string outputDatasetName, object outputStorage, IDictionary<FeatureStatisticsParameterEnum, FieldDescription> parametersFieldDescriptions, FeatureStatisticsOutputType outputType, FeatureStatisticsDirectionCalculationMethod directionCalculationMethod, bool createSpatialIndex, ITrackCancel trackCancel)
		{
			// When the license is bound to a host, a missing HostID or one that differs from
			// MachineIdentity.MachineCode ends the call with SysFault072 before any data is
			// touched.
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				if (TimeLimitedLicense.Lic.HostID == null || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
				{
					throw new SysFault072();
				}
			}
			LicenseUsageType usageType = TimeLimitedLicense.Lic.UsageType;
			switch (usageType)
			{
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial:
			{
				// A missing ProtectionDate falls back to the earliest DateTime, so it never raises
				// the window start; DayLimit below is still counted from this value.
				DateTime dateTime = ((TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null) ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1));
				// dateTime2 and dateTime3 form the allowed window: the start is the latest of the
				// protection, creation and activation dates, and the end is the earliest of the
				// limits applied below.
				DateTime dateTime2 = DateTime.MinValue;
				DateTime dateTime3 = DateTime.MaxValue;
				if (dateTime2 < dateTime)
				{
					dateTime2 = dateTime;
				}
				if (TimeLimitedLicense.Lic.CreationDate != null && dateTime2 < TimeLimitedLicense.Lic.CreationDate.Value)
				{
					dateTime2 = TimeLimitedLicense.Lic.CreationDate.Value;
				}
				if (TimeLimitedLicense.Lic.ActivationDate != null)
				{
					if (dateTime2 < TimeLimitedLicense.Lic.ActivationDate.Value)
					{
						dateTime2 = TimeLimitedLicense.Lic.ActivationDate.Value;
					}
					// An activation limit counts days from the activation date: activation on day
					// D with a limit of 30 gives an end of D+30, unless an earlier end is already
					// set. A limit of zero or less is ignored.
					if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && dateTime3 > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value))
					{
						dateTime3 = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value);
					}
				}
				// ExpirationDate only narrows the window when UseExpirationDate is set.
				if (TimeLimitedLicense.Lic.ExpirationDate != null && TimeLimitedLicense.Lic.UseExpirationDate && dateTime3 > TimeLimitedLicense.Lic.ExpirationDate.Value)
				{
					dateTime3 = TimeLimitedLicense.Lic.ExpirationDate.Value;
				}
				if (TimeLimitedLicense.Lic.DayLimit != null && TimeLimitedLicense.Lic.DayLimit.Value > 0 && dateTime3 > dateTime.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value))
				{
					dateTime3 = dateTime.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value);
				}
				// The one-day allowance applies only to the start: the call passes if now plus one
				// day has reached the start and now has not passed the end.
				TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
				DateTime utcNow = DateTime.Now.ToUniversalTime();
				if (!(dateTime2 <= utcNow + timeSpan) || !(utcNow <= dateTime3))
				{
					throw new Exception();
				}
				// The usage type is read again here, and OutOfMemoryFault073 is thrown if it
				// equals the enum's default value.
				if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
				{
					throw new OutOfMemoryFault073();
				}
				break;
			}
			case LicenseUsageType.Subscription:
				// A subscription with unknown remaining days passes. With zero or fewer days left
				// it passes only if positive extra days remain.
				if (TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
				{
					TimeSpan timeSpan2 = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
					if (timeSpan2.TotalSeconds <= 0.0)
					{
						if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
						{
							throw new Exception();
						}
					}
				}
				break;
			case LicenseUsageType.None:
				throw new NotImplementedException();
			default:
				throw new NotImplFault074();
			}
			// Any outputType outside the three handled cases leaves table null, so
			// GetOutputFieldIndexes below throws ArgumentNullException.
			ITable table = null;
			switch (outputType)
			{
			case FeatureStatisticsOutputType.UpdateInputTable:
				table = (ITable)inputLayer.FeatureClass;
				break;
			case FeatureStatisticsOutputType.OutputTable:
				table = this.CreateOutputTable((IWorkspace)outputStorage, outputDatasetName, parametersFieldDescriptions);
				break;
			case FeatureStatisticsOutputType.OutputFeatureClass:
				// The new feature class takes the input feature class's spatial reference, so the
				// extent polygons written later need no reprojection.
				table = (ITable)this.CreateFeatureClass(outputStorage, outputDatasetName, ((IGeoDataset)inputLayer.FeatureClass).SpatialReference, parametersFieldDescriptions);
				break;
			}
			// This step also changes the schema: it deletes and recreates or adds the parameter
			// fields on the output table, including the input feature class in update mode.
			IDictionary<FeatureStatisticsParameterEnum, int> dictionary = this.GetOutputFieldIndexes(table, parametersFieldDescriptions);
			// Load-only mode stays on unless the output takes part in any relationship class, or
			// is a dimension feature class stored in a file geodatabase.
			bool flag = true;
			IObjectClass objectClass = table as IObjectClass;
			if (objectClass != null)
			{
				if (EnumExtensionMethods.AsEnumerable(objectClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny)).Any())
				{
					flag = false;
				}
				if (flag)
				{
					IFeatureClass featureClass = objectClass as IFeatureClass;
					if (featureClass != null && featureClass.FeatureType == esriFeatureType.esriFTDimension && WorkspaceExtensions.IsFileGdbWorkspace(((IDataset)featureClass).Workspace))
					{
						flag = false;
					}
				}
			}
			new FeatureStatisticsExecutor.FeatureStatisticsConverter((IAttributeTable)inputLayer, useSelected, table, outputType, directionCalculationMethod, dictionary)
			{
				LoadOnlyMode = flag
			}.Run(trackCancel, null);
			// A spatial index is built only for feature-class outputs that are shapefiles and only
			// when requested. This also covers updating a shapefile input in place.
			if (table is IFeatureClass && createSpatialIndex && TableUtils.IsShapefileDataset(table as IDataset))
			{
				FeatureClassUtils.CreateSpatialIndex((IFeatureClass)table);
			}
			return table;
		}
		/// <summary>
		/// Any existing table with the same name is removed first, so repeated runs overwrite the
		/// earlier output. The table starts from the required object-class fields and then gains
		/// one field per parameter, in dictionary order.
		/// </summary>
		private ITable CreateOutputTable(IWorkspace workspace, string name, IDictionary<FeatureStatisticsParameterEnum, FieldDescription> parametersFieldDescriptions)
		{
			if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTTable, name))
			{
				DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTTable, name);
			}
			IFields fields = new ObjectClassDescriptionClass().RequiredFields;
			this.AddOutputFields((IFieldsEdit)(object)fields, parametersFieldDescriptions);
			return TableUtils.CreateTable(workspace, name, fields, "");
		}
		/// <summary>
		/// When storage is not a workspace it is treated as a dataset, and its Workspace is used
		/// for the name check. The storage object itself is still passed on to
		/// FeatureClassUtils.CreateFeatureClass. The geometry field of the required field set is
		/// switched to polygon with the given spatial reference, because each output feature's
		/// shape is its source feature's extent.
		/// </summary>
		private IFeatureClass CreateFeatureClass(object storage, string name, ISpatialReference spatialReference, IDictionary<FeatureStatisticsParameterEnum, FieldDescription> parametersFieldDescriptions)
		{
			IWorkspace workspace = storage as IWorkspace;
			if (workspace == null)
			{
				workspace = ((IDataset)storage).Workspace;
			}
			if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, name))
			{
				DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, name);
			}
			IFields fields = new FeatureClassDescriptionClass().RequiredFields;
			int num = FieldExtensionMethods.FindFieldByType(fields, esriFieldType.esriFieldTypeGeometry, 0);
			IFieldEdit fieldEdit = (IFieldEdit)fields.get_Field(num);
			IGeometryDefEdit geometryDefEdit = new GeometryDefClass();
			geometryDefEdit.GeometryType = esriGeometryType.esriGeometryPolygon;
			geometryDefEdit.SpatialReference = spatialReference;
			fieldEdit.GeometryDef = (IGeometryDef)geometryDefEdit;
			this.AddOutputFields((IFieldsEdit)fields, parametersFieldDescriptions);
			return FeatureClassUtils.CreateFeatureClass(storage, name, spatialReference, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, fields, true);
		}
		/// <summary>
		/// Each field is built by CreateField from the description's name and type, so all added
		/// fields are nullable and editable.
		/// </summary>
		private void AddOutputFields(IFieldsEdit fieldsEdit, IDictionary<FeatureStatisticsParameterEnum, FieldDescription> parametersFieldDescriptions)
		{
			foreach (KeyValuePair<FeatureStatisticsParameterEnum, FieldDescription> current in parametersFieldDescriptions)
			{
				fieldsEdit.AddField(this.CreateField(current.Value.Name, current.Value.Type));
			}
		}
		/// <summary>
		/// Makes sure the table has one field per parameter, then returns each parameter's field
		/// index. A field is looked up by its plain name first and then by a name formatted from
		/// the qualified dataset name and the field name. A parameter whose field cannot be found
		/// by either name maps to -1.
		/// </summary>
		private IDictionary<FeatureStatisticsParameterEnum, int> GetOutputFieldIndexes(ITable parametersTable, IDictionary<FeatureStatisticsParameterEnum, FieldDescription> parametersFieldDescriptions)
		{
			if (parametersTable == null)
			{
				throw new ArgumentNullException(StringLookup.Decrypt("#", 60047));
			}
			IDataset dataset = (IDataset)parametersTable;
			// The qualified name is built once, outside the loops, because both lookups below need
			// it for every parameter.
			string qualifiedDatasetName = DatasetUtils.GetQualifiedDatasetName(dataset.Workspace, dataset.Name);
			// release records that the exclusive schema lock was taken. The lock is requested only
			// before the first schema change, and the finally block reverts it to shared only in
			// that case.
			ISchemaLock schemaLock = parametersTable as ISchemaLock;
			bool release = false;
			try
			{
				foreach (KeyValuePair<FeatureStatisticsParameterEnum, FieldDescription> current in parametersFieldDescriptions)
				{
					FieldDescription value = current.Value;
					string name = value.Name;
					esriFieldType type = value.Type;
					int num = parametersTable.FindField(name);
					if (num < 0)
					{
						num = parametersTable.FindField(string.Format(StringLookup.Decrypt("#", 63423), qualifiedDatasetName, name));
					}
					IField field = null;
					if (num >= 0)
					{
						IField field2 = parametersTable.Fields.get_Field(num);
						// An existing field whose type is reported Incompatible is left as it is,
						// and no field is added for that parameter. The second loop still returns
						// that existing field's index.
						if (FieldExtensionMethods.CheckTypeCompatibility(field2.Type, type) == FieldTypeCompatibility.Incompatible)
						{
							continue;
						}
						field = field2;
					}
					if (!release && schemaLock != null)
					{
						schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
						release = true;
					}
					// A matching field of compatible type is deleted and recreated with
					// CreateField's settings. Any values it held are dropped before the statistics
					// are written.
					if (field != null)
					{
						parametersTable.DeleteField(field);
					}
					parametersTable.AddField(this.CreateField(name, type));
				}
			}
			finally
			{
				if (release && schemaLock != null)
				{
					schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
				}
			}
			// Indexes are looked up only after all schema changes are done, because deleting and
			// adding fields can move the positions of other fields.
			Dictionary<FeatureStatisticsParameterEnum, int> result = new Dictionary<FeatureStatisticsParameterEnum, int>();
			foreach (KeyValuePair<FeatureStatisticsParameterEnum, FieldDescription> current2 in parametersFieldDescriptions)
			{
				string name2 = current2.Value.Name;
				int index = parametersTable.FindField(name2);
				if (index < 0)
				{
					index = parametersTable.FindField(string.Format(StringLookup.Decrypt("#", 63423), qualifiedDatasetName, name2));
				}
				result[current2.Key] = index;
			}
			return result;
		}
		/// <summary>
		/// Every statistics field is optional and nullable, because CalculateStatistics writes the
		/// null value whenever a statistic does not apply to a geometry.
		/// </summary>
		private IField CreateField(string name, esriFieldType type)
		{
			return new FieldClass
			{
				AliasName = name,
				Editable = true,
				IsNullable = true,
				Name = name,
				Required = false,
				Type = type
			};
		}
		/// <summary>
		/// Adapts the generic attribute-table processor to this tool: it supplies the input cursor,
		/// the output dataset and a per-row operator that matches the output type. All settings are
		/// fixed at construction.
		/// </summary>
		private sealed class FeatureStatisticsConverter : AttributeTableProcessor
		{
			private IDictionary<FeatureStatisticsParameterEnum, int> outputFieldIndexes;
			private bool useSelected;
			private ITable outputTable;
			private FeatureStatisticsOutputType outputType;
			private FeatureStatisticsDirectionCalculationMethod directionCalculationMethod;
			public FeatureStatisticsConverter(IAttributeTable sourceTable, bool useSelected, ITable outputTable, FeatureStatisticsOutputType outputType, FeatureStatisticsDirectionCalculationMethod directionCalculationMethod, IDictionary<FeatureStatisticsParameterEnum, int> outputFieldIndexes) : base(sourceTable, true)
			{
				this.useSelected = useSelected;
				this.outputTable = outputTable;
				this.outputType = outputType;
				this.directionCalculationMethod = directionCalculationMethod;
				this.outputFieldIndexes = outputFieldIndexes;
			}
			protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
			{
				IFeatureClass featureClass = ((IFeatureLayer)SourceTable).FeatureClass;
				bool hasM = FeatureClassUtils.GetHasM(featureClass);
				bool hasZ = FeatureClassUtils.GetHasZ(featureClass);
				// Shapefile and ArcInfo outputs receive a plain null for a missing statistic, and
				// all other outputs receive DBNull.Value.
				object nullValue = (TableUtils.IsShapefileDataset((IDataset)outputTable) || TableUtils.IsArcInfoDataset((IDataset)outputTable)) ? null : DBNull.Value;
				switch (outputType)
				{
				case FeatureStatisticsOutputType.UpdateInputTable:
					// In update mode the input and output spatial references are the same, since
					// results go back onto the source features.
					return new UpdateStatisticsOperator(inputCursor, outputFieldIndexes, hasM, hasZ, nullValue, ((IGeoDataset)featureClass).SpatialReference, ((IGeoDataset)featureClass).SpatialReference, directionCalculationMethod);
				case FeatureStatisticsOutputType.OutputTable:
				case FeatureStatisticsOutputType.OutputFeatureClass:
					// Rows go through an insert cursor created with buffering enabled. One row
					// buffer is reused for every inserted row, so each row's values overwrite the
					// previous row's. A non-spatial output table passes a null output spatial
					// reference.
					return new InsertStatisticsOperator(outputTable.Insert(true), outputFieldIndexes, outputTable.CreateRowBuffer(), hasM, hasZ, nullValue, ((IGeoDataset)featureClass).SpatialReference, outputTable is IGeoDataset ? ((IGeoDataset)outputTable).SpatialReference : null, directionCalculationMethod);
				default:
					return null;
				}
			}
			protected override IDataset GetOutputDataset()
			{
				return (IDataset)outputTable;
			}
			/// <summary>
			/// Picks the input rows in this order. First come the layer's selection when
			/// useSelected is set and it is not empty. Next come all rows of a display table, taken
			/// through a selection. Last comes the whole underlying table. count receives the
			/// number of rows the chosen cursor will return, for progress reporting.
			/// </summary>
			protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
			{
				ITable table = SourceTable.AttributeTable;
				IDataset dataset = (IDataset)table;
				bool update = outputType == FeatureStatisticsOutputType.UpdateInputTable;
				// Updating in place is refused up front for a read-only dataset, before any cursor
				// is opened.
				if (update && DatasetUtils.IsReadOnly(dataset))
				{
					throw new Exception(Resource.InplaceCalculator_Error_LayerIsReadOnly);
				}
				ITableSelection tableSelection = (ITableSelection)SourceTable;
				IDisplayTable displayTable = SourceTable as IDisplayTable;
				// A display table's selection is preferred over the plain table selection. A
				// relationship-query selection is unwrapped to its base table's selection, so the
				// cursor runs over the base table rows.
				ISelectionSet2 selectionSet = (displayTable != null ? displayTable.DisplaySelectionSet : tableSelection.SelectionSet) as ISelectionSet2;
				IRelQueryTableSelectionSet relQuerySelectionSet = selectionSet as IRelQueryTableSelectionSet;
				if (relQuerySelectionSet != null)
				{
					selectionSet = relQuerySelectionSet.BaseTableSelectionSet as ISelectionSet2;
				}
				count = 0;
				ICursor cursor;
				IQueryFilter queryFilter = new QueryFilterClass();
				if (useSelected && selectionSet != null)
				{
					count = selectionSet.Count;
					if (count > 0)
					{
						// Cadastral fabric sublayers get their update cursor from
						// TableUtils.GetParcelTableUpdateCursor instead of the selection set's own
						// Update.
						if (update && SourceTable is ICadastralFabricSubLayer)
						{
							cursor = TableUtils.GetParcelTableUpdateCursor(table, selectionSet, queryFilter);
						}
						else if (update)
						{
							selectionSet.Update(queryFilter, false, out cursor);
						}
						else
						{
							selectionSet.Search(queryFilter, false, out cursor);
						}
						if (cursor == null)
						{
							throw new Exception(StringLookup.Decrypt("", 62739));
						}
						// An empty selection falls through to the display-table path below, as if
						// useSelected were off.
						return cursor;
					}
				}
				if (displayTable != null)
				{
					IClass displayClass = displayTable as IClass;
					bool hasOid = displayClass != null && displayClass.HasOID;
					// Selecting through the display table with an empty filter is tried only when
					// the class has an ObjectID, since an ID-set selection needs one. If no
					// selection results, the code falls back to the whole table.
					ISelectionSet selection = hasOid ? displayTable.SelectDisplayTable(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null) : null;
					relQuerySelectionSet = selection as IRelQueryTableSelectionSet;
					if (relQuerySelectionSet != null)
					{
						selection = relQuerySelectionSet.BaseTableSelectionSet;
					}
					selectionSet = selection as ISelectionSet2;
					if (selectionSet != null)
					{
						if (update && SourceTable is ICadastralFabricSubLayer)
						{
							cursor = TableUtils.GetParcelTableUpdateCursor(table, selectionSet, queryFilter);
						}
						else if (update)
						{
							selectionSet.Update(queryFilter, false, out cursor);
						}
						else
						{
							// This search passes recycling true, while the selected-rows search
							// above passes false. The full-table search below also recycles.
							selectionSet.Search(queryFilter, true, out cursor);
						}
						if (cursor != null)
						{
							count = selectionSet.Count;
							return cursor;
						}
					}
				}
				cursor = update ? table.Update(queryFilter, false) : table.Search(queryFilter, true);
				if (cursor == null)
				{
					throw new Exception(StringLookup.Decrypt("", 62739));
				}
				// Here count is taken from RowCount with the same empty filter, rather than from a
				// selection.
				count = table.RowCount(queryFilter);
				return cursor;
			}
			/// <summary>
			/// Holds the per-row statistics logic shared by the update and insert operators,
			/// together with the settings that the direction statistics depend on.
			/// </summary>
			internal abstract class StatisticsOperatorBase : AttributeTableProcessor.RowOperator
			{
				private readonly IDictionary<FeatureStatisticsParameterEnum, int> fieldIndexes;
				private readonly bool hasM;
				private readonly bool hasZ;
				private readonly object nullValue;
				private IGeometry emptyShape;
				private FeatureStatisticsDirectionCalculationMethod directionCalculationMethod;
				protected readonly ISpatialReference spatialReference;
				private ISpatialReference geographicSpatialReference;
				private bool isUnknownCoordinateSystem;
				/// <summary>
				/// Keys 1 to 4 are the quadrant numbers that GetQuadrant returns. A quadrant of 0
				/// has no entry here.
				/// </summary>
				private Dictionary<int, string> quadrantNames = new Dictionary<int, string>
				{
					{ 1, Resource.NorthEast },
					{ 2, Resource.SouthEast },
					{ 3, Resource.SouthWest },
					{ 4, Resource.NorthWest }
				};
				/// <summary>
				/// Only a projected input gets a geographic coordinate system for direction math;
				/// segment end points are projected into it before the angle formulas run. An
				/// unknown coordinate system makes every direction statistic return its fallback
				/// value. A geographic input sets neither, so its coordinates go straight to the
				/// formulas.
				/// </summary>
				public StatisticsOperatorBase(IDictionary<FeatureStatisticsParameterEnum, int> fieldIndexes, bool hasM, bool hasZ, object nullValue, ISpatialReference inputSpatialReference, ISpatialReference outputSpatialReference, FeatureStatisticsDirectionCalculationMethod directionCalculationMethod)
				{
					this.fieldIndexes = fieldIndexes;
					this.hasM = hasM;
					this.hasZ = hasZ;
					this.nullValue = nullValue;
					spatialReference = outputSpatialReference;
					this.directionCalculationMethod = directionCalculationMethod;
					IProjectedCoordinateSystem projectedCoordinateSystem = inputSpatialReference as IProjectedCoordinateSystem;
					if (projectedCoordinateSystem != null)
					{
						geographicSpatialReference = projectedCoordinateSystem.GeographicCoordinateSystem;
						return;
					}
					if (inputSpatialReference is IUnknownCoordinateSystem)
					{
						isUnknownCoordinateSystem = true;
					}
				}
				protected override string DoDescription(long count)
				{
					// The singular-form resource is used when count ends in the digit 1, for
					// example 1 or 21. Every other count uses the other resource.
					return string.Format(count % 10L == 1L ? Resource.FeatureStatisticsConverter_ProcessDescription1 : Resource.FeatureStatisticsConverter_ProcessDescription0, count);
				}
				/// <summary>
				/// Builds the value for each requested parameter from one feature. With a null
				/// rowBuffer the values are set on the feature itself, and the update operator
				/// later saves them. Otherwise they go into the buffer, together with an extent
				/// polygon as the shape when the buffer is a feature buffer.
				/// </summary>
				protected void CalculateStatistics(IFeature feature, IRowBuffer rowBuffer = null)
				{
					IGeometry shape = feature.Shape;
					// The statistics are computed from GeometryUtils.Clone of the shape, which is
					// then simplified, rather than from feature.Shape directly. The extent,
					// however, is read from the feature.
					IGeometry geometry = shape != null ? GeometryUtils.Clone(shape) : null;
					if (geometry != null)
					{
						GeometryUtils.Simplify(geometry);
					}
					bool isEmpty = GeometryUtils.IsNullOrEmpty(geometry);
					IEnvelope extent = isEmpty ? null : feature.Extent;
					// These locals cache each derived point and the Z and M results for this
					// feature only. That way an X/Y pair such as CenterX and CenterY computes its
					// point once.
					IPoint centerPoint = null;
					IPoint nearestToCenterPoint = null;
					IPoint fromPoint = null;
					IPoint toPoint = null;
					IPoint labelPoint = null;
					double? m = null;
					double? mMin = null;
					double? mMax = null;
					double? mAvg = null;
					double? z = null;
					double? zMin = null;
					double? zMax = null;
					double? zAvg = null;
					foreach (KeyValuePair<FeatureStatisticsParameterEnum, int> pair in fieldIndexes)
					{
						object value = null;
						switch (pair.Key)
						{
						case FeatureStatisticsParameterEnum.FeatureId:
							// The feature ID is written even for empty or null geometry. Every
							// other statistic needs a non-empty shape.
							value = feature.OID;
							break;
						case FeatureStatisticsParameterEnum.ExtentXMin:
							if (extent != null)
							{
								value = extent.XMin;
							}
							break;
						case FeatureStatisticsParameterEnum.ExtentXMax:
							if (extent != null)
							{
								value = extent.XMax;
							}
							break;
						case FeatureStatisticsParameterEnum.ExtentYMin:
							if (extent != null)
							{
								value = extent.YMin;
							}
							break;
						case FeatureStatisticsParameterEnum.ExtentYMax:
							if (extent != null)
							{
								value = extent.YMax;
							}
							break;
						case FeatureStatisticsParameterEnum.VerticesCount:
							if (!isEmpty)
							{
								IPointCollection pointCollection = geometry as IPointCollection;
								if (pointCollection != null)
								{
									// Vertex count comes from the point collection when there is
									// one. A single point counts as 1, and any other geometry
									// leaves the value null.
									value = pointCollection.PointCount;
								}
								else if (geometry is IPoint)
								{
									value = 1;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.PartsCount:
							if (!isEmpty)
							{
								IGeometryCollection geometryCollection = geometry as IGeometryCollection;
								if (geometryCollection != null)
								{
									value = geometryCollection.GeometryCount;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.InteriorRingCount:
							if (!isEmpty)
							{
								IPolygon4 polygon = geometry as IPolygon4;
								if (polygon != null)
								{
									// Interior rings are counted per exterior ring and summed. For
									// example, two exterior rings holding 1 and 2 holes give 3.
									int interiorRingCount = 0;
									if (polygon.ExteriorRingCount > 0)
									{
										IGeometryCollection exteriorRings = (IGeometryCollection)polygon.ExteriorRingBag;
										int exteriorRingCount = exteriorRings.GeometryCount;
										for (int index = 0; index < exteriorRingCount; index++)
										{
											interiorRingCount += polygon.get_InteriorRingCount((IRing)exteriorRings.get_Geometry(index));
										}
									}
									value = interiorRingCount;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.ExteriorRingCount:
							if (!isEmpty)
							{
								IPolygon4 polygon2 = geometry as IPolygon4;
								if (polygon2 != null)
								{
									value = polygon2.ExteriorRingCount;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.CenterX:
							if (!isEmpty)
							{
								if (centerPoint == null)
								{
									centerPoint = GeometryUtils.GetCenterPoint(geometry);
								}
								if (centerPoint != null)
								{
									value = centerPoint.X;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.CenterY:
							if (!isEmpty)
							{
								if (centerPoint == null)
								{
									centerPoint = GeometryUtils.GetCenterPoint(geometry);
								}
								if (centerPoint != null)
								{
									value = centerPoint.Y;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.NearestToCenterX:
							if (!isEmpty)
							{
								if (nearestToCenterPoint == null)
								{
									nearestToCenterPoint = GeometryUtils.GetNearestToCenterPoint(geometry);
								}
								if (nearestToCenterPoint != null)
								{
									value = nearestToCenterPoint.X;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.NearestToCenterY:
							if (!isEmpty)
							{
								if (nearestToCenterPoint == null)
								{
									nearestToCenterPoint = GeometryUtils.GetNearestToCenterPoint(geometry);
								}
								if (nearestToCenterPoint != null)
								{
									value = nearestToCenterPoint.Y;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.FromX:
							if (!isEmpty)
							{
								if (fromPoint == null)
								{
									fromPoint = GeometryUtils.GetFromPoint(geometry);
								}
								if (fromPoint != null)
								{
									value = fromPoint.X;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.FromY:
							if (!isEmpty)
							{
								if (fromPoint == null)
								{
									fromPoint = GeometryUtils.GetFromPoint(geometry);
								}
								if (fromPoint != null)
								{
									value = fromPoint.Y;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.ToX:
							if (!isEmpty)
							{
								if (toPoint == null)
								{
									toPoint = GeometryUtils.GetToPoint(geometry);
								}
								if (toPoint != null)
								{
									value = toPoint.X;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.ToY:
							if (!isEmpty)
							{
								if (toPoint == null)
								{
									toPoint = GeometryUtils.GetToPoint(geometry);
								}
								if (toPoint != null)
								{
									value = toPoint.Y;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.LabelX:
							if (!isEmpty)
							{
								if (labelPoint == null)
								{
									labelPoint = GeometryUtils.GetLabelPoint(geometry);
								}
								if (labelPoint != null)
								{
									value = labelPoint.X;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.LabelY:
							if (!isEmpty)
							{
								if (labelPoint == null)
								{
									labelPoint = GeometryUtils.GetLabelPoint(geometry);
								}
								if (labelPoint != null)
								{
									value = labelPoint.Y;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.Area:
							if (!isEmpty)
							{
								// Geometries without an area, such as polylines and points, get
								// 0.0 instead of null.
								value = geometry is IArea ? ((IArea)geometry).Area : 0.0;
							}
							break;
						case FeatureStatisticsParameterEnum.Length:
							if (!isEmpty)
							{
								ICurve curve = geometry as ICurve;
								if (curve != null)
								{
									// Non-curve geometries other than polygons get a length of
									// 0.0. Geometries that are curves report their curve length.
									value = curve.Length;
								}
								else if (!(geometry is IPolygon))
								{
									value = 0.0;
								}
							}
							break;
						case FeatureStatisticsParameterEnum.Z:
							if (!isEmpty)
							{
								// Z and M values are computed only when the source feature class
								// has Z or M. Otherwise these fields stay null even for non-empty
								// shapes.
								if (!z.HasValue && hasZ)
								{
									CalculateZStatistics(geometry, ref z, ref zMin, ref zMax, ref zAvg);
								}
								// For a multi-vertex geometry CalculateZStatistics leaves z null,
								// so only ZMin, ZMax and ZAvg carry values there. The same holds
								// for M.
								value = z;
							}
							break;
						case FeatureStatisticsParameterEnum.ZMin:
							if (!isEmpty)
							{
								if (!zMin.HasValue && hasZ)
								{
									CalculateZStatistics(geometry, ref z, ref zMin, ref zMax, ref zAvg);
								}
								value = zMin;
							}
							break;
						case FeatureStatisticsParameterEnum.ZMax:
							if (!isEmpty)
							{
								if (!zMax.HasValue && hasZ)
								{
									CalculateZStatistics(geometry, ref z, ref zMin, ref zMax, ref zAvg);
								}
								value = zMax;
							}
							break;
						case FeatureStatisticsParameterEnum.ZAvg:
							if (!isEmpty)
							{
								if (!zAvg.HasValue && hasZ)
								{
									CalculateZStatistics(geometry, ref z, ref zMin, ref zMax, ref zAvg);
								}
								value = zAvg;
							}
							break;
						case FeatureStatisticsParameterEnum.M:
							if (!isEmpty)
							{
								if (!m.HasValue && hasM)
								{
									CalculateMStatistics(geometry, ref m, ref mMin, ref mMax, ref mAvg);
								}
								value = m;
							}
							break;
						case FeatureStatisticsParameterEnum.MMin:
							if (!isEmpty)
							{
								if (!mMin.HasValue && hasM)
								{
									CalculateMStatistics(geometry, ref m, ref mMin, ref mMax, ref mAvg);
								}
								value = mMin;
							}
							break;
						case FeatureStatisticsParameterEnum.MMax:
							if (!isEmpty)
							{
								if (!mMax.HasValue && hasM)
								{
									CalculateMStatistics(geometry, ref m, ref mMin, ref mMax, ref mAvg);
								}
								value = mMax;
							}
							break;
						case FeatureStatisticsParameterEnum.MAvg:
							if (!isEmpty)
							{
								if (!mAvg.HasValue && hasM)
								{
									CalculateMStatistics(geometry, ref m, ref mMin, ref mMax, ref mAvg);
								}
								value = mAvg;
							}
							break;
						case FeatureStatisticsParameterEnum.Azimuth:
							if (!isEmpty)
							{
								value = CalculateAzimuth(geometry);
							}
							break;
						case FeatureStatisticsParameterEnum.Rhumb:
							if (!isEmpty)
							{
								value = GetRhumb(geometry);
							}
							break;
						case FeatureStatisticsParameterEnum.DirAngle:
							if (!isEmpty)
							{
								value = CalculateDirectionAngle(geometry);
							}
							break;
						}
						if (rowBuffer != null)
						{
							// A null statistic is stored as the output's null value chosen in
							// MakeOperator, so shapefile and geodatabase outputs each get the null
							// form they accept.
							rowBuffer.set_Value(pair.Value, value ?? nullValue);
							IFeatureBuffer featureBuffer = rowBuffer as IFeatureBuffer;
							if (featureBuffer != null)
							{
								IGeometry extentShape;
								// A feature with no extent gets an empty polygon in the output
								// spatial reference. It is created once per operator and reused
								// for later features.
								if (GeometryUtils.IsNullOrEmpty(extent))
								{
									if (emptyShape == null)
									{
										emptyShape = GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryPolygon, spatialReference);
									}
									extentShape = emptyShape;
								}
								else
								{
									extentShape = GeometryUtils.ToPolygon(extent);
								}
								// Z awareness is switched off on the extent polygon before it is
								// assigned, because the output polygon class is created without Z.
								if (GeometryUtils.HasZ(extentShape))
								{
									((IZAware)extentShape).ZAware = false;
								}
								featureBuffer.Shape = extentShape;
							}
						}
						else
						{
							feature.set_Value(pair.Value, value ?? nullValue);
						}
					}
				}
				/// <summary>
				/// Returns the azimuth in degrees, clockwise from north. An unknown coordinate
				/// system or any method other than EndPoints or Segments gives -999.0. With
				/// EndPoints, a closed polycurve gives 0.0, and any other shape uses the line from
				/// its first vertex to its last.
				/// </summary>
				private double CalculateAzimuth(IGeometry geometry)
				{
					if (isUnknownCoordinateSystem)
					{
						return -999.0;
					}
					FeatureStatisticsDirectionCalculationMethod method = directionCalculationMethod;
					if (method != FeatureStatisticsDirectionCalculationMethod.EndPoints)
					{
						if (method == FeatureStatisticsDirectionCalculationMethod.Segments)
						{
							return CalculateMeanAzimuth(geometry);
						}
						return -999.0;
					}
					IPolycurve polycurve = geometry as IPolycurve;
					if (polycurve != null && polycurve.IsClosed)
					{
						return 0.0;
					}
					double fromX, fromY, toX, toY;
					GetEndPointCoordinates(geometry, out fromX, out fromY, out toX, out toY);
					return CalculateAzimuth(fromX, fromY, toX, toY);
				}
				/// <summary>
				/// Averages the azimuths of all segments, each from its own start and end point.
				/// For example, two segments at 10 and 20 degrees give 15.
				/// </summary>
				private double CalculateMeanAzimuth(IGeometry geometry)
				{
					double sum = 0.0;
					ISegmentCollection segments = geometry as ISegmentCollection;
					int segmentCount = segments.SegmentCount;
					for (int index = 0; index < segmentCount; index++)
					{
						ISegment segment = segments.get_Segment(index);
						IPoint fromPoint = segment.FromPoint;
						IPoint toPoint = segment.ToPoint;
						if (geographicSpatialReference != null)
						{
							fromPoint = GeometryUtils.CloneAndProject(fromPoint, geographicSpatialReference);
							toPoint = GeometryUtils.CloneAndProject(toPoint, geographicSpatialReference);
						}
						double fromX, fromY, toX, toY;
						fromPoint.QueryCoords(out fromX, out fromY);
						toPoint.QueryCoords(out toX, out toY);
						sum += CalculateAzimuth(fromX, fromY, toX, toY);
					}
					return sum / segmentCount;
				}
				private static double RadiansToDegrees(double radians)
				{
					return 180.0 * radians / Math.PI;
				}
				private static double CalculateAzimuth(double fromX, double fromY, double toX, double toY)
				{
					// The factor is pi/180, which turns degree coordinates into radians. X is
					// treated as longitude and Y as latitude.
					double fromLongitude = 0.017453292519943295 * fromX;
					double toLongitude = 0.017453292519943295 * toX;
					double fromLatitude = 0.017453292519943295 * fromY;
					double toLatitude = 0.017453292519943295 * toY;
					// Because the Atan2 arguments are swapped from the usual bearing form, the
					// angle is measured counterclockwise from east.
					double angle = RadiansToDegrees(Math.Atan2(Math.Cos(fromLatitude) * Math.Sin(toLatitude) - Math.Sin(fromLatitude) * Math.Cos(toLatitude) * Math.Cos(toLongitude - fromLongitude), Math.Sin(toLongitude - fromLongitude) * Math.Cos(toLatitude)));
					if (angle < 0.0)
					{
						angle += 360.0;
					}
					// These branches turn the east-based angle into a bearing clockwise from
					// north, that is 90 minus the angle, wrapped into 0 to 360. For example, due
					// east gives atan2 0, so the bearing is 90. Due north gives 90, so the bearing
					// is 0. Due west gives 180, and 450 minus 180 gives 270.
					if (angle >= 0.0 && angle <= 90.0)
					{
						angle = 90.0 - angle;
					}
					else if (angle > 90.0 && angle <= 180.0)
					{
						angle = 90.0 - angle + 360.0;
					}
					else if (angle > 180.0 && angle <= 270.0)
					{
						angle = 270.0 - angle + 180.0;
					}
					else if (angle > 270.0 && angle <= 360.0)
					{
						angle = 180.0 - angle + 270.0;
					}
					if (angle > 360.0)
					{
						angle -= 360.0;
					}
					return angle;
				}
				/// <summary>
				/// Turns the azimuth into a quadrant bearing: a quadrant name, a looked-up
				/// separator, then formatted degrees, minutes and seconds. An unknown coordinate
				/// system or an azimuth outside 0 to 360, such as the -999.0 fallback, gets the
				/// same looked-up string.
				/// </summary>
				private string GetRhumb(IGeometry geometry)
				{
					if (isUnknownCoordinateSystem)
					{
						return StringLookup.Decrypt("", 57855);
					}
					double azimuth = CalculateAzimuth(geometry);
					int quadrant = 0;
					double angle = -999.0;
					GetQuadrant(azimuth, ref quadrant, ref angle);
					if (quadrant != 0)
					{
						return FormatRhumb(angle, quadrant);
					}
					return StringLookup.Decrypt("", 57855);
				}
				private string FormatRhumb(double angle, int quadrant)
				{
					string prefix = string.Empty;
					if (quadrantNames.ContainsKey(quadrant))
					{
						prefix = quadrantNames[quadrant] + StringLookup.Decrypt("", 59818);
					}
					int degrees, minutes;
					double seconds;
					ToDegreesMinutesSeconds(angle, out degrees, out minutes, out seconds);
					// The absolute values keep signs out of each part of the output. The invariant
					// culture fixes the decimal separator of the seconds.
					return prefix + string.Format(CultureInfo.InvariantCulture, StringLookup.Decrypt("", 61453), Math.Abs(degrees), Math.Abs(minutes), Math.Abs(seconds));
				}
				/// <summary>
				/// Splits decimal degrees into whole degrees, whole minutes and seconds rounded to
				/// hundredths. For example, 45.5 gives 45 degrees, then 1800.00 seconds, which
				/// becomes 30 minutes and 0 seconds. If rounding reaches a full degree, the seconds
				/// carry over into the degrees.
				/// </summary>
				private static void ToDegreesMinutesSeconds(double value, out int degrees, out int minutes, out double seconds)
				{
					degrees = (int)value;
					seconds = (int)((value - degrees) * 3600.0 * 100.0 + 0.5);
					seconds = seconds / 100.0;
					if (Math.Abs(seconds) >= 3600.0)
					{
						degrees = degrees + 1;
						seconds = seconds - 3600.0;
					}
					minutes = (int)(seconds / 60.0);
					seconds = seconds - minutes * 60.0;
				}
				/// <summary>
				/// Quadrant angles are measured from the north or south axis. For example, an
				/// azimuth of 135 gives quadrant 2 (south-east) with 45 degrees, and 300 gives
				/// quadrant 4 with 60 degrees. Outside 0 to 360, the ref arguments keep the values
				/// the caller passed in.
				/// </summary>
				private static void GetQuadrant(double azimuth, ref int quadrant, ref double angle)
				{
					if (azimuth >= 0.0 && azimuth <= 90.0)
					{
						quadrant = 1;
						angle = azimuth;
						return;
					}
					if (azimuth > 90.0 && azimuth <= 180.0)
					{
						quadrant = 2;
						angle = 180.0 - azimuth;
						return;
					}
					if (azimuth > 180.0 && azimuth <= 270.0)
					{
						quadrant = 3;
						angle = azimuth - 180.0;
						return;
					}
					if (azimuth > 270.0 && azimuth <= 360.0)
					{
						quadrant = 4;
						angle = 360.0 - azimuth;
					}
				}
				/// <summary>
				/// Uses the same method selection, closed-shape rule and -999.0 fallbacks as the
				/// azimuth calculation, but through the direction-angle formula.
				/// </summary>
				private double CalculateDirectionAngle(IGeometry geometry)
				{
					if (isUnknownCoordinateSystem)
					{
						return -999.0;
					}
					FeatureStatisticsDirectionCalculationMethod method = directionCalculationMethod;
					if (method != FeatureStatisticsDirectionCalculationMethod.EndPoints)
					{
						if (method == FeatureStatisticsDirectionCalculationMethod.Segments)
						{
							return CalculateMeanDirectionAngle(geometry);
						}
						return -999.0;
					}
					IPolycurve polycurve = geometry as IPolycurve;
					if (polycurve != null && polycurve.IsClosed)
					{
						return 0.0;
					}
					double fromX, fromY, toX, toY;
					GetEndPointCoordinates(geometry, out fromX, out fromY, out toX, out toY);
					return CalculateDirectionAngle(fromX, fromY, toX, toY);
				}
				/// <summary>
				/// Subtracts a correction from the end-point azimuth. The zone is truncated
				/// deltaX/6 plus 1, the central meridian is 6×zone−3, and the correction is
				/// (deltaX−meridian)×sin(deltaY in radians). For example, deltaX 10 and deltaY 0
				/// give zone 2, meridian 9 and sin 0, so the result equals the azimuth.
				/// </summary>
				private static double CalculateDirectionAngle(double fromX, double fromY, double toX, double toY)
				{
					double deltaX = toX - fromX;
					double deltaY = toY - fromY;
					double azimuth = CalculateAzimuth(fromX, fromY, toX, toY);
					int zone = (int)(deltaX / 6.0) + 1;
					double centralMeridian = 6 * zone - 3;
					double convergence = (deltaX - centralMeridian) * Math.Sin(deltaY * Math.PI / 180.0);
					return azimuth - convergence;
				}
				/// <summary>
				/// Averages the direction angles of the segments in the same way that
				/// CalculateMeanAzimuth averages their azimuths.
				/// </summary>
				private double CalculateMeanDirectionAngle(IGeometry geometry)
				{
					double sum = 0.0;
					ISegmentCollection segments = geometry as ISegmentCollection;
					int segmentCount = segments.SegmentCount;
					for (int index = 0; index < segmentCount; index++)
					{
						ISegment segment = segments.get_Segment(index);
						IPoint fromPoint = segment.FromPoint;
						IPoint toPoint = segment.ToPoint;
						if (geographicSpatialReference != null)
						{
							fromPoint = GeometryUtils.CloneAndProject(fromPoint, geographicSpatialReference);
							toPoint = GeometryUtils.CloneAndProject(toPoint, geographicSpatialReference);
						}
						double fromX, fromY, toX, toY;
						fromPoint.QueryCoords(out fromX, out fromY);
						toPoint.QueryCoords(out toX, out toY);
						sum += CalculateDirectionAngle(fromX, fromY, toX, toY);
					}
					return sum / segmentCount;
				}
				/// <summary>
				/// Takes the first segment's start point and the last segment's end point. They are
				/// projected to the geographic system only when the input was projected.
				/// </summary>
				private void GetEndPointCoordinates(IGeometry geometry, out double fromX, out double fromY, out double toX, out double toY)
				{
					ISegmentCollection segments = geometry as ISegmentCollection;
					int segmentCount = segments.SegmentCount;
					IPoint fromPoint = segments.get_Segment(0).FromPoint;
					IPoint toPoint = segments.get_Segment(segmentCount - 1).ToPoint;
					if (geographicSpatialReference != null)
					{
						fromPoint = GeometryUtils.CloneAndProject(fromPoint, geographicSpatialReference);
						toPoint = GeometryUtils.CloneAndProject(toPoint, geographicSpatialReference);
					}
					fromPoint.QueryCoords(out fromX, out fromY);
					toPoint.QueryCoords(out toX, out toY);
				}
				/// <summary>
				/// Fills all four Z results in one pass, so later Z parameters for the same feature
				/// can reuse them. Min and max start at the extreme doubles, so the first vertex
				/// always replaces them. A single point sets all four to its Z.
				/// </summary>
				private static void CalculateZStatistics(IGeometry geometry, ref double? z, ref double? zMin, ref double? zMax, ref double? zAvg)
				{
					IPointCollection points = geometry as IPointCollection;
					if (points != null)
					{
						double sum = 0.0;
						zMin = double.MaxValue;
						zMax = double.MinValue;
						int pointCount = points.PointCount;
						for (int index = 0; index < pointCount; index++)
						{
							double value = points.get_Point(index).Z;
							sum += value;
							zMin = Math.Min(zMin.Value, value);
							zMax = Math.Max(zMax.Value, value);
						}
						zAvg = sum / pointCount;
						// The single z value is given only when the collection has at most one
						// point. With two or more points z stays null.
						z = pointCount <= 1 ? (double?)points.get_Point(0).Z : null;
						return;
					}
					IPoint point = geometry as IPoint;
					if (point != null)
					{
						z = zMin = zMax = zAvg = point.Z;
					}
				}
				/// <summary>
				/// Works like CalculateZStatistics but on M values, including the rule that m is
				/// set only for a single point.
				/// </summary>
				private static void CalculateMStatistics(IGeometry geometry, ref double? m, ref double? mMin, ref double? mMax, ref double? mAvg)
				{
					IPointCollection points = geometry as IPointCollection;
					if (points != null)
					{
						double sum = 0.0;
						mMin = double.MaxValue;
						mMax = double.MinValue;
						int pointCount = points.PointCount;
						for (int index = 0; index < pointCount; index++)
						{
							double value = points.get_Point(index).M;
							sum += value;
							mMin = Math.Min(mMin.Value, value);
							mMax = Math.Max(mMax.Value, value);
						}
						mAvg = sum / pointCount;
						m = pointCount <= 1 ? (double?)points.get_Point(0).M : null;
						return;
					}
					IPoint point = geometry as IPoint;
					if (point != null)
					{
						m = mMin = mMax = mAvg = point.M;
					}
				}
			}
			/// <summary>
			/// Writes the statistics onto each input feature and saves it through the update cursor
			/// that CreateInputCursor opened.
			/// </summary>
			internal class UpdateStatisticsOperator : FeatureStatisticsExecutor.FeatureStatisticsConverter.StatisticsOperatorBase
			{
				private ICursor updateCursor;
				public UpdateStatisticsOperator(ICursor updateCursor, IDictionary<FeatureStatisticsParameterEnum, int> fieldIndexes, bool hasM, bool hasZ, object nullValue, ISpatialReference inputSpatialReference, ISpatialReference outputSpatialReference, FeatureStatisticsDirectionCalculationMethod directionCalculationMethod) : base(fieldIndexes, hasM, hasZ, nullValue, inputSpatialReference, outputSpatialReference, directionCalculationMethod)
				{
					this.updateCursor = updateCursor;
				}
				protected override void DoOperate(IRow row, TrackCancelHelper tracker)
				{
					// The field indexes refer to the input feature class here, because
					// GetOutputFieldIndexes ran on that same table in update mode.
					this.CalculateStatistics((IFeature)row, null);
					updateCursor.UpdateRow(row);
				}
			}
			/// <summary>
			/// Inserts one output row per input feature through a single reused row buffer, then
			/// flushes the buffered inserts at the end.
			/// </summary>
			internal class InsertStatisticsOperator : FeatureStatisticsExecutor.FeatureStatisticsConverter.StatisticsOperatorBase
			{
				private IRowBuffer rowBuffer;
				private ICursor insertCursor;
				public InsertStatisticsOperator(ICursor insertCursor, IDictionary<FeatureStatisticsParameterEnum, int> fieldIndexes, IRowBuffer rowBuffer, bool hasM, bool hasZ, object nullValue, ISpatialReference inputSpatialReference, ISpatialReference outputSpatialReference, FeatureStatisticsDirectionCalculationMethod directionCalculationMethod) : base(fieldIndexes, hasM, hasZ, nullValue, inputSpatialReference, outputSpatialReference, directionCalculationMethod)
				{
					this.insertCursor = insertCursor;
					this.rowBuffer = rowBuffer;
				}
				protected override void DoOperate(IRow row, TrackCancelHelper tracker)
				{
					// The buffer is filled first and then inserted. Since it is reused, a field
					// left unset for one row would keep the previous row's value, but
					// CalculateStatistics writes every mapped field on each call.
					this.CalculateStatistics((IFeature)row, rowBuffer);
					insertCursor.InsertRow(rowBuffer);
				}
				protected override void DoFinish(TrackCancelHelper tracker)
				{
					// Flushing writes any inserts still held by the buffered cursor. The finally
					// block makes sure the base finish runs even if Flush throws.
					try
					{
						insertCursor.Flush();
					}
					finally
					{
						base.DoFinish(tracker);
					}
				}
				protected override void Dispose(bool disposing)
				{
					// The insert COM cursor is released once, on explicit dispose only, and the
					// field is cleared so that a second dispose skips it.
					if (disposing && !IsDisposed && insertCursor != null && Marshal.IsComObject(insertCursor))
					{
						Marshal.ReleaseComObject(insertCursor);
						insertCursor = null;
					}
					base.Dispose(disposing);
				}
			}
		}
	}
}
