/*
 * Wraps a folder as a geoprocessing parameter. The shorter constructors chain to the four-argument
 * one, which defaults to required and input. Path reads and writes the catalog path of the folder
 * element that serves as the parameter's value.
 */
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Directory based geoprocess parameter.
	/// </summary>
	public sealed class SoldeVikGPDirectoryParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPDirectoryParameter(string name, string displayName) :
			this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}

		public SoldeVikGPDirectoryParameter(string name, string displayName, esriGPParameterType type) :
			this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}

		public SoldeVikGPDirectoryParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
			: base(name, displayName)
		{
			this.DataType = new DEFolderTypeClass();
            this.GpValue = new DEFolderClass();
			this.ParameterType = type;
			this.Direction = direction;
		}

		public string Path
		{
			get
			{
				// Both accessors cast GpValue to IDataElement, so they only work while it still
				// holds an element of that kind, such as the folder set in the constructor.
				return ((IDataElement)this.GpValue).CatalogPath;
			}
			set
			{
				((IDataElement)this.GpValue).CatalogPath = value;
			}
		}
	}
}
