/*
 * Defines a COM-visible menu of seven navigation commands, each referenced by ProgId string; the
 * constructor passes that array to BaseMenu as its Items, Caption is read from localized resources
 * and Name returns a fixed identifier.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach the menu only
    /// through interfaces it implements; the Guid and ProgId fix its COM registration identity, so
    /// changing either changes how the host finds it.
    /// </summary>
    [ComVisible(true)]
    [Guid("7C39C77F-15DE-4416-B250-5EE055E50CD0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GoToMenu")]
    public sealed class GoToMenu : BaseMenu
    {
        private MenuItemDef[] m_items =
        {
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.GoToCoordTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.GoSelectedFeatureTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.GoToLayerTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.BadgeLocatorTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ZoomToLayersTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.GoToFeaturesTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.GoToXYTool", NewGroup = false }
        };
        public GoToMenu()
        {
            base.Items = m_items;
        }
        public override string Caption
        {
            get { return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText273; }
        }
        public override string Name
        {
            get { return "SoldeVik.IxdaVan.GoToMenu"; }
        }
    }
}
