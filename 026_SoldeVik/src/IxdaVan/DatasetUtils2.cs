/*
 * Static helpers for data sources, workspaces and layers. GetDisplayPath turns a DataSourceBase's
 * DatasetPath into the text shown to the user: SDE sources get an abbreviated remote name, file
 * sources stored under the GeoRSS connections folder are shown relative to that folder's own name,
 * and every other path is returned as it is. The other helpers compare a workspace factory's class
 * ID with a fixed GUID, test for an in-memory source, and probe a layer's draw phases.
 */
using System;
using System.Globalization;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core.GeoRss;
using static SoldeVik.IxdaVan.Core.Utilities.WorkspaceUtils;
using Path = System.IO.Path;

namespace IxdaVan
{
    internal static class DatasetUtils2
    {
        public static string GetDisplayPath(DataSourceBase pDS)
        {
            if (pDS == null)
                throw new ArgumentNullException("pDS");

            var pPath = pDS.DatasetPath;

            // Handle the situation where this dataset is remote from the local computer
            if (pDS.IsSdeWorkspace)
            {
                // Either cast can give null, and that null is passed on to the abbreviation call
                // unchanged.
                var pDSName = (pDS.Workspace as IDataset)?.FullName as IWorkspaceName;
                return ConnectionUtils.AbbreviateRemotePathName(pPath, pDSName);
            }
            else if (pDS.IsFileWorkspace)
            {
                var ixdaVanConnectionsRoot = GeoRssConnections.GeoRssConnectionsFolderPath;

                // The prefix test ignores case. For example, with root C:\Data\GeoRSS and path
                // C:\Data\GeoRSS\Feeds\News plus the connection extension, the result is
                // GeoRSS\Feeds\News.
                if (pPath.StartsWith(ixdaVanConnectionsRoot, StringComparison.OrdinalIgnoreCase))
                {
                    string connectionsDragResultEmailSupportPath = Path.GetFileName(ixdaVanConnectionsRoot);
                    // Replace removes every occurrence of the extension, not only a trailing one.
                    return (connectionsDragResultEmailSupportPath + pPath.Substring(ixdaVanConnectionsRoot.Length)).Replace(Globals.ConnectionExtension, string.Empty);
                }
            }

            return pPath;
        }

        public static bool IsWorkspaceClass(IWorkspace pWs)
        {
            var wsFact = pWs.WorkspaceFactory;
            if (wsFact == null)
                return false;

            // The class ID is turned into an invariant-culture string and compared with the GUID
            // text, ignoring case.
            return string.Equals(Convert.ToString(wsFact.GetClassID().Value, CultureInfo.InvariantCulture), "{2D3535B2-3B6B-11D3-b623-00c04f79fc38}", StringComparison.InvariantCultureIgnoreCase);
        }

        public static string DefaultPath = ComIdentifiers.ResourceLabels.PrimaryLabel;
        public static bool IsSourceAvailable(DataSourceBase dataSource)
        {
            // A null source gives false rather than throwing.
            return dataSource != null && dataSource.IsInMemoryWorkspace;
        }

        public static bool IsLayerSupported(ILayer pLayer)
        {
            if (pLayer != null)
            {
                try
                {
                    // The result is true only when reading SupportedDrawPhases throws. A null
                    // layer or a successful read gives false.
                    _ = pLayer.SupportedDrawPhases;
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            return false;
        }
    }
}
