namespace MetadataEditor.AL
{
    /// <summary>
    /// Paths of the metadata nodes that <see cref="MetadataManager"/> writes under.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The identification node that holds the citations of the overview.
        /// </summary>
        internal const string AcknowledgementStubPath = "metadata/idinfo";
    }
}
