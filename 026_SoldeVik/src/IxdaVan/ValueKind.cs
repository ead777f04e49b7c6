/*
 * Four kind tags numbered 0 to 3; Alpha is the default.
 */
namespace IxdaVan
{
  internal enum ValueKind
  {
    Alpha = 0,
    Beta = 1,
    Gamma = 2,
    Delta = 3
  }
}
