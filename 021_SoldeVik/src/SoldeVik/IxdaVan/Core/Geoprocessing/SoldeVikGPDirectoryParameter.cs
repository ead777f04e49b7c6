/*
 * Folder parameter that defaults to a required input, installs a folder data type and seeds
 * GpValue with a folder element, so Path reads and writes that element's catalog path.
 */
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	public sealed class SoldeVikGPDirectoryParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPDirectoryParameter() : this("", "")
		{
		}
		public SoldeVikGPDirectoryParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}
		public SoldeVikGPDirectoryParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}
		public SoldeVikGPDirectoryParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			base.DataType = new DEFolderTypeClass();
			this.GpValue = new DEFolderClass();
			this.ParameterType = type;
			this.Direction = direction;
		}

		public string Path
		{
			get
			{
				// Path casts GpValue to IDataElement, so it throws InvalidCastException if GpValue
				// is replaced with a value that is not a data element.
				return ((IDataElement)this.GpValue).CatalogPath;
			}
			set
			{
				((IDataElement)this.GpValue).CatalogPath = value;
			}
		}
	}
}
