/*
 * Builds a COM-visible menu of nine surface and terrain commands named by ProgId, which the
 * constructor passes to BaseMenu as Items; Caption is read from localized resources and Name is a
 * fixed identifier.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    [ComVisible(true)]
    [Guid("8682EB6F-9C90-464B-B0D2-7D24BC3791E3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.SurfaceToolsMenu")]
    public sealed class SurfaceToolsMenu : BaseMenu
    {
        /// <summary>
        /// NewGroup is true on three entries, marking group starts that split the nine items into
        /// runs of three, three, two and one: the first three, Contours2Tool through
        /// CreateFishnetTool, DslvTool with TriangulationTool, then ToolsProductionTools alone.
        /// </summary>
        private MenuItemDef[] m_items =
        {
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ContoursTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ContoursWithSpotHeightsTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.HillshadeTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.Contours2Tool", NewGroup = true },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.CreateTinTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.CreateFishnetTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.DslvTool", NewGroup = true },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.TriangulationTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ToolsProductionTools", NewGroup = true },
        };
        public SurfaceToolsMenu()
        {
            base.Items = m_items;
        }
        public override string Caption
        {
            get { return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText303; }
        }
        public override string Name
        {
            get { return "SoldeVik.IxdaVan.SurfaceToolsMenu"; }
        }
    }
}
