/*
 * Implements an ArcGIS extension that restores a saved toolbox, saves toolbox state, checks for
 * updates and sends telemetry, using COM structured storage declared here for the state file. The
 * first read of State does one-time setup: it may add the saved toolbox to ArcToolbox, then writes
 * the toolbox extension's persisted state into a compound file under the roaming application-data
 * folder. Setting State to enabled creates the update checker and sends telemetry, and setting it
 * to disabled drops the checker. CheckUpdateInfo then either uses a cached manifest to notify the
 * user or starts an asynchronous check, and it sends statistics while the extension is enabled.
 */
using ESRI.ArcGIS.Framework;
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;

using System.Reflection;
using System.Windows;
using SoldeVik.Utils.AL;
using System.Windows.Forms;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoprocessingUI;
using ESRI.ArcGIS.esriSystem;
using System.Security;
using System.Runtime.CompilerServices;
using System.IO;

namespace SoldeVik.Common.Extensions
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B583265F-8611-46B7-A38C-4215B51947F3")]
    [ProgId("SoldeVik.Common.Extensions.IxdaVanExtension")]
    public sealed class IxdaVanExtension : SoldeVikBaseExtension, IExtensionConfig, global::IxdaVan.IUpdateChecker
    {
        /// <summary>
        /// Creates a compound (structured storage) file at the given path and returns its root
        /// storage; the HRESULT return value is ignored by the caller, which checks only whether
        /// the storage came back null.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int StgCreateDocfile([MarshalAs(UnmanagedType.LPWStr)] 
            string pwcsName, 
         STGM grfMode, 
         uint reserved,
         out IStorage ppstgOpen);

        /// <summary>
        /// Access-mode pair with no interpretation attached in the code.
        /// </summary>
        public enum FileAccessMode
        {
            Read,
            Write
        }

        /// <summary>
        /// Flags for an IStorage.Stat call that control whether the element name is returned.
        /// </summary>
        public enum STATFLAG : uint
        {
            DEFAULT = 0,
            NONAME = 1,
            NOOPEN = 2
        }

        /// <summary>
        /// Commit modes for IStorage.Commit; SaveToolboxState passes 0, which is DEFAULT here.
        /// </summary>
        public enum STGC : uint
        {
            DEFAULT = 0,
            OVERWRITE = 1,
            ONLYIFCURRENT = 2,
            DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
            CONSOLIDATE = 8
        }

        /// <summary>
        /// Storage format selectors, matching the structured storage format constants.
        /// </summary>
        public enum STGFMT : uint
        {
            STORAGE = 0,
            FILE = 3,
            ANY = 4,
            DOCFILE = 5
        }

        /// <summary>
        /// Access and creation flags combined with bitwise OR; FAILIFTHERE, DIRECT and READ are
        /// zero, so they are the modes in effect when no other bit in their group is set.
        /// </summary>
        public enum STGM : uint
        {
            CREATE = 0x00001000,
            CONVERT = 0x00020000,
            FAILIFTHERE = 0x00000000,
            TRANSACTED = 0x00010000,
            PRIORITY = 0x00040000,
            NOSCRATCH = 0x00100000,
            NOSNAPSHOT = 0x00200000,
            DIRECT = 0x00000000,
            SIMPLE = 0x08000000,
            DIRECT_SWMR = 0x00400000,
            DELETEONRELEASE = 0x04000000,
            READ = 0x00000000,
            WRITE = 0x00000001,
            READWRITE = 0x00000002,
            SHARE_DENY_NONE = 0x00000040,
            SHARE_DENY_READ = 0x00000030,
            SHARE_DENY_WRITE = 0x00000020,
            SHARE_EXCLUSIVE = 0x00000010,
        }

        /// <summary>
        /// Element kinds reported in a STATSTG record.
        /// </summary>
        public enum STGTY : uint
        {
            STORAGE = 1,
            STREAM = 2,
            LOCKBYTES = 3,
            PROPERTY = 4
        }

        /// <summary>
        /// Name reported through the Name override.
        /// </summary>
        private const string ExtensionName = "IxdaVan";
        /// <summary>
        /// Toolbox name opened inside the saved toolbox workspace by AddSavedToolbox.
        /// </summary>
        private const string ToolboxName = "AddToolboxSaveAsDefault";
        /// <summary>
        /// Set after the first State read so that the toolbox restore and save run only once per
        /// instance.
        /// </summary>
        bool isStateInitialized;
        ESRI.ArcGIS.esriSystem.esriExtensionState extensionState;
        /// <summary>
        /// Non-null only after State was set to enabled; set back to null on disabled, which turns
        /// CheckUpdateInfo into a no-op apart from the statistics step.
        /// </summary>
        global::IxdaVan.UpdateChecker updateChecker;

        /// <summary>
        /// Enumerator over storage elements; its methods marked PreserveSig return the HRESULT
        /// rather than throwing, so callers must test the return code themselves.
        /// </summary>
        [ComImport]
        [SuppressUnmanagedCodeSecurity]
        [Guid("0000000D-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEnumSTATSTG
        {
            [PreserveSig]
            int Next([In] uint celt,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)]
        System.Runtime.InteropServices.ComTypes.STATSTG[] rgvar, out uint pceltFetched);

            [PreserveSig]
            int Skip([In] uint celt);

            [PreserveSig]
            int Reset();

            int Clone([MarshalAs(UnmanagedType.Interface)] out IEnumSTATSTG newEnum);
        }

        /// <summary>
        /// COM storage interface; method order must match the native vtable, so members must not be
        /// reordered or removed. Methods without PreserveSig throw COMException on a failing
        /// HRESULT.
        /// </summary>
        [ComImport]
        [SuppressUnmanagedCodeSecurity]
        [Guid("0000000B-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStorage
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            IStream CreateStream([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, [In, MarshalAs(UnmanagedType.U4)] uint grfMode, [In, MarshalAs(UnmanagedType.U4)] uint reserved1, [In, MarshalAs(UnmanagedType.U4)] uint reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            IStream OpenStream([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, IntPtr reserved1, [In, MarshalAs(UnmanagedType.U4)] uint grfMode, [In, MarshalAs(UnmanagedType.U4)] uint reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            IStorage CreateStorage([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, [In, MarshalAs(UnmanagedType.U4)] uint grfMode, [In, MarshalAs(UnmanagedType.U4)] uint reserved1, [In, MarshalAs(UnmanagedType.U4)] uint reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            IStorage OpenStorage([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, IntPtr pstgPriority, [In, MarshalAs(UnmanagedType.U4)] uint grfMode, IntPtr snbExclude, [In, MarshalAs(UnmanagedType.U4)] uint reserved);

            void CopyTo([In, MarshalAs(UnmanagedType.U4)] uint ciidExclude, [In, MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, IntPtr snbExclude, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest);

            void MoveElementTo([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest, [In, MarshalAs(UnmanagedType.BStr)] string pwcsNewName, [In, MarshalAs(UnmanagedType.U4)] uint grfFlags);

            void Commit([In, MarshalAs(UnmanagedType.U4)] uint grfCommitFlags);

            void Revert();

            [return: MarshalAs(UnmanagedType.Interface)]
            IEnumSTATSTG EnumElements([In, MarshalAs(UnmanagedType.U4)] uint reserved1, IntPtr reserved2, [In, MarshalAs(UnmanagedType.U4)] uint reserved3);

            void DestroyElement([In, MarshalAs(UnmanagedType.BStr)] string pwcsName);

            void RenameElement([In, MarshalAs(UnmanagedType.BStr)] string pwcsOldName, [In, MarshalAs(UnmanagedType.BStr)] string pwcsNewName);

            void SetElementTimes([In, MarshalAs(UnmanagedType.BStr)] string pwcsName, [In] System.Runtime.InteropServices.ComTypes.FILETIME pctime, [In] System.Runtime.InteropServices.ComTypes.FILETIME patime, [In] System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

            void SetClass([In] ref Guid clsid);

            void SetStateBits([In, MarshalAs(UnmanagedType.U4)] uint grfStateBits, [In, MarshalAs(UnmanagedType.U4)] uint grfMask);

            void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pStatStg, [In, MarshalAs(UnmanagedType.U4)] uint grfStatFlag);
        }

        #region Overriden Class Methods

        public override string Name
        {
            get
            {
                return ExtensionName;
            }
        }

        /// <summary>
        /// Intentionally empty; all setup happens lazily in the State getter and setter.
        /// </summary>
        public override void Startup()
        {
        }

        public override void Shutdown()
        {
        }

        #endregion

        #region IExtensionConfig Members

        public string Description
        {
            get
            {
                var description = "Description.";
                var executingAssembly = Assembly.GetExecutingAssembly();
                var assemblyName = executingAssembly.GetName();
                var assemblyVersion = assemblyName.Version;

                description = description + "\r\nVersion "
                    + assemblyVersion.Major
                    + "."
                    + assemblyVersion.Minor
                    + SoldeVik.Common.Properties.Resources.TextResource34
                    + "\r\nVersion "
                    + assemblyVersion.Build
                    + SoldeVik.Common.Properties.Resources.TextResource35
                    + SoldeVik.Common.Properties.Resources.TextResource33
                    + SoldeVik.Common.Properties.Resources.TextResource36;

                return description;
            }
        }

        public string ProductName
        {
            get
            {
                return "Description.";
            }
        }

        public esriExtensionState State
        {
            get
            {
                // One-time setup on first read: restore the saved toolbox when the TimesLoaded
                // setting is nonzero, then save state and reset TimesLoaded to 0 only if the save
                // succeeded.
                if(!isStateInitialized)
                {
                    if(ConfigurationManager.GetInt32ConfigPropertyValue(
                        ConfigurationType.General, string.Empty, "TimesLoaded", 0) != 0)
                    {
                        AddSavedToolbox();
                    }
                    if(SaveToolboxState())
                    {
                        ConfigurationManager.SetInt32ConfigPropertyValue(ConfigurationType.General,
                            string.Empty, "TimesLoaded", 0);
                    }
                    isStateInitialized = true;
                }
                return extensionState;
            }
            set
            {
                // The value is stored before the switch, so states other than enabled or disabled
                // are recorded but leave the update checker untouched.
                extensionState = value;
                switch(extensionState)
                {
                    case esriExtensionState.esriESEnabled:
                        // Reuses an existing checker so repeated enabling keeps any cached
                        // manifest.
                        if(updateChecker == null)
                        {
                            updateChecker = new global::IxdaVan.UpdateChecker();
                        }
                        SendTelemetry();
                        break;
                    case esriExtensionState.esriESDisabled:
                        updateChecker = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Called through the IUpdateChecker interface; the COM object creation here is not wrapped
        /// in try/catch, so creation failures propagate to the caller.
        /// </summary>
        public void CheckUpdateInfo()
        {
            IStatisticsSender statisticsSender;

            // With a cached manifest, the manifest is refreshed and the user is notified; without
            // one, only an asynchronous check is started, so a later call finds the cached result.
            if(updateChecker != null && updateChecker.HasCachedManifest)
            {
                if(updateChecker.RefreshManifest())
                {
                    if(updateChecker.IsUpdateAvailable())
                    {
                        var updateNotifier = (IUpdateNotifier)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(("ASGASDGD"))));
                        if(updateNotifier != null)
                        {
                            var notificationResult = updateNotifier.Notify(updateChecker.CurrentVersion.ToString(), updateChecker.LatestVersion.ToString(),
                                updateChecker.ReleaseNotes, updateChecker.DownloadUrl);
                            if (notificationResult.HasFlag(
                                UpdateNotificationResult.DisableSpecificVersion))
                            {
                                // Records the latest version when the user asks to disable
                                // notifications for that specific version.
                                updateChecker.StoreVersion(updateChecker.LatestVersion);
                            }
                        }
                    }
                }
                // The cache is cleared whether or not the refresh or notification succeeded, so
                // each cached manifest is used by one call only.
                updateChecker.ClearCache();
            }
            else if(updateChecker != null)
            {
                updateChecker.CheckForUpdateAsync();
            }
            // Statistics are sent on every call while enabled, independent of the update branch.
            if(extensionState == esriExtensionState.esriESEnabled)
            {
                statisticsSender = (IStatisticsSender)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("dfgsfgdfgs")));
                if(statisticsSender != null)
                {
                    statisticsSender.Invoke();
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens the saved toolbox file and adds it to ArcToolbox unless a matching tool is already
        /// registered; any early return leaves ArcToolbox unchanged.
        /// </summary>
        private void AddSavedToolbox()
        {
            var application = Application;
            if (application == null)
                return;
            var workspaceFactory = global::SoldeVik.Utils.AL.WorkspaceExtensions.GetToolBoxWorkspaceFactory();
            var toolboxesPath = GetSavedToolboxesPath();
            var toolboxWorkspace = (IToolboxWorkspace)workspaceFactory.OpenFromFile(toolboxesPath, 0);
            IGPToolbox toolbox;
            try
            {
                toolbox = toolboxWorkspace.OpenToolbox(ToolboxName);
            }
            catch
            {
                // A missing or unreadable toolbox is treated as nothing to restore.
                return;
            }
            var toolboxExtension = Application.FindExtensionByName("ESRI Geoprocessing UI Extension") as IArcToolboxExtension;
            if (toolboxExtension == null)
                return;
            var arcToolbox = toolboxExtension.ArcToolbox;
            var tools = toolbox.Tools;
            // The first enumerated tool is skipped; the second tool's name is used to detect
            // whether the toolbox is already loaded.
            tools.Next();
            var toolName = tools.Next().Name;
            var toolboxAlias = toolbox.Alias;
            // Tools are looked up as "name~alias" when the toolbox has an alias, e.g. tool "Clip"
            // in toolbox with alias "sv" becomes "Clip~sv".
            if (!string.IsNullOrEmpty(toolboxAlias))
                toolName = toolName + "~" + toolboxAlias;
            IGPTool existingTool = null;
            try
            {
                // A lookup exception is treated the same as the tool not being found.
                existingTool = arcToolbox.GetToolbyNameString(toolName);
            }
            catch
            {
            }
            IGPToolbox existingToolbox = null;
            if (existingTool != null)
            {
                existingToolbox = existingTool.Toolbox;
                // A found tool without a parent toolbox stops the method without adding anything.
                if (existingToolbox == null)
                    return;
            }
            // Only reached with a null toolbox when the tool lookup found nothing, so an already
            // loaded toolbox is not added twice.
            if (existingToolbox == null)
                arcToolbox.AddToolbox(toolbox);
        }

        string GetSavedToolboxesPath()
        {
            return Path.Combine(ConfigurationManager.APP_DIRECTORY, "savedToolboxes.tbx");
        }

        /// <summary>
        /// Appends the ArcGIS minor version directly to the roaming application-data folder path
        /// with no separator, e.g. folder P and minor 5 give "P5". On an exception it returns
        /// whatever was assigned so far: empty, or the folder without the suffix.
        /// </summary>
        string GetStoragePath()
        {
            var storagePath = "";
            try
            {
                storagePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var arcGisVersion = ArcGisUtils.ArcGisVersion;
                int minorVersion;
                minorVersion = arcGisVersion.Minor;
                storagePath += minorVersion;
            }
            catch
            {
            }
            return storagePath;
        }

        /// <summary>
        /// Returns true only after the state stream is written and the storage is committed; every
        /// failure, including exceptions, yields false.
        /// </summary>
        bool SaveToolboxState()
        {
            var saved = false;
            try
            {
                var storagePath = GetStoragePath();
                // The loop runs at most once and acts as a breakable block; an empty storage path
                // skips it and returns false.
                while(!string.IsNullOrEmpty(storagePath))
                {
                    IStorage storage;
                    // CREATE overwrites any existing file at the path, and TRANSACTED means
                    // nothing reaches disk until Commit is called.
                    StgCreateDocfile(storagePath, STGM.CREATE | STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.TRANSACTED, 0,
                        out storage);

                    if(storage == null)
                    {
                        saved = false;
                        break;
                    }
                    // Stream elements inside a transacted storage must be opened in exclusive
                    // mode, hence SHARE_EXCLUSIVE here.
                    IStream stream = storage.CreateStream("lastSavedTime",
                        (uint)(STGM.CREATE | STGM.READWRITE | STGM.SHARE_EXCLUSIVE),
                        0, 0);
                    if(stream == null)
                    {
                        saved = false;
                        break;
                    }

                    IArcToolboxExtension toolboxExtension = Application.FindExtensionByName("ESRI Geoprocessing UI Extension") as IArcToolboxExtension;
                    if(toolboxExtension == null)
                    {
                        saved = false;
                        break;
                    }
                    ((IPersistStream)toolboxExtension).Save(stream, 1);
                    // Without this commit the transacted writes are discarded when the storage is
                    // released.
                    storage.Commit(0);
                    saved = true;
                    break;
                }
            }
            catch(System.Exception)
            {
                saved = false;
            }
            return saved;
        }
        /// <summary>
        /// Swallows all exceptions so that enabling the extension in the State setter never fails
        /// because of telemetry.
        /// </summary>
        void SendTelemetry()
        {
            try
            {
                ITelemetrySender telemetrySender = (ITelemetrySender)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("dsfsdf")));
                if (telemetrySender != null)
                {
                    telemetrySender.Invoke();
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
