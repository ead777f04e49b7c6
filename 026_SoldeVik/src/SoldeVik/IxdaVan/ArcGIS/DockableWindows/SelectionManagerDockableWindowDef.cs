/*
 * Hosts a WPF selections-manager view inside an ArcMap dockable window and keeps its view model in
 * step with the open document. OnCreate stores the application, builds the view model around a
 * wrapped document, places the WPF view in an ElementHost whose handle is given to the host, and
 * then subscribes to document events. Document-level events either rebuild one
 * ActiveViewEventManager per map or ask the view model to refresh. Per-map events pass layer
 * additions, layer deletions, focus-map changes and contents changes on to the view model.
 * OnDestroy frees the cached icon bitmap and detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.EventManagers;
using SoldeVik.Common.UI;
using SoldeVik.Common.Utils;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.DockableWindows
{
    #region

    [Guid("A26CF6BD-D865-4928-ACF0-73A06A7E795F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.DockableWindows.SelectionManager")]
    public sealed class SelectionManagerDockableWindowDef : IDockableWindowDef, IDockableWindowImageDef,
                                                            IDockableWindowInitialPlacement, IDockableWindowHelpNotify
    {
        /// <summary>
        /// Set from the hook in OnCreate; Document and every handler that reads it depend on
        /// OnCreate having run first.
        /// </summary>
        private IApplication m_application;
        private DocumentEventBridge m_documentEvents;
        private IWin32Window m_applicationWnd;
        /// <summary>
        /// GDI bitmap handle created lazily by Bitmap and freed in OnDestroy; zero means no handle
        /// is held.
        /// </summary>
        private nint m_bitmap = IntPtr.Zero;
        private SelectionsManagerView m_selectionsManagerView;
        private ElementHost m_elementHost;
        /// <summary>
        /// Holds one manager per map of the current document; the list is emptied and refilled
        /// whenever the set of maps may have changed.
        /// </summary>
        private readonly IList<ActiveViewEventManager> m_activeViewEventManager = new List<ActiveViewEventManager>(); //Holds Active View Events
        private SelectionsManagerViewModel ViewModel { get; set; }
        #endregion

        #region Component Category Registration

        /// <summary>
        /// Runs during COM registration of the assembly and adds this class to the ArcMap
        /// dockable-window component category.
        /// </summary>
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction, ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces make string.Format emit literal braces, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{A26CF6BD-D865-4928-ACF0-73A06A7E795F}.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(regKey);
        }

        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(regKey);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Null until OnCreate supplies an application.
        /// </summary>
        private IDocument Document => m_application?.Document;

        /// <summary>
        /// Throws rather than returning null, so a handler that reads this fails with a readable
        /// message when the document is not an ArcMap document.
        /// </summary>
        private IMxDocument ArcMap => Document as IMxDocument ?? throw new InvalidOperationException(EsriProEnvironmentWrapper.GetResourceString(Strings.ArcMapApplicationNotRunning));

        #region IDockableWindowDef Members

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption => Resources.SelectionsManager_Caption;
        /// <summary>
        /// Gets the handle of the window to attach the DockableWindow to.
        /// </summary>
        public int ChildHWND => m_elementHost.Handle.ToInt32();
        /// <summary>
        /// Gets the name of the window.
        /// </summary>
        public string Name => "SoldeVik_DockableWindow_SelectionManager";

        #endregion

        #region IDockableWindowInitialPlacement Members
        /// <summary>
        /// Gets an ApplicationWindow from the Application's window handle
        /// </summary>
        /// <value>The application WND.</value>
        public IWin32Window ApplicationWnd => m_applicationWnd ?? (m_applicationWnd = Win32Window.From(m_application));
        #endregion

        #endregion
        #region IDockableWindowDef Members

        /// <summary>
        /// The view is built before events are subscribed because SubscribeDocumentEvents attaches
        /// nothing while ViewModel is still null.
        /// </summary>
        public void OnCreate(object hook)
        {
            // The hook must be an IApplication; otherwise m_application is null and InitializeView
            // fails at its first document access.
            m_application = hook as IApplication;

            InitializeView();
            SubscribeDocumentEvents();
        }

        private void InitializeView()
        {
            var xtDoc = XtAoFactory.Instance.ConstructXtDocument(m_application.Document);
            ViewModel = new SelectionsManagerViewModel(xtDoc);
            ViewModel.RequestYesNoMessage += ShowMessageBox;

            // The view and its host are created only once; if this runs again, only the view model
            // and the DataContext are replaced.
            if (m_selectionsManagerView == null)
            {
                m_selectionsManagerView = new SelectionsManagerView();
            }

            if (m_elementHost == null)
            {
                m_elementHost = new ElementHost();
                m_elementHost.Location = new Point(0, 0);
                m_elementHost.Child = m_selectionsManagerView; // ...Set the WPF user control in the Child property of ElementHost
            }
            // Binding is set after the host exists, so the view is fully parented when it receives
            // its view model.
            m_selectionsManagerView.DataContext = ViewModel; // ...Set the WPF user control's DataContext to the initial ViewModel

            m_selectionsManagerView.Initialize();
            // The first refresh runs before any document events are wired, and no active view is
            // supplied.
            ViewModel.UpdateVisibleForm(null);
        }

        private void SubscribeDocumentEvents()
        {
            // Read before the ViewModel check, so a non-ArcMap document throws here even when no
            // handlers would be attached.
            var document = ArcMap;
            m_documentEvents = new DocumentEventBridge(document);

            // Without a view model the bridge still exists, but no handlers or per-map managers
            // are attached.
            if (ViewModel == null)
                return;

            // Selection changes and view replacement both take the full rebuild path, while a new
            // document only refreshes the visible form.
            m_documentEvents.SelectionChanged += NewOrOpenDocument;
            m_documentEvents.ViewReplaced += NewOrOpenDocument;
            m_documentEvents.NewDocument += RefreshVisibleForm;
            m_documentEvents.ActiveViewChanged += ActiveViewContentsChanged;

            // Each map gets its own manager; for example, a document with three maps yields three
            // subscribed managers in the list.
            int count = document.Maps.Count;
            for (int i = 0; i < count; i++)
            {
                var activeViewEventManager = new ActiveViewEventManager(document.Maps[i]);
                SubscribeActiveViewEventManager(activeViewEventManager);
                m_activeViewEventManager.Add(activeViewEventManager);
            }
        }

        /// <summary>
        /// Called when host application is closed. This can be the last method called on this object
        /// </summary>
        public void OnDestroy()
        {
            // DeleteObject releases the handle made by GetHbitmap; resetting the field to zero
            // lets Bitmap create a new handle if it is asked again.
            if (m_bitmap != IntPtr.Zero)
                NativeMethods.DeleteObject(m_bitmap);
            m_bitmap = IntPtr.Zero;

            // Document handlers are detached before the per-map managers are torn down.
            DisposeEventHandlers();
            DisposeActiveViewEventManagers();
        }

        #endregion
        #region IDockableWindowDef Members

        /// <summary>
        /// Exposes the WPF view to code that reads the dockable window's UserData.
        /// </summary>
        public object UserData => m_selectionsManagerView;

        #endregion
        #region IDockableWindowImageDef Members

        /// <summary>
        /// Gets image handle for the dockable window.
        /// </summary>
        public int Bitmap
        {
            get
            {
                // Cached because each GetHbitmap call allocates a new GDI object; OnDestroy
                // releases the single cached handle.
                if (m_bitmap == IntPtr.Zero)
                {
                    m_bitmap = ImageManager.GetBitmap("SelectionsManager_Icon_16.png").GetHbitmap();
                }

                // Narrowed to a 32-bit int because the interface property is typed as int.
                return ((IntPtr)m_bitmap).ToInt32();
            }
        }
        #endregion

        #region IDockableWindowInitialPlacement Members

        /// <summary>
        /// Initial placement docks the window at the top; a null Neighbor means no other window is
        /// used as an anchor.
        /// </summary>
        public esriDockFlags DockPosition => esriDockFlags.esriDockTop;

        public int Height => 400;

        public UID Neighbor => null;

        public int Width => 270;

        #endregion

        #region IDockableWindowHelpNotify Members

        public void OnHelpClick(int x, int y)
        {
            // Opens a help topic by its numeric id with no owner window.
            HelpService.Instance.ShowHelpTopicById(null, 16663);
        }

        #endregion
        #region Methods

        # region Events

        /// <summary>
        /// Undoes exactly the four subscriptions made in SubscribeDocumentEvents; nulling the
        /// bridge makes a second call do nothing.
        /// </summary>
        private void DisposeEventHandlers()
        {
            if (m_documentEvents != null)
            {
                m_documentEvents.SelectionChanged -= NewOrOpenDocument;
                m_documentEvents.ViewReplaced -= NewOrOpenDocument;
                m_documentEvents.NewDocument -= RefreshVisibleForm;
                m_documentEvents.ActiveViewChanged -= ActiveViewContentsChanged;
                m_documentEvents = null;
            }
        }

        private void DisposeActiveViewEventManagers()
        {
            // Each manager is disposed, its handlers are removed and its slot is nulled; the final
            // Clear leaves the list empty for the next rebuild.
            int count = m_activeViewEventManager.Count;
            for (int i = 0; i < count; i++)
            {
                m_activeViewEventManager[i].Dispose();
                DisposeActiveViewEventManager(m_activeViewEventManager[i]);
                m_activeViewEventManager[i] = null;
            }

            m_activeViewEventManager.Clear();
        }

        private void SubscribeActiveViewEventManager(ActiveViewEventManager activeViewEventManager)
        {
            // With no view model there is nothing to forward to, so the manager is left
            // unsubscribed.
            if (ViewModel == null)
                return;

            activeViewEventManager.FocusMapChanged += ViewModel.UpdateVisibleForm;
            activeViewEventManager.ContentsChanged += ViewModel.UpdateVisibleForm;
            activeViewEventManager.ItemAdded += ItemAdded;
            activeViewEventManager.ItemDeleted += ItemDeleted;
        }

        /// <summary>
        /// Only feature layers that pass IsAppropriateLayer reach the view model; the boolean tells
        /// it whether the sending map is the document's focus map, compared by reference.
        /// </summary>
        public void ItemAdded(object sender, object item)
        {
            var layer = item as IFeatureLayer;
            if (layer == null)
                return;

            if (!SelectionsUtilities.IsAppropriateLayer(layer))
                return;

            var activeLayer = new ActiveLayer(layer);
            var map = sender as IMap;
            ViewModel.ItemAdded(activeLayer, map == ((IMxDocument)Document).FocusMap);
        }

        public void ItemDeleted(object sender, object item)
        {
            var layer = item as IFeatureLayer;
            if (layer == null)
                return;

            if (!SelectionsUtilities.IsAppropriateLayer(layer))
                return;

            if (ViewModel == null)
                return;

            var activeLayer = new ActiveLayer(layer);
            var map = sender as IMap;
            ViewModel.ItemDeleted(activeLayer, map == ((IMxDocument)Document).FocusMap);
        }

        private void DisposeActiveViewEventManager(ActiveViewEventManager activeViewEventManager)
        {
            // Removal mirrors SubscribeActiveViewEventManager handler for handler.
            if (activeViewEventManager == null)
                throw new ArgumentNullException(nameof(activeViewEventManager));

            activeViewEventManager.ContentsChanged -=
                ViewModel.UpdateVisibleForm;
            activeViewEventManager.FocusMapChanged -= ViewModel.UpdateVisibleForm;
            activeViewEventManager.ItemAdded -= ItemAdded;
            activeViewEventManager.ItemDeleted -= ItemDeleted;
        }

        #endregion

        /// <summary>
        /// Discards all per-map managers and builds new ones for the document's current maps before
        /// notifying the view model, so later layer events come only from maps that still exist;
        /// the sender is passed through unchanged.
        /// </summary>
        public void NewOrOpenDocument(object sender)
        {
            var document = ArcMap;

            DisposeActiveViewEventManagers();

            int count = document.Maps.Count;
            for (int i = 0; i < count; i++)
            {
                var activeViewEventManager = new ActiveViewEventManager(document.Maps[i]);
                SubscribeActiveViewEventManager(activeViewEventManager);
                m_activeViewEventManager.Add(activeViewEventManager);
            }

            ViewModel.NewOrOpenDocument(sender);
        }

        private void RefreshVisibleForm(object sender)
        {
            // Read before the null check, so a non-ArcMap document still throws.
            var document = ArcMap;

            if (ViewModel == null)
                return;

            // Hands the document's current active view to the view model so that it can choose
            // which form to show.
            ViewModel.UpdateVisibleForm(document.ActiveView);
        }

        /// <summary>
        /// Performs the same rebuild as NewOrOpenDocument, without notifying the view model, so the
        /// per-map subscriptions match the document's current maps.
        /// </summary>
        private void ActiveViewContentsChanged(object sender)
        {
            var document = ArcMap;

            DisposeActiveViewEventManagers();

            int count = document.Maps.Count;
            for (int i = 0; i < count; i++)
            {
                var activeViewEventManager = new ActiveViewEventManager(document.Maps[i]);
                SubscribeActiveViewEventManager(activeViewEventManager);
                m_activeViewEventManager.Add(activeViewEventManager);
            }
        }

        /// <summary>
        /// Connects the view model's yes/no request to a modal WinForms message box owned by the
        /// ArcMap window; Yes runs yesAction and any other result runs noAction, both with the same
        /// args.
        /// </summary>
        private void ShowMessageBox(string message, string caption, Action<object> yesAction, Action<object> noAction,
                                    object args)
        {
            if (MessageBox.Show(ApplicationWnd, message, caption, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                yesAction(args);
            }
            else
            {
                noAction(args);
            }
        }

        #endregion
    }
}
