/*
 * Defines a second COM-visible ArcGIS menu that collects table statistics, relationship, topology
 * and geometry commands. As in any BaseMenu, the constructor assigns the item array to Items, and
 * the framework reads Caption and Name to display and identify the menu.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    [Guid("350FAD1F-8E50-4308-B557-3B741FBCAD6B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.TableOperationsMenu")]
    [ComVisible(true)]
    public sealed class TableOperationsMenu : BaseMenu
    {
        /// <summary>
        /// Each entry with NewGroup true starts a new group behind a separator, giving five groups:
        /// statistics, attribute relationships, topology rules, geodatabase relationship classes,
        /// and intersect, unsplit and two more commands whose ProgIds come from
        /// StringLookup.Decrypt calls rather than Define constants.
        /// </summary>
        private MenuItemDef[] _itemIds =
        {
            new MenuItemDef {ProgId = Define.GenerateTableStatsProgId, NewGroup = false},
            new MenuItemDef {ProgId = Define.GenerateCompleteTableStatsProgId, NewGroup = false},

            new MenuItemDef {ProgId = Define.AddAttributeTableRelationship, NewGroup = true},
            new MenuItemDef {ProgId = Define.RemoveAttributeTableRelationship, NewGroup = false},

            new MenuItemDef {ProgId = Define.AddTopologyRulesFromFileProgID, NewGroup = true},
            new MenuItemDef {ProgId = Define.ExportTopologyRulesToFileProgID, NewGroup = false},

            new MenuItemDef {ProgId =Define.AddGDBToGDBRelationshipClasses , NewGroup = true},

            new MenuItemDef {ProgId = Define.IntersectProgId, NewGroup = true},
            new MenuItemDef {ProgId = Define.UnsplitProgID, NewGroup = false},
            new MenuItemDef {ProgId = global::IxdaVan.StringLookup.Decrypt("", 57545), NewGroup = false},
            new MenuItemDef {ProgId = global::IxdaVan.StringLookup.Decrypt("", 58478), NewGroup = false}
        };

        public TableOperationsMenu()
        {
            // Items must be set here for the entries above to show.
            Items = _itemIds;
        }

        public override string Caption 
        { 
            get
            {
                // The caption text comes from the resource file, like the other menu's caption.
                return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText313;
            }
        }

        public override string Name { get { return Define.TableOperationsMenuProgId; } }
    }
}
