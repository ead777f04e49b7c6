using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	/// <summary>
	/// Geoprocessing parameter referencing an attribute table (a table view, optionally a raster layer).
	/// </summary>
	public sealed class SoldeVikGPAttributeTableParameter : SoldeVikGPParameterBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SoldeVikGPAttributeTableParameter"/> class.
		/// </summary>
		public SoldeVikGPAttributeTableParameter()
			: this(String.Empty, String.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldeVikGPAttributeTableParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="displayName">The display name.</param>
		public SoldeVikGPAttributeTableParameter(string name, string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldeVikGPAttributeTableParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="displayName">The display name.</param>
		/// <param name="type">The type.</param>
		public SoldeVikGPAttributeTableParameter(string name, string displayName, esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SoldeVikGPAttributeTableParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="displayName">The display name.</param>
		/// <param name="type">The type.</param>
		/// <param name="direction">The direction.</param>
		public SoldeVikGPAttributeTableParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
			: base(name, displayName)
		{
			// Defaults to a plain table view type; setting IncludeRasters to true replaces it with
			// a composite that also accepts raster layers.
			DataType = new XtGPTableViewTypeClass();
			ParameterType = type;
			GpValue = new GPTableViewClass();
			Direction = direction;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoldeVikGPAttributeTableParameter" /> will include raster layers when a user selects this parameter in a model builder environment.
		/// </summary>
		/// <value>
		///   <c>true</c> if [include rasters]; otherwise, <c>false</c>.
		/// </value>
		public bool IncludeRasters
		{
			get
			{
				var cType = DataType as IGPCompositeDataType;
				if (cType != null)
				{
					// The composite type exposes its members only by index, so the composite is
					// repeated Count times and the index picks each member type in turn.
					return Enumerable.Repeat(cType, cType.Count)
							.Select((x, i) => x.get_DataType(i))
							.OfType<IGPRasterLayerType>().Any();
				}
				return false;
			}

			internal set
			{
				var gpTable = new XtGPTableViewTypeClass();
				if (value)
				{
					// The raster layer type is added before the table view type, so the composite
					// accepts either kind of input.
					var gpCompType = new GPCompositeDataTypeClass();
					gpCompType.AddDataType(new GPRasterLayerTypeClass());
					gpCompType.AddDataType(gpTable);
					DataType = gpCompType;
				}
				else
				{
					// Clearing the flag replaces the type only when it is not already a table view
					// type, so a composite set earlier is swapped back to a plain table view.
					if (DataType as IGPTableViewType == null)
					{
						DataType = gpTable;
					}
				}
			}
		}

		/// <summary>
		/// Gets the attribute table <see cref="IAttributeTable"/> referenced by this Gp parameter.
		/// </summary>
		/// <value>
		/// The IAttributeTable.
		/// </value>
		public IAttributeTable Table
		{
			get
			{
				IGPValue gpValue = GpValue;
				// An unset or empty value yields null without touching the map.
				if (gpValue is null || gpValue.IsEmpty())
				{
					return null;
				}

				try
				{
					// Lookup order matters: a map layer wins over a standalone map table of the
					// same name, and the decoded table view is used only when neither is found in
					// the map.
					var tableName = gpValue.GetAsText();
					if (GpUtilities.FindMapLayer(tableName) is IAttributeTable lyr)
					{
						return lyr;
					}

					if (GpUtilities.FindMapTable(tableName) is IAttributeTable tbl)
					{
						return tbl;
					}

					GpUtilities.DecodeTableView(gpValue, out ITable table, out IQueryFilter filter);
					if (!(table is null))
					{
						string aliasName = null;
						if (table is IObjectClass oc)
						{
							// Some object classes throw NotImplementedException for AliasName;
							// that case falls through to the dataset name below.
							try { aliasName = oc.AliasName; }
							catch (NotImplementedException) { }
						}

						// An alias that is null, empty or whitespace falls back to the dataset
						// name, so the wrapper always has a name when the table is a dataset.
						if (string.IsNullOrWhiteSpace(aliasName)) { aliasName = ((IDataset)table).Name; }

						if (table is IFeatureClass fc)
						{
							// The wrapper is built here and is not added to any map; the filter
							// decoded above is not applied to it.
							return new FeatureLayerClass
							{
								FeatureClass = fc,
								Name = aliasName,
								Visible = true
							};
						}

						return new StandaloneTableClass
						{
							Table = table,
							Name = aliasName
						};
					}
				}
				catch
				{
					try
					{
						// Used only when one of the lookups above throws; any failure here also
						// ends in null.
						return GpUtilities.MakeLayer(gpValue, null, null) as IAttributeTable;
					}
					catch
					{
						// ignored
					}
				}

				return null;
			}
		}

		internal IFields Fields
		{
			get
			{
				return GpUtilities.GetFields(GpValue);
			}
		}

		/// <summary>
		/// Gets the name of the attribute table.
		/// </summary>
		/// <value>
		/// The name of the attribute table.
		/// </value>
		public string TableName
		{
			get
			{
				var tableName = GpValue.GetAsText();
				// Same lookup order as Table: layer name first, then standalone table, then the
				// name object for the text taken as a path.
				if (GpUtilities.FindMapLayer(tableName) is ILayer l)
				{
					return l.Name;
				}

				if (GpUtilities.FindMapTable(tableName) is ITable t)
				{
					if (t is IStandaloneTable st)
					{
						return st.Name;
					}

					if (t is IDataset ds)
					{
						return ds.Name;
					}
				}

				// Returns an empty string rather than null when nothing can be resolved.
				if (!(GpUtilities.GetNameObjectFromLocation(tableName) is IDatasetName d))
				{
					return string.Empty;
				}

				return d.Name;
			}
		}

		/// <summary>
		/// Gets the workspace that contains the dataset referenced by this attribute table parameter, or null if no associated
		/// attribute table is currently set.
		/// </summary>
		/// <value>
		/// The workspace.
		/// </value>
		public IWorkspace Workspace
		{
			get
			{
				// Resolves Table again on each call, which can build a new layer or table wrapper
				// every time.
				if (Table is IAttributeTable table)
				{
					if (table.AttributeTable is IDataset ds)
					{
						return ds.Workspace;
					}
					return null;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoldeVikGPAttributeTableParameter"/> contains M-extent.
		/// </summary>
		/// <value><c>true</c> if  M-extent only; otherwise, <c>false</c>.</value>
		public bool HasM
		{
			get
			{
				// Non-feature inputs such as plain tables report false here rather than throwing.
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.HasM;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="SoldeVikGPAttributeTableParameter"/> contains Z-extent.
		/// </summary>
		/// <value><c>true</c> if has z-extent; otherwise, <c>false</c>.</value>
		public bool HasZ
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.HasZ;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [has oid].
		/// </summary>
		/// <value><c>true</c> if [has oid]; otherwise, <c>false</c>.</value>
		public bool HasOID
		{
			get
			{
				if (GpUtils.GetDETable(GpValue) is IDETable dt)
				{
					return dt.HasOID;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a spatial index.
		/// </summary>
		/// <value><c>true</c> if this instance has spatial index; otherwise, <c>false</c>.</value>
		public bool HasSpatialIndex
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.HasSpatialIndex;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the type of the shape.
		/// </summary>
		/// <value>The type of the shape.</value>
		public esriGeometryType ShapeType
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.ShapeType;
				}

				// Non-feature inputs report a null geometry type.
				return esriGeometryType.esriGeometryNull;
			}
		}

		/// <summary>
		/// Gets the type of the feature.
		/// </summary>
		/// <value>The type of the feature.</value>
		public esriFeatureType FeatureType
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.FeatureType;
				}

				// Non-feature inputs report simple features as the default.
				return esriFeatureType.esriFTSimple;
			}
		}

		/// <summary>
		/// Gets the name of the OID field.
		/// </summary>
		/// <value>The name of the OID field.</value>
		public string OIDFieldName
		{
			get
			{
				if (GpUtils.GetDETable(GpValue) is IDETable dt)
				{
					return dt.OIDFieldName;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the name of the shape field.
		/// </summary>
		/// <value>The name of the shape field.</value>
		public string ShapeFieldName
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEFeatureClass dc)
				{
					return dc.ShapeFieldName;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the name of the area field.
		/// </summary>
		/// <value>The name of the area field.</value>
		public string AreaFieldName
		{
			get
			{
				// Only geodatabase feature classes carry area and length fields; other sources
				// give null.
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEGdbFeatureClass dc)
				{
					return dc.AreaFieldName;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the name of the length field.
		/// </summary>
		/// <value>The name of the length field.</value>
		public string LengthFieldName
		{
			get
			{
				if (GpUtils.GetDEFeatureClass(GpValue) is IDEGdbFeatureClass dc)
				{
					return dc.LengthFieldName;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the code of the default subtype.
		/// </summary>
		/// <value>The code of the default subtype.</value>
		public int? DefaultSybtypeCode
		{
			get
			{
				// Null here means the value is not a geodatabase table, which is different from a
				// default code of zero.
				if (GpUtils.GetDETable(GpValue) is IDEGdbTable dt)
				{
					return dt.DefaultSubtypeCode;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the name of the subtype field.
		/// </summary>
		/// <value>The name of the subtype field.</value>
		public string SubtypeFieldName
		{
			get
			{
				if (GpUtils.GetDETable(GpValue) is IDEGdbTable dt)
				{
					var st = dt.SubtypeFieldName;
					// An empty subtype field name is reported as null, the same as when the value
					// is not a geodatabase table.
					if (string.IsNullOrEmpty(st)) return null;
					// Without an OID field there is no qualified name to copy a prefix from, so
					// the bare subtype field name is returned.
					if (!dt.HasOID) return st;
					var exOid = dt.OIDFieldName;
					var exStcName = exOid.Split('.').Last();
					// Keeps any qualifier in front of the OID field name and swaps only the last
					// segment, so "owner.parcels.OBJECTID" with subtype field "Zone" gives
					// "owner.parcels.Zone".
					st = exOid.Replace(exStcName, st);
					return st;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has subtypes.
		/// </summary>
		/// <value><c>true</c> if this instance has subtypes; otherwise, <c>false</c>.</value>
		public bool HasSubtypes
		{
			get
			{
				if (GpUtils.GetDETable(GpValue) is IDEGdbTable dt)
				{
					var st = dt.Subtypes;
					// A null subtype array and an empty one both count as having no subtypes.
					if (st != null && st.Count > 0) return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the subtypes.
		/// </summary>
		/// <value>The subtypes.</value>
		public IEnumerable<IGPSubtype> Subtypes
		{
			get
			{
				// Lazy iterator: the value is read when enumeration starts, not when the property
				// is read.
				if (GpUtils.GetDETable(GpValue) is IDEGdbTable dt)
				{
					var st = dt.Subtypes;
					if (st != null)
					{
						for (var i = 0; i < st.Count; i++)
						{
							yield return (IGPSubtype)st.get_Element(i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the full extent.
		/// </summary>
		/// <value>The full extent.</value>
		public IEnvelope Extent
		{
			get
			{
				// The extent type is not used; only the envelope is returned.
				return GpUtilities.GetExtent(GpValue, out esriGPExtentEnum extentType);
			}
		}

		/// <summary>
		/// Gets the spatial reference.
		/// </summary>
		/// <value>The spatial reference.</value>
		public ISpatialReference SpatialReference
		{
			get
			{
				var gpVal = GpValue;
				try
				{
					// Any failure while resolving is swallowed and reported as null, so callers
					// cannot tell a missing spatial reference from an error.
					if (!gpVal.IsEmpty())
					{
						if (gpVal is IDEGeoDataset dg)
							return dg.SpatialReference;
						var name = gpVal.GetAsText();
						if (GpUtilities.FindMapLayer2(name, out _) is IDEGeoDataset ge)
							return ge.SpatialReference;
					}
				}
				catch { }
				return null;
			}
		}

		/// <summary>
		/// Gets the type of the dataset.
		/// </summary>
		/// <value>The type of the dataset.</value>
		public esriDatasetType? DatasetType
		{
			get
			{
				if (GpUtils.GetDETable(GpValue) is IDEDataset dd)
				{
					return dd.DatasetType;
				}

				return null;
			}
		}

		internal IGPFieldInfo TableFieldInfo
		{
			get
			{
				var gpVal = GpValue;
				try
				{
					if (!gpVal.IsEmpty())
					{
						// Checked in order: the value itself, then a map layer, then a standalone
						// map table with the same name.
						if (gpVal is IGPTableView tv)
							return tv.FieldInfo;
						var name = gpVal.GetAsText();
						if (GpUtilities.FindMapLayer2(name, out _) is IGPTableView gView)
							return gView.FieldInfo;
						// Reuses tv for the table found in the map.
						if ((tv = GpUtilities.FindMapTable2(name, out _)) != null)
							return tv.FieldInfo;
					}
				}
				catch { }
				return null;
			}
		}

		#region Overrides of SoldeVikGPParameterBase

		/// <summary>
		/// Invokes the basic validation routines for this parameter whenever validation is
		/// required. Remeber to call this method in your own custom implementations for GP
		/// Toolbox compliancy, or place it as the last instruction if you wish to override
		/// basic functionality.
		/// </summary>
		/// <param name="paramValues"></param>
		/// <param name="environmentManager"></param>
		public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
		{
			// Values that do not resolve to a metadata parameter are left unvalidated.
			IGPParameter p = UnpackParameter(paramValues);
			IMdParameter gpVal = p as IMdParameter;
			if (gpVal is null)
			{
				return;
			}

			// Only validate parameters that are neither derived nor already validated
			if (gpVal.Derived || p.HasBeenValidated)
			{
				return;
			}

			// Do not Validate against empty values
			if (!GpUtilities.Exists(UnpackValue(paramValues, environmentManager as IGPVariableManager)))
			{
				return;
			}

			// The flag is set only when a message comes back and it is not an error; a null
			// message leaves the parameter to be validated again next time.
			IGPMessage gpMessage = gpVal.Validate();
			// Mark this parameter as having been validated unless validation failed
			if (gpMessage != null && !gpMessage.IsError())
			{
				((IGPParameterEdit)p).HasBeenValidated = true;
			}
		}

		#endregion
	}
}
