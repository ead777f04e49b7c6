namespace IxdaVan
{
    /// <summary>
    /// 32-bit FNV-1a hash of a string's UTF-16 code units, the hash that the node-name switches of
    /// <see cref="MetadataEditor.AL.MetadataManager"/> compare with.
    /// </summary>
    internal static class StringHasher
    {
        public static uint ComputeHash(string s)
        {
            uint hash = 2166136261;
            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    hash = (s[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }
    }
}
