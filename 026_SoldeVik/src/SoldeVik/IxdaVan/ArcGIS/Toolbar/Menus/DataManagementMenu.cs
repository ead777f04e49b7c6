/*
 * Builds a COM-registered sub-menu from a fixed list of eight tool ProgIds and hands the list to
 * the BaseMenu base through its Items property in the constructor. The caption comes from a
 * localized resource, and the name comes from StringLookup.Decrypt. ClassInterfaceType.None stops
 * COM from generating a class interface, so only the interfaces the class implements are exposed.
 */
using System.Runtime.InteropServices;
namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    /// <summary>
    /// A sub-menu of the SoldeVik Menu. Data management tools belong here.
    /// </summary>
    [ComVisible(true), Guid("53898D58-B72C-41A4-94FA-86B6716B6BE9")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DataManagementMenu")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DataManagementMenu : SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus.BaseMenu
    {
        /// <summary>
        /// Array order is the order passed to the base menu; only DelineateWatershed and
        /// FeatureClassPreview are flagged with NewGroup set to true.
        /// </summary>
        MenuItemDef[] items = new MenuItemDef[]
        {
            new MenuItemDef() { ProgId = "ClipDatasets", NewGroup = false},
            new MenuItemDef() { ProgId = "CopyDatasets", NewGroup = false},
            new MenuItemDef() { ProgId = "DelineateWatershed", NewGroup = true},
            new MenuItemDef() { ProgId = "DissolveBoundariesTool", NewGroup = false},
            new MenuItemDef() { ProgId = "FeatureClassPreview", NewGroup = true},
            new MenuItemDef() { ProgId = "ManageMXD", NewGroup = false},
            new MenuItemDef() { ProgId = "PaddingTool", NewGroup = false},
            new MenuItemDef() { ProgId = "ShiftFeatures", NewGroup = false},
        };

        public DataManagementMenu()
        {
            // Instance field initializers run before this body, so items is already filled when it
            // is assigned here.
            Items = items;
        }

        public override string Caption
        {
            get
            {
                return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText025;
            }
        }

        public override string Name
        {
            get
            {
                // The name is computed again by StringLookup.Decrypt on every get, from an empty
                // string and a fixed number; it is not cached.
                return global::IxdaVan.StringLookup.Decrypt("", 59160);
            }
        }
    }
}
