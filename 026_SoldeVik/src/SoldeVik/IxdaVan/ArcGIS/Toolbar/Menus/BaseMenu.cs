/*
 * Supplies a shared base for ArcGIS menu definitions. Derived menus fill the protected Items
 * array, and the host reads ItemCount and then calls GetItemInfo for each position to build the
 * menu. The static functions run at COM registration and add or remove the class's CLSID key in
 * the MxPalettes component category.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{
    public abstract class BaseMenu : IMenuDef
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        protected static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            MxPalettes.Register(string.Concat(@"HKEY_CLASSES_ROOT\CLSID\{", registerType.GUID, "}"));
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        protected static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            MxPalettes.Unregister(string.Concat(@"HKEY_CLASSES_ROOT\CLSID\{", registerType.GUID, "}"));
        }
        #endregion

        /// <summary>
        /// Starts empty, so ItemCount is 0 until a derived class assigns Items. Assigning null
        /// would make ItemCount throw when it reads Length.
        /// </summary>
        private MenuItemDef[] _items = new MenuItemDef[] { };
        protected MenuItemDef[] Items 
        { 
            get{ return _items; } 
            set { _items = value; } 
        }

        public virtual string Caption => string.Empty;

        public virtual string Name => string.Empty;

        public int ItemCount => Items.Length;

        /// <summary>
        /// pos must lie between 0 and ItemCount - 1, or the array index throws.
        /// </summary>
        public void GetItemInfo(int pos, IItemDef itemDef)
        {
            itemDef.Group = Items[pos].NewGroup;
            itemDef.ID = Items[pos].ProgId;
            itemDef.SubType = Items[pos].SubType;
        }
    }
}
