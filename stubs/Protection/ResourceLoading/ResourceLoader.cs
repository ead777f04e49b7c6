// Stand-in for the protection runtime's string look-up of this namespace (called by part 009).
// It decodes nothing: a hidden string's number comes back as text.
using System.Globalization;

namespace ResourceLoading
{
    internal static class ResourceLoader
    {
        internal static string LookupString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
