/*
 * Wraps a geoprocessing dataset parameter whose constructors all chain to the four-argument one,
 * which installs a dataset domain and a dataset data type and defaults to a required input. Its
 * read-only properties turn the text of the current GpValue into ArcObjects handles. Table looks
 * for a map layer, then a map table, then decodes a table view. DatasetName asks for a name object
 * from the location, then a feature class name, then a table name; FeatureDatasetName,
 * FeatureDataset and Workspace are built from DatasetName and return null whenever it does. The
 * filter methods edit the dataset domain set in the constructor.
 */
using ESRI.ArcGIS.Geodatabase;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public class SoldeVikGPDatasetParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPDatasetParameter() : this(string.Empty, string.Empty)
		{
		}
		public SoldeVikGPDatasetParameter(string name, string displayName) : this(name, displayName, ESRI.ArcGIS.Geoprocessing.esriGPParameterType.esriGPParameterTypeRequired)
		{
		}
		public SoldeVikGPDatasetParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, ESRI.ArcGIS.Geoprocessing.esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}
		public SoldeVikGPDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			// The filter methods act only while Domain is an IGPDatasetDomain, and do nothing if
			// another domain replaces this one.
			this.Domain = new GPDatasetDomainClass();
			base.DataType = new DEDatasetTypeClass();
			this.ParameterType = type;
			this.Direction = direction;
		}

		public ITable Table
		{
			get
			{
				ITable result;
				try
				{
					IGPValue gpValue = this.GpValue;
					if (gpValue != null && !gpValue.IsEmpty())
					{
						ITable table = null;
						string gPLayerName = gpValue.GetAsText();
						ITable table2;
						// A map layer matching the value's text wins over a map table with the
						// same text.
						if ((table2 = (GpUtilities.FindMapLayer(gPLayerName) as ITable)) == null)
						{
							table2 = GpUtilities.FindMapTable(gPLayerName);
						}
						ITable table3 = table2;
						if (table3 != null)
						{
							result = table3;
							return result;
						}
						else
						{
							// Reached only when neither a layer nor a table matched; the query
							// filter that DecodeTableView returns is dropped.
							if (GpUtilities.Exists(gpValue))
							{
								IQueryFilter queryFilter;
								GpUtilities.DecodeTableView(gpValue, out table, out queryFilter);
								result = table;
								return result;
							}
						}
					}
				}
				catch
				{
				}
				// Reached for a null or empty value, data that does not exist, or any exception
				// inside the lookups.
				result = null;
				return result;
			}
		}

		public IDatasetName DatasetName
		{
			get
			{
				IGPValue gpValue = this.GpValue;
				if (gpValue == null || gpValue.IsEmpty())
				{
					return null;
				}
				string gPLayerName = gpValue.GetAsText();
				try
				{
					// The value's text is tried first as a location, then as a feature class name,
					// then as a table name.
					IName iName = GpUtilities.GetNameObjectFromLocation(gPLayerName);
					if (iName == null)
					{
						iName = GpUtilities.CreateFeatureClassName(gPLayerName);
						if (iName == null)
						{
							iName = (GpUtilities.CreateTableName(gPLayerName) as IName);
						}
					}
					// The as cast yields null when the resolved name is not a dataset name.
					return iName as IDatasetName;
				}
				catch
				{
				}
				return null;
			}
		}

		public IFeatureDatasetName FeatureDatasetName
		{
			get
			{
				// Null when the dataset is not a feature class, for example a table.
				IFeatureClassName featureClassName = this.DatasetName as IFeatureClassName;
				return (featureClassName == null) ? null : featureClassName.FeatureDatasetName as IFeatureDatasetName;
			}
		}

		public IFeatureDataset FeatureDataset
		{
			get
			{
				IFeatureDatasetName featureDatasetName = this.FeatureDatasetName;
				if (featureDatasetName == null)
				{
					return null;
				}
				try
				{
					// Opening the name can fail, for instance when the dataset is unreachable;
					// that case falls through to null.
					return (IFeatureDataset)((IName)featureDatasetName).Open();
				}
				catch
				{
				}
				return null;
			}
		}

		public IWorkspace Workspace
		{
			get
			{
				IDatasetName datasetName = this.DatasetName;
				if (datasetName == null)
				{
					return null;
				}
				try
				{
					// The workspace is opened from the dataset name's workspace name, and any
					// failure returns null.
					return (IWorkspace)((IName)datasetName.WorkspaceName).Open();
				}
				catch
				{
				}
				return null;
			}
		}

		public void AddDatasetTypeFilter(esriDatasetType type)
		{
			IGPDatasetDomain iGPDatasetDomain = this.Domain as IGPDatasetDomain;
			if (iGPDatasetDomain != null)
			{
				iGPDatasetDomain.AddType(type);
			}
		}

		public void RemoveDatasetTypeFilter(esriDatasetType type)
		{
			IGPDatasetDomain iGPDatasetDomain = this.Domain as IGPDatasetDomain;
			if (iGPDatasetDomain != null)
			{
				iGPDatasetDomain.DeleteType(type);
			}
		}
	}
}
