/*
 * Defines an ArcMap toolbar as a COM class. Registration adds its CLSID to the ArcMap command bars
 * category so the host can find it. The host then reads ItemCount and calls GetItemInfo for each
 * position from 0 to ItemCount-1, building the bar from the fixed array of command ProgIDs in
 * array order.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar
{
    /// <summary>
    /// This Guid is the CLSID under which the toolbar is registered; changing it makes the host see
    /// a different class.
    /// </summary>
    [Guid(@"C5445C38-254D-4814-A0B5-B7B722C33DB3")]
    [ProgId(@"SoldeVik.IxdaVan.ArcGIS.SoldeVikInteractiveToolbar")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class SoldeVikInteractiveToolbar : IToolBarDef
    {
        #region COM Registration Function(s)
        [ComRegisterFunction]
        [ComVisible(false)]
        protected static void RegisterFunction(Type registerType)
        {
            # region Component Category Registration
            // The doubled braces produce literal braces, so the key becomes
            // HKEY_CLASSES_ROOT\CLSID\{c5445c38-254d-4814-a0b5-b7b722c33db3}, using Guid's default
            // lowercase hyphenated form.
            MxCommandBars.Register($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");
            #endregion
        }

        [ComVisible(false)]
        [ComUnregisterFunction]
        protected static void UnregisterFunction(Type registerType)
        {
            # region Component Category Unregistration
            // This builds the same key string as RegisterFunction, so both remove and add the
            // category entry at one path.
            MxCommandBars.Unregister($@"HKEY_CLASSES_ROOT\CLSID\{{{registerType.GUID}}}");
            #endregion
        }
        #endregion

        public string Caption => @"IxdaVan Interactive Tools";

        public string Name => @"IxdaVanInteractiveTools";


        #region Private fields
        // Add your command below in terms of progID/NewGroup properties
        private MenuItemDef[] _menuItemDefArray = new MenuItemDef[]
        {
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.RingBuffer", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.CircleBuffer", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.BoundingPolygon", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.SelectWithinArea", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.ZoomToXY", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.RectangleZoom", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.PhotoLocate", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.TileInfo", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.IdentifyUpstreamDownstreamFeatures", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.PointsAlongLine", NewGroup=true},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.AverageCoordinate", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.MeasureArea", NewGroup=false},
           new MenuItemDef(){ProgId=@"SoldeVik.IxdaVan.ArcGIS.MasterPolygons", NewGroup=true}
        };
        #endregion

        public SoldeVikInteractiveToolbar()
        {
        }

        public int ItemCount => _menuItemDefArray.Count();

        public void GetItemInfo(int pos, IItemDef itemDef)
        {
            // The host passes pos between 0 and 12 here; any other value throws
            // IndexOutOfRangeException.
            itemDef.Group = _menuItemDefArray[pos].NewGroup;
            itemDef.ID = _menuItemDefArray[pos].ProgId;
            itemDef.SubType = _menuItemDefArray[pos].SubType;
        }
    }
}
