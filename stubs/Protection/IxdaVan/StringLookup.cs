// Stand-in for the protection runtime's hidden-string look-ups (called by parts 016, 020, 021, 026).
// It decodes nothing: the hidden text given is ignored and the string's number comes back as text.
using System.Globalization;

namespace IxdaVan
{
    internal class StringLookup
    {
        internal static string Decrypt(string hidden, int id) { return Text(id); }

        internal static string GetMessage(string hidden, int id) { return Text(id); }

        internal static string bkk(string hidden, int id) { return Text(id); }

        internal static string blr(string hidden, int id) { return Text(id); }

        internal static string Lookup(string hidden, int id) { return Text(id); }

        internal static string StringDecrypt(string hidden, int id) { return Text(id); }

        internal static string Decode(string hidden, int id) { return Text(id); }

        private static string Text(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
