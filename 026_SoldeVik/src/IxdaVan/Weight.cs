/*
 * Weights 0, 1, 2 and 4; the nonzero members occupy distinct bits.
 */
namespace IxdaVan
{
  internal enum Weight
  {
    None = 0,
    Low = 1,
    Medium = 2,
    High = 4
  }
}
