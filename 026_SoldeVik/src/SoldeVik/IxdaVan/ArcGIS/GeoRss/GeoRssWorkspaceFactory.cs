/*
 * Plugs GeoRss data into the ArcGIS catalog as a file-system workspace type, and adds a catalog
 * item that creates new GeoRss connections. The factory accepts only the single GeoRss connections
 * folder as a workspace, and only when that folder holds files that GeoRssFeed.IsGeoRss accepts;
 * opening it yields a GeoRssWorkspace over that path. The catalog item must be attached to a
 * parent and a catalog before Invoke runs. Invoke checks the license, requires the parent to be a
 * GeoRssConnectionsFolder, and gives a dialog three steps that create the feed connection,
 * register it with the folder and refresh the catalog view. Usage statistics are tracked around
 * the dialog and released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using MessageBox = System.Windows.MessageBox;
using Resource = BriteTra.Resources.Resource;

namespace SoldeVik.IxdaVan.ArcGIS.GeoRss
{
    /// <summary>
    ///   Summary description for GeoRssWorkspaceFactory.
    /// </summary>
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.DataSource.GeoRssWorkspaceFactory")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7BBEFBB9-FDDA-404C-AF32-C52700D5B262")]
    [ComVisible(true)]
    public sealed class GeoRssWorkspaceFactory : IPlugInWorkspaceFactoryHelper
                                                ,
                                                IWorkspaceFactoryFileExtensions
                                                , IPlugInCreateWorkspace
    {
        #region Component Category Registration

        [ComRegisterFunction]
        public static void RegisterFunction(string regKey)
        {
            // Called during COM registration; the helper registers the factory in the component
            // categories the plug-in workspace framework reads.
            PlugInWorkspaceFactoryHelpers.Register(regKey);
        }

        [ComUnregisterFunction]
        public static void UnregisterFunction(string regKey)
        {
            PlugInWorkspaceFactoryHelpers.Unregister(regKey);
        }

        #endregion

        #region IPlugInWorkspaceFactoryHelper interface implementation

        public bool CanSupportSQL
        {
            get { return false; }
        }

        public bool ContainsWorkspace(string parentDirectory, IFileNames fileNames)
        {
            // Without a file list, the decision falls back to IsWorkspace on the directory itself.
            if (fileNames == null)
            {
                // Determine if the directory contains GeoRss files.
                return IsWorkspace(parentDirectory);
            }
            // The comparison ignores letter case, so a path differing from the connections folder
            // only in case still passes here.
            if (!Directory.Exists(parentDirectory) ||
                string.Compare(parentDirectory, GeoRssConnections.GeoRssConnectionsFolderPath, true) != 0)
            {
                return false;
            }
            string fileName;
            // Next returns null once the list is exhausted. The first non-directory entry that
            // IsGeoRss accepts ends the scan with true, so an empty list or one holding only
            // directories gives false.
            while ((fileName = fileNames.Next()) != null)
            {
                if (!fileNames.IsDirectory())
                {
                    if (GeoRssFeed.IsGeoRss(fileName))
                    {
                        // Found GeoRss file.
                        return true;
                    }
                }
            }
            return false;
        }

        public string DataSourceName
        {
            get { return "GeoRss"; }
        }

        /// <summary>
        ///   This provides the string with which to open a new workspace. This is the folder that contains the GeoRss files.
        /// </summary>
        /// <param name="parentDirectory"> </param>
        /// <param name="fileNames"> </param>
        /// <returns> </returns>
        public string GetWorkspaceString(string parentDirectory, IFileNames fileNames)
        {
            // This comparison is ordinal and case-sensitive, so a path that differs from the
            // connections folder only in letter case yields null.
            if (!Directory.Exists(parentDirectory) ||
                parentDirectory != GeoRssConnections.GeoRssConnectionsFolderPath)
            {
                return null;
            }
            if (fileNames == null)
            {
                // Without a file list, the folder itself is the workspace string.
                return parentDirectory;
            }
            string fileName;
            bool fileFound = false;
            // Each GeoRss file is removed from the list during the scan, while directories and
            // other files stay in it. For example, entries [a.georss, b.txt] leave [b.txt] behind
            // and return the folder path.
            while ((fileName = fileNames.Next()) != null)
            {
                if (fileNames.IsDirectory() || !GeoRssFeed.IsGeoRss(fileName))
                {
                    continue;
                }
                fileFound = true;
                fileNames.Remove();
            }
            // If no entry qualified, null tells the caller that no workspace was found here.
            if (!fileFound)
            {
                return null;
            }
            return parentDirectory;
        }

        public bool IsWorkspace(string wksString)
        {
            // Only an exact, case-sensitive match of the connections folder path can be a
            // workspace. It counts as one only if at least one file directly inside it passes
            // IsGeoRss; subfolders are not searched.
            if (wksString == GeoRssConnections.GeoRssConnectionsFolderPath)
            {
                string[] files = Directory.GetFiles(wksString);
                return files.Any(fp => GeoRssFeed.IsGeoRss(fp));
            }
            return false;
        }

        /// <summary>
        ///   This returns the address of a GeoRssWorkspace object that has been opened using the wksString.
        /// </summary>
        /// <param name="wksString"> The path where file based data store is located. </param>
        /// <returns> IPlugInWorkspaceHelper </returns>
        public IPlugInWorkspaceHelper OpenWorkspace(string wksString)
        {
            // A missing directory yields null instead of a workspace. No check is made here that
            // the path is the connections folder.
            if (!Directory.Exists(wksString))
            {
                return null;
            }
            return new GeoRssWorkspace(wksString);
        }

        [DefaultValue("D968D9F6-B04B-48BB-8D25-8E86B28ED49F")]
        public UID WorkspaceFactoryTypeID
        {
            get
            {
                // A new UID object carrying a fixed class identifier is built on every read.
                var result = new UIDClass { Value = "{A902C56D-1C1C-4FD5-8224-30AAED013234}" };
                return result;
            }
        }

        public esriWorkspaceType WorkspaceType
        {
            get { return esriWorkspaceType.esriFileSystemWorkspace; }
        }

        public string get_DatasetDescription(esriDatasetType DatasetType)
        {
            // Only feature datasets and feature classes get a description; every other dataset
            // type yields null.
            switch (DatasetType)
            {
                case esriDatasetType.esriDTFeatureDataset:
                    return "GeoRss Table";

                    case esriDatasetType.esriDTFeatureClass:
                    return "GeoRss Features";

                default:
                    return null;
            }
        }

        public string get_WorkspaceDescription(bool plural)
        {
            // The plural flag is ignored, so the singular and plural descriptions are the same.
            return "GeoRss Workspace";
        }

        #endregion

        #region IWorkspaceFactoryFileExtensions interface implementation

        /// <summary>
        ///   Returns the file extension of a GeoRss connection file.
        /// </summary>
        public string ActivationExtensions => ".georss";

        /// <summary>
        ///   Returns the file extension of a GeoRss connection file.
        /// </summary>
        public string RelevantExtensions => ".georss";

        #endregion

        #region IPlugInCreateWorkspace interface implementation

        public void CreateWorkspace(string workspaceString)
        {
            // Creates an empty file at the workspace string, cutting an existing file to zero
            // length. The returned stream is disposed at once so no handle stays open.
            File.Create(workspaceString).Dispose();
        }

        public string MakeWorkspaceString(string parentDirectory, string file, IPropertySet ConnectionProperties)
        {
            // The connection properties are ignored and the string is just the file joined to the
            // parent folder. For example, "C:\data" and "feeds.georss" give
            // "C:\data\feeds.georss".
            return Path.Combine(parentDirectory, file);
        }

        #endregion
    }

    /// <summary>
    /// A catalog item that sorts to the top of its folder and launches the new-connection dialog
    /// when invoked. Its only state is its icons plus the parent and catalog passed to Attach.
    /// </summary>
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.GxObjects.AddNewGeoRssConnection")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("720B6542-7356-41E1-93DB-F987FA8543E6")]
    [ComVisible(true)]
    public sealed class AddNewGeoRssConnection
        : IGxObject
        , IGxObjectUI
        , IGxObjectSortAlwaysOnTop
        , IGxObjectWizard
        , IGxBasicObject
    {
        #region Instance variables

        /// <summary>
        /// Set by Attach and cleared by Detach; IsValid and FullName depend on these fields.
        /// </summary>
        private IGxObject parent;
        private IGxCatalog catalog;
        /// <summary>
        /// Holds four image handles: small, small selected, large and large selected. The
        /// constructor uses one bitmap for both small images and another for both large ones.
        /// </summary>
        private global::IxdaVan.BitmapHandles icon;

        #endregion

        public AddNewGeoRssConnection()
        {
            icon = new global::IxdaVan.BitmapHandles(
                BriteTra.Properties.Resources.Bitmap01, 
                BriteTra.Properties.Resources.Bitmap01, 
                BriteTra.Properties.Resources.Bitmap02, 
                BriteTra.Properties.Resources.Bitmap02);
        }

        #region IGxObject interface implementation

        public string BaseName
        {
            get
            {
                return Resource.AddNewGeoRssConnection_Name;
            }
        }

        public string Name
        {
            get
            {
                return Resource.AddNewGeoRssConnection_Name;
            }
        }

        public string FullName
        {
            get
            {
                // Empty until the item is attached; after that, it is the parent's full name
                // joined with the display name.
                return parent == null ? string.Empty : Path.Combine(parent.FullName, Name);
            }
        }

        public string Category
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsValid
        {
            get
            {
                // True only between Attach and Detach, while both the parent and the catalog are
                // set.
                return parent != null && catalog != null;
            }
        }

        public void Attach(IGxObject Parent, IGxCatalog pCatalog)
        {
            parent = Parent;
            catalog = pCatalog;
        }

        public void Detach()
        {
            parent = null;
            catalog = null;
        }

        /// <summary>
        /// Left empty because the item has no data of its own to reload.
        /// </summary>
        public void Refresh()
        {
        }

        #endregion

        #region IGxBasicObject Implementation

        public IGxObject Parent
        {
            get
            {
                return parent;
            }
        }

        public IName InternalObjectName
        {
            get
            {
                // The item wraps no underlying data object, so there is no name to return.
                return null;
            }
        }

        #endregion

        #region IGxObjectUI interface implementation

        public UID ClassID
        {
            get
            {
                // Built from this class's own COM Guid attribute in braced form, with subtype 0.
                return new UIDClass
                {
                    Value = GetType().GUID.ToString("B"),
                    SubType = 0
                };
            }
        }

        public int SmallImage
        {
            get
            {
                return icon.FirstHandle;
            }
        }

        public int SmallSelectedImage
        {
            get
            {
                return icon.SecondHandle;
            }
        }

        public int LargeImage
        {
            get
            {
                return icon.ThirdHandle;
            }
        }

        public int LargeSelectedImage
        {
            get
            {
                return icon.FourthHandle;
            }
        }

        /// <summary>
        /// Neither a context menu nor a new menu is offered for this item.
        /// </summary>
        public UID ContextMenu
        {
            get
            {
                return null;
            }
        }

        public UID NewMenu
        {
            get
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// hParentWnd is the native window handle that becomes the owner of the dialog.
        /// </summary>
        public void Invoke(int hParentWnd)
        {
            // Usage and the click count are recorded before any check, so a click counts even when
            // the license or parent check ends the call.
            global::IxdaVan.UsageCounter.TryRecord(global::IxdaVan.StringLookup.Decrypt("", 60060));
            global::IxdaVan.StatisticsRegistry.IncrementValue("GeoRss Workspace", Statistics.StatisticsPropertyType.AddGeoRssConnectionClick, 1);
            try
            {
                //Test license.
                if (!Common.Licensing.License.TimeLimitedLicense.Check(false, false))
                {
                    return;
                }

                // Copied into a local so the refresh step's lambda captures the catalog as it is
                // now, not the field that Detach would clear.
                var gxCatalog = catalog;

                //Parent must be a geoRss connections folder.
                var georssFolder = Parent as GeoRssConnectionsFolder;
                // Without a GeoRss connections folder as parent, the connection has nowhere to be
                // added, so the call ends silently.
                if (georssFolder == null)
                {
                    return;
                }

                // Each step pairs a labelled action with an undo that works by connection name.
                // The second step both adds the connection to the shared connections list and
                // notifies the folder. The last step only refreshes the folder in the catalog, is
                // marked uncancelable and has no undo.
                var steps = new ConnectionPropertiesDialog.ExecutionStep[]
                                {
                                    new ConnectionPropertiesDialog.ExecutionStep()
                                        {
                                            Name = Resource.GeoRss_LoadingData,
                                            MainAction = (connection) => GeoRssFeed.CreateConnections(new[] { connection }),
                                            RollbackAction = (connection) => GeoRssFeed.DeleteConnection(connection.Name),
                                        },
                                    new ConnectionPropertiesDialog.ExecutionStep()
                                        {
                                            Name = Resource.GeoRss_CreatingConnection,
                                            MainAction = (connection) =>
                                                            {
                                                                GeoRssConnections.Instance.AddConnection(connection);
                                                                georssFolder.ConnectionAdded(connection.Name);
                                                            },
                                            RollbackAction = (connection) =>
                                                            {
                                                                GeoRssConnections.Instance.DeleteConnection(connection.Name);
                                                                georssFolder.ConnectionDeleted(connection.Name);
                                                            }
                                        },
                                    new ConnectionPropertiesDialog.ExecutionStep()
                                        {
                                            IsUncancelable = true,
                                            MainAction = (a) => gxCatalog.ObjectRefreshed(georssFolder),
                                        }
                                };

                // Starts tracking open time just before the dialog is built and shown.
                global::IxdaVan.StatisticsRegistry.StartTracking("GeoRss Workspace", Statistics.StatisticsPropertyType.OpenTime);

                //Show connection properties dialog to collect required connection property values.
                var viewModel = new GeoRssConnectionPropertiesViewModel(null);

                var dialog = new ConnectionPropertiesDialog(steps)
                                        {
                                            DataContext = viewModel,
                                        };

                // Setting the native owner keeps the WPF dialog modal over the calling window.
                new System.Windows.Interop.WindowInteropHelper(dialog).Owner = new IntPtr(hParentWnd);
                bool? dialogResult = dialog.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true counts, so
                // cancelling or closing the dialog records nothing further.
                if (dialogResult == true)
                {
                    // The format is stored only when the view model has a loaded feed whose format
                    // is not null.
                    var format = viewModel.Feed?.Format;
                    if (format != null)
                    {
                        global::IxdaVan.StatisticsRegistry.SetValue("GeoRss Workspace", Statistics.StatisticsPropertyType.GeoRssFeedFormat, format);
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns and any exception,
                // releasing the tracked statistics properties.
                global::IxdaVan.StatisticsRegistry.ReleaseProperties("GeoRss Workspace", false, new Statistics.StatisticsPropertyType[0]);
            }
        }
    }
}
