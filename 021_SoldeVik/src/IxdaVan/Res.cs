namespace IxdaVan
{
    /// <summary>
    /// Looks up a GeoRSS text by its key in the part's resources; the key itself where they hold none.
    /// </summary>
    internal static partial class Res
    {
        public static string Get(string name)
        {
            return SoldeVik.IxdaVan.Core.Properties.Resources.ResourceManager.GetString(name, SoldeVik.IxdaVan.Core.Properties.Resources.Culture) ?? name;
        }
    }
}
