using System;

namespace BriteTra.Executors.Kml.ImportFromKml
{
  /// <summary>
  /// Specifies the owner of attribute field.
  /// </summary>
  [Flags]
  public enum AttributeFieldOwner
  {
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// Point dataset.
    /// </summary>
    PointDataset = 1,

    /// <summary>
    /// Polyline dataset.
    /// </summary>
    PolylineDataset = 2,

    /// <summary>
    /// Polygon dataset.
    /// </summary>
    PolygonDataset = 4,

    /// <summary>
    /// Raster catalog.
    /// </summary>
    RasterCatalog = 8,

    /// <summary>
    /// Raster data table.
    /// </summary>
    RasterDataTable = 16,

    /// <summary>
    /// Raster.
    /// </summary>
    Raster = RasterCatalog | RasterDataTable,

    /// <summary>
    /// All .
    /// </summary>
    All = PointDataset | PolylineDataset | PolygonDataset | Raster
  }
}
