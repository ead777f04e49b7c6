using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Represents a geoprocessing parameter of type <code>SoldeVikGPBooleanParameter</code>.
	/// </summary>
	public sealed class SoldeVikGPBooleanParameter : SoldeVikGPParameterBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPBooleanParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		public SoldeVikGPBooleanParameter(string name, string displayName) : this(name, displayName, false) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPBooleanParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="value">The initial value.</param>
		public SoldeVikGPBooleanParameter(string name, string displayName, bool value) : this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPBooleanParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="value">The initial value.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		public SoldeVikGPBooleanParameter(string name, string displayName, bool value, esriGPParameterType type) : this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPBooleanParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="value">The initial value.</param>
		/// <param name="type">The type of the parameter: either Required, Optional or Derived.</param>
		/// <param name="direction">The direction of the parameter.</param>
		public SoldeVikGPBooleanParameter(string name, string displayName, bool value, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
		{
			// GpValue must be assigned before Value below, because the Value property casts
			// GpValue to IGPBoolean on every read and write.
			this.DataType = new GPBooleanTypeClass();
			this.GpValue = new GPBooleanClass();

			// Value is applied only after the GPBoolean exists. The shorter constructors pass
			// false as the initial value.
			this.Value = value;
			this.ParameterType = type;
			this.Direction = direction;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value of this boolean parameter.
		/// </summary>
		public bool Value
		{
			// No backing field: the GPBoolean is the only store, so edits made to GpValue
			// elsewhere show up here.
			get { return ((IGPBoolean)this.GpValue).Value; }
			set { ((IGPBoolean)this.GpValue).Value = value; }
		}

		#endregion
	}
}
