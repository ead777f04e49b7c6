/*
 * Defines a six-entry ArcGIS menu of metadata and layout commands by handing a fixed item list to
 * BaseMenu in the constructor. No entry starts a new group, so the menu shows no separators.
 */
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.MetadataToolsMenu")]
    [ComVisible(true)]
    [Guid("565AD50E-5F0F-48B0-91ED-533DB7D4B457")]
    public sealed class MetadataToolsMenu : BaseMenu {
        /// <summary>
        /// This field is separate from BaseMenu's private one. Field initializers run before the
        /// constructor body, so the array is already filled when the constructor passes it to
        /// Items.
        /// </summary>
        private MenuItemDef[] _items = {
            new MenuItemDef {ProgId = BrowseGeoprocessingResults.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = AlignElements.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = CopyElements.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = InsertMapFrameGraphic.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = MetadataTools.MenuHandlerProgId, NewGroup = false},
            new MenuItemDef {ProgId = MetadataEditor.ProgId, NewGroup = false}
        };

        public MetadataToolsMenu() {
            Items = _items;
        }

        public override string Caption => SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText2711;

        public override string Name => Element.ProgId;
    }
}
