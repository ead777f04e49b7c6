/*
 * Defines a COM-registered dockable window for an ArcGIS desktop host that wraps one
 * MultipleLayoutsDockableWindowControl. COM registration adds the class to the MxDockableWindows
 * component category, and unregistration removes it, so the host can discover it. When the host
 * creates the window it calls OnCreate with its hook, which becomes the control's
 * ApplicationContext. The host then reads the control's handle and size, and OnDestroy disposes
 * the control. Caption, icon and initial floating placement come from the property getters.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1fa5f258-7a90-4b38-ac09-f0cf8ddfa8d6")]
    [ProgId("SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindow")]
    [ComVisible(true)]
    public sealed class MultipleLayoutsDockableWindow : IDockableWindowDef, IDockableWindowImageDef, IDockableWindowInitialPlacement
    {
        private IApplication _application;
        private System.Drawing.Bitmap _bitmap;
        /// <summary>
        /// The control exists from construction, so ChildHWND, UserData, Width and Height can be
        /// read even before OnCreate runs; it is never recreated after OnDestroy disposes it.
        /// </summary>
        private MultipleLayoutsDockableWindowControl _control = new MultipleLayoutsDockableWindowControl();

        public MultipleLayoutsDockableWindow()
        {
            _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap("MultipleLayouts.Resources.Images.iconPageLayout_201624_32_be32.ico");
        }

        #region ArcGIS Component Category Registrar generated code

        [ComRegisterFunction, ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction, ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces are literal braces, so the key reads
            // HKEY_CLASSES_ROOT\CLSID\{1fa5f258-7a90-4b38-ac09-f0cf8ddfa8d6} for this class.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(regKey);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(regKey);
        }

        #endregion ArcGIS Component Category Registrar generated code

        #region IDockableWindowDef Members

        string IDockableWindowDef.Caption
        {
            get { return MultipleLayouts.Properties.Resources.TextResource10; }
        }

        int IDockableWindowDef.ChildHWND
        {
            get { return _control.Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            get { return ThisAddIn.IDs.MultipleLayouts_DockableWindow; }
        }

        void IDockableWindowDef.OnCreate(object hook)
        {
            // The "as" cast leaves _application null, rather than throwing, when the hook is not
            // an IApplication; that null is still passed to the ApplicationContext.
            _application = hook as IApplication;
            _control.AppContext = new ApplicationContext(_application);
        }

        void IDockableWindowDef.OnDestroy()
        {
            _control.Dispose();
        }

        object IDockableWindowDef.UserData
        {
            get { return _control; }
        }

        #endregion IDockableWindowDef Members

        #region IDockableWindowImageDef Members

        int IDockableWindowImageDef.Bitmap
        {
            // Returns -1 when the constructor's image lookup produced no bitmap; otherwise a GDI
            // bitmap handle is made from it on each read.
            get { return _bitmap != null ? _bitmap.GetHbitmap().ToInt32() : -1; }
        }

        #endregion IDockableWindowImageDef Members

        #region IDockableWindowInitialPlacement Members

        esriDockFlags IDockableWindowInitialPlacement.DockPosition
        {
            // A floating window has no neighbour to dock beside, so Neighbor returns null and the
            // control's current size sets the starting width and height.
            get { return esriDockFlags.esriDockFloat; }
        }

        int IDockableWindowInitialPlacement.Height
        {
            get { return _control.Height; }
        }

        UID IDockableWindowInitialPlacement.Neighbor
        {
            get { return null; }
        }

        int IDockableWindowInitialPlacement.Width
        {
            get { return _control.Width; }
        }

        #endregion IDockableWindowInitialPlacement Members
    }
}
