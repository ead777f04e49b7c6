/*
 * Byte-backed enum of two access modes, numbered from 1, so 0 has no name.
 */
namespace IxdaVan
{
    internal enum AccessMode : byte
    {
        ReadOnly = 1,
        ReadWrite = 2,
    }
}
