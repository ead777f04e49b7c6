namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// The names that the suite's environments are made of.
    /// </summary>
    public static class XEnvironments
    {
        public const string SoldeVikEnvironments = SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikEnvironments.EnvironmentsCategory;
        public const string ProcessingCategory = "Processing";
    }
}
