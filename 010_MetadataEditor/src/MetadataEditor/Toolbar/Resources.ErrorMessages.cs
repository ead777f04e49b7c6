namespace MetadataEditor.Toolbar
{
    internal partial class Resources
    {
        /// <summary>
        /// The texts the metadata helper logs with its errors; written from its callers.
        /// </summary>
        internal static class ErrorMessages
        {
            internal const string FailedToInitMetadataHelper = "initializing the metadata helper";
            internal const string FailedToGetMetadata = "getting the metadata of an item";
        }
    }
}
