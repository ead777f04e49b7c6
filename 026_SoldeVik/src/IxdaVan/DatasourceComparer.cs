/*
 * Ranks candidate data sources by how closely they resemble one earlier data source, so that
 * sorting a list with this comparer puts the likeliest replacement first. The constructor takes a
 * snapshot of the earlier source's workspace type, parent folder, browse name and factory ProgID,
 * plus a dataset name from the caller, and the properties let callers overwrite any of these.
 * Before each comparison, Compare stores in instance fields which of two folders to test first,
 * based on the tool's StartSearchFolder setting. It then applies tie-breakers in a fixed order:
 * being in those folders, path depth, edit distance, and finally matching workspace type and
 * factory. Each resolved workspace folder is cached in a static dictionary that every comparer
 * shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;

namespace IxdaVan
{
    public sealed class DatasourceComparer : IComparer, IComparer<XtDataSource>
    {
        private static readonly XtChangeDatasourcesTool fix = XtSingleton<XtChangeDatasourcesTool>.Instance;
        /// <summary>
        /// Caches each workspace's resolved folder, keyed by the IWorkspaceName object, so each
        /// workspace is opened at most once across all comparers.
        /// </summary>
        private static Dictionary<IWorkspaceName, string> workspaceNames = new Dictionary<IWorkspaceName, string>();
        private esriWorkspaceType previousWorkspaceType;
        private string previousWorkspaceFactory;
        private string previousWorkspacePath;
        private string previousDatasetBrowseName;
        private string previousDatasetName;
        private readonly XtDataSource source;
        private string sourceFolder;
        private string compareFolder;

        public DatasourceComparer(XtDataSource source, string previousDatasetName)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (previousDatasetName == null)
            {
                throw new ArgumentNullException("previousDatasetName");
            }

            this.source = source;
            previousWorkspaceType = this.source.WorkspaceName.Type;
            previousWorkspacePath = this.source.WorkspacePath;
            this.previousDatasetName = previousDatasetName;
            // For local workspaces the last path segment is dropped to keep the parent folder:
            // "C:\data\roads.gdb" becomes "C:\data". A path with no separator stays whole, and
            // remote database paths are kept unchanged.
            if (this.source.WorkspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                int i = previousWorkspacePath.LastIndexOf(Path.DirectorySeparatorChar);
                if (i >= 0)
                {
                    previousWorkspacePath = previousWorkspacePath.Substring(0, i);
                }
            }
            previousDatasetBrowseName = this.source.WorkspaceName.BrowseName;
            try
            {
                // If reading the ProgID throws, the field stays null. CompareDataset then treats
                // only candidates whose ProgID is also null as a factory match, because
                // string.Compare(null, null) is 0.
                previousWorkspaceFactory = this.source.WorkspaceName.WorkspaceFactoryProgID;
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        public esriWorkspaceType WorkspaceType
        {
            get { return previousWorkspaceType; }
            set { previousWorkspaceType = value; }
        }

        public string FactoryProgId
        {
            get { return previousWorkspaceFactory; }
            set { previousWorkspaceFactory = value; }
        }

        public string BrowseName
        {
            get { return previousDatasetBrowseName; }
            set { previousDatasetBrowseName = value; }
        }

        public string SearchFolder
        {
            get { return previousDatasetName; }
            set { previousDatasetName = value; }
        }

        public string DirectoryPath
        {
            get { return previousWorkspacePath; }
            set { previousWorkspacePath = value; }
        }

        /// <summary>
        /// Each criterion decides only when it returns non-zero, and later criteria break ties. A
        /// negative result sorts lhs ahead of rhs, so the better match comes first.
        /// </summary>
        public int Compare(XtDataSource lhs, XtDataSource rhs)
        {
            switch (fix.FixLinks.StartSearchFolder)
            {
                case PreferableSearchFolder.PreviousDatasetFolder:
                    sourceFolder = previousDatasetName;
                    compareFolder = previousWorkspacePath;
                    break;
                case PreferableSearchFolder.PreviousWorkspaceFolder:
                    sourceFolder = previousWorkspacePath;
                    compareFolder = previousDatasetName;
                    break;
                // With no preference both folders are empty, which turns off CompareSearchPath and
                // makes GetFolderDistance fall back to the smaller of its two distances.
                case PreferableSearchFolder.None:
                    compareFolder = sourceFolder = string.Empty;
                    break;
            }

            int result = CompareSearchPath(lhs, rhs);
            if (result != 0)
            {
                return result;
            }

            result = CompareDepth(lhs, rhs);
            if (result != 0)
            {
                return result;
            }

            result = CompareDistance(lhs, rhs);
            if (result != 0)
            {
                return result;
            }

            return CompareDataset(lhs, rhs);
        }

        private int CompareSearchPath(XtDataSource lhs, XtDataSource rhs)
        {
            // Unless both folders are set, folder membership cannot separate the candidates. A
            // candidate whose workspace folder equals the preferred folder, ignoring case, wins
            // first; the second folder is checked only if that leaves a tie.
            if (string.IsNullOrEmpty(sourceFolder) || string.IsNullOrEmpty(compareFolder))
            {
                return 0;
            }

            bool lhsInFolder = CompareFolders(lhs, sourceFolder);
            bool rhsInFolder = CompareFolders(rhs, sourceFolder);
            if (lhsInFolder && !rhsInFolder)
            {
                return -1;
            }
            if (!lhsInFolder && rhsInFolder)
            {
                return 1;
            }

            lhsInFolder = CompareFolders(lhs, compareFolder);
            rhsInFolder = CompareFolders(rhs, compareFolder);
            if (lhsInFolder && !rhsInFolder)
            {
                return -1;
            }
            if (!lhsInFolder && rhsInFolder)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// A shallower path sorts first: a candidate two separators deep comes before one three
        /// deep.
        /// </summary>
        private int CompareDepth(XtDataSource lhs, XtDataSource rhs)
        {
            int lhsDepth = CountFolders(lhs);
            int rhsDepth = CountFolders(rhs);
            if (lhsDepth < rhsDepth)
            {
                return -1;
            }
            if (rhsDepth < lhsDepth)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Distances are compared in priority order: to the preferred folder, then to the other
        /// folder, then from the browse name to the earlier browse name. The smaller distance sorts
        /// first at each step.
        /// </summary>
        private int CompareDistance(XtDataSource lhs, XtDataSource rhs)
        {
            int lhsDist = GetFolderDistance(lhs, sourceFolder);
            int rhsDist = GetFolderDistance(rhs, sourceFolder);
            if (rhsDist < lhsDist)
            {
                return 1;
            }
            if (lhsDist < rhsDist)
            {
                return -1;
            }

            lhsDist = GetFolderDistance(lhs, compareFolder);
            rhsDist = GetFolderDistance(rhs, compareFolder);
            if (rhsDist < lhsDist)
            {
                return 1;
            }
            if (lhsDist < rhsDist)
            {
                return -1;
            }

            lhsDist = GetBrowseNameDistance(lhs);
            rhsDist = GetBrowseNameDistance(rhs);
            if (rhsDist < lhsDist)
            {
                return 1;
            }
            if (lhsDist < rhsDist)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// A candidate wins on workspace type only when it alone matches the earlier type; if both
        /// match or neither does, the factory ProgID decides in the same way. Equal results return
        /// 0.
        /// </summary>
        private int CompareDataset(XtDataSource lhs, XtDataSource rhs)
        {
            // Check workspace type
            esriWorkspaceType lhsDSType = lhs.WorkspaceName.Type;
            esriWorkspaceType rhsDSType = rhs.WorkspaceName.Type;
            if (previousWorkspaceType != lhsDSType && previousWorkspaceType == rhsDSType)
            {
                return 1;
            }
            if (previousWorkspaceType == lhsDSType && previousWorkspaceType != rhsDSType)
            {
                return -1;
            }

            // Check Workspace Factory
            int lhsWFResult = string.Compare(previousWorkspaceFactory, lhs.WorkspaceName.WorkspaceFactoryProgID);
            int rhsWFResult = string.Compare(previousWorkspaceFactory, rhs.WorkspaceName.WorkspaceFactoryProgID);
            if (lhsWFResult == 0)
            {
                if (rhsWFResult != 0)
                {
                    return -1;
                }
            }
            else if (rhsWFResult == 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Depth is the number of directory separators in the folder. A path ending in ".gdb", or
        /// one that is not an existing directory, is first replaced by its parent, so
        /// "C:\a\b\x.gdb" gives "C:\a\b" and a count of 2.
        /// </summary>
        private int CountFolders(XtDataSource dataSource)
        {
            string path = dataSource.WorkspaceName.PathName;
            if (path.EndsWith(".gdb") || !Directory.Exists(path))
            {
                path = Path.GetDirectoryName(path);
            }
            // Two characters are cut off whenever the path starts with
            // WorkspaceLocator.PathPrefix, so that the prefix's characters are not counted as
            // separators.
            if (path.StartsWith(WorkspaceLocator.PathPrefix))
            {
                path = path.Substring(2);
            }

            int i = -1;
            int count = 0;
            while ((i = path.IndexOf(Path.DirectorySeparatorChar, i + 1)) >= 0)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// Matches on the folder resolved by GetWorkspaceFolder, so file or personal geodatabases
        /// are compared by the directory that contains them.
        /// </summary>
        private bool CompareFolders(XtDataSource source, string value)
        {
            return string.Compare(GetWorkspaceFolder(source.WorkspaceName), value,
                       StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static string GetWorkspaceFolder(IWorkspaceName workspaceName)
        {
            string workspaceFolder;
            IWorkspace workspace;
            // On a cache miss the raw PathName is used. It is replaced by its parent only when the
            // workspace opens and is a file or personal geodatabase. If the workspace cannot be
            // opened, the raw path is cached as it is.
            if (!workspaceNames.TryGetValue(workspaceName, out workspaceFolder))
            {
                workspaceFolder = workspaceName.PathName;
                workspace = OpenWorkspace(workspaceName);
                if (workspace != null)
                {
                    if (workspace.IsFileGdbWorkspace() || workspace.IsPersonalGdbWorkspace())
                    {
                        workspaceFolder = Path.GetDirectoryName(workspaceFolder);
                    }
                }
                workspaceNames[workspaceName] = workspaceFolder;
            }
            return workspaceFolder;
        }

        private static IWorkspace OpenWorkspace(IWorkspaceName workspaceName)
        {
            try
            {
                // Any failure to open the workspace is swallowed and returns null, so a source
                // that cannot be reached still gets a folder instead of stopping the sort.
                return (IWorkspace)((IName)workspaceName).Open();
            }
            catch
            {
            }
            return null;
        }

        private int GetFolderDistance(XtDataSource dataSource, string folder)
        {
            string pathName = GetWorkspaceFolder(dataSource.WorkspaceName);

            // When a folder is given, the distance is measured to that folder alone. With an empty
            // folder (no search preference), the smaller of the distances to the earlier workspace
            // path and to the dataset name is used.
            if (!string.IsNullOrEmpty(folder))
            {
                return CompareDistance(folder, pathName);
            }

            return Math.Min(CompareDistance(previousWorkspacePath, pathName),
                            CompareDistance(previousDatasetName, pathName));
        }

        private int GetBrowseNameDistance(XtDataSource dataSource)
        {
            return CompareDistance(previousDatasetBrowseName, dataSource.WorkspaceName.BrowseName);
        }

        /// <summary>
        /// Levenshtein edit distance: the fewest single-character insertions, deletions or
        /// substitutions that turn source into target. For example, "C:\data" to "C:\date" is 1,
        /// and "kitten" to "sitting" is 3. The comparison is case-sensitive.
        /// </summary>
        private static int CompareDistance(string source, string target)
        {
            int lengtha = source.Length;
            int lengthb = target.Length;
            var costsOriginal = new int[lengtha + 1, lengthb + 1];
            int cost;
            // An empty string is the other string's full length away, since every character must
            // be inserted.
            if (lengtha == 0)
            {
                return lengthb;
            }
            if (lengthb == 0)
            {
                return lengtha;
            }

            // The first column and row hold the cost of turning a prefix into an empty string, or
            // an empty string into a prefix: one edit per character.
            for (int i = 0; i <= lengtha; costsOriginal[i, 0] = i++)
            {
            }
            for (int j = 0; j <= lengthb; costsOriginal[0, j] = j++)
            {
            }

            for (int i = 1; i <= lengtha; i++)
            {
                for (int j = 1; j <= lengthb; j++)
                {
                    cost = (target[j - 1] == source[i - 1]) ? 0 : 1;
                    // Each cell takes the cheapest of deleting from source, inserting into target,
                    // or substituting, where a substitution costs nothing if the characters
                    // already match.
                    costsOriginal[i, j] = Math.Min(Math.Min(costsOriginal[i - 1, j] + 1, costsOriginal[i, j - 1] + 1),
                                                   costsOriginal[i - 1, j - 1] + cost);
                }
            }
            return costsOriginal[lengtha, lengthb];
        }

        /// <summary>
        /// The non-generic overload uses "as" casts, so an argument that is not an XtDataSource
        /// arrives in the typed Compare as null.
        /// </summary>
        public int Compare(object x, object y)
        {
            return Compare(x as XtDataSource, y as XtDataSource);
        }
    }
}
