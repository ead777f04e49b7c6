// Stand-in for the host's API (ESRI.ArcGIS.SystemUI.esriCmdBarType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.SystemUI
{
    public enum esriCmdBarType
    {
        esriCmdBarTypeToolbar = 0,
        esriCmdBarTypeMenu = 1,
        esriCmdBarTypeShortcutMenu = 2,
    }
}
