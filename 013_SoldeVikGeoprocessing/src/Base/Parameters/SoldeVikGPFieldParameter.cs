using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Represents a geoprocessing parameter of type <code>SoldeVikGPFieldParameter</code>.
	/// </summary>
	public sealed class SoldeVikGPFieldParameter : SoldeVikGPParameterBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFieldParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="displayName">The display name of the field.</param>
		public SoldeVikGPFieldParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFieldParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="displayName">The display name of the field.</param>
		/// <param name="type">The type of the parameter: either mandatory, optional or derived.</param>
		public SoldeVikGPFieldParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPFieldParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the field.</param>
		/// <param name="displayName">The display name of the field.</param>
		/// <param name="type">The type of the parameter: either mandatory, optional or derived.</param>
		/// <param name="direction">The direction of the parameter.</param>
		public SoldeVikGPFieldParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			this.Domain = new GPFieldDomainClass();
			this.DataType = new FieldTypeClass();
			this.GpValue = new FieldClass();

			this.ParameterType = type;
			this.Direction = direction;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Casts on every access; valid only because the constructor always assigns a
		/// GPFieldDomain.
		/// </summary>
		private IGPFieldDomain FieldDomain
		{
			get { return (IGPFieldDomain) this.Domain; }
		}
		/// <summary>
		/// Gets the selected field within this parameter.
		/// </summary>
		public IField SelectedField
		{
			// An empty value yields null rather than an empty field, so callers must check for
			// null before use.
			get
			{
				IGPValue gpField = this.GpValue;
				if (!gpField.IsEmpty()) return (IField) gpField;
				return null;
			}
		}
		/// <summary>
		/// Gets the selected field's name.
		/// </summary>
		public string SelectedFieldName
		{
			get
			{
				IGPValue gpFieldName = this.GpValue;
				// Null, not an empty string, when no field is chosen.
				if (!gpFieldName.IsEmpty()) return gpFieldName.GetAsText();
				return null;
			}
		}
		/// <summary>
		/// Retrieves the <code>esriFieldType</code> at the specified index.
		/// </summary>
		public esriFieldType this[int index]
		{
			// The index runs from 0 to TypeCount - 1, in the order the types were added.
			get { return this.FieldDomain.get_Type(index); }
		}
		/// <summary>
		/// Retrieves the number of supported field types.
		/// </summary>
		public int TypeCount
		{
			get { return this.FieldDomain.Count; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds an <code>esriFieldType</code> to the domain, as a filter.
		/// </summary>
		/// <param name="type">The <code>esriFieldType</code>.</param>
		public void AddFilter(esriFieldType type)
		{
			// Each added type widens the set of field types the parameter accepts. The export tool
			// adds every type its executor supports.
			this.FieldDomain.AddType(type);
		}
		/// <summary>
		/// Removes an <code>esriFieldType</code> from the domain.
		/// </summary>
		/// <param name="type">The <code>esriFieldType</code>.</param>
		public void RemoveFilter(esriFieldType type)
		{
			this.FieldDomain.DeleteType(type);
		}

		#endregion
	}
}
