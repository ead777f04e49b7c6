namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>
    /// The parameter names that the event managers' argument checks report.
    /// </summary>
    internal static class Resources
    {
        internal const string ParamMXDocument = "document";
        internal const string ParamActiveViewEvents = "eventSource";
    }
}
