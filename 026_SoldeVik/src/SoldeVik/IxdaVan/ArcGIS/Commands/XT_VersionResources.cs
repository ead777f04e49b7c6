namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// The command category and help file that the suite's command base (SoldeVikBaseCommand) gives the host; written
    /// from that caller, no file of the first commit holds it. The help file is the one the help service opens.
    /// </summary>
    internal static class XT_VersionResources
    {
        internal const string Util = "IxdaVan";
        internal const string XT_Help = "IxdaVan.chm";
    }
}
