/*
 * Defines an ArcGIS desktop menu, registered with COM under a fixed GUID and ProgId, that lists
 * eight import and export commands by their ProgIds. The constructor hands the item array to
 * BaseMenu through Items, and the framework reads Caption and Name to label and identify the menu.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    [Guid("DAC0F251-2293-471E-A452-733174510D14")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.ImportExportToolsMenu")]
    [ComVisible(true)]
    public sealed class ImportExportMenu : BaseMenu
    {
        /// <summary>
        /// The array order is the order the commands appear in; every entry has NewGroup false, so
        /// no separators divide them.
        /// </summary>
        private readonly MenuItemDef[] _itemIds =
        {
            new MenuItemDef {ProgId = Define.AttributeTransferToolProgId, NewGroup = false},
            new MenuItemDef {ProgId = Define.ExcelTableToSQLServerProgId, NewGroup = false},
            new MenuItemDef {ProgId = Define.GenerateFirebirdScriptProgID, NewGroup = false},
            new MenuItemDef {ProgId = Define.RetrieveFirebirdTableSchema, NewGroup = false},            
            new MenuItemDef {ProgId = Define.LayersToFirebirdProgId, NewGroup = false},
            new MenuItemDef {ProgId = Define.ExcelTableToFirebirdProgID, NewGroup = false},
            new MenuItemDef {ProgId = Define.OLEDBBulkCopyProgId, NewGroup = false},
            new MenuItemDef {ProgId = Define.CopyOracleTableReleationshipsProgId, NewGroup = false},
        };

        public ImportExportMenu()
        {
            // The constructor is where Items gets the definitions; without this assignment the
            // menu has no entries.
            Items = _itemIds;
        }

        public override string Caption
        { get { return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText159; } }

        public override string Name
        { get { return Define.ImportExportToolsMenuProgId; } }
    }
}
