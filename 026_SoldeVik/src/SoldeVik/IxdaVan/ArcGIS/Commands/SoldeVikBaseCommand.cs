/*
 * Base class for ArcGIS desktop commands that wraps the framework's ICommand contract around a
 * derived DoExecute. OnCreate stores the application hook and builds the extension helper. The
 * framework-facing Enabled and OnClick both go through that helper. A click records statistics,
 * checks update info and the license, runs DoExecute, then adds the command to the recent tools
 * list, and the explicit OnClick turns any failure into a message box. The managed bitmap is
 * turned into a GDI handle on demand, and that handle is freed when it is replaced or the object
 * is finalized.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.Exceptions;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Tools;
using Cursor = System.Windows.Input.Cursor;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    public abstract class SoldeVikBaseCommand : ESRI.ArcGIS.SystemUI.ICommand, global::IxdaVan.IHasStatisticsName, SoldeVik.Common.IXToolsCommand
    {
        /// <summary>
        /// Managed icon image; _hBitmap holds the GDI handle made from it, with IntPtr.Zero meaning
        /// no handle has been created yet.
        /// </summary>
        protected System.Drawing.Bitmap _bitmap;
        protected string _caption;
        private readonly string _category;
        protected int _helpContextId;
        private readonly string _helpFile;
        protected string _message;
        protected string _name;
        protected string _toolTip;
        private string _tags;
        private IntPtr _hBitmap;
        protected IXtTool _xtTool;
        public static ICommandBar Bar;

        /// <summary>
        /// Null means VideoId falls back to the command name.
        /// </summary>
        private string _videoId;

        private IApplication _application;
        private SoldeVik.Common.Extensions.IxdaVanExtensionHelper _ixdaVanExtensionHelper;

        public abstract bool Enabled { get; }
        protected abstract void DoExecute();

        /// <summary>
        /// Runs at COM registration of each concrete command type and adds the class to the
        /// MxCommands component category so ArcMap can list it.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunction()]
        [System.Runtime.InteropServices.ComVisible(false)]
        protected static void RegisterFunction(Type registerType)
        {
            AddCommandFromReg(registerType);
        }

        [ComUnregisterFunction()]
        [System.Runtime.InteropServices.ComVisible(false)]
        protected static void UnregisterFunction(Type registerType)
        {
            RemoveCommandFromReg(registerType);
        }

        private static void AddCommandFromReg(System.Type registerType)
        {
            // Guid.ToString() gives the bare hyphenated form, so the braces are added here to
            // match the CLSID key name.
            MxCommands.Register(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
        }

        private static void RemoveCommandFromReg(System.Type registerType)
        {
            MxCommands.Unregister(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
        }

        /// <summary>
        /// Only category and help file are set here; name, caption and bitmap stay null unless a
        /// derived class or the other constructor fills them.
        /// </summary>
        protected SoldeVikBaseCommand()
        {
            _category = XT_VersionResources.Util;
            _helpFile = XT_VersionResources.XT_Help;
        }
        /// <summary>
        /// Tool metadata becomes the command text; the tooltip reuses the display name and the icon
        /// is looked up by the tool name.
        /// </summary>
        protected SoldeVikBaseCommand(IXtTool xtTool)
            : this()
        {
            _xtTool = xtTool;
            _name = _xtTool.Name;
            _caption = _xtTool.DisplayName;
            _toolTip = _xtTool.DisplayName;
            _message = _xtTool.Description;
            _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(_name);
        }

        /// <summary>
        /// The GDI handle is not tracked by the garbage collector, so it is deleted here if one was
        /// ever created.
        /// </summary>
        ~SoldeVikBaseCommand()
        {
            if (_hBitmap != IntPtr.Zero)
                NativeMethods.DeleteObject(_hBitmap);
        }

        public void OnCreate(object hook)
        {
            // A repeated OnCreate with the same hook returns early and keeps the existing helper.
            if (Application == hook) return;
            // A hook that is not an IApplication leaves Application null, yet a helper is still
            // constructed with that null.
            Application = hook as IApplication;
            IxdaVanExtensionHelper = new SoldeVik.Common.Extensions.IxdaVanExtensionHelper(Application);
            try
            {
                // Failures in the derived setup are logged with the command name and rethrown to
                // the framework.
                OnCreate();
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "Error in create command.", Name);
                throw;
            }
        }

        /// <summary>
        /// Entry point the framework calls; every exception is caught here so none propagates into
        /// the host.
        /// </summary>
        void ESRI.ArcGIS.SystemUI.ICommand.OnClick()
        {
            try
            {
                OnClick();
            }

            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "Error in execute {0}", Name);
                // Spatial reference precision errors show only their message, while any other
                // error shows message plus stack trace inside the localized template with the
                // caption.
                var invalidException = ex as InvalidSpatialReferencePrecisionException;
                if (invalidException != null)
                {
                    System.Windows.Forms.MessageBox.Show(Owner, invalidException.Message, SoldeVik.Common.UI.Resources.IxdaVan_tools_ + _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    string message = ex.Message + Environment.NewLine + ex.StackTrace;
                    System.Windows.Forms.MessageBox.Show(Owner,
                        string.Format(SoldeVik.Common.UI.Resources.LocalizedString37,
                            _caption, message), string.Format(SoldeVik.Common.UI.Resources.LocalizedString38, _caption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Until OnCreate has built the helper and the helper reports enabled, the command is
        /// disabled regardless of the derived Enabled.
        /// </summary>
        bool ESRI.ArcGIS.SystemUI.ICommand.Enabled
        {
            get
            {
                if (IxdaVanExtensionHelper != null && IxdaVanExtensionHelper.Enabled)
                {
                    return Enabled;
                }
                return false;
            }
        }

        public virtual bool Checked
        {
            get { return false; }
        }

        public string Name
        {
            get { return _name; }
        }
        public string Caption
        {
            get { return _caption; }
        }
        public string Tooltip
        {
            get { return _toolTip; }
        }
        public string Message
        {
            get { return _message; }
        }
        public string HelpFile
        {
            get { return _helpFile; }
        }
        public int HelpContextID
        {
            get { return _helpContextId; }
        }
        /// <summary>
        /// ArcGIS reads the icon as an HBITMAP handle. If GetDynamicBitmap returns a different
        /// Bitmap instance, UpdateBitmap replaces the handle. The same instance reuses it, and no
        /// bitmap at all gives 0.
        /// </summary>
        public int Bitmap
        {
            get
            {
                var dynamicBitmap = GetDynamicBitmap();
                if (dynamicBitmap != null)
                {
                    if (_bitmap != dynamicBitmap)
                        UpdateBitmap(dynamicBitmap);
                }
                if (_bitmap != null)
                {
                    if (_hBitmap == IntPtr.Zero)
                        CreateBitmap();
                    return (int)_hBitmap;
                }
                return 0;
            }
        }
        public string Category
        {
            get { return _category; }
        }
        public string Tags
        {
            get
            {
                if (_tags == null)
                {
                    // Spaces become underscores, so a name "Clip Features" looks up
                    // "Clip_Features_tags" in the current UI culture; a null result leaves _tags
                    // null and the lookup repeats next time.
                    var key = _name.Replace(" ", "_");
                    _tags = ArcCmdRes.ResourceManager.GetString(key + "_tags", SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture);
                }
                return _tags;
            }
        }

        public string VideoId
        {
            get { return _videoId ?? _name; }
            protected set { _videoId = value; }
        }

        public string VideoLink
        {
            // The resource key is VideoId plus "_url", so without an explicit VideoId the command
            // name is used.
            get { return SoldeVik.IxdaVan.Tools.ToolVideoLinks.Resources.GetString(VideoId + "_url", SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture); }
        }

        protected IApplication Application
        {
            get { return _application; }
            private set { _application = value; }
        }

        protected IDocument Document
        {
            get
            {
                if (Application == null) return null;
                return Application.Document;
            }
        }

        /// <summary>
        /// Null before OnCreate; ShowToolDialog, ShowSimpleToolDialog and RunCancellableOperation
        /// read Owner.Handle, so they need OnCreate to have received an IApplication.
        /// </summary>
        protected IWin32Window Owner
        {
            get
            {
                if (Application == null) return null;
                return SoldeVik.Common.UI.Win32Window.From(Application);
            }
        }

        protected SoldeVik.Common.Extensions.IxdaVanExtensionHelper IxdaVanExtensionHelper
        {
            get { return _ixdaVanExtensionHelper; }
            private set { _ixdaVanExtensionHelper = value; }
        }

        public virtual string StatisticsName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Frees the old handle first so replacing the icon does not leak it; a null bitmap
        /// restores the image registered under the command name.
        /// </summary>
        protected internal void UpdateBitmap(System.Drawing.Bitmap bitmap)
        {
            if (_hBitmap != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(_hBitmap);
                _hBitmap = IntPtr.Zero;
            }

            if (bitmap == null)
            {
                bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(Name);
            }
            try
            {
                _bitmap = bitmap;
                CreateBitmap();
                // The application is told to refresh this command's icon by a UID holding the
                // class GUID in braces ("B" format); any failure is wrapped as an
                // ArgumentException on "bitmap".
                var appRefreshBitmap = Application as IApplicationRefreshBitmap;
                if (appRefreshBitmap != null)
                {
                    ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
                    var guid = GetType().GUID;
                    uid.Value = guid.ToString("B");
                    appRefreshBitmap.RefreshBitmap(uid);
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Error in dynamic bitmap", "bitmap", ex);
            }

        }

        /// <summary>
        /// Default of null keeps the static icon; overrides return an image to swap the icon at
        /// runtime.
        /// </summary>
        protected internal virtual System.Drawing.Bitmap GetDynamicBitmap()
        {
            return null;
        }

        /// <summary>
        /// Statistics failures are swallowed so they never stop the command from running.
        /// </summary>
        protected virtual void SaveStatistics()
        {
            try
            {
                global::IxdaVan.UsageCounter.TryRecord(Name);

                global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.Click, 1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Statistics are saved before the helper check, so a click is counted even when nothing
        /// executes.
        /// </summary>
        protected internal virtual void OnClick()
        {
            SaveStatistics();


            try
            {
                if (IxdaVanExtensionHelper == null)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Info("Can't save statistics for \"{0}\". IxdaVanExtensionHelper was null.", Name);
                    return;
                }

                // Update info is checked before the license so it runs even when the license check
                // then stops execution.
                IxdaVanExtensionHelper.CheckUpdateInfo();

                if (!IsLicenseValid()) return;
                DoExecute();

                // Reached only after DoExecute returns normally; an exception skips the recent
                // tools entry.
                global::IxdaVan.RecentToolsManager.Add(Name, GetType().GUID.ToString("B"));
            }
            finally
            {
                // Runs on every path, including the early returns and exceptions, so tracked
                // properties for this statistics name are always released.
                global::IxdaVan.StatisticsRegistry.ReleaseProperties(StatisticsName, false);
            }


        }

        /// <summary>
        /// Default license rule is the helper's Enabled flag; callers reach this only after the
        /// null check in OnClick.
        /// </summary>
        protected virtual bool IsLicenseValid()
        {
            return IxdaVanExtensionHelper.Enabled;
        }

        /// <summary>
        /// Hook for derived setup, called after Application and the helper are set.
        /// </summary>
        protected virtual void OnCreate() { }

        /// <summary>
        /// Builds an IXtDocument from the current document and passes it to the creator. The view
        /// model is disposed once the modal dialog returns.
        /// </summary>
        protected internal void ShowToolDialog(Func<SoldeVik.IxdaVan.Core.IXtDocument, SoldeVik.IxdaVan.UI.ViewModel.XtBaseToolVM> viewModelCreator)
        {
            if (viewModelCreator == null) throw new ArgumentNullException("viewModelCreator");

            var xtDocument = Core.XtAoFactory.Instance.ConstructXtDocument(Document);
            using (var viewModel = viewModelCreator(xtDocument))
            {
                var form = new SoldeVik.IxdaVan.UI.View.XtWizardForm() { DataContext = viewModel };
                global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.OpenTime);
                // The flag is true when XtUIManager.ShowLeftPanelInDialogs is false, and only then
                // is ShowWithoutLeftPanel recorded as true.
                var showLeftPanel = !SoldeVik.IxdaVan.UI.Common.XtUIManager.ShowLeftPanelInDialogs;
                if (showLeftPanel)
                {
                    global::IxdaVan.StatisticsRegistry.SetValue(StatisticsName, SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.ShowWithoutLeftPanel,
                        showLeftPanel);
                }

                GuiSettingsManager.ShowDialog(Name, form, Owner.Handle);
            }
        }

        /// <summary>
        /// Same flow as ShowToolDialog with a simpler window whose ExecuteTool and
        /// ShowSuccessMessage come from the arguments, both true by default.
        /// </summary>
        protected internal void ShowSimpleToolDialog(Func<SoldeVik.IxdaVan.Core.IXtDocument, SoldeVik.IxdaVan.UI.ViewModel.XtBaseToolVM> viewModelCreator, bool executeTool = true, bool showSuccessMessage = true)
        {
            if (viewModelCreator == null) throw new ArgumentNullException("viewModelCreator");

            var xtDocument = Core.XtAoFactory.Instance.ConstructXtDocument(Document);
            using (var viewModel = viewModelCreator(xtDocument))
            {
                var form = new SoldeVik.IxdaVan.UI.View.XtSimpleWizardWindow() { DataContext = viewModel, ExecuteTool = executeTool, ShowSuccessMessage = showSuccessMessage };
                global::IxdaVan.StatisticsRegistry.StartTracking(StatisticsName, SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.OpenTime);

                GuiSettingsManager.ShowDialog(Name, form, Owner.Handle);
            }
        }

        /// <summary>
        /// Does not free an existing handle; both callers make sure _hBitmap is zero before
        /// calling.
        /// </summary>
        private void CreateBitmap()
        {
            if (_bitmap == null) return;
            _hBitmap = _bitmap.GetHbitmap();
        }

        /// <summary>
        /// Shows a modal spiral progress dialog titled with the caption, whose cancel button is
        /// tied to trackCancel. The operation then runs synchronously on this thread.
        /// </summary>
        protected void RunCancellableOperation(Action operation, ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            var dialog = new SoldeVik.Common.UI.ProgressDialogCreator
                {
                    Animation = ESRI.ArcGIS.Framework.esriProgressAnimationTypes.esriProgressSpiral,
                    CancelEnabled = true,
                    HWnd = Owner.Handle,
                    ShowStepProgressor = false,
                    Title = Caption,
                    TrackCancel = trackCancel
                }.ShowDialog();
            try
            {
                operation();
            }
            finally
            {
                // Hiding in finally closes the dialog even when the operation throws.
                dialog.HideDialog();
            }
        }


    }
}
