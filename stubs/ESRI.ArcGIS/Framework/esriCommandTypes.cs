// Stand-in for the host's API (ESRI.ArcGIS.Framework.esriCommandTypes): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public enum esriCommandTypes
    {
        esriCmdTypeCommand = 0,
        esriCmdTypeMenu = 2
    }
}
