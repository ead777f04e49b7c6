/*
 * Declares a COM-visible menu of five layer and label commands referenced by ProgId, handed to
 * BaseMenu as Items in the constructor; its caption is a localized resource string.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    /// <summary>
    /// The Guid and ProgId give the class a fixed COM identity, so changing either changes how it
    /// is registered and found.
    /// </summary>
    [ComVisible(true)]
    [Guid("7F25406C-F09B-4541-BE9B-B40308863538")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.LayerOperationsMenu")]
    public sealed class LayerOperationsMenu : BaseMenu
    {
        private MenuItemDef[] m_items =
        {
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ShowHideLabelsPerScaleTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ShowHideLayersPerScaleTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.ShowSelectionCountOnTOCTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.SetLayerTransparencyTool", NewGroup = false },
            new MenuItemDef { ProgId = "SoldeVik.IxdaVan.ArcGIS.RemoveLabelsTool", NewGroup = false }
        };
        public LayerOperationsMenu()
        {
            base.Items = m_items;
        }
        public override string Caption
        {
            get { return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText283; }
        }
        public override string Name
        {
            // Name omits the ArcGIS segment that the ProgId carries, so the two identifiers are
            // not interchangeable.
            get { return "SoldeVik.IxdaVan.LayerOperationsMenu"; }
        }
    }
}
