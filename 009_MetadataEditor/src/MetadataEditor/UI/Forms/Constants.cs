namespace MetadataEditor.UI.Forms
{
    /// <summary>
    /// Texts the history forms put in a new entry and in the log; written from their callers (026's copy of
    /// <see cref="DataHistoryForm"/> names the same texts in place).
    /// </summary>
    internal static class Constants
    {
        /// <summary>The change type of a new raw-data history entry.</summary>
        internal const string _CHANGE = "Edited";

        /// <summary>Logged when the user's identity cannot be read.</summary>
        internal const string ENVIRONMENT_PROBLEM = "DataHistoryForm.CreateEntry: no user name";
    }
}
