/*
 * Uint bit values for storage options; None, Unspecified and Automatic all equal 0.
 */
namespace IxdaVan
{
    internal enum StorageFlags : uint
    {
        None = 0u,
        Read = 1u,
        Write = 2u,
        Create = 64u,
        /// <summary>
        /// 48 is Exclusive (32) plus Temporary (16), so a bit test for either of those also matches
        /// Append.
        /// </summary>
        Append = 48u,
        Exclusive = 32u,
        Temporary = 16u,
        Hidden = 262144u,
        Sparse = 4096u,
        Archive = 131072u,
        Unspecified = 0u,
        Automatic = 0u,
        Compressed = 65536u,
        Encrypted = 1048576u,
        Offline = 2097152u,
        Indexed = 134217728u,
        Reparse = 4194304u,
        Virtual = 67108864u,
    }
}
