namespace MetadataEditor.Common
{
    /// <summary>
    /// String helpers of the metadata editor.
    /// </summary>
    internal static class Methods
    {
        /// <summary>
        /// Puts an asterisk before the value, making a file extension such as ".mexml" a search pattern.
        /// </summary>
        internal static string PraefixAsterisk(string value)
        {
            return "*" + value;
        }
    }
}
