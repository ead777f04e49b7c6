// Written from its caller (HelpService), as no file holds it: the root that the help's pages are opened under.
// The real address is not known here, so the root is the suite's install folder (a plain local root, no web address made up).
namespace IxdaVan
{
    internal static class HelpLinks
    {
        internal static readonly string arfy = SoldeVik.Utils.AL.ConfigurationManager.APP_DIRECTORY;
    }
}
