/*
 * Mutable row and column pair; as a struct it copies on assignment.
 */
namespace IxdaVan
{
  internal struct GridPosition
  {
    public int Row;
    public int Column;
  }
}
