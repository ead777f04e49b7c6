/*
 * Two-state switch; Disabled is zero, so it is the default value.
 */
namespace IxdaVan
{
  internal enum ToggleState
  {
    Disabled = 0,
    Enabled = 1
  }
}
