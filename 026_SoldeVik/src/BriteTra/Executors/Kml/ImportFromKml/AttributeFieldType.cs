namespace BriteTra.Executors.Kml.ImportFromKml
{
  /// <summary>
  /// Attribute field type.
  /// </summary>
  public enum AttributeFieldType
  {
    /// <summary>
    /// Name.
    /// </summary>
    Name = 0,

    /// <summary>
    /// Description.
    /// </summary>
    Description = 1,

    /// <summary>
    /// Snippet.
    /// </summary>
    Snippet = 2,

    /// <summary>
    /// Address
    /// </summary>
    Address = 3,

    /// <summary>
    /// Time span begin.
    /// </summary>
    TimeSpanBegin = 4,

    /// <summary>
    /// Time span end.
    /// </summary>
    TimeSpanEnd = 5,

    /// <summary>
    /// Time stamp, when.
    /// </summary>
    TimeStampWhen = 6,

    /// <summary>
    /// Extrude.
    /// </summary>
    Extrude = 7,

    /// <summary>
    /// Altitude mode.
    /// </summary>
    AltitudeMode = 8,

    /// <summary>
    /// Tessellate.
    /// </summary>
    Tessellate = 9,

    /// <summary>
    /// Schema
    /// </summary>
    Schema = 10,

    /// <summary>
    /// Altitude.
    /// </summary>
    Altitude = 11,

    /// <summary>
    /// Draw order
    /// </summary>
    DrawOrder = 12
  }
}
