/*
 * Feature-layer categories; no member is zero, so default is unnamed.
 */
namespace BriteTra.LayerProperties
{
  public enum FeatureLayerCategory
  {
    General = 9,
    Source = 7,
    Display = 5,
    DefinitionQuery = 4,
    Labels = 3,
    JoinsRelates = 2
  }
}
