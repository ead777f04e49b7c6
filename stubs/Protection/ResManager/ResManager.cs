// Stand-in for the protection runtime's resource-string look-up (called by part 026).
// It decodes nothing: a hidden string's number comes back as text.
using System.Globalization;

namespace ResManager
{
    internal static class ResManager
    {
        internal static string GetString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
