// Stand-in for the protection runtime's shared-string look-up (called by part 012).
// It decodes nothing: a hidden string's number comes back as text.
using System.Globalization;

namespace App.Documents
{
    internal static class StartupLoader
    {
        internal static string GetSharedString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
