/*
 * Uint-backed status codes where Success is 0, and 1 and 2 have no name.
 */
namespace IxdaVan
{
    internal enum ResultStatus : uint
    {
        Success = 0u,
        Warning = 3u,
        Error = 4u,
        Cancelled = 5u,
    }
}
