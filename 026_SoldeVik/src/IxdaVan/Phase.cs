/*
 * Uint-backed enum of four phases numbered 1 to 4, leaving 0 unnamed.
 */
namespace IxdaVan
{
    internal enum Phase : uint
    {
        First = 1u,
        Second = 2u,
        Third = 3u,
        Fourth = 4u,
    }
}
