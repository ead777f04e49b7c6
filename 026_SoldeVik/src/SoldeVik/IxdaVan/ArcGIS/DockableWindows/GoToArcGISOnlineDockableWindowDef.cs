/*
 * Defines a COM-visible ArcGIS desktop dockable window that hosts a WPF view inside a Windows
 * Forms ElementHost. ArcGIS calls OnCreate with the application hook, which stores the
 * IApplication and then builds the host, view model and view in that order. ChildHWND then hands
 * the host's window handle to the framework. The window icon is a GDI bitmap created on the first
 * read of Bitmap and freed in OnDestroy or, failing that, in the finalizer. Fixed placement values
 * give a tabbed dock, and the registration functions add the class's CLSID key to the ArcGIS
 * dockable-window component category.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.GoTo;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View.ArcGISOnline;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline;

namespace SoldeVik.IxdaVan.ArcGIS.DockableWindows
{
    [Guid("D00FA800-05B2-497A-8F6A-DD4F0597BB13")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DockableWindows.GoToArcGISOnline")]
    [ComVisible(true)]
    public sealed class GoToArcGISOnlineDockableWindowDef : IDockableWindowDef, IDockableWindowImageDef, IDockableWindowInitialPlacement, IDockableWindowHelpNotify
    {
        /// <summary>
        /// Releases the icon handle if OnDestroy never ran; OnDestroy zeroes the field after
        /// deleting it, so the handle is never deleted twice.
        /// </summary>
        ~GoToArcGISOnlineDockableWindowDef()
        {
            if (_bitmap != IntPtr.Zero)
                SoldeVik.Utils.NativeMethods.DeleteObject(_bitmap);
        }

        // Implements IDockableWindowDef
        #region IDockableWindowDef Members

        public string Caption
        {
            get { return GoToResources.GoToArcGISOnlineButton_Caption; }
        }

        public int ChildHWND
        {
            // Returns 0 until Construct has created the host; reading Handle makes the host create
            // its native window if it has none yet.
            get { return _host == null ? 0 : _host.Handle.ToInt32(); }
        }

        public string Name
        {
            get { return GoToResources.GoToArcGISOnlineButton_Caption; }
        }

        public object UserData
        {
            // Exposes the WPF view itself, so code that fetches this window's UserData gets the
            // view rather than this definition object.
            get { return _view; }
        }

        #endregion

        // Properties
        #region Properties

        public IWin32Window ApplicationWnd
        {
            get
            {
                // The owner wrapper is built from the application once and then cached for every
                // later message box.
                if (_ownerHandle == null)
                    _ownerHandle = Win32Window.From(_app);

                return _ownerHandle;
            }
        }

        #endregion

        // Member variables
        #region Member variables

        private IApplication _app;
        private global::IxdaVan.DocumentEventBridge _documentEvents;
        private IWin32Window _ownerHandle;
        private IntPtr _bitmap;
        private ArcGISOnlineViewModel _viewModel;
        private ArcGISOnlineView _view;
        private ElementHost _host;

        #endregion

        // Events implemented
        #region IDockableWindowDef events

        public void OnCreate(object hook)
        {
            // The cast yields null when the hook is not an IApplication; the reference is kept for
            // dockable-window lookups and as the message-box owner.
            _app = hook as IApplication;

            Construct();
        }

        public void OnDestroy()
        {
            // Unhook is the counterpart of the Hook call made when the view model was created.
            Unhook();

            // Cleanup
            if (_bitmap != IntPtr.Zero)
            {
                SoldeVik.Utils.NativeMethods.DeleteObject(_bitmap);
                _bitmap = IntPtr.Zero;
            }

            // Detaching the handler stops the host from calling back into this object once the
            // framework has destroyed the window.
            if (_host != null)
                _host.VisibleChanged -= Host_VisibleChanged;
        }

        /// <summary>
        /// Each object is created only while its field is null, so a repeated call reuses what
        /// already exists. The view model must come before the view, because the view binds to it
        /// as its DataContext. Any exception is logged and swallowed; if the host was never made,
        /// ChildHWND keeps returning 0.
        /// </summary>
        private void Construct()
        {
            try
            {
                if (_host == null)
                {
                    Logger.Info("Creating ElementHost ...");
                    _host = new ElementHost { Location = new System.Drawing.Point(0, 0) };

                    // Workaround VS2012 XAML Designer Error w/ VisibleChanged
                    // http://stackoverflow.com/questions/14326983/wpf-in-arcgis-dockable-window-showwhendeactivated-issue/20652044#20652044
                    _host.VisibleChanged += Host_VisibleChanged;
                    // End Workaround VS2012 XAML Designer Error w/ VisibleChanged
                }

                if (_viewModel == null)
                {
                    Logger.Info("Creating view model...");
                    _viewModel = new ArcGISOnlineViewModel();
                    Hook();
                }

                if (_view == null)
                {
                    Logger.Info("Creating view ...");
                    _view = new ArcGISOnlineView { DataContext = _viewModel };
                }

                // The host's child is reassigned on every call, so a reused host always shows the
                // current view.
                _host.Child = _view;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void Host_VisibleChanged(object sender, EventArgs e)
        {
            // Looks up another dockable window by its identifier. If that window exists and is
            // visible, the handler returns without doing anything; otherwise it only writes a log
            // entry.
            var dockWnd = _app.FindDockableWindow(global::IxdaVan.ComIdentifiers.ResourceLabels.SelectedLabel);

            if (dockWnd != null && dockWnd.IsVisible())
                return;

            Logger.Info("Import Array Dock window is now invisible! Closing...");
        }

        // Hook/Unhook
        #region Hook/Unhook

        #region Private methods

        private void Hook()
        {
        }

        private void Unhook()
        {
        }

        private void Show(string message, string caption, Action<object> yesMethod, Action<object> noMethod, Action<object> cancelMethod, object param)
        {
            // The Cancel button appears only when a cancel handler is given. For example, a null
            // cancelMethod gives Yes/No buttons only.
            var buttons = cancelMethod == null ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel;
            var result = MessageBox.Show(ApplicationWnd, message, caption, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            // Only the handler matching the clicked button runs. A null handler for the chosen
            // button means nothing happens.
            if (result == DialogResult.Yes)
            {
                if (yesMethod != null)
                {
                    yesMethod(param);
                    return;
                }
            }

            if (result == DialogResult.No)
            {
                if (noMethod != null)
                {
                    noMethod(param);
                    return;
                }
            }

            if (result == DialogResult.Cancel)
            {
                if (cancelMethod != null)
                    cancelMethod(param);
            }
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            string message = e.Message;
            Exception exception = e.Exception;

            // Forwards both parts of the event so the log entry includes the exception whenever
            // one is attached.
            HandleError(message, exception);
        }

        private void HandleError(string message, Exception exception)
        {
            if (exception != null)
                Logger.Error(exception, message);
            else
                Logger.Error(message);
        }

        #endregion

        #endregion

        #endregion

        #region IDockableWindowImageDef

        public int Bitmap
        {
            get
            {
                // The HBITMAP is built once from the embedded image and cached. This object owns
                // it until OnDestroy or the finalizer deletes it.
                if (_bitmap == IntPtr.Zero)
                    _bitmap = ImageManager.GetBitmap(@"IxdaVan.Icons.16.png").GetHbitmap();

                return _bitmap.ToInt32();
            }
        }

        public esriDockFlags DockPosition
        {
            // Tabbed docking with a null Neighbor places the window without naming a specific
            // window to sit next to.
            get { return esriDockFlags.esriDockTabbed; }
        }

        public int Height
        {
            // The initial size is 550 wide and 500 high.
            get { return 500; }
        }

        public UID Neighbor
        {
            get { return null; }
        }

        public int Width
        {
            get { return 550; }
        }

        #endregion

        // Help button support
        #region Help Support

        public void OnHelpClick(int x, int y)
        {
            // The click coordinates are ignored; a null topic and id 0 are passed on.
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, 0);
        }

        #endregion

        // COM Registration Function(s)
        #region COM Registration Function(s)

        [ComRegisterFunction(), ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            MxDockableWindows.Register(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        /// <summary>
        /// Undoes the registration by removing the same key. The format "{{{0}}}" wraps the GUID in
        /// braces, so for this class the key is
        /// HKEY_CLASSES_ROOT\CLSID\{D00FA800-05B2-497A-8F6A-DD4F0597BB13}.
        /// </summary>
        [ComUnregisterFunction(), ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            MxDockableWindows.Unregister(string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID));
        }

        #endregion
    }
}
