/*
 * Builds display strings for geodatabase workspaces and their names: a plain path, a quoted
 * connection string, a TOC-style "connection.user" label, or a path whose remote-connection folder
 * is replaced by the catalog's localized connection-folder name. Each builder starts from PathName
 * and falls back to connection properties when the path is missing or the workspace is remote.
 * Remote paths go through ConnectionUtils, which matches them against connection folders read from
 * the ArcCatalog tree. The catalog comes from the running Gx application when possible, otherwise
 * from a new instance. The localized prefix is cached once found; the remote connection sequences
 * are stored in static fields when ConnectionUtils is initialized.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Core.Utilities
{
    /// <summary>
    /// Class containing methods related to workspaces, datasets, folders and layers
    /// </summary>
    public static class WorkspaceUtils
    {
        /// <summary>
        /// Stays null until a remote-database folder is found in the catalog, so every call before
        /// that retries the lookup.
        /// </summary>
        private static string _localizedConnectionPrefix;

        public static string GetLocalizedConnectionPrefix()
        {
            // A failed lookup leaves the cache null and returns null, and the caller receives that
            // null.
            if (_localizedConnectionPrefix == null)
            {
                try
                {
                    var _catalog = GetCatalog();
                    // Takes the display name of the first remote-database folder among the catalog
                    // root's children as the prefix for abbreviated remote paths.
                    var dataConnections = ((IGxObjectContainer)_catalog).Children.AsEnumerable().OfType<IGxRemoteDatabaseFolder>().FirstOrDefault() as IGxObject;
                    if (dataConnections != null)
                    {
                        _localizedConnectionPrefix = dataConnections.Name;
                    }
                }
                catch (Exception)
                {
                }
            }

            return _localizedConnectionPrefix;
        }

        public static string ToStringUsingConnectionString(this IWorkspace workspace)
        {
            if (workspace == null) return string.Empty;
            // Uses the workspace's FullName cast to IWorkspaceName; returns empty when the
            // workspace is null or its FullName is not a workspace name.
            return ((IDataset)workspace).FullName as IWorkspaceName != null ? ToStringUsingConnectionString(((IDataset)workspace).FullName as IWorkspaceName) : string.Empty;
        }

        public static string ToStringUsingConnectionString(this IWorkspaceName workspaceName)
        {
            if (workspaceName == null)
            {
                return string.Empty;
            }

            IPropertySet connectionProperty = null;
            try
            {
                connectionProperty = workspaceName.ConnectionProperties;
            }
            catch (Exception) { }

            // The connection string is used when there is more than one connection property or no
            // PathName; otherwise the file path already identifies the workspace.
            if ((connectionProperty != null && connectionProperty.Count > 1) || string.IsNullOrEmpty(workspaceName.PathName))
            {
                // An explicit cast, so a name that does not implement IWorkspaceName2 throws
                // InvalidCastException here instead of returning.
                IWorkspaceName2 workspaceName2 = (IWorkspaceName2)workspaceName;
                string connectionString = string.Empty;
                try
                {
                    connectionString = workspaceName2.ConnectionString;
                }
                catch (Exception) { }

                // An empty or unreadable connection string falls through to the PathName return
                // below.
                if (!string.IsNullOrEmpty(connectionString))
                {
                    connectionString = "'" + connectionString + "'";
                    // Wraps the string in single quotes, then removes everything from the first
                    // "at" that follows a word character, spaces allowed on both sides, to the
                    // end, ignoring case; for example 'user at host' becomes 'user.
                    return Regex.Replace(connectionString, "(?<=\\w) *at *.+", string.Empty, RegexOptions.IgnoreCase);
                }
            }
            else
            {
                return workspaceName.PathName;
            }

            return workspaceName.PathName;
        }

        /// <remarks>
        /// A string identifying the workspace.
        /// </remarks>
        public static string GetPathName(this IWorkspaceName workspaceName)
        {
            if (workspaceName == null)
                throw new ArgumentNullException("workspaceName");

            // Unlike the ToString helpers, a null name throws, and a whitespace-only path is
            // treated as missing.
            string pathName = workspaceName.PathName;
            if (string.IsNullOrWhiteSpace(pathName))
            {
                pathName = ToStringUsingConnectionString(workspaceName);
            }

            return pathName;
        }

        public static string ToStringLikeFolder(this IWorkspace workspace)
        {
            if (workspace == null) return string.Empty;
            return ((IDataset)workspace).FullName as IWorkspaceName != null ? ToStringLikeFolder(((IDataset)workspace).FullName as IWorkspaceName) : string.Empty;
        }

        public static string ToStringLikeFolder(this IWorkspaceName workspaceName)
        {
            if (workspaceName == null)
            {
                return string.Empty;
            }

            // Order of fallbacks: PathName, then the connection string, then the "ScratchMemory"
            // label for in-memory workspaces; remote databases with a PathName are abbreviated
            // instead.
            string workspaceString = workspaceName.PathName;
            if (string.IsNullOrEmpty(workspaceString))
            {
                workspaceString = ToStringUsingConnectionString(workspaceName);

                if (string.IsNullOrEmpty(workspaceString))
                {
                    if (TableUtils.IsWorkspaceTypeEqual(workspaceName, typeof(InMemoryWorkspaceFactoryClass).GUID))
                    {
                        workspaceString = "ScratchMemory";
                    }
                }

                // Returns empty when none of the fallbacks produced text.
                return workspaceString;
            }

            if (workspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                return ConnectionUtils.AbbreviateRemotePathName(workspaceString, workspaceName);
            }

            return workspaceString;
        }

        /// <returns>Database (Connection Name) for RemoteDatabase simerlar to how they appear in the toc</returns>
        public static string ToStringLikeInTOC(this IWorkspace workspace)
        {
            if (workspace == null) throw new ArgumentNullException("workspace");
            // The FullName cast may yield null, which the overload below rejects with
            // ArgumentNullException.
            return ToStringLikeInTOC(((IDataset)workspace).FullName as IWorkspaceName);
        }

        public static string ToStringLikeInTOC(this IWorkspaceName workspaceName)
        {
            if (workspaceName == null) throw new ArgumentNullException("workspaceName");

            try
            {
                // Connection properties are used when there is more than one, or when there is no
                // PathName. Any exception while reading them falls back to PathName.
                IPropertySet connectionProperties = workspaceName.GetConnectionProperties();
                if (connectionProperties != null && (connectionProperties.Count > 1 || string.IsNullOrEmpty(workspaceName.PathName)))
                {
                    // Label source in order: CONNECTION_NAME, then DATABASE, then CONNECTION_TIME
                    // formatted in the current culture.
                    string connectionName = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "CONNECTION_NAME");
                    if (string.IsNullOrEmpty(connectionName))
                    {
                        connectionName = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "DATABASE");
                    }
                    if (string.IsNullOrEmpty(connectionName))
                    {
                        var time = WorkspaceConnectionProperty.GetProperty(connectionProperties, "CONNECTION_TIME");
                        if (time != null)
                        {
                            connectionName = ((DateTime)time).ToString(CultureInfo.CurrentCulture);
                        }
                    }

                    if (!string.IsNullOrEmpty(connectionName))
                    {
                        string userName = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "USER");
                        if (string.IsNullOrEmpty(userName))
                        {
                            // Without a USER property the lowercased machine name stands in, so
                            // DATABASE "gis" with no user gives "gis.<machinename>".
                            userName = System.Environment.MachineName.ToLowerInvariant();
                        }
                        return string.Format("{0}.{1}", connectionName, userName);
                    }
                }
            }
            catch (Exception) { }

            return workspaceName.PathName;
        }

        private static IGxCatalog GetCatalog()
        {
            try
            {
                // Falls back to a new catalog when the application is not a Gx application, has no
                // catalog, or the access throws.
                var application = ArcGisUtils.Application as IGxApplication;
                if (application != null)
                {
                    var catalog = application.Catalog;
                    if (catalog == null)
                        return GetCatalogFresh();
                    else
                        return catalog;
                }
            }
            catch
            {
            }
            return GetCatalogFresh();
        }
        private static IGxCatalog GetCatalogFresh()
        {
            // Creates a catalog COM object from a fixed class id; this path has no exception
            // handling, so a failure propagates to the caller.
            return (IGxCatalog)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("DE86E6EB-A168-4333-89C2-10AD5C8F0113")));
        }

        public static class ConnectionUtils
        {
            /// <summary>
            /// Built once by the static initializer; every later read returns the same sequence
            /// object.
            /// </summary>
            private static readonly IEnumerable<IWorkspaceName> _RemoteWorkspaceNames = CreateRemoteWorkspaceNames();

            /// <returns>IWorkspaceNames of currently available RemoteDatabase connections.</returns>
            public static IEnumerable<IWorkspaceName> RemoteWorkspaceNames
            {
                get { return _RemoteWorkspaceNames; }
            }

            /// <summary>
            /// Derived from RemoteWorkspaceNames; the order of the field initializers matters,
            /// because this initializer reads that property.
            /// </summary>
            private static readonly IEnumerable<string> _RemoteDatabaseFoldersPaths = CreateRemoteDatabaseFoldersPaths();
            /// <returns>Directory paths of all open RemoteDatabase connections.</returns>
            public static IEnumerable<string> RemoteDatabaseFoldersPaths
            {
                get { return _RemoteDatabaseFoldersPaths; }
            }

            /// <returns>All FolderConnection Directory paths in the Catalog Tree.</returns>
            public static IEnumerable<string> FolderConnectionsPaths
            {
                get
                {
                    // Unlike the two remote lists, this list is rebuilt from the catalog on every
                    // read.
                    return CreateFolderConnectionsPaths();
                }
            }

            /// <summary>
            /// AbbreviateRemotePath takes:
            /// Database connections on SDE connection files will be represented with a path name in the form: &lt;connectionFile&gt;/&lt;database.user&gt;/&lt;geodatabase.sde&gt; 
            /// </summary>
            /// <returns>
            /// if remote database returns abbreviated path on the form: "Database Connections/RemoteDatabase.user.database.user/database/sde.
            /// otherwise returns the path unchanged
            /// </returns>
            public static string AbbreviateRemotePathName(string pathName, IWorkspaceName workspaceName = null)
            {
                if (string.IsNullOrEmpty(pathName))
                {
                    return string.Empty;
                }
                // If no prefix was found, the helper below throws ArgumentException, and the
                // exception reaches this method's caller.
                string localizedConnectionPrefix = GetLocalizedConnectionPrefix();
                string abbreviated = AbbreviateRemotePathName(pathName, RemoteDatabaseFoldersPaths, localizedConnectionPrefix);

                if (!string.IsNullOrEmpty(abbreviated))
                {
                    return abbreviated;
                }

                // Second attempt: looks for a catalog connection with the same USER, SERVER and
                // VERSION as the given name and moves the path onto that connection's file.
                if (workspaceName != null)
                {
                    IWorkspaceName rName = AbbreviateRemotePathName(workspaceName);
                    if (rName != null && !string.IsNullOrEmpty(rName.PathName))
                    {
                        // Replaces the workspace's own path prefix with the matched connection's
                        // path. For example, name path "A\x.sde", full path "A\x.sde\fc", match
                        // "B\y.sde" gives "B\y.sde\fc". A pathName shorter than
                        // workspaceName.PathName makes Substring throw.
                        pathName = rName.PathName + pathName.Substring(workspaceName.PathName.Length);
                        abbreviated = AbbreviateRemotePathName(pathName, RemoteDatabaseFoldersPaths, localizedConnectionPrefix);
                        if (!string.IsNullOrEmpty(abbreviated))
                        {
                            return abbreviated;
                        }
                    }
                }

                // When neither attempt matched, this returns the rebuilt path if one was made,
                // otherwise the original.
                return pathName;
            }


            private static string AbbreviateRemotePathName(
                string remotePath, IEnumerable<string> remoteDatabaseFolders, string localizedConnectionPrefix)
            {
                if (string.IsNullOrWhiteSpace(remotePath))
                {
                    return null;
                }
                if (remoteDatabaseFolders == null)
                {
                    throw new ArgumentNullException("remoteDatabaseFolders");
                }
                if (string.IsNullOrWhiteSpace(localizedConnectionPrefix))
                {
                    throw new ArgumentException(localizedConnectionPrefix + " cannot be empty", "localizedConnectionPrefix");
                }

                // Takes the first folder that is a case-insensitive prefix of the path. The
                // comparison is on the plain string, without checking path-separator boundaries.
                string connectionDirectory = remoteDatabaseFolders.Where(
                    path => remotePath.StartsWith(path, StringComparison.OrdinalIgnoreCase)
                    ).FirstOrDefault();

                if (string.IsNullOrWhiteSpace(connectionDirectory))
                {
                    // NOT A REMOTE PATH
                    return null;
                }

                // Only the matched folder is replaced. Folder "C:\Conn", path "C:\Conn\a.sde\fc"
                // and prefix "P" give "P\a.sde\fc".
                return localizedConnectionPrefix + remotePath.Substring(connectionDirectory.Length);
            }

            /// <remarks>
            /// A SDE workspace always takes the form:
            /// &lt;root&gt;\&lt;owner&gt;.sde
            /// </remarks>
            private static IWorkspaceName AbbreviateRemotePathName(IWorkspaceName workspaceName)
            {
                if (workspaceName == null) throw new ArgumentNullException("workspaceName");

                IPropertySet connectionProperties = workspaceName.GetConnectionProperties();
                if (connectionProperties == null)
                {
                    return null;
                }
                // These three properties form the match key. A property missing on both sides is
                // treated as equal, because string.Equals considers two nulls equal.
                string user = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "USER");
                string server = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "SERVER");
                string version = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "VERSION");

                // Returns the first catalog connection whose key matches, or null if none does.
                IWorkspaceName namedRemoteDatabase = RemoteWorkspaceNames.FirstOrDefault(name => PropertyMatches(name, user, server, version));
                return namedRemoteDatabase;
            }

            /// <summary>
            /// Matches some common connection properties of the workspace name, ignoring case
            /// </summary>
            private static bool PropertyMatches(IWorkspaceName workspaceName, string user, string server, string version)
            {
                // A candidate with no connection properties never matches.
                IPropertySet connectionProperties = workspaceName.GetConnectionProperties();
                if (connectionProperties == null)
                {
                    return false;
                }

                string user2 = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "USER");
                string server2 = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "SERVER");
                string version2 = (string)WorkspaceConnectionProperty.GetProperty(connectionProperties, "VERSION");

                return
                    string.Equals(user, user2, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(server, server2, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(version, version2, StringComparison.OrdinalIgnoreCase);
            }

            private static IEnumerable<IWorkspaceName> CreateRemoteWorkspaceNames()
            {
                var _catalog = GetCatalog();

                IEnumGxObject rootChildren = ((IGxObjectContainer)_catalog).Children;
                if (rootChildren == null)
                {
                    return Enumerable.Empty<IWorkspaceName>();
                }

                // Keeps only valid root children that are remote-database folders and can be read
                // as containers.
                IEnumerable<IGxObjectContainer> connectionFolders = rootChildren.AsEnumerable().Where(
                    child => child.IsValid).OfType<IGxRemoteDatabaseFolder>().OfType<IGxObjectContainer>();

                // Flattens each folder's valid children that are both remote connections and
                // databases into their workspace names.
                IEnumerable<IWorkspaceName> workspaceNames = connectionFolders.SelectMany((folder) =>
                    {
                        IEnumGxObject children = folder.Children;
                        if (children == null)
                        {
                            return null;
                        }

                        return children.AsEnumerable().Where(
                            child => child.IsValid).OfType<IGxRemoteConnection>().OfType<IGxDatabase>().Select(
                            database => database.WorkspaceName);
                    });

                if (workspaceNames == null)
                {
                    return Enumerable.Empty<IWorkspaceName>();
                }

                return workspaceNames;
            }

            private static IEnumerable<string> CreateRemoteDatabaseFoldersPaths()
            {
                // the File path of a RemoteDatabase from IGxDatabase is the directory of the WorkspaceName.PathName
                IEnumerable<string> databasePaths = RemoteWorkspaceNames.Select((name) => Path.GetDirectoryName(name.PathName)).Where(
                    (path) => !string.IsNullOrEmpty(path));

                return databasePaths.Distinct();
            }

            private static IEnumerable<string> CreateFolderConnectionsPaths()
            {
                List<string> connectionPaths = new List<string>();
                IGxCatalog _catalog = GetCatalog();

                IEnumerable<IGxFolderConnections> connectionList;
                IEnumGxObject rootChildren = ((IGxObjectContainer)_catalog).Children;
                if (rootChildren == null)
                {
                    connectionList = null;
                }
                else
                {
                    IEnumerable<IGxObject> children = rootChildren.AsEnumerable();
                    connectionList = children.Where(
                        child => child.IsValid).OfType<IGxFolderConnections>();
                }

                if (connectionList == null)
                {
                    connectionList = Enumerable.Empty<IGxFolderConnections>();
                }

                // Each folder-connections node is iterated as a container; a null Children
                // collection contributes nothing because of the ?. and ?? fallback.
                foreach (IGxObjectContainer connectionList1 in connectionList)
                {
                    connectionPaths.AddRange(
                        connectionList1.Children?.AsEnumerable().Where(
                            gxObject => gxObject.IsValid).Select(_catalog.ConstructFullName).Where(
                            path => !string.IsNullOrEmpty(path)) ?? Enumerable.Empty<string>());
                }

                return connectionPaths.Distinct();
            }

        }
    }
}
