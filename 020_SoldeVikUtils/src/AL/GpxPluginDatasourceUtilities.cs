/*
 * Holds three fixed identifier strings for the GPX plug-in data source, set once in the static
 * constructor; GpxUtils checks workspace factory class IDs against PluginDatasourceID.
 */
namespace SoldeVik.Utils.AL
{
    public static class GpxPluginDatasourceUtilities
    {
        public static readonly string ArcGISProPluginDatasourceID;
        public static readonly string PluginDatasourceID;
        public static readonly string WorkspaceFactoryProgID;

        static GpxPluginDatasourceUtilities()
        {
            ArcGISProPluginDatasourceID = "a128690d-f2f3-4c23-8fc0-4c7aa24bcdc8";
            WorkspaceFactoryProgID = "GPX.GPXPluginWorkspaceFactory.1";
            PluginDatasourceID = "531e6305-a642-4c1c-b1ed-793eac6f9172";
        }
    }
}
