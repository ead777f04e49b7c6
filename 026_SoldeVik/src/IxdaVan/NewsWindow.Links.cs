/*
 * Opens a named ArcToolbox tool from within an ArcGIS application by finding the geoprocessing UI
 * extension, looking up the tool by its name string and invoking it.
 */
namespace IxdaVan
{
    internal static class ArcToolboxLauncher
    {
        public static void RunToolboxTool(ESRI.ArcGIS.Framework.IApplication arcMAp1, string toolNameString)
        {
            ESRI.ArcGIS.Geoprocessing.IGPTool tool3 = null;
            ESRI.ArcGIS.GeoprocessingUI.IArcToolboxExtension toolboxExtension = arcMAp1.FindExtensionByName("ESRI_GeoProcessingUiExt") as ESRI.ArcGIS.GeoprocessingUI.IArcToolboxExtension;
            if(toolboxExtension != null)
            {
                ESRI.ArcGIS.GeoprocessingUI.IArcToolbox toolbox = toolboxExtension.ArcToolbox;
                tool3 = toolbox.GetToolbyNameString(toolNameString);
                // A missing extension or an unknown tool name ends the call quietly, without an
                // error.
                if(tool3 != null)
                {
                    // The application's window handle is passed as the owner of the invoked tool.
                    toolbox.InvokeTool(arcMAp1.hWnd, tool3, null, false);
                }
            }
        }
    }
}
