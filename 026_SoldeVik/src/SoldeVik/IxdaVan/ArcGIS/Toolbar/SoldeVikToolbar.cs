/*
 * Declares a second ArcMap toolbar the same way, with its own CLSID, title and 26 commands. COM
 * registration puts it in the command bars category. The host then asks ItemCount for the number
 * of slots and fills each slot through GetItemInfo, which copies one array entry's ProgID, group
 * flag and subtype onto the item definition it is given.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar
{ 
	/// <summary>
	/// Distinct from the interactive toolbar's Guid, so both classes can be registered side by
	/// side.
	/// </summary>
	[Guid(@"D2A0E5CC-CD1E-4294-83E1-EF955FD73690")]
	[ProgId(@"SoldeVik.IxdaVan.ArcGIS.SoldeVikToolbar")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class SoldeVikToolbar : IToolBarDef
    {
        #region COM Registration Function(s)
        [ComRegisterFunction]
        [ComVisible(false)]
        protected static void RegisterFunction(Type registerType)
        {
            # region Component Category Registration
            // registerType is this class, so its Guid attribute supplies the braces-wrapped CLSID
            // in the key path.
            MxCommandBars.Register($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");
            #endregion
        }

        [ComVisible(false)]
        [ComUnregisterFunction]
        protected static void UnregisterFunction(Type registerType)
        {
            # region Component Category Unregistration
            // Runs when the assembly is unregistered, taking the class back out of the command
            // bars category.
            MxCommandBars.Unregister($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");
            #endregion
        }
        #endregion

        /// <summary>
        /// Caption is the title shown to the user, while Name is the internal identifier, kept
        /// different from IxdaVanInteractiveTools on the other toolbar.
        /// </summary>
        public string Caption => @"IxdaVan: Productivity Tools";

        public string Name => @"IxdaVanProductivityTools";


        #region Private fields
        // Add your command below in terms of progID/NewGroup properties
        private MenuItemDef[] _menuItemDefArray = new MenuItemDef[]
        {
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ZoomToSelected", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ZoomToLayer", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ClearSelections", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.CopyViewExAttr", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.TableExplorer", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FindLayer", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.QuickExport", NewGroup=false },
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.DataCompare", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.StructureMigration", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FeatureBrowser", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.UtilityNetworkBrowser", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FriendlyLayerNames", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.InPlaceEditor", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.QuickStandaloneTable", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.BookmarkExplorer", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ClearAllGraphics", NewGroup=false },
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ScaleTool", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.QuickMultipleUpdate", NewGroup=true },
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ToolbarCommand", NewGroup=false },
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.PasteLinksExtension", NewGroup=true },
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FieldPopulation", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FieldMap", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.FeatureTransfer", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.HelpTool", NewGroup=true},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.SoldeVikOptions", NewGroup=false},
            new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.PythonWindow", NewGroup=true}
        };
        #endregion

        /// <summary>
        /// COM activation creates the toolbar through this public parameterless constructor.
        /// </summary>
        public SoldeVikToolbar()
        {
        }

        /// <summary>
        /// Count() on an array gives its Length, 26 here, so adding or removing an entry updates
        /// the slot count with no other change.
        /// </summary>
        public int ItemCount => _menuItemDefArray.Count();

        public void GetItemInfo(int pos, IItemDef itemDef)
        {
            // For pos 3 the host gets ID SoldeVik.IxdaVan.ArcGIS.CopyViewExAttr and Group false.
            // No entry sets SubType, so each copies whatever value MenuItemDef holds.
            itemDef.Group = _menuItemDefArray[pos].NewGroup;
            itemDef.ID = _menuItemDefArray[pos].ProgId;
            itemDef.SubType = _menuItemDefArray[pos].SubType;
        }
    }
}
