/*
 * Declares a COM-visible ArcGIS toolbar whose registration functions add or remove its CLSID key
 * under the MxCommandBars category, so the host can list it among its command bars. Its content is
 * a fixed array of 26 command ProgIds. The host reads ItemCount and then calls GetItemInfo for
 * each position to learn which command goes there and whether a separator comes before it. It
 * keeps its own item array and the same lookup as BaseMenu's GetItemInfo instead of deriving from
 * that class.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar {
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("4D6B48F7-D59D-477C-A695-FDDADC3B75F5")]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.SoldeVikToolbarClassic")]
    public sealed class SoldeVikToolbarClassic : IToolBarDef {
        #region COM Registration Function(s)

        [ComRegisterFunction]
        [ComVisible(false)]
        protected static void RegisterFunction(Type registerType) {
            // The tripled braces print one literal brace on each side of the GUID. This gives a
            // key such as HKEY_CLASSES_ROOT\CLSID\{4D6B48F7-...}, the same form that BaseMenu
            // builds with string.Concat.
            MxCommandBars.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        [ComVisible(false)]
        [ComUnregisterFunction]
        protected static void UnregisterFunction(Type registerType) {
            MxCommandBars.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        #endregion

        /// <summary>
        /// The order here is the on-screen order. An entry with NewGroup true starts a new group:
        /// the entry at position 1 puts a separator between the first and second commands, while
        /// consecutive false entries sit side by side.
        /// </summary>
        private MenuItemDef[] _items = {
            new MenuItemDef {ProgId = SoldeVikMenu.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = SoldeVikEditTools.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = SoldeVikTip.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = Measure.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = MeasureInPolygonNumericInput.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = DrawAngleTextElements.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = LayerGroup.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = LayerGroupOnTOCContext.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = CalcArea.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = ChangeLayout.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = NorthArrow.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = InsertNeatline.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = BookmarkUtilities.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = InsertMask.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = AlignElements.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = CopyElements.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = JustifyElements.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = DistributeElements.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = FitToPage.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = EnterRotation.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = EnterPosition.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = EnterSize.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = ResizeElementAspectRatio.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = GridOrGraph.ProgId, NewGroup = true},
            new MenuItemDef {ProgId = PageUnitsMeasureTool.ProgId, NewGroup = false},
            new MenuItemDef {ProgId = SelectionMoreLess.ProgId, NewGroup = true}
        };

        public string Caption => "IxdaVan Toolbar";

        public string Name => "SoldeVik Classic Toolbar";

        public int ItemCount => _items.Length;

        /// <summary>
        /// pos runs from 0 to 25 for this array, and a value outside that range makes the index
        /// throw.
        /// </summary>
        public void GetItemInfo(int pos, IItemDef itemDef) {
            itemDef.Group = _items[pos].NewGroup;
            itemDef.ID = _items[pos].ProgId;
            itemDef.SubType = _items[pos].SubType;
        }
    }
}
