/*
 * Defines the COM-visible menu that ArcMap shows for this add-in. A fixed array of item
 * definitions becomes the menu's Items in the constructor. Each item's ProgId comes from
 * StringLookup.Decrypt with a numeric key, and the caption and name come from it the same way.
 * BaseMenu turns each ProgId into a command, so an item appears only if its ProgId resolves to a
 * registered command.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.IxdaVan.ArcGIS.Toolbar;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    [ComVisible(true)]
    [Guid("C56088B0-9733-4faf-A722-7AA7F3B5B773")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.IxdaVanMenu")]
    public sealed class IxdaVanMenu : BaseMenu
    {
        /// <summary>
        /// Array order is menu order. NewGroup true starts a new group, separated from the items
        /// above. The runs of false entries stay together: for example, the nine false entries
        /// after the ninth item form a single group. Every Decrypt call here runs once for each
        /// menu instance, as the field initializer executes.
        /// </summary>
        private MenuItemDef[] itemDefs = new[]
        {
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63195), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60774), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 59736), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61137), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 57596), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60066), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 58581), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60278), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 57734), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60785), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 57383), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60749), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61032), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63427), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 59252), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60806), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63476), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61674), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60082), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 62235), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 62119), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 62128), NewGroup = false, SubType = 2 },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60781), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 58287), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 58388), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63030), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60343), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61009), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63384), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61740), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 58957), NewGroup = false },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 60149), NewGroup = true },
            new MenuItemDef { ProgId = global::IxdaVan.StringLookup.Decrypt("", 61328), NewGroup = false }
        };

        #region Constructor [Default]

        /// <summary>
        /// Field initializers run before this body, so itemDefs is already filled when it is handed
        /// to Items.
        /// </summary>
        public IxdaVanMenu()
        {
            Items = itemDefs;
        }

        #endregion

        #region overridden Properties
        /// <summary>
        /// Expression-bodied, so Decrypt runs again on every read rather than being cached.
        /// </summary>
        public override string Caption => global::IxdaVan.StringLookup.Decrypt("", 58550);

        /// <summary>
        /// Also decrypted on each read; the Name must stay stable for ArcMap to find the menu
        /// again.
        /// </summary>
        public override string Name => global::IxdaVan.StringLookup.Decrypt("", 61938);

        #endregion
    }
}
