using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// GP parameter encapsulating a coordinate system
  /// </summary>
  public sealed class SoldeVikGPCoordinateSystemParameter : SoldeVikGPParameterBase
  {
    #region Ctors

    /// <summary>
    /// Initializes a new instance of the class with an empty parameter name and display name.
    /// </summary>
    public SoldeVikGPCoordinateSystemParameter()
        : this(string.Empty, string.Empty)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCoordinateSystemParameter" /> class for the given <paramref name="name"/> and <paramref name="displayName"/>.
    /// </summary>
    /// <param name="name">The name of the GP parameter.</param>
    /// <param name="displayName">Display name of the GP parameter.</param>
    public SoldeVikGPCoordinateSystemParameter(string name, string displayName)
        : this(name, displayName, (ISpatialReference)null)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCoordinateSystemParameter" /> class for the given <paramref name="name"/> and <paramref name="displayName"/> with the given <see cref="ESRI.ArcGIS.Geometry.ISpatialReference" />.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="value">The spatial reference value.</param>
    public SoldeVikGPCoordinateSystemParameter(string name, string displayName, ISpatialReference value)
        : this(name, displayName, esriGPParameterType.esriGPParameterTypeOptional)
    {
      // Runs after the chained constructor has created the coordinate system value, so the setter
      // has a GPCoordinateSystem to write into.
      this.CoordinateSystem = value;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCoordinateSystemParameter" /> class for the given <paramref name="name"/>, <paramref name="displayName"/> and GP parameter type.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    public SoldeVikGPCoordinateSystemParameter(string name, string displayName, esriGPParameterType type)
        : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCoordinateSystemParameter" /> class for the given <paramref name="name"/>, <paramref name="displayName"/>, GP parameter <paramref name="type"/> and <paramref name="direction"/>.
    /// </summary>
    /// <remarks>
    /// Sets the data type to <see cref="ESRI.ArcGIS.Geoprocessing.GPCoordinateSystemType" />
    /// </remarks>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    /// <param name="direction">The direction.</param>
    public SoldeVikGPCoordinateSystemParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
        : base(name, displayName)
    {
      // The value object is created here because the CoordinateSystem setter casts GpValue to
      // IGPCoordinateSystem and writes into it.
      this.DataType = new GPCoordinateSystemTypeClass();
      this.GpValue = new GPCoordinateSystemClass();
      this.ParameterType = type;
      this.Direction = direction;
    }

    #endregion

    /// <summary>
    /// Gets or sets the coordinate system.
    /// </summary>
    public ISpatialReference CoordinateSystem
    {
      get
      {
        // An empty or missing value yields null instead of a spatial reference.
        var value = this.GpValue;
        while (value != null)
        {
          if (value.IsEmpty()) break;
          return ((IGPCoordinateSystem)value).SpatialReference;
        }
        return null;
      }
      set
      {
        // A non-null reference is written into the existing value object rather than replacing it.
        var sptRef = value;
        while (sptRef != null)
        {
          ((IGPCoordinateSystem)GpValue).SpatialReference = value;
          break;
        }
        // Null clears the whole value, so a later non-null assignment would cast a null GpValue.
        if (sptRef == null)
          this.GpValue = null;
        // Any change marks the parameter for validation again.
        this.HasBeenValidated = false;
      }
    }
  }
}
