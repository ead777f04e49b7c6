/*
 * Group-layer categories; General and Display reuse sibling codes 9 and 5.
 */
namespace BriteTra.LayerProperties
{
  public enum GroupLayerCategory
  {
    General = 9,
    Group = 8,
    Display = 5
  }
}
