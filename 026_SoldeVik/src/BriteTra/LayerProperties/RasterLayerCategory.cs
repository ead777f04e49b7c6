/*
 * Raster-layer categories; codes 9, 7, 5 match siblings, adding Extent 6.
 */
namespace BriteTra.LayerProperties
{
  public enum RasterLayerCategory
  {
    General = 9,
    Source = 7,
    Extent = 6,
    Display = 5
  }
}
