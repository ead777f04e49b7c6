/*
 * Byte-backed enum of two connection modes, Exclusive 1 and Shared 2, leaving 0 unnamed.
 */
namespace IxdaVan
{
    internal enum ConnectionMode : byte
    {
        Exclusive = 1,
        Shared = 2,
    }
}
