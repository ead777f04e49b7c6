using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Represents a geoprocessing parameter of type <code>SoldeVikGPFileParameter</code>.
	/// </summary>
	public sealed class SoldeVikGPFileParameter : SoldeVikGPParameterBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFileParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		public SoldeVikGPFileParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFileParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		public SoldeVikGPFileParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFileParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		/// <param name="direction">The direction of the parameter.</param>
		public SoldeVikGPFileParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			// Domain, data type and value are created together, so the file domain filters the
			// same DEFile value that Path reads and writes.
			this.Domain = new GPFileDomainClass();
			this.DataType = new DEFileTypeClass();
			this.GpValue = new DEFileClass();

			this.ParameterType = type;
			this.Direction = direction;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the path of the file.
		/// </summary>
		public string Path
		{
			// Path is the value's catalog path; reading it before any assignment returns whatever
			// a fresh DEFile holds.
			get { return ((IDataElement) this.GpValue).CatalogPath; }
			set { ((IDataElement) this.GpValue).CatalogPath = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a file type to the value table domain.
		/// </summary>
		/// <param name="type">The file type.</param>
		public void AddType(string type)
		{
			((IGPFileDomain) this.Domain).AddType(type);
		}

		/// <summary>
		/// Removes a file type from the value table.
		/// </summary>
		/// <param name="type">The file type.</param>
		public void RemoveType(string type)
		{
			((IGPFileDomain) this.Domain).DeleteType(type);
		}

		#endregion
	}
}
