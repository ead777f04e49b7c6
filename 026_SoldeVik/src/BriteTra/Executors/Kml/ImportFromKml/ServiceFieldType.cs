namespace BriteTra.Executors.Kml.ImportFromKml
{
  /// <summary>
  /// Service field type.
  /// </summary>
  public enum ServiceFieldType
  {
    /// <summary>
    /// Symbology.
    /// </summary>
    Symbology = 0,

    /// <summary>
    /// Labeling.
    /// </summary>
    Labeling = 1,

    /// <summary>
    /// ObjectId.
    /// </summary>
    ObjectId = 2,

    /// <summary>
    /// Shape.
    /// </summary>
    Shape = 3,

    /// <summary>
    /// Raster name.
    /// </summary>
    RasterName = 4,

    /// <summary>
    /// Raster.
    /// </summary>
    Raster = 5
  }
}
