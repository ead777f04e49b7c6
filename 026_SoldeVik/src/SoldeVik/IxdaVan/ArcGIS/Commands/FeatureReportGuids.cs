/*
 * Ten GUID strings, one per feature report command. Keeping them const lets them appear as
 * attribute arguments, which only accept constant expressions.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    public static class FeatureReportGuids
    {
        /// <summary>
        /// The strings have no braces. They are compiled into each user as literals, so editing one
        /// changes the identity of anything built from it.
        /// </summary>
        public const string FeatureReportCommand1 = "A5383D1D-697A-4AAD-A7CC-A4780EAB4B3A";
        public const string FeatureReportCommand2 = "46A6D97F-CC47-4B83-A0FA-1F90D9615F5A";
        public const string FeatureReportCommand3 = "CA927881-0C35-4792-BF2D-52F725934A1A";
        public const string FeatureReportCommand4 = "F9EC7CD6-FB0B-40ED-BCCC-E4EFD7ED99FA";
        public const string FeatureReportCommand5 = "69600DB5-5996-4B1E-A1B8-CEE7A775D208";
        public const string FeatureReportCommand6 = "6B568718-281F-41D8-8633-16FF516F4B56";
        public const string FeatureReportCommand7 = "743FBD2D-6FF7-46C1-98B9-060115A596E8";
        public const string FeatureReportCommand8 = "5B0D603B-AAAC-4289-87E4-15BA9965D690";
        public const string FeatureReportCommand9 = "80575AE3-50DD-43FA-A2D5-8C0AB99233BB";
        public const string FeatureReportCommand10 = "09CCD459-0601-4654-8D76-13C6AB58A5B6";
    }
}
