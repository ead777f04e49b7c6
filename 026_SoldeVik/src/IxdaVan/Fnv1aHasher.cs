/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 chars. Null yields 0, and an empty string
 * yields the offset basis.
 */
namespace IxdaVan
{
    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeHash(string value)
        {
            uint hash = 0;
            if (value != null)
            {
                hash = 2166136261;
                for (int i = 0; i < value.Length; i++)
                {
                    // XOR comes before the multiply, which makes this FNV-1a; the uint product
                    // wraps modulo 2^32.
                    hash = (value[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }
    }
}
