/*
 * Uint-backed enum of three priorities that rise numerically, from Low 0 to High 2.
 */
namespace IxdaVan
{
    internal enum Priority : uint
    {
        Low = 0u,
        Normal = 1u,
        High = 2u,
    }
}
