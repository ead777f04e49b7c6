using System;
using System.Linq;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public static class GpUtils
	{
		#region Utility Methods
		public static bool ValidateFeatureLayerValue(
			IGPValue  gpValue,
			IGPFeatureClassDomain  domain,
			out string  errorMessage)
		{
			IFeatureLayer        aFeatureLayer = null;
			IFeatureClass        aFeatureClass = null;

			errorMessage = String.Empty;

			if (null == (aFeatureLayer = ExtractFeatureLayer(gpValue)) ||
				null == (aFeatureClass = aFeatureLayer.FeatureClass))
			{
				errorMessage = string.Format(Properties.Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText ());
				return false;
			}

            // validate feature type
            if (null != domain && null != aFeatureClass && domain.FeatureTypeCount > 0)
            {
                if (false == Enumerable.Any(Enumerable.Range(0, domain.FeatureTypeCount), delegate(int i) { return (domain.get_FeatureType(i) == aFeatureClass.FeatureType); }))
                {
                    errorMessage = Properties.Resources.Validate_IncorrectFeatureType;
                    return false;
                }
            }
            // validate geometry type
            if (null != domain && domain.Count > 0)
            {
                if (false == Enumerable.Any(Enumerable.Range(0, domain.Count), delegate(int i) { return (domain.get_Type(i) == aFeatureClass.ShapeType); }))
                {
                    errorMessage = Properties.Resources.Validate_IncorrectGeometryType;
                    return false;
                }
            }

			return true;
		}


		public static bool ValidateRasterLayerValue(
			IGPValue gpValue,
			out string errorMessage)
		{
			errorMessage = string.Empty;

			ILayer layer = null;

			if (null == (layer = GpUtils.ExtractRasterLayer(gpValue)) ||
				!LayerChecker.IsLayerValid(layer, true))
			{
				errorMessage = string.Format(Properties.Resources.Validate_InvalidDatasetName_0, gpValue.GetAsText());
				return false;
			}

			// ok
			return true;
		}


		/// <summary>
		/// This method either accepts a string as a valid IRasterLayer, or it expects the GpValue to contain a valid raster object.
		/// the GpValue will be DataType = "DERasterDataset" or "DEMosaicDataset" or "DERasterBand", etc.
		/// If This is a string or an empty GpValue, then just return null, because the GP tools may not exist to process it.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static ILayer ExtractRasterLayer(IGPValue value)
		{
			if (value == null)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_gpValueDoesNotExistMessage);

			if (value.IsEmpty() == true)
				return null;

			// if the string is actually a valid layer, then return it
			IRasterLayer rasterLayer = null;
			string layerSource = value.GetAsText();
			{
				if ((null != (rasterLayer = Utilities.XtGpUtilities.GpUtilities.FindMapLayer(layerSource) as IRasterLayer)))
					return rasterLayer;
			}

			// properties:
			//		DataType	DERasterDataset
			//		DataType	DEMosaicDataset
			//		DataType	DERasterBand
			//		DataType	DERasterCatalog

			// try to open the dataset from differen sources
			IRasterDataset rasterDataset;
			try
			{
				if (null != (rasterLayer = Utilities.XtGpUtilities.GpUtilities.OpenRasterLayerFromString(layerSource)))
				{
					return rasterLayer as ILayer;
				}
			}
			catch
			{
				try
				{
					rasterDataset = Utilities.XtGpUtilities.GpUtilities.OpenRasterDatasetFromString(layerSource);
				}
				catch
				{
					try
					{
						Utilities.XtGpUtilities.GpUtilities.DecodeRasterLayer(value, out rasterDataset);
					}
					catch
					{
						rasterDataset = null;
					}
				}

				if (null == rasterDataset)
					return null;

				if (value.DataType.Name.Equals(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.GpDataTypeMosaicDataset_0, StringComparison.Ordinal) == true || (rasterDataset as IMosaicDataset != null))
				{
					IMosaicLayer mosaicLayer = new MosaicLayerClass();
					mosaicLayer.CreateFromMosaicDataset(rasterDataset as IMosaicDataset);
					return mosaicLayer;
				}

				RasterLayer layer = new RasterLayerClass();
				layer.CreateFromDataset(rasterDataset);

				return layer;
			}
			return null;
		}


		/// <summary>
		/// This method either accepts a string as a valid IRasterLayer, or it expects the GpValue to contain a valid raster object.
		/// Can return null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static IRasterDataset ExtractRasterDataset(IGPValue value)
		{
			if (null == value)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_gpValueDoesNotExistMessage);

			// if the string is actually a valid layer, then return it
			IRasterDataset rasterDataset;

			try
			{
				rasterDataset = Utilities.XtGpUtilities.GpUtilities.OpenRasterDatasetFromString(value.GetAsText());
			}
			catch
			{
				try
				{
					Utilities.XtGpUtilities.GpUtilities.DecodeRasterLayer(value, out rasterDataset);
				}
				catch
				{
					rasterDataset = null;
				}
			}

			return rasterDataset;
		}

		/// <summary>
		/// This method either accepts a string as a valid IRaster. For IRaster
		/// you either may have the raster path or a layer name.
		/// the GpValue will be DataType = "DERasterDataset" or "DERasterBand", etc.
		/// Can return null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static IRaster ExtractRaster(IGPValue value)
		{
			if (null == value)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_gpValueDoesNotExistMessage);

			// if the string is actually a valid layer, then return it
			IRaster raster = null;

			try
			{
				raster = Utilities.XtGpUtilities.GpUtilities.DecodeRaster(value);
			}
			catch
			{
			}

			return raster;
		}

		public static IFeatureLayer ExtractFeatureLayer(IGPValue value)
		{
			return XtGpUtilities.ExtractFeatureLayer(value);
		}



		/// <summary>
		/// This method either accepts a string as a valid IFeatureLayer,
		/// or it expects the GpValue to contain a valid feature object.
		/// the GpValue will be DataType = "DEFeatureDataset" or "DETable", etc.
		/// Can return null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static ILayer ExtractLayer(IGPValue value)
		{
			ILayer layer;

			IFeatureLayer featureLayer = XtGpUtilities.ExtractFeatureLayer(value);
			if (featureLayer != null)
				return featureLayer;

			if ((layer = GpUtils.ExtractRasterLayer(value)) != null)
				return layer;

			if ((layer = XtGpUtilities.ExtractTinLayer(value)) != null)
				return layer;

			if ((layer = GpUtils.ExtractCompositeLayer(value) as ILayer) != null)
				return layer;

			return null;
		}


		/// <summary>
		/// This method either accepts a string as a valid ICompositeLayer,
		/// or it expects the GpValue to contain a valid network object.
		/// the GpValue will be DataType = "DENetworkDataset", etc.
		/// Can return null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static ICompositeLayer ExtractCompositeLayer(IGPValue value)
		{
			ICompositeLayer layer = null;

			if (value == null)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_gpValueDoesNotExistMessage);

			if (value.IsEmpty() == true)
				return null;

			// if the string is actually a valid layer, then return it
			string layerSource = value.GetAsText();
			if (null != (layer = XtGpUtilities.GpUtilities.FindMapLayer(layerSource) as ICompositeLayer))
				return layer;

			// properties:
			//		DataType	DENetworkDataset

			// try to open the dataset from differen sources
			try
			{
				if (null != (layer = XtGpUtilities.GpUtilities.DecodeLayer(value) as ICompositeLayer))
					return layer;
			}
			catch
			{
			}

			return null;
		}


		/// <summary>
		/// This method either accepts a string as a valid IStandaloneTable,
		/// or it expects the GpValue to contain a valid table object.
		/// the GpValue will be DataType = "DETable", etc.
		/// Can return null.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static IStandaloneTable ExtractStandaloneTable(IGPValue value)
		{
			return XtGpUtilities.ExtractStandaloneTable(value);
		}


		/// <summary>
		/// This method either accepts a string as a valid IFeatureClass,
		/// or it expects the GpValue to contain a valid feature object.
		/// the GpValue will be DataType = "DEFeatureDataset", etc.
		/// Can return null if the featureclass or featurelayer does not exist.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerHidden]
		public static IFeatureClass ExtractFeatureClass(IGPValue value)
		{
			IFeatureClass featureClass;

			if (value == null)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_gpValueDoesNotExistMessage);

			try
			{
				featureClass = XtGpUtilities.GpUtilities.OpenFeatureClassFromString(value.GetAsText());
			}
			catch
			{
				try
				{
					IQueryFilter queryFilter;
					XtGpUtilities.GpUtilities.DecodeFeatureLayer(value, out featureClass, out queryFilter);
				}
				catch
				{
					featureClass = null;
				}
			}
			return featureClass;
		}


		/// <summary>
		/// This method accepts an IDataElement and passes it to XtGpUtilities.GpUtilities.Delete(IGPValue)
		/// </summary>
		/// <param name="dataElement"></param>
		public static void DeleteDataElement(IDataElement dataElement)
		{
			DeleteOutputDataElement(dataElement as IGPValue);
		}


		public static IEnvelope ExtractEnvelope(IGPValue gpValue, out esriGPExtentEnum extentType)
		{
			extentType = esriGPExtentEnum.esriGPExtentDefault;
			if (!gpValue.IsEmpty())
			{
				try
				{
					return XtGpUtilities.GpUtilities.GetExtent(gpValue, out extentType);
				}
				catch
				{
				}
			}
			return null;
		}

		public static bool HasErrors(IGPMessages messages, int parameterIndex)
		{
			if (null == messages)
				throw new ArgumentNullException("Exception_InvalidMessages");

			if (parameterIndex < 0 || parameterIndex >= messages.Count)
				throw new ArgumentOutOfRangeException("parameterIndex");

			IGPMessage message = messages.GetMessage(parameterIndex);
			return (null != message ? message.IsError() : false);
		}

		public static bool HasWarnings(IGPMessages messages, int parameterIndex)
		{
			if(null == messages)
				throw new ArgumentNullException("Exception_InvalidMessages");

			if (parameterIndex < 0 || parameterIndex >= messages.Count)
				throw new ArgumentOutOfRangeException("parameterIndex");

			IGPMessage message = messages.GetMessage(parameterIndex);
			return  (null != message  ? message.IsWarning() : false);
		}


		public static void ClearMessage(this IGPMessages messages, int parameterIndex)
		{
			if (null == messages)
				throw new ArgumentNullException("Exception_InvalidMessages");

			if (parameterIndex < 0 || parameterIndex >= messages.Count)
				throw new ArgumentOutOfRangeException("parameterIndex");

			IGPMessage message = messages.GetMessage(parameterIndex);

			if (null != message)
			{
				message.ErrorCode = 0;

				message.Type = ESRI.ArcGIS.Geodatabase.esriGPMessageType.esriGPMessageTypeEmpty;

				// description - set the description to an empty string to clear the message.
				message.Description = string.Empty;
			}
		}
		#endregion


		#region Data Element Creation
		public static ITable GetLayerTable(ILayer layer)
		{
			IDisplayTable displayTable;
			if (layer is IDisplayTable)
			{
				displayTable = layer as IDisplayTable;
				return displayTable.DisplayTable as ITable;
			}

			IAttributeTable attributeTable;
			if (layer is IAttributeTable)
			{
				attributeTable = layer as IAttributeTable;
				return attributeTable.AttributeTable as ITable;
			}

			IFeatureLayer featureLayer;
			if (layer is IFeatureLayer)
			{
				featureLayer = layer as IFeatureLayer; ;
				return featureLayer.FeatureClass as ITable;
			}

			return null;
		}


		public static IFeatureLayer CreateFeatureLayer(IFeatureClass featureClass)
		{
			if (null == featureClass)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_FeatureClassIsNull);

			string name = null;
			try { name = featureClass.AliasName; }
			catch (NotImplementedException) { }
			if (string.IsNullOrWhiteSpace(name))
				name = ((IDataset)featureClass).Name;

			return new FeatureLayerClass()
			{
				FeatureClass = featureClass,
				Name = name,
				Visible = true
			};
		}


		/// <summary>
		/// This method sets the string portion of the IGPMessage at the specified position. The errorCode and messageType
		/// are predefined, but the text is nice to change.
		/// Example errorCode = 99999999.
		/// Example messageType = IGPMessageType.esriGPMessageTypeInformative.
		/// </summary>
		/// <param name="messageType"></param>
		/// <param name="errorId"></param>
		/// <param name="text"></param>
		/// <param name="position"></param>
		/// <param name="messages"></param>
		public static void SetMessageText(
			esriGPMessageType messageType,
			int errorId,
			string text,
			int position,
			IGPMessages messages
			)
		{
			XtGpUtilities.GpUtilities.SetMessageText(messageType, errorId, text, position, messages);
		}


		public static void SetMessage1Args(
			esriGPMessageType  messageType,
			int  errorId,
			string  arg1,
			int  position,
			IGPMessages  messages
		)
		{
			XtGpUtilities.GpUtilities.SetMessage1Args(messageType, errorId, arg1, position, messages);
		}


		public static void PopulateDETable(IDETable deTable, IFields fields)
		{
			int        oidFieldIndex;

			if (null == deTable || null == fields)
				return;

			// Populate with fields.
			deTable.Fields = fields;

			// Check for existing ObjectID field and set OID info.
			if (0 <= (oidFieldIndex = GpUtils.FindOidField(deTable.Fields)))
			{
				deTable.OIDFieldName = deTable.Fields.get_Field(oidFieldIndex).Name;
				deTable.HasOID = true;
			}
			else
			{
				deTable.HasOID = false;
			}
		}


		public static void PopulateDEFeatureClass(IDEFeatureClass deFeatureClass, IFields fields)
		{
			int        shapeIndex;
			IField     shapeField = null;
			IGeometryDef geometryDef = null;
			IClone     srClone;

			IDETable idetable = deFeatureClass as IDETable;

			if (null == idetable || null == deFeatureClass || null == fields)
				return;

			// Populate table info and check for existing ObjectID field.
			PopulateDETable(idetable, fields);

			// Check for shape field. This check allows the DTO to create DEFeatureClasses,
			// by specifying the FeatureType as esriFTSimple. Determine a default value for
			// "HasOID", and "ShapeFieldName" and configure the DE accordingly.
			if (0 <= (shapeIndex = GpUtils.FindShapeField(fields)))
			{
				shapeField = fields.get_Field(shapeIndex);

				deFeatureClass.ShapeFieldName = shapeField.Name;
				geometryDef = shapeField.GeometryDef;
				deFeatureClass.FeatureType = esriFeatureType.esriFTSimple;

				if ( null != geometryDef)
				{
					deFeatureClass.ShapeType = geometryDef.GeometryType;
					deFeatureClass.HasZ = geometryDef.HasZ;

					IDEGeoDataset deGeoDataset = deFeatureClass as IDEGeoDataset;
					deFeatureClass.HasM = geometryDef.HasM;

					if ( null != deGeoDataset)
					{
						// Copy projection information if present.
						if (null != (srClone = geometryDef.SpatialReference as IClone))
						{
							deGeoDataset.SpatialReference = srClone.Clone() as ISpatialReference;
						}
					}
				}
			}
		}


		public static void DeleteOutputDataElement(IGPValue outputDataElement)
		{
			if (null != outputDataElement)
			{
				if (true == XtGpUtilities.GpUtilities.Exists(outputDataElement))
				{
					XtGpUtilities.GpUtilities.Delete(outputDataElement);
				}

				if (true == XtGpUtilities.DeUtilities.Exists(outputDataElement))
				{
					XtGpUtilities.DeUtilities.Delete(outputDataElement);
				}
			}
		}



		public static int FindFieldByType(IFields fields, esriFieldType fieldType)
		{
			if (null == fields)
				return -1;

			return SoldeVik.Utils.AL.FieldExtensionMethods.FindFieldByType(fields, fieldType, 0);
		}


		/// <summary>
		/// This method returns a -1 if no OID field exists.
		/// </summary>
		/// <param name="fields"></param>
		/// <returns></returns>
		public static int FindOidField(IFields fields)
		{
			return FindFieldByType(fields, esriFieldType.esriFieldTypeOID);
		}


		/// <summary>
		/// This method returns a -1 if no shape field exists.
		/// </summary>
		/// <param name="fields"></param>
		/// <returns></returns>
		public static int FindShapeField(IFields fields)
		{
			return FindFieldByType(fields, esriFieldType.esriFieldTypeGeometry);
		}


		/// <summary>
		/// Create output fields from inputDEFeatureClass.Fields, clone geometry properties from
		/// inputDEFeatureClass.ShapeField to accommodate projections, and populate fields with nice
		/// Field property values
		/// </summary>
		/// <param name="inputDEFeatureClass"></param>
		/// <param name="outFeatureClassName"></param>
		/// <returns></returns>
		public static IFieldsEdit AddFields(IDEFeatureClass inputDEFeatureClass, IFeatureClassName outFeatureClassName)
		{
			IDETable	idetable = inputDEFeatureClass as IDETable;
			if (null == idetable)
				return null;

			IFields fields = idetable.Fields;
			if (null == fields)
				return null;

			IFieldsEdit outputFields = new FieldsClass();

			int fieldCount = fields.FieldCount;

			// Add Shape field which contains Geometry Definition (byte array).
			outputFields.AddField(CloneShapeField(inputDEFeatureClass));

			// Must add ObjectID field to the new table.
			outputFields.AddField(CreateOidField(outFeatureClassName as ITableName));

			// Add the other fields except the Shape and ObjectID fields.
			IField      field;
			esriFieldType fieldType;
			string      fieldName;
			bool        isLocalGdbOutput;
			bool        isSdeOutput;

            if (TableUtils.IsPGDBDataset(outFeatureClassName as IDatasetName) ||
                TableUtils.IsFGDBDataset(outFeatureClassName as IDatasetName))
            {
                isLocalGdbOutput = true;
            }
            else
            {
                isLocalGdbOutput = false;
            }

            isSdeOutput = TableUtils.IsSDEDataset(outFeatureClassName as IDatasetName);

			for (int i = 0; (i < fieldCount); i++)
			{
				field = fields.get_Field(i);
				if ((null == field) ||
					(field.Type == esriFieldType.esriFieldTypeOID) ||
					(field.Type == esriFieldType.esriFieldTypeGeometry))
					continue;
				fieldType = field.Type;
				fieldName = field.Name;

				// Exclude fields not allowed for all outputs.
				if ((string.Compare(fieldName, Utilities.XtGpUtilities.GpUtilities.ResourceStrings.TableFieldShape, true) == 0))
					continue;

				// Exclude fields not allowed for local gdb output.
				if ((isLocalGdbOutput == true) &&
					(false == fieldName.IsLocalGdbFieldNameValid()))
					continue;

				// Exclude fields not allowed for sde output.
				if ((isSdeOutput == true) &&
					(false == fieldName.IsSdeFieldNameValid()))
					continue;

				outputFields.AddField(CloneField(field));
            }


			return outputFields;
		}



		public static IFieldEdit CloneField(IField srcField)
		{
			if (null == srcField)
				throw new ArgumentNullException(Utilities.XtGpUtilities.GpUtilities.ResourceStrings.Exception_NullSourceFieldMessage);

			// The geometry field must not have the same reference.
			IFieldEdit cloneField = ((IClone)srcField).Clone() as IFieldEdit;
			if (!cloneField.Editable || 
				srcField.Type == esriFieldType.esriFieldTypeGlobalID ||
				srcField.Type == esriFieldType.esriFieldTypeOID)
				return cloneField;

			cloneField = new FieldClass();
			cloneField.AliasName = srcField.AliasName;
			cloneField.DefaultValue = srcField.DefaultValue;
			cloneField.Name = srcField.Name;
			if (srcField.Domain != null)
				cloneField.Domain = srcField.Domain;

			// Copy ModelInfo if present.
			IModelInfo   modelInfo = srcField as IModelInfo;
			IModelInfo   cloneModelInfo = cloneField as IModelInfo;
			if (null != modelInfo && null != cloneModelInfo)
				cloneModelInfo.ModelName = modelInfo.ModelName;

			cloneField.Type = srcField.Type;
			cloneField.Precision = srcField.Precision;
			cloneField.Scale = srcField.Scale;
			cloneField.Length = srcField.Length;
			cloneField.DomainFixed = srcField.DomainFixed;
			cloneField.IsNullable = srcField.IsNullable;

			if (srcField.Type == esriFieldType.esriFieldTypeGeometry)
			{
				cloneField.Required = srcField.Required;
				IClone         geometryDef = srcField.GeometryDef as IClone;

				if (null != geometryDef)
					cloneField.GeometryDef = geometryDef.Clone() as IGeometryDef;
			}
			else
				cloneField.Required = false;

			// copy raster definitions
			IFieldEdit2 cloneField2 = cloneField as IFieldEdit2;
			IField2 srcField2 = srcField as IField2;
			if (null == cloneField2 || null == srcField2)
				return cloneField;

			IClone rasterDef = srcField2.RasterDef as IClone;
			if (null == rasterDef)
				return cloneField;

			cloneField2.RasterDef = rasterDef.Clone() as IRasterDef;
			return cloneField;
		}


		public static IFieldEdit CreateOidField(ITableName outTableName)
		{
			IFieldEdit   oidField = new FieldClass();

			oidField.Type = esriFieldType.esriFieldTypeOID;

			if (TableUtils.IsShapefileDataset(outTableName as IDatasetName))
			{
				oidField.Name = (outTableName is IFeatureClassName) ? Utilities.XtGpUtilities.GpUtilities.ResourceStrings.TableFieldFID : Utilities.XtGpUtilities.GpUtilities.ResourceStrings.TableFieldOID;
			}
			else
			{
				oidField.Name = Utilities.XtGpUtilities.GpUtilities.ResourceStrings.TableFieldFID;
			}

			return oidField;
		}


		public static IFieldEdit CloneShapeField(IDEFeatureClass srcFeatureClass)
		{
			IDETable idetable = srcFeatureClass as IDETable;
			if (null == idetable)
				return null;

			return CloneShapeField(srcFeatureClass.ShapeFieldName, idetable.Fields);
		}

		private static IFieldEdit CloneShapeField(string shapeFieldName, IFields fields)
		{
			if (null == fields)
				return null;

			int        shapeIndex;
			if (!string.IsNullOrEmpty(shapeFieldName))
				shapeIndex = fields.FindField(shapeFieldName);
			else
				shapeIndex = FindShapeField(fields);
			
			if (shapeIndex < 0)
				return null;

			IField field = fields.get_Field(shapeIndex);
			if (null == field)
				return null;

			IClone clone = field as IClone;
			if (null == clone)
				return null;

			IFieldEdit outShapeField = clone.Clone() as IFieldEdit;
			outShapeField.Name = Utilities.XtGpUtilities.GpUtilities.ResourceStrings.TableFieldShape;
			return outShapeField;
		}

		public static IFields CreateOutputFields(
			IDEFeatureClass  inputDEFeatureClass,
			IFeatureClassName  outFeatureClassName)
		{
			if (null == inputDEFeatureClass || null == outFeatureClassName)
				return null;

			IFieldsEdit  outputFields = AddFields(inputDEFeatureClass, outFeatureClassName);
			IFields  fields;

			if (null == (fields = outputFields))
				return null;

			IDatasetName datasetName = outFeatureClassName as IDatasetName;

			IWorkspace workspace = (datasetName.WorkspaceName as IName).Open() as IWorkspace;

			IEnumFieldError enumFieldError;
			IFields validatedFields;
			IFieldChecker fieldChecker = new FieldCheckerClass();
			fieldChecker.ValidateWorkspace = workspace;
			fieldChecker.Validate(fields, out enumFieldError, out validatedFields);

			AddRequiredFieldInformation(validatedFields, outFeatureClassName as ITableName);

			return validatedFields;
		}

		private static void AddRequiredFieldInformation(IFields fields, ITableName tableName)
		{
			int index;
			IField idField;

			if ((null == fields) || (null == tableName))
				return;

			// Only feature data is allowed to vary in the way it sets required field properties.
			IFeatureClassName outputFCName = tableName as IFeatureClassName;
			if (null == outputFCName)
				return;
	
			esriGeometryType geometryType = outputFCName.ShapeType;

			index = FindShapeField(fields);
			if (index >= 0)
			{
				idField = fields.get_Field(index);
				if (null != idField)
				{
					IGeometryDef geometryDef = idField.GeometryDef;
					if (null != geometryDef)
						geometryType = geometryDef.GeometryType;
				}
			} // index

			// Create fields for the specified output type attributes.
			string longName = null;
			string doubleName = null; 
			if ((geometryType == esriGeometryType.esriGeometryPolygon) ||
				(geometryType == esriGeometryType.esriGeometryPolyline))
			{
				bool isLocalGdbOutput = (TableUtils.IsPGDBDataset(tableName as IDatasetName)) || 
					(TableUtils.IsFGDBDataset(tableName as IDatasetName));
				bool isSdeOutput = TableUtils.IsSDEDataset(tableName as IDatasetName);
						
				if (isLocalGdbOutput || isSdeOutput)
				{
					if (geometryType == esriGeometryType.esriGeometryPolyline)
					{
						longName = isLocalGdbOutput ? "shape_length" : "Shape_Length";        // Do not localize
					}
					else if (geometryType == esriGeometryType.esriGeometryPolygon)
					{
						longName = isLocalGdbOutput ? "shape_area" : "Shape_Area";        // Do not localize
					}
				}
			} // geometryType

			// Add the length/area shape fields if required.
			if ((string.IsNullOrEmpty(longName) == false) &&
				(fields.FindField(longName) < 0))
			{
				IFieldEdit reqLongField = new FieldClass();
				reqLongField.IsNullable = false;
				reqLongField.Name = longName;
				reqLongField.Required = true;
				reqLongField.Editable = false;
				reqLongField.Type = esriFieldType.esriFieldTypeDouble;

				// Add to the existing fields
				IFieldsEdit fieldsEdit = fields as IFieldsEdit;
				fieldsEdit.AddField(reqLongField);
			}

			if ((string.IsNullOrEmpty(doubleName) == false) &&
				(fields.FindField(doubleName) < 0))
			{
				IFieldEdit reqDoubleField = new FieldClass();
				reqDoubleField.IsNullable = false;
				reqDoubleField.Name = doubleName;
				reqDoubleField.Required = true;
				reqDoubleField.Editable = false;
				reqDoubleField.Type = esriFieldType.esriFieldTypeDouble;

				// Add to the existing fields
				IFieldsEdit fieldsEdit1 = fields as IFieldsEdit;
				fieldsEdit1.AddField(reqDoubleField);
			}
		}


		/// <summary>
		/// This method determines whether or not the GpValue contains a valid IDETable.
		/// The returned IDETable is null if the GpValue is not a Table.
		/// </summary>
		/// <param name="GPValue"></param>
		/// <returns>IDETable</returns>
		public static IDETable GetDETable(IGPValue gpValue)
		{
			try
			{
				if (false == gpValue.IsEmpty())
				{
					IDETable deTable = XtGpUtilities.GpUtilities.DecodeDETable(gpValue);
					if (null != deTable)
					{
						return deTable;
					}
					else if (null != gpValue as IGPTableView)
					{
						IGPTableView tableView = gpValue as IGPTableView;
						return tableView.DETable as IDETable;
					}
					else
					{
                        ILayer layer;
                        string layerSource = gpValue.GetAsText();
                        ITable table;
                        IGPTableView tableView = XtGpUtilities.GpUtilities.FindMapTable2(layerSource, out table);
                        if (null != tableView)
                        {
                            return tableView.DETable as IDETable;
                        }
                        else
                        {
                            IGPTableView IGPTableView1 = XtGpUtilities.GpUtilities.FindMapLayer2(layerSource, out layer) as IGPTableView;
                            if (null != IGPTableView1)
                            {
                                return IGPTableView1.DETable as IDETable;
                            }
                            else
                            {
                                return gpValue as IDETable; // FeatureClass views appear to be tables.
                            }
                        }
					} // not from layer
				} // IsEmpty
			} // Try to decode
			catch (Exception e1)
			{
			}
			return null;
		}

		/// <summary>
		/// This method determines whether or not the GpValue contains a valid IDEFeatureClass.
		/// The returned IDEFeatureClass is null if the GpValue is not a FeatureClass or FeatureLayer.
		/// </summary>
		/// <param name="GPValue"></param>
		/// <returns>IDEFeatureClass</returns>
		public static IDEFeatureClass GetDEFeatureClass(IGPValue gpValue)
		{
			try
			{
				if (false == gpValue.IsEmpty())
				{
					IDETable IDETable;
					IDETable = XtGpUtilities.GpUtilities.DecodeDETable(gpValue);
					if (null != IDETable)
					{
						return IDETable as IDEFeatureClass;
					}
					else if (null != gpValue as IGPTableView)
					{
						IGPTableView GPTableView = gpValue as IGPTableView;
						return GPTableView.DETable as IDEFeatureClass;
					}
					else if (null != gpValue as IGPFeatureLayer)
					{
						IGPFeatureLayer GPFeatureLayer = gpValue as IGPFeatureLayer;
						return GPFeatureLayer.DEFeatureClass;
					}
					else
					{
                        string layerSource = gpValue.GetAsText();
                        ILayer layer;
						IGPTableView IGPTableView1;
						if (null != (IGPTableView1 = XtGpUtilities.GpUtilities.FindMapLayer2(layerSource, out layer) as IGPTableView))
						{
							return IGPTableView1.DETable as IDEFeatureClass;
						}
						else
							return gpValue as IDEFeatureClass;
					}
				}
			}
			catch (Exception e1)
			{
			}
			return null;
		}
		#endregion
	}
}
