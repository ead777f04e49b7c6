// Stand-in for the protection runtime's hidden-string class (ac.io, called by part 026): it decodes nothing,
// a hidden string's number comes back as text.
using System.Globalization;

namespace ac
{
    internal static class io
    {
        internal static string ctk(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
