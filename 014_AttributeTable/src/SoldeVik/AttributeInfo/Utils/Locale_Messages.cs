namespace SoldeVik.AttributeInfo.Utils
{
    /// <summary>
    /// The attribute table's messages, looked up by name. No texts ship for them, so a name comes
    /// back as itself.
    /// </summary>
    internal static class Locale_Messages
    {
        internal static string GetString(string name)
        {
            return name;
        }
    }
}
