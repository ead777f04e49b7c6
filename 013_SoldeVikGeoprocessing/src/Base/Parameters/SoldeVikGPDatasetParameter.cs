/*
 * Accepts either a dataset or a workspace as a geoprocessing parameter and opens the chosen value
 * as an IDataset. The constructor pairs a composite domain with a composite data type, dataset
 * first and workspace second. The filter methods depend on that order, fetching domain 0 or domain
 * 1 from the composite to add or delete accepted dataset or workspace types.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	public class SoldeVikGPDatasetParameter : SoldeVikGPParameterBase
	{
		#region Public Constructors

		public SoldeVikGPDatasetParameter(
			string name,
			string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }

		public SoldeVikGPDatasetParameter(
			string name, 
			string displayName, 
			esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGPDatasetParameter(
			string name,
			string displayName,
			esriGPParameterType type,
			esriGPParameterDirection direction)
			: base(name, displayName)
		{
			var compositeDomain = new GPCompositeDomainClass();
			compositeDomain.AddDomain(new GPDatasetDomainClass());
			compositeDomain.AddDomain(new GPWorkspaceDomainClass());
			Domain = compositeDomain;

			// The data types are listed in the same dataset-then-workspace order as the domains.
			var compositeDataType = new GPCompositeDataTypeClass();
			compositeDataType.AddDataType(new DEDatasetTypeClass());
			compositeDataType.AddDataType(new DEWorkspaceTypeClass());
			DataType = compositeDataType;

			ParameterType = type;
			Direction = direction;
		}

		#endregion
		#region Public Properties

		public IDataset Dataset
		{
			get
			{
				IGPValue value = GpValue;

				// An empty value returns null without calling OpenDataset.
				if (value.IsEmpty())
					return null;

				return GpUtilities.OpenDataset(value);
			}
		}

		#endregion
		#region Public Methods

		public void AddDatasetTypeFilter(esriDatasetType type)
		{
			// If Domain has been replaced so that member 0 is not a dataset domain, the as-cast
			// yields null and the AddType call throws NullReferenceException.
			var dataDomain = ((IGPCompositeDomain)Domain).get_Domain(0) as IGPDatasetDomain;

			dataDomain.AddType(type);
		}

		public void RemoveDatasetTypeFilter(esriDatasetType type)
		{
			var dataDomain = ((IGPCompositeDomain)Domain).get_Domain(0) as IGPDatasetDomain;

			dataDomain.DeleteType(type);
		}

		public void AddWorkspaceTypeFilter(esriWorkspaceType type)
		{
			var workspaceDomain = ((IGPCompositeDomain)Domain).get_Domain(1) as IGPWorkspaceDomain;

			workspaceDomain.AddType(type);
		}

		public void RemoveWorkspaceTypeFilter(esriWorkspaceType type)
		{
			var workspaceDomain = ((IGPCompositeDomain)Domain).get_Domain(1) as IGPWorkspaceDomain;

			workspaceDomain.DeleteType(type);
		}

		#endregion
	}
}
