// Stand-in for the protection runtime's hidden-string look-up in the global namespace (StringLookup): it decodes
// nothing and returns the string's number as text, never the hidden text.
using System.Globalization;

internal static class StringLookup
{
    public static string GetMessage(string encoded, int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }

    public static string blr(string encoded, int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
