/*
 * Defines a COM-registered ArcMap dockable window that hosts a preview control. It joins the
 * dockable-window category through the same CLSID-key registration scheme. OnCreate stores the
 * application hook, then initializes the control only when the time-limited license check passes.
 * OnDestroy forwards to the control. The icon is a managed bitmap loaded in the constructor and
 * converted to a GDI handle each time the framework reads Bitmap.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.LayerProperties;
using BriteTra.UI.DockableWindows;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.IxdaVan.ArcGIS.DockableWindows
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("32238EFB-475A-4782-B2F4-9723C9DE4066")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DockableWindows.PreviewDockableWindow")]
    [ComVisible(true)]
    public sealed class PreviewDockableWindow : IDockableWindowDef, IDockableWindowImageDef
    {
        private IApplication _application;
        private Bitmap _bitmap;
        private readonly PreviewDockableWindowControl _control = new PreviewDockableWindowControl();

        #region COM Registration Function(s)
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction, ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces put the GUID inside literal braces under HKEY_CLASSES_ROOT\CLSID.
            var regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(regKey);
        }
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            var regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(regKey);
        }
        #endregion

        public PreviewDockableWindow()
        {
            // The image is loaded once at construction. If this yields null, Bitmap reports -1.
            _bitmap = ImageManager.GetBitmap("SoldeVik16.png");
        }

        #region IDockableWindowDef Members

        string IDockableWindowDef.Caption
        {
            get { return LayerPropertiesResources.ResourceText006; }
        }

        int IDockableWindowDef.ChildHWND
        {
            get { return _control.Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            get { return _control.Name; }
        }

        void IDockableWindowDef.OnCreate(object hook)
        {
            _application = hook as IApplication;
            // When the license check fails, the method returns before the control receives the
            // application, so the control stays uninitialized.
            if (!TimeLimitedLicense.Check(false, true))
                return;
            _control.OnCreate(_application);
        }

        void IDockableWindowDef.OnDestroy()
        {
            // Forwarded to the control whether or not OnCreate initialized it.
            _control.OnDestroy();
        }

        object IDockableWindowDef.UserData
        {
            get { return _control; }
        }
        #endregion
        #region IDockableWindowImageDef Members
        public int Bitmap
        {
            get
            {
                // -1 tells the caller there is no image.
                if (_bitmap == null)
                    return -1;
                // Each read converts the managed bitmap anew and returns that fresh handle; the
                // handle is not stored in this class.
                var hBitmap = _bitmap.GetHbitmap();
                return hBitmap.ToInt32();
            }
        }
        #endregion
    }
}
