namespace SoldeVik.MultipleLayouts.Extension
{
    /// <summary>
    /// The ProgIds of the host's extensions that the add-in looks up.
    /// </summary>
    internal static class IDs
    {
        internal const string EDITOR = "esriEditor.Editor";
    }
}
