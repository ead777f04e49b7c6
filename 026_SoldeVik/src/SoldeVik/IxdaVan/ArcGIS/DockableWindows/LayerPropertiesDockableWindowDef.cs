/*
 * Defines a COM-registered ArcMap dockable window that hosts a layer-properties control. On COM
 * registration the class's CLSID key is added to the ArcMap dockable-window category, and on
 * unregistration it is removed. At runtime the framework calls OnCreate with the application hook,
 * which passes the application to the hosted control and wires its customize-button event;
 * OnDestroy unwires it. The window's handle, name and size come from the control, and its icon is
 * a GDI bitmap handle created on first request. Clicking the customize button opens a
 * tool-customization dialog.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Utils;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.LayerProperties;
using BriteTra.UI.DockableWindows;
using System.Windows;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.ArcGIS.DockableWindows
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3c3bf0c5-83d7-4860-90a9-c4a8b13f777e")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DockableWindows.LayerProperties")]
    [ComVisible(true)]
    public sealed class LayerPropertiesDockableWindowDef : IDockableWindowDef, IDockableWindowImageDef, IDockableWindowInitialPlacement, IDockableWindowHelpNotify
    {
        /// <summary>
        /// Set in OnCreate; null if the hook is not an IApplication.
        /// </summary>
        private IApplication _application;
        /// <summary>
        /// Native GDI bitmap handle, created lazily by Bitmap. IntPtr.Zero means no handle exists,
        /// so each deletion is guarded and OnDestroy resets the field after deleting.
        /// </summary>
        private IntPtr _bitmap;
        private readonly LayerPropertiesDockableWindowControl _control = new LayerPropertiesDockableWindowControl();

        #region COM Registration Function(s)
        [ComRegisterFunction]
        [ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction]
        [ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // Doubled braces are format escapes, so the GUID lands inside literal braces, e.g.
            // HKEY_CLASSES_ROOT\CLSID\{3c3bf0c5-83d7-4860-90a9-c4a8b13f777e}.
            var regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(regKey);
        }
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            var regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(regKey);
        }
        #endregion

        public LayerPropertiesDockableWindowDef()
        {
        }

        /// <summary>
        /// Releases the GDI handle if OnDestroy has not already done so. Because OnDestroy zeroes
        /// the field, the handle is not deleted twice.
        /// </summary>
        ~LayerPropertiesDockableWindowDef()
        {
            if (_bitmap != IntPtr.Zero) NativeMethods.DeleteObject(_bitmap);
        }

        #region IDockableWindowDef Members

        string IDockableWindowDef.Caption
        {
            get { return LayerPropertiesResources.ResourceText128; }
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
            _control.OnCreate(_application);
            // Removing before adding keeps exactly one subscription even if OnCreate runs more
            // than once.
            _control.CustomizeBtnClicked -= _control_CustomizeBtnClicked;
            _control.CustomizeBtnClicked += _control_CustomizeBtnClicked;
        }

        void IDockableWindowDef.OnDestroy()
        {
            if (_bitmap != IntPtr.Zero) NativeMethods.DeleteObject(_bitmap);
            _bitmap = IntPtr.Zero;
            _control.CustomizeBtnClicked -= _control_CustomizeBtnClicked;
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
                // The PNG is converted to a GDI handle only once; later reads return the stored
                // handle until OnDestroy clears it.
                if (_bitmap == IntPtr.Zero)
                    _bitmap = ImageManager.GetBitmap("LayerProperties16.png").GetHbitmap();
                return _bitmap.ToInt32();
            }
        }
        #endregion

        #region IDockableWindowInitialPlacement Members
        public esriDockFlags DockPosition
        {
            get { return esriDockFlags.esriDockTop; }
        }

        public UID Neighbor
        {
            // No neighbor window is given, so initial placement depends only on DockPosition.
            get { return null; }
        }

        /// <summary>
        /// Initial size follows the hosted control's current size.
        /// </summary>
        public int Height
        {
            get { return _control.Height; }
        }

        public int Width
        {
            get { return _control.Width; }
        }
        #endregion
        #region IDockableWindowHelpNotify Members
        public void OnHelpClick(int x, int y)
        {
            // Opens the help topic by its numeric id, with the hosted control passed as the first
            // argument.
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(_control, 16662);
        }
        #endregion
        private void _control_CustomizeBtnClicked(object sender, EventArgs e)
        {
            // The view model gets every registered customization plus those for the
            // layer-properties tool type. The dialog is shown with the control's window handle as
            // its owner.
            var dlg = new XtCustomizeDialog();
            dlg.DataContext = new XtCustomizeViewModel(XtToolCustomizer.GetAll(),
                XtToolCustomizer.GetByToolType(typeof(XtLayerPropertiesTool)));
            GuiSettingsManager.ShowDialog(LayerPropertiesResources.custom_address_ovr_txt, dlg, _control.Handle);
        }
    }
}
