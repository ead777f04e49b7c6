namespace BriteTra.DatasetAssociations
{
  /// <summary>
  /// Specifies the type of the ESRI document.
  /// </summary>
  public enum DocumentType
  {
    /// <summary>
    /// Unknown is 0, so an unset document type falls back to Unknown.
    /// </summary>
    Unknown = 0,
    ArcMapDocument = 1,
    ArcMapTemplate = 2,
    PublishedMap = 3,
    Layer = 4,
    ArcGlobeDocument = 5,
    ArcSceneDocument = 6,
    ArcSceneTemplate = 7
  }

  /// <summary>
  /// Documents table constants.
  /// </summary>
  internal static class Documents
  {
    /// <summary>
    /// These are the table and column names of the documents store, and the SQL that uses them must
    /// match them exactly.
    /// </summary>
    internal const string DocumentsTable = "Documents";
    internal const string IdColumn = "ID";
    internal const string PathColumn = "PATH";
  }
}
