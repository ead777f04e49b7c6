/*
 * Sort directions starting at 1; a default value matches neither member.
 */
namespace IxdaVan
{
  internal enum SortDirection2
  {
    Ascending = 1,
    Descending = 2
  }
}
