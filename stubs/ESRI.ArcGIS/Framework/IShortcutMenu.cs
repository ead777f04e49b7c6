// Stand-in for the host's API (ESRI.ArcGIS.Framework.IShortcutMenu): a plain interface written from the suite's calls; no GIS engine.: marks a menu that the host shows as a context menu.
namespace ESRI.ArcGIS.Framework
{
    public interface IShortcutMenu
    {
    }
}
