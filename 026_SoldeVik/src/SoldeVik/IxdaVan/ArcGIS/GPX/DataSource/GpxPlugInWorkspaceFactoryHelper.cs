/*
 * Exposes a folder of GPX files to ArcGIS as a COM-registered plug-in workspace factory helper.
 * When ArcGIS browses, it calls ContainsWorkspace and GetWorkspaceString with a parent folder and
 * an enumerator of that folder's entries. The helper looks for GPX files there, removes them from
 * the enumerator and gives the folder itself as the workspace string. OpenWorkspace later turns
 * such a folder into a GpxPlugInWorkspaceHelper and keeps one helper per lower-cased path for as
 * long as this factory helper lives.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource
{
    [ComVisible(true)]
    [Guid("08AB8CCB-579D-4E68-BF76-81BE3F681B78")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GPX.DataSource.WorkspaceFactoryHelper")]
    public sealed class GpxPlugInWorkspaceFactoryHelper : IPlugInWorkspaceFactoryHelper, IWorkspaceFactoryFileExtensions
    {

        #region Component Category Registration

        /// <summary>
        /// COM registration calls this to add the class to the plug-in workspace factory helper
        /// component category through the ADF helper, and UnregisterFunction below removes it
        /// again.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(string regKey)
        {
            PlugInWorkspaceFactoryHelpers.Register(regKey);
        }

        [ComUnregisterFunction]
        public static void UnregisterFunction(string regKey)
        {
            PlugInWorkspaceFactoryHelpers.Unregister(regKey);
        }

        #endregion

        /// <summary>
        /// This UID is built from the data source ID, and WorkspaceFactoryTypeID returns it as the
        /// factory's type identifier.
        /// </summary>
        internal static readonly UID PluginUid =
            UIDUtils.MakeUid(GpxPluginDatasourceUtilities.PluginDatasourceID);
        /// <summary>
        /// Opened workspaces are cached under their lower-cased path, so opening the same folder
        /// again, in any letter case, returns the same helper instance.
        /// </summary>
        private readonly IDictionary<string, GpxPlugInWorkspaceHelper> _workspaces =
            new Dictionary<string, GpxPlugInWorkspaceHelper>();

        #region IPlugInWorkspaceFactoryHelper Members

        public bool CanSupportSQL
        {
            // The data source does not accept SQL.
            get { return false; }
        }

        public bool ContainsWorkspace(string parentDirectory, IFileNames fileNames)
        {
            try
            {
                // Without a file list, the answer comes from scanning the folder on disk through
                // IsWorkspace.
                if (fileNames == null) return IsWorkspace(parentDirectory);

                // Path is invalid 
                if (!Directory.Exists(parentDirectory)) return false;

                string fileName;
                // Next returns null once the enumerator is used up; subfolders are skipped, and
                // the first GPX file found is enough to answer true.
                while ((fileName = fileNames.Next()) != null)
                {
                    if (fileNames.IsDirectory()) continue;
                    if (GpxUtils.IsGpx(fileName)) return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any failure, such as an I/O error while enumerating, is logged and reported as
                // "no workspace" instead of reaching ArcGIS.
                Logger.Error(ex);
                return false;
            }
        }

        public string DataSourceName
        {
            get { return "GPX Workspace Factory"; }
        }

        public string GetWorkspaceString(string parentDirectory, IFileNames fileNames)
        {
            try
            {
                if (!Directory.Exists(parentDirectory)) return null;

                // With no file list there is nothing to claim, so an existing folder is accepted
                // as the workspace string without checking its contents.
                if (fileNames == null) return parentDirectory;

                var hasGpx = false;

                string file;
                while ((file = fileNames.Next()) != null)
                {
                    if (fileNames.IsDirectory()) continue;

                    if (!GpxUtils.IsGpx(file)) continue;

                    hasGpx = true;
                    // Each GPX entry is removed from the list to mark it as consumed by this
                    // workspace, and the loop goes on so that every GPX file is removed, not just
                    // the first.
                    fileNames.Remove();
                }

                // The folder becomes the workspace string only when at least one GPX file was
                // claimed; a folder holding only .txt files, for example, yields null.
                return hasGpx ? parentDirectory : null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        public bool IsWorkspace(string wksString)
        {
            try
            {
                if (!Directory.Exists(wksString)) return false;

                // The "*.gpx" pattern narrows the candidates, GpxUtils.IsGpx then checks each one,
                // and a single match is enough.
                return Directory.GetFiles(wksString, "*.gpx").Any(f => GpxUtils.IsGpx(f));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        public IPlugInWorkspaceHelper OpenWorkspace(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;

            // File path does not exist or is not a directory
            if (!Directory.Exists(path)) return null;

            // Does it exist?
            var normalized = path.ToLower();
            // Lower-casing makes the cache ignore letter case, while the new helper itself is
            // built from the path as given.
            if (_workspaces.ContainsKey(normalized)) return _workspaces[normalized];

            var workspaceHelper = new GpxPlugInWorkspaceHelper(path);
            _workspaces.Add(normalized, workspaceHelper);
            return _workspaces[normalized];
        }

        [System.ComponentModel.DefaultValue("050046AA-ADAB-46E3-8DBA-F3D15FD36DBE")]
        public UID WorkspaceFactoryTypeID
        {
            get { return PluginUid; }
        }

        public esriWorkspaceType WorkspaceType
        {
            get { return esriWorkspaceType.esriFileSystemWorkspace; }
        }

        /// <summary>
        /// Only feature classes and feature datasets get a description; every other dataset type
        /// gets null.
        /// </summary>
        public string get_DatasetDescription(esriDatasetType datasetType)
        {
            switch (datasetType)
            {
                case esriDatasetType.esriDTFeatureClass:
                    return "GPX Feature Class";
                case esriDatasetType.esriDTFeatureDataset:
                    return "Pseudo Feature Dataset";
                default:
                    return null;
            }
        }

        public string get_WorkspaceDescription(bool plural)
        {
            return "Pseudo GPX Workspace";
        }

        #endregion

        #region IWorkspaceFactoryFileExtensions Members

        /// <summary>
        /// Both file extension properties report "pgpx".
        /// </summary>
        public string ActivationExtensions
        {
            get { return "pgpx"; }
        }

        public string RelevantExtensions
        {
            get { return "pgpx"; }
        }

        #endregion
    }
}
