/*
 * Three priorities; High and Highest both equal 2, so they compare equal.
 */
namespace IxdaVan
{
  internal enum Priority2
  {
    Low = 0,
    Normal = 1,
    High = 2,
    Highest = 2
  }
}
