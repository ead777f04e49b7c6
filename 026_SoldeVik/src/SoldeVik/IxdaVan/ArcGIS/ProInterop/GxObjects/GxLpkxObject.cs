/*
 * Represents a package file at a given path as a Catalog object, with the package's 16- and
 * 32-pixel icons passed to the base class. COM registration and unregistration hand this class's
 * CLSID registry key to GxRootObjects. The object reports a resource-defined category, points its
 * context menu at LpkxContextMenu, and builds a fresh LpkxObjectName from the stored path on each
 * read of InternalObjectName.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("8B763DFB-3DA3-4B95-8DC0-945B76F6050D"), ProgId(@"SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects.GxLpkxObject")]
    public sealed class GxLpkxObject : GxBaseObject, IGxLayerSource
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces in the interpolated string emit literal braces, so the key reads
            // HKEY_CLASSES_ROOT\CLSID\{8B763DFB-3DA3-4B95-8DC0-945B76F6050D}; unregistration must
            // build the identical string to remove the same entry.
            GxRootObjects.Register($"HKEY_CLASSES_ROOT\\CLSID\\{{{registerType.GUID}}}");
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            GxRootObjects.Unregister($"HKEY_CLASSES_ROOT\\CLSID\\{{{registerType.GUID}}}");
        }

        #endregion

        public GxLpkxObject(string path) : base(path, Resources.Lpkx16, Resources.Lpkx32)
        {
        }

		public override string Category => Resources.Lpkx_Category;

		public override UID ContextMenu => UIDUtils.GetUid<LpkxContextMenu>();

		public override IName InternalObjectName => new LpkxObjectName(_path);

		public override void EditProperties(int hParent)
		{
		}
	}
}
