/*
 * Hooks ArcMap document events to create, restore, save and dispose a shared LayoutManager, and
 * keeps the multiple-layouts dockable window in step with the license and enabled settings.
 * Startup only subscribes to document events: on a new or opened document InitializeWrapper
 * creates the manager if none exists and starts or resumes extension monitoring. On close,
 * monitoring is suspended and the manager disposed. The static ActiveController is shared by Load,
 * Save, the Enabled setter and UpdateDockableWindow, and Load may replace it with a manager read
 * from the document stream.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common;
using SoldeVik.Common.Extensions;
using ESRI.ArcGIS.ArcMapUI;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.CatalogUI;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.MultipleLayouts.DockableWindow;
using SoldeVik.Utils.Logging;
using SoldeVik.MultipleLayouts.Events;
using System.Diagnostics;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.Display;
using ObriNo.UI.Controls;
using App.Documents;

namespace SoldeVik.MultipleLayouts.Extension
{
    /// <summary>
    /// <para>Encapsulates the extension.</para>
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.MultipleLayouts.Extension.ActualMultipleLayoutsExtension")]
    [Guid("42d6b26b-8497-443f-bc54-3e4a4e151a37")]
    [ComVisible(true)]
    public sealed class ActualMultipleLayoutsExtension : SoldeVikBaseExtension, IPersistVariant, IMultipleLayoutsExtension
    {
        /// <summary>
        /// Static, so one LayoutManager is shared by every instance of the extension; it is
        /// accessed only through ActiveController.
        /// </summary>
        private static LayoutManager _wrapper;
        /// <summary>
        /// Created once in Startup and disposed in Shutdown; its events drive initialization and
        /// disposal of the manager.
        /// </summary>
        private DocumentEventManager _documentEventManager;
        /// <summary>
        /// Created lazily on the first document load and reused afterwards, being suspended on
        /// close and resumed on the next load.
        /// </summary>
        private ExtensionEventManager _extensionEventManager;

        /// <summary>
        /// Initializes a new <see cref="ActualMultipleLayoutsExtension"/> instance.
        /// </summary>
        public ActualMultipleLayoutsExtension()
            : base()
        {
        }

        #region BaseExtension Members

        /// <summary>
        /// Gets the name of the extension (used by ArcObjects).
        /// </summary>
        /// <returns>The extension name.</returns>
        /// <remarks>The extension name cannot be localized, because is not visible to the user.</remarks>
        public override string Name
        {
            get
            {
                return "SoldeVik.MultipleLayouts";
            }
        }

        /// <summary>
        /// Called when the extension is loaded.
        /// </summary>
        public override void Startup()
        {
            Logger.Info("Startup...");

            #region Wait for document ready

            // Without an application no document event manager is created, so the extension never
            // initializes a manager.
            if (Application == null)
                return;
            // Calls the IDocument overload, which only subscribes; the manager itself is created
            // when a NewDocument or OpenDocument event fires.
            OnAfterDocumentLoaded(Application.Document);

            #endregion

            Logger.Info("...Startup");
        }

        /// <summary>
        /// Called when the extension is unloaded.
        /// </summary>
        public override void Shutdown()
        {
            Logger.Info("Shutdown...");

            // Each Dispose runs in its own try block so that a failure in the first does not skip
            // the second; exceptions are swallowed during shutdown.
            try
            {
                if (_documentEventManager != null)
                    _documentEventManager.Dispose();
            }
            catch
            {
            }
            try
            {
                if (_extensionEventManager != null)
                    _extensionEventManager.Dispose();
            }
            catch
            {
            }

            Logger.Info("...Shutdown");
        }

        #endregion

        #region IPersistVariant Members

        UID IPersistVariant.ID
        {
            get
            {
                try
                {
                    UIDClass uid = new UIDClass();
                    // The "B" format gives the GUID in braces, matching the class Guid attribute,
                    // so the stored stream data is tied to this extension's identity.
                    uid.Value = GetType().GUID.ToString("B");
                    return uid;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "Error when creating the identifier.");
                    throw;
                }
            }
        }

        void IPersistVariant.Load(IVariantStream Stream)
        {
            Logger.Info("Loading state...");
            try
            {
                // Reads the ProcessState marker that Save writes first; only a value above
                // EmptyState means manager state follows, otherwise nothing more is read and the
                // current ActiveController is kept.
                ProcessState structureState = VariantStreamUtils.ReadStruct<ProcessState>(Stream);
                if (structureState > ProcessState.EmptyState)
                {
                    LayoutManager extension = new LayoutManager(ApplicationContext.Current);
                    extension.LoadState(Stream);
                    // Assigning through the setter resets the active document's state when
                    // multiple layouts are disabled.
                    ActiveController = extension;
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "Error when restoring state.");
            }
            finally
            {
                // The stream is released whether or not loading succeeded; errors are logged and
                // not rethrown, so opening the document continues.
                Marshal.ReleaseComObject(Stream);
            }
            Logger.Info("...State loaded");
        }

        void IPersistVariant.Save(IVariantStream Stream)
        {
            Logger.Info("Saving state...");
            try
            {
                IDocument doc = ApplicationContext.Current.Document;
                // Only map documents get the marker and state; for other document types nothing is
                // written to the stream.
                if (doc.Type == esriDocumentType.esriMapDocument)
                {
                    VariantStreamUtils.WriteStruct<ProcessState>(Stream, ProcessState.Version1_0);
                    // Pending edits in the active document are applied before serialization only
                    // while the extension is enabled.
                    if (this.Enabled && ActiveController.ActiveDocument != null)
                        ActiveController.ActiveDocument.ApplyChanges();
                    ActiveController.SaveState(Stream);
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "Error when saving state.");
            }
            finally
            {
                Marshal.ReleaseComObject(Stream);
            }

            Logger.Info("...Saving state");
        }

        #endregion

        #region IExtension Members

        /// <summary>
        /// Gets or sets a value indicating whether the extensions is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                // The flag lives in AppSettings rather than in the instance, so every extension
                // instance and the ActiveController setter read the same value.
                return AppSettings.MultipleLayoutsEnabled;
            }
            set
            {
                AppSettings.MultipleLayoutsEnabled = value;
                //Update the state of the dockable window
                this.UpdateDockableWindow();
                // With no manager or active document only the window is updated; there is nothing
                // to reset or activate.
                if (ActiveController == null || ActiveController.ActiveDocument == null)
                    return;
                if (value)
                {
                    // Enabling resets the document, rebinds it to the application's current page
                    // layout and activates it, in that order; disabling only resets it.
                    ActiveController.ActiveDocument.ResetState();
                    ActiveController.ActiveDocument.Layout = ApplicationContext.Current.PageLayout;
                    ActiveController.ActiveDocument.Activate();
                }
                else
                {
                    ActiveController.ActiveDocument.ResetState();
                }
            }
        }

        /// <summary>
        /// Invoked to update the state of the dockable window.
        /// </summary>
        public void UpdateDockableWindow()
        {
            IDockableWindow dockWindow = FindDockableWindow();
            if (dockWindow == null)
                return;

            // Three separate conditions gate the window: the silent license check, the helper's
            // enabled flag and this extension's Enabled setting.
            bool valid = SoldeVik.Common.NativeMethods.CheckLicenseSilent();
            bool withLicense = SoldeVik.Common.Extensions.IxdaVanExtensionHelper.Enabled;
            bool enabled = this.Enabled;
            //Hide the window when it is not usable...
            if (dockWindow.IsVisible())
            {
                // The window is only ever hidden here, never shown; hiding happens when any of the
                // three conditions fails.
                if (!valid || !withLicense || !enabled)
                    dockWindow.Show(false);
            }
            //...update state...
            MultipleLayoutsDockableWindowControl control = dockWindow.UserData as MultipleLayoutsDockableWindowControl;
            if (control != null)
            {
                if (withLicense && enabled)
                {
                    // When licensed and enabled, the control's enabled state follows the license
                    // check, and layouts are refreshed only when the control's document differs
                    // from ActiveController.
                    control.Enabled = valid;
                    if (control.Document != ActiveController)
                    {
                        control.RefreshLayouts();
                        control.Document = ActiveController;
                    }
                }
                else
                {
                    // Layouts are refreshed before the control is disabled and detached from any
                    // manager.
                    control.RefreshLayouts();
                    control.Enabled = false;
                    control.Document = null;
                }
            }
        }

        #endregion

        #region Internal Static Properties

        internal static LayoutManager ActiveController
        {
            get
            {
                return _wrapper;
            }
            set
            {
                _wrapper = value;
                // The setter keeps a rule: while multiple layouts are disabled, any newly assigned
                // manager has its active document reset.
                if (_wrapper != null && _wrapper.ActiveDocument != null)
                {
                    if (!AppSettings.MultipleLayoutsEnabled)
                        _wrapper.ActiveDocument.ResetState();
                }
            }
        }

        #endregion

        #region Private Methods

        private void OnAfterDocumentLoaded(IDocument document)
        {
            // Called from Startup; the NewDocument and OpenDocument events both route to the
            // object overload below.
            _documentEventManager = new DocumentEventManager(document);
            _documentEventManager.NewDocument += new NewDocumentEventHandler(OnAfterDocumentLoaded);
            _documentEventManager.OpenDocument += new OpenDocumentEventHandler(OnAfterDocumentLoaded);
            _documentEventManager.CloseDocument += new CloseDocumentEventHandler(OnBeforeDocumentUnloaded);
        }

        /// <summary>
        /// Runs for both new and opened documents: ensures a manager exists, refreshes the window
        /// and makes sure extension monitoring is active.
        /// </summary>
        private void OnAfterDocumentLoaded(object document)
        {
            Logger.Info("After Document Loaded \"{0}\".", (document as IDocument).Title);

            //Initialize extension wrapper
            InitializeWrapper();

            //Resume monitoring
            if (_extensionEventManager == null)
            {
                // Monitoring watches the helper's extension configuration and refreshes the window
                // whenever its enabled state changes.
                _extensionEventManager = new ExtensionEventManager(SoldeVik.Common.Extensions.IxdaVanExtensionHelper.ExtensionConfig);
                _extensionEventManager.EnabledChanged += OnExtensionEnabledChanged;
            }
            if (_extensionEventManager.IsSuspended)
                _extensionEventManager.Resume();
        }

        /// <summary>
        /// Mirrors the load handler in reverse: monitoring is suspended first, then the manager is
        /// disposed and the window updated.
        /// </summary>
        private void OnBeforeDocumentUnloaded(object document)
        {
            Logger.Info("Before Document Unloaded \"{0}\".", (document as IDocument).Title);

            //Suspend monitoring
            if (!_extensionEventManager.IsSuspended)
                _extensionEventManager.Suspend();

            //Dispose extension wrapper
            DisposeExtensionWrapper();
        }

        private void InitializeWrapper()
        {
            Logger.Info("Initializing state...");
            try
            {
                // An existing manager, such as one set by Load, is kept; otherwise a new one is
                // built from the current application context and initialized via
                // InitializeDocument.
                if (ActiveController == null)
                {
                    LayoutManager extension = new LayoutManager(ApplicationContext.Current);
                    extension.InitializeDocument(string.Empty);
                    ActiveController = extension;
                }
                this.UpdateDockableWindow();
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "Error when initializing extension.");
            }
        }

        private void DisposeExtensionWrapper()
        {
            Logger.Info("Disposing...");
            try
            {
                if (ActiveController != null)
                {
                    ActiveController.Dispose();
                    // Clearing the field lets the next document load create a fresh manager; the
                    // following window update then detaches the control, because its Document no
                    // longer matches.
                    ActiveController = null;
                }
                this.UpdateDockableWindow();
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.ToString());
                Logger.Error(exception, "Error when disposing extension.");
            }
        }

        /// <summary>
        /// The window state depends on the helper's enabled flag, so any change to it re-evaluates
        /// visibility and the control state.
        /// </summary>
        private void OnExtensionEnabledChanged(object sender, ExtensionEventArgs e)
        {
            UpdateDockableWindow();
        }

        private IDockableWindow FindDockableWindow()
        {
            // Looked up by CLSID; a null result makes UpdateDockableWindow return without doing
            // anything.
            return ApplicationContext.Current.FindDockableWindow(ComIdentifiers.DockableWindowClsid);
        }

        #endregion
    }
}
