using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// Utility class for custom GP parameters.
  /// </summary>
  public sealed class SoldeVikGPCustomParameter : SoldeVikGPParameterBase
  {
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the class with the specified name and display name
    /// </summary>
    /// <param name="name">The name for this instance.</param>
    /// <param name="displayName">The display name for this instance.</param>
    public SoldeVikGPCustomParameter(string name, string displayName)
        : this(name, displayName, esriGPParameterType.esriGPParameterTypeOptional)
    { }

    /// <summary>
    /// Initializes a new instance of the class with the specified params name, display name and type.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The GP parameter type.</param>
    public SoldeVikGPCustomParameter(string name, string displayName, esriGPParameterType type)
        : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
    { }

    /// <summary>
    /// Initializes a new instance of the class with the specified params name, display name, type and direction.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The GP parameter type.</param>
    /// <param name="direction">The GP parameter direction.</param>
    public SoldeVikGPCustomParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
        : base(name, displayName)
    {
      // No data type, domain or value is set here, so the caller supplies them before use.
      this.ParameterType = type;
      this.Direction = direction;
    }

    #endregion
  }
}
