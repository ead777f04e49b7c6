// Stand-in for the protection runtime's hidden-string decoder (called by parts 017, 026).
// It decodes nothing: the hidden text given is ignored and the string's number comes back as text.
using System.Globalization;

namespace IxdaVan
{
    internal static class StringDecryptor
    {
        internal static string DecodeString(string hidden, int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }

        internal static string Decrypt(string hidden, int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
