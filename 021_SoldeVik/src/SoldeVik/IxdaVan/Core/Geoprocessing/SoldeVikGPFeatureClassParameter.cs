/*
 * Wraps a geoprocessing parameter whose value is a feature class and exposes that value as a
 * dataset name, an opened feature class, its workspace and feature dataset, and schema details
 * such as shape type, Z/M flags and field names. The name-based members start from DatasetName,
 * which turns the value's text into a name object, while the schema flags and field names go
 * through GetDETable, which tries several ways of reading the value as a feature-class data
 * element. Each getter reads the current GpValue when called, so results follow later changes to
 * the value. Most lookups catch failures and report null or a default instead of throwing.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using System.IO;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public sealed class SoldeVikGPFeatureClassParameter : SoldeVikGPParameterBase
	{
		/// <summary>
		/// The constructors chain their defaults: empty names, then a required parameter, then
		/// input direction, ending in the four-argument form that does the setup.
		/// </summary>
		public SoldeVikGPFeatureClassParameter()
			: this(string.Empty, string.Empty)
		{
		}

		public SoldeVikGPFeatureClassParameter(string name, string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}

		public SoldeVikGPFeatureClassParameter(string name, string displayName, esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}

		public SoldeVikGPFeatureClassParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
			: base(name, displayName)
		{
			// Domain, data type and value are all feature-class kinds, and the value starts as a
			// new data element rather than null.
			this.Domain = new GPFeatureClassDomainClass();
			this.DataType = new DEFeatureClassTypeClass();
			this.ParameterType = type;
			this.Direction = direction;
			this.GpValue = new DEFeatureClassClass();
		}

		public IDatasetName DatasetName
		{
			get
			{
				IGPValue value = this.GpValue;
				if (value != null && !value.IsEmpty())
				{
					string featureClass = value.GetAsText();
					try
					{
						// The value's text is first resolved as an existing location; when that
						// gives null, a feature-class name is built from the same text instead.
						IName name = GpUtilities.GetNameObjectFromLocation(featureClass);
						if (name == null)
						{
							name = GpUtilities.CreateFeatureClassName(featureClass);
						}
						// The cast gives null when the name object is not a dataset name.
						return name as IDatasetName;
					}
					catch (Exception)
					{
					}
				}
				// Reached for a null or empty value, or after any exception in the lookup.
				return null;
			}
		}

		public IFeatureClass FeatureClass
		{
			get
			{
				IGPValue value = this.GpValue;
				// A null, empty or non-existent value returns null before any decoding or opening
				// is tried.
				if (value == null || value.IsEmpty() || !GpUtilities.Exists(value))
				{
					return null;
				}
				IFeatureClass featureClassObj = null;
				try
				{
					IQueryFilter filter;
					// Decoding as a feature layer comes first; the filter it outputs is not used
					// here.
					GpUtilities.DecodeFeatureLayer(value, out featureClassObj, out filter);
				}
				catch (Exception)
				{
				}
				// Falls back to opening from the value's text when decoding threw or gave no
				// class.
				if (featureClassObj == null)
				{
					try
					{
						string fcName = value.GetAsText();
						featureClassObj = GpUtilities.OpenFeatureClassFromString(fcName);
                    }
					catch (Exception)
					{
					}
				}
				return featureClassObj;
			}
		}

		public string FeatureClassName
		{
			get
			{
				IDatasetName datasetName = DatasetName;
				if (datasetName != null)
				{
					if (TableUtils.IsShapefileDataset(datasetName))
					{
						// For a shapefile, "roads.shp" becomes "roads", while a name whose
						// extension does not match .shp is returned unchanged. Other datasets
						// return their name as is.
						return !FileExtensions.Equals(Path.GetExtension(datasetName.Name), ".shp") ? datasetName.Name : Path.GetFileNameWithoutExtension(datasetName.Name);
					}
					return datasetName.Name;
				}
				// No resolvable dataset gives an empty string, not null.
				return string.Empty;
			}
		}

		public IFeatureDataset FeatureDataset
		{
			get
			{
				// Only a feature-class name carries a feature dataset name, so any other name kind
				// gives null.
				IFeatureClassName featureClassName = this.DatasetName as IFeatureClassName;
				if (featureClassName == null)
				{
					return null;
				}
				IDatasetName datasetName = featureClassName.FeatureDatasetName;
				if (datasetName != null)
				{
					try
					{					
						// A standalone feature class has no feature dataset name and skips this
						// open.
						return ((IName)datasetName).Open() as IFeatureDataset;
					}
					catch (Exception)
					{
					}
				}
				return null;
			}
		}

		public IWorkspace Workspace
		{
			get
			{
				IDatasetName datasetName = DatasetName;
				if (datasetName != null)
				{
					try
					{
						// The workspace is opened from the workspace name held by the dataset
						// name, so it needs no opened feature class.
						IName name = (IName)datasetName.WorkspaceName;
						return name.Open() as IWorkspace;
					}
					catch (Exception)
					{
					}
				}
				return null;
			}
		}

		public bool HasM
		{
			get
			{
				// Each flag is false when no feature-class data element can be read.
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				return dEFeatureClass != null && dEFeatureClass.HasM;
			}
		}

		public bool HasZ
		{
			get
			{
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				return dEFeatureClass != null && dEFeatureClass.HasZ;
			}
		}

		public bool HasOID
		{
			get
			{
				IDETable dETable;
				// Since GetDETable returns only feature-class elements, a plain table value yields
				// false here.
				return (dETable = (GetDETable() as IDETable)) != null && dETable.HasOID;
			}
		}

		public bool HasSpatialIndex
		{
			get
			{
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				return dEFeatureClass != null && dEFeatureClass.HasSpatialIndex;
			}
		}

		public esriGeometryType ShapeType
		{
			get
			{
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				if (dEFeatureClass == null)
				{
					// Without a data element the shape type is esriGeometryNull, and FeatureType
					// below defaults to esriFTSimple.
					return esriGeometryType.esriGeometryNull;
				}
				return dEFeatureClass.ShapeType;
			}
		}

		public esriFeatureType FeatureType
		{
			get
			{
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				if (dEFeatureClass == null)
				{
					return esriFeatureType.esriFTSimple;
				}
				return dEFeatureClass.FeatureType;
			}
		}

		public string OIDFieldName
		{
			get
			{
				IDETable dETable = GetDETable() as IDETable;
				if (dETable == null)
				{
					return null;
				}
				return dETable.OIDFieldName;
			}
		}

		public string ShapeFieldName
		{
			get
			{
				IDEFeatureClass dEFeatureClass = GetDETable() as IDEFeatureClass;
				if (dEFeatureClass == null)
				{
					return null;
				}
				return dEFeatureClass.ShapeFieldName;
			}
		}

		public string AreaFieldName
		{
			get
			{
				// Area and length field names come only from geodatabase feature-class elements;
				// other values give null.
				IDEGdbFeatureClass dEGdbFeatureClass = GetDETable() as IDEGdbFeatureClass;
				if (dEGdbFeatureClass == null)
				{
					return null;
				}
				return dEGdbFeatureClass.AreaFieldName;
			}
		}

		public string LengthFieldName
		{
			get
			{
				IDEGdbFeatureClass dEGdbFeatureClass = GetDETable() as IDEGdbFeatureClass;
				if (dEGdbFeatureClass == null)
				{
					return null;
				}
				return dEGdbFeatureClass.LengthFieldName;
			}
		}

		public IEnvelope Extent
		{
			get
			{
				esriGPExtentEnum esriGPExtentEnum;
				// The extent type reported alongside is discarded.
				return GpUtilities.GetExtent(this.GpValue, out esriGPExtentEnum);
			}
		}

		public ISpatialReference SpatialReference
		{
			get
			{
				IGPValue value = this.GpValue;
				try
				{
					// A null value throws on IsEmpty, which the catch turns into a null result.
					if (!value.IsEmpty())
					{
						IDEGeoDataset dEGeoDataset;
						if ((dEGeoDataset = (value as IDEGeoDataset)) != null)
						{
							return dEGeoDataset.SpatialReference;
						}
						string inputDataset = value.GetAsText();
						ILayer layer;
						// When the value is not itself a geodataset, its text is matched to a map
						// layer.
						if ((dEGeoDataset = (GpUtilities.FindMapLayer2(inputDataset, out layer) as IDEGeoDataset)) != null)
						{
							return dEGeoDataset.SpatialReference;
						}
					}
				}
				catch
				{
				}
				return null;
			}
        }

		internal IFields Fields
        {
			get
            {
				return GpUtilities.GetFields(this.GpValue);
            }
        }

		public bool IsInFeatureDataset
		{
			get
			{
				IFeatureClassName featureClassName;
				// True only when the dataset name is a feature-class name that holds a feature
				// dataset name.
				return (featureClassName = (this.DatasetName as IFeatureClassName)) != null && featureClassName.FeatureDatasetName != null;
			}
		}

		public void AddFilter(esriGeometryType type)
		{
			// Adding a geometry type to the domain's accepted types narrows which feature classes
			// the parameter accepts.
			if (this.Domain != null)
			{
				(this.Domain as IGPFeatureClassDomain).AddType(type);
			}
		}

		public void RemoveFilter(esriGeometryType type)
		{
			if (this.Domain != null)
			{
				(this.Domain as IGPFeatureClassDomain).DeleteType(type);
			}
		}

		/// <summary>
		/// The decoding order is a decoded table, then a table view, then a feature layer, then a
		/// map layer found by the value's text, and finally the value itself.
		/// </summary>
		private IDEFeatureClass GetDETable()
		{
			IGPValue value = this.GpValue;
			try
			{
				if (!value.IsEmpty())
				{
					IDETable dETable = GpUtilities.DecodeDETable(value);
					if (dETable != null)
					{
						// If the decoded table is not a feature class, this returns null and the
						// later ways are not tried.
						return dETable as IDEFeatureClass;
					}
					IGPTableView gPTableView;
					if ((gPTableView = (value as IGPTableView)) != null)
					{
						return gPTableView.DETable as IDEFeatureClass;
					}
					IGPFeatureLayer gPFeatureLayer;
					if ((gPFeatureLayer = (value as IGPFeatureLayer)) != null)
					{
						return gPFeatureLayer.DEFeatureClass;
					}
					// The map-layer lookup runs only after the value has matched none of the
					// earlier forms.
					string inputDataset = value.GetAsText();
					ILayer layer;
					if ((gPTableView = (GpUtilities.FindMapLayer2(inputDataset, out layer) as IGPTableView)) != null)
					{
						return gPTableView.DETable as IDEFeatureClass;
					}
					return value as IDEFeatureClass;
				}
			}
			catch
			{
			}
			return null;
		}
	}
}
