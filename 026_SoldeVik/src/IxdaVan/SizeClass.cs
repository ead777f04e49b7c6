/*
 * Short-backed size classes with no zero member, so default is unnamed.
 */
namespace IxdaVan
{
  internal enum SizeClass : short
  {
    Small = 1,
    Large = 2
  }
}
