/*
 * Two-member enum, First and Second, numbered from one, so the value zero has no name.
 */
namespace IxdaVan
{
    internal enum FillMode
    {
        First = 1,
        Second = 2
    }
}
