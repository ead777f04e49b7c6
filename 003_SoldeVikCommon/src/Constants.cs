namespace SoldeVik.Common
{
    /// <summary>
    /// Identifiers the common layer looks up: written from its callers, the first commit holds no such class.
    /// </summary>
    public static class Constants
    {
        /// <summary>The class id of the suite's IxdaVan extension (SoldeVik.Common.Extensions.IxdaVanExtension).</summary>
        public const string IxdaVanExtensionUID = "{B583265F-8611-46B7-A38C-4215B51947F3}";
    }
}
