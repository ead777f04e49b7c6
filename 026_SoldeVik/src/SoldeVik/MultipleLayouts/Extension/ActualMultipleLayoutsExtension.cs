/*
 * Ties a layout manager's lifetime to ArcMap document events for an ArcMap COM extension. It keeps
 * a dockable window's enabled state and bound manager in step with a registry-backed Enabled flag,
 * the extension's own state and a time-limited license check. Startup creates the static
 * ApplicationContext shared by every instance and subscribes to document events. Opening a
 * document creates the manager through IDescribed.Descriptor, which also moves the
 * layout-collection subscription. Closing disposes and clears it. Saving a map document writes a
 * header struct and then the manager's own state into the variant stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.DataSourcesRaster;

using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.MultipleLayouts.DockableWindow;
using ESRI.ArcGIS.SystemUI;
using IxdaVan;

namespace SoldeVik.MultipleLayouts.Extension
{
    /// <summary>
    /// The Guid here is also what IPersistVariant.ID returns, so saved document data is tied to
    /// this class identity.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("42d6b26b-8497-443f-bc54-3e4a4e151a37")]
    [ProgId("SoldeVik.MultipleLayouts.Extension.ActualMultipleLayoutsExtension")]
    [ComVisible(true)]
    public sealed class ActualMultipleLayoutsExtension : SoldeVikBaseExtension, IPersistVariant, IMultipleLayoutsExtension, IDescribed
    {
        /// <summary>
        /// Null until a document opens and again after it closes; assigned only through
        /// IDescribed.Descriptor so the collection event subscription follows whichever instance is
        /// current.
        /// </summary>
        private ItemDescriptor layoutManager;
        /// <summary>
        /// Created on each Startup that has a host application and disposed in Shutdown.
        /// </summary>
        private DocumentEventBridge documentEvents;
        /// <summary>
        /// Created lazily on the first document open and reused for later documents.
        /// </summary>
        private SoldeVik.Common.EventManagers.ExtensionEventManager extensionEventManager;

        /// <summary>
        /// Static, so all instances in the process share one context; Startup creates it only while
        /// it is still null.
        /// </summary>
        static ApplicationContext appContext;

        #region Customize UI

        /// <summary>
        /// Default name of the extension.
        /// </summary>
        public override string Name
        {
            get { return "ArcMap Overview Sync Control"; }
        }

        /// <summary>
        /// Returns 0 when no manager exists, otherwise the number of items in its ataf collection.
        /// </summary>
        public int LayoutsCount
        {
            get
            {
                if (layoutManager == null)
                    return 0;

				return layoutManager.ataf.Count;
            }
        }

        #endregion

        #region Overriden Class Methods

        protected override void Startup()
        {
            // Without a host application nothing is created or subscribed.
            if (Application == null)
                return;

            // The context must exist before events are attached, because the document handlers and
            // UpdateDockableWindow read AppContext.
            if(AppContext==null) AppContext = new ApplicationContext(Application);

            AttachDocumentEvents(Application.Document);
            Logger.Info("Extension {0} has been started", Name);
        }

        protected override void Shutdown()
        {
            // Each disposal has its own try block, so a failure in the first cannot skip the
            // second or the closing log line; exceptions are swallowed.
            try
            {
				if(documentEvents != null)
                documentEvents.Dispose();
            }
            catch
            {
            }

            try
            {
                if (extensionEventManager != null)
                    extensionEventManager.Dispose();
            }
            catch
            {
            }

            Logger.Info("Extension {0} has been shutdowned", Name);
        }


        #endregion

        #region IPersistVariant interface

        UID IPersistVariant.ID
        {
            get
            {
                try
                {
                    // The "B" format gives the braced form, e.g.
                    // {42d6b26b-8497-443f-bc54-3e4a4e151a37}; failures are logged and rethrown.
                    UID uid = new UID() { Value = GetType().GUID.ToString("B") };
                    return uid;
                }
                catch ( System.Exception exception )
                {
                    Logger.Error(exception, "ChinaLayoutExtension ID failed to save", Name);
                    throw;
                }
            }
        }

        void IPersistVariant.Save(IVariantStream stream)
        {
            Logger.Info("Saving extension {0}", Name);

            try
            {
                // Other document types get nothing written; the header struct goes first and the
                // manager's amah writes after it.
                if (AppContext.Document.Type == esriDocumentType.esriDocumentTypeDocument)
                {
                    VariantStreamExtensions.WriteStruct(stream, Priority2.atay);

                    // atae's amch is called before writing only while the feature is Enabled.
                    if (Enabled)
                    {
                        if (layoutManager.atae != null)
                            layoutManager.atae.amch();
                    }

                    layoutManager.amah(stream);
                }
            }
            catch (System.Exception exception)
            {
                // Save errors are traced and logged but not propagated to the host.
                System.Diagnostics.Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "Failed to save session in ArcMapPlayerButtons extension", Name);
            }
            finally
            {
                // Runs on success or failure, so the stream's COM reference is always released
                // here.
                Marshal.ReleaseComObject(stream);
            }

            Logger.Info("Saved extension {0}", Name);
        }


        #endregion


        public bool Enabled
        {
            get
            {
                // Backed by configuration in the registry, so the value persists outside the
                // document.
                return SoldeVik.Utils.Configurator.Configs.Configs.Instance.MultipleMapLayouts.EnabledRegistryValue;
            }
            set
            {
                SoldeVik.Utils.Configurator.Configs.Interfaces.IMultipleMapLayoutsConfig cfg = SoldeVik.Utils.Configurator.Configs.Configs.Instance.MultipleMapLayouts;

                cfg.EnabledRegistryValue = value;
                UpdateDockableWindow();

                // The config value and window are updated even when there is no manager yet.
                if (layoutManager == null || layoutManager.atae == null)
                    return;

                // Enabling calls amce, rebinds atam to the current page layout when it differs,
                // then calls amcd; disabling calls only amce.
                if (value)
                {
                    layoutManager.atae.amce();

                    if (!layoutManager.atae.atam.Equals(AppContext.PageLayout))
                    {
                        layoutManager.atae.atam = AppContext.PageLayout;
                    }

                    layoutManager.atae.amcd();
                }
                else
                    layoutManager.atae.amce();
            }
        }

        public void UpdateDockableWindow()
        {
            IDockableWindow dockWinOverview = GetDockableWindow();

            if (dockWinOverview == null)
                return;


            bool lce=SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
            
            bool xtce = IxdaVanExtensionHelper.Enabled;
            bool b = Enabled;

            // Hides a visible window when any one of license, extension state or Enabled fails.
            if (dockWinOverview.IsVisible() && (!lce || !xtce || !b))
            {
                dockWinOverview.Show(false);
            }

            SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindowControl ctrl = dockWinOverview.UserData as SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindowControl;

            if (ctrl == null)
                return;

            // The control stays bound only when the extension and Enabled are both true; the
            // license only decides ctrl.Enabled. Example: xtce true, b true, lce false hides the
            // window but leaves the control bound and disabled.
            if (xtce && b)
            {
                ctrl.Enabled = lce;

                // Refresh runs before rebinding and only when the manager instance has changed.
                if (ctrl.LayoutManager != layoutManager)
                {
                    ctrl.Refresh();

                    ctrl.LayoutManager = layoutManager;
                }
            }
            else
            {
                ctrl.Refresh();

                ctrl.Enabled = false;
                ctrl.LayoutManager = null;
            }
        }


        ItemDescriptor IDescribed.Descriptor
        {
            get
            {
                return layoutManager;
            }
            set
            {
                // Unsubscribing from the old manager before the swap keeps OnLayoutsChanged tied
                // to the current manager's collection only.
                SubscribeLayoutEvents(false);
                layoutManager = value;

                SubscribeLayoutEvents(true);

                // A newly assigned manager has amce called on its atae when the feature is
                // disabled.
                if (layoutManager != null && layoutManager.atae != null)
                {
                    if (!Enabled)
                        layoutManager.atae.amce();
                }
            }
        }


        internal static ApplicationContext AppContext
        {
            get { return appContext; }
            set { appContext = value; }
        }

        private void AttachDocumentEvents(IDocument document)
        {
            documentEvents = new DocumentEventBridge(document as IMxDocument);
            // SelectionChanged and ViewReplaced both route to the open handler; with an existing
            // manager, StartLayoutManager only refreshes the window.
            documentEvents.SelectionChanged += new ItemRaiser(OnDocumentOpened);
            documentEvents.ViewReplaced += new ItemTrigger(OnDocumentOpened);

            documentEvents.CloseDocument += new ItemNotifier(OnDocumentClosed);
        }

        private void SubscribeLayoutEvents(bool add)
        {
            if (layoutManager == null)
                return;

            if(add)
                layoutManager.ataf.atai += new EventHandler2<Layout2>(OnLayoutsChanged);
            else
                layoutManager.ataf.atai -= new EventHandler2<Layout2>(OnLayoutsChanged);
        }

        private void OnDocumentOpened(object document)
        {
            Logger.Info("{0} new {1} loaded, refreshing...", ((IDocument)document).Title);

            StartLayoutManager();

            // The event manager is created once, so EnabledChanged is subscribed only once.
            if (extensionEventManager == null)
            {
                extensionEventManager = new SoldeVik.Common.EventManagers.ExtensionEventManager(
                     IxdaVanExtensionHelper.ExtensionConfig);


                extensionEventManager.EnabledChanged += new EventHandler<SoldeVik.Common.EventManagers.ExtensionEventArgs>(OnExtensionEnabledChanged);


            }

            if (extensionEventManager.arqe)
            {
                extensionEventManager.__n77022c4c9bd86bc2abff74ba();
            }

            // singleLayout is true for a count of 0 or 1, e.g. one layout gives true and two give
            // false.
            RefreshImage(layoutManager.ataf.Count<=1);
        }

        private void OnDocumentClosed(object document)
        {
            Logger.Info("{0} document {1} closed, releasing...", ((IDocument)document).Title);

            // Mirrors the open handler: the other event-manager method runs when arqe is false,
            // before the manager is stopped.
            if (!extensionEventManager.arqe)
            {
                extensionEventManager.__n94bbdb0b4f56e5ce33d4ce92();
            }

            StopLayoutManager();
        }

        private void OnLayoutsChanged(object sender, CollectionChangedArgs<Layout2> arg)
        {
            // The sender is the layout collection itself, counted the same way as in
            // OnDocumentOpened.
            RefreshImage(((System.Collections.IList)sender).Count<=1);
        }

        #region Private Members

        //START
        private void StartLayoutManager()
        {
            Logger.Info("Multiple layout extension Create");

            try
            {
                // Only the first open creates a manager; amah("") runs before the Descriptor
                // assignment, which subscribes to collection events and applies the Enabled state.
                if (layoutManager == null)
                {
                    ItemDescriptor manager = new ItemDescriptor(AppContext);
                    manager.amah("");

                    ((IDescribed)this).Descriptor = manager;
                }

                UpdateDockableWindow();
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.ToString());
                // Errors are traced and logged, so opening a document never fails because of the
                // manager.
                Logger.Error(exception, "ActualChinaLayoutExtension->InitializeControl");
            }
        }

        //STOP
        private void StopLayoutManager()
        {
            Logger.Info("Multiple layout extension->OnDestroy");

            try
            {
                if (layoutManager != null)
                {
                    // Dispose comes first; clearing through Descriptor then removes the collection
                    // handler and null-checks skip later manager use.
                    layoutManager.Dispose();
                    ((IDescribed)this).Descriptor = null;
                }
                // With the manager cleared, the window update unbinds the control.
                UpdateDockableWindow();
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "ActualChinaLayoutExtension->OnDestroy");
            }
        }

        private IDockableWindow GetDockableWindow()
        {
            // May return null, which UpdateDockableWindow treats as nothing to update.
            return AppContext.FindDockableWindow(ComIdentifiers2.alyy);
        }

        void OnExtensionEnabledChanged(object sender, SoldeVik.Common.EventManagers.ExtensionEventArgs arg)
        {
            UpdateDockableWindow();
        }

        private void RefreshImage(bool singleLayout)
        {
            try
            {
                if(Application!=null)
                    new SoldeVik.Utils.ArcMap.UIElementsFactory(Application).RefreshBitmap(ComIdentifiers2.alza);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("{0}->Refresh Image.", "SetEditDataset"));
            }
        }
        #endregion
    }
}
