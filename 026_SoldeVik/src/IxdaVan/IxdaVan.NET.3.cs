/*
 * Resolves ArcGIS name objects and catalog paths: it maps dataset or workspace names to their
 * workspace, builds a dataset's relative path inside its workspace, derives a dataset name from a
 * path, and checks whether a name can be opened. ResolveCachedCatalogObject first checks a path
 * with IsFile and its helpers, then walks the catalog tree through ReverseSearchGxObject. That
 * walk matches child names against path prefixes with MatchObject and connects empty containers on
 * the way with ConnectGxObject. Results are stored in a dictionary the caller owns, keyed by the
 * exact path text, and this includes results that found nothing. The shapefile factory class ID is
 * read once into a static field and reused by BuildDatasetPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;


namespace IxdaVan
{
    /// <summary>
    /// Holds no mutable state of its own; the lookup cache is passed in by callers and the two
    /// static fields are read-only.
    /// </summary>
    internal static class WorkspaceHelper
    {
        /// <summary>
        /// SDE 连接文件后缀
        /// </summary>
        private const string SDE_EXTENSION = ".sde";

        /// <summary>
        /// 由名称对象获取工作空间名称
        /// </summary>
        /// <param name="name">工作空间或数据集名称</param>
        /// <returns></returns>
        public static IWorkspaceName GetWorkspaceName(IName name)
        {
            // Workspace names are returned as they are, and dataset names yield their owning
            // workspace; any other name type gives null.
            if (name is IWorkspaceName)
                return name as IWorkspaceName;
            else if (name is IDatasetName)
                return (name as IDatasetName).WorkspaceName;

            return null;
        } 

        /// <summary>
        /// 解析数据集名称，获得其在工作空间中的相对路径
        /// </summary>
        public static string BuildDatasetPath(IName dataName)
        {
            // Names that are not dataset names, workspace names included, give an empty string
            // rather than null.
            var dsName = dataName as IDatasetName;
            if (dsName == null)
                return string.Empty;

            var path = string.Empty;

            // Only these four name types are asked for a feature dataset parent; other dataset
            // types are placed at the workspace root.
            IDatasetName featureDatasetName = null;
            if (dsName is IFeatureClassName)
                featureDatasetName = (dsName as IFeatureClassName).FeatureDatasetName;
            else if (dsName is ITopologyName)
                featureDatasetName = (dsName as ITopologyName).FeatureDatasetName;
            else if (dsName is ICadastralFabricName)
                featureDatasetName = (dsName as ICadastralFabricName).FeatureDatasetName;
            else if (dsName is ITerrainName)
                featureDatasetName = (dsName as ITerrainName).FeatureDatasetName;

            if (featureDatasetName != null)
            {
                // The parent's own path is built first, so a feature class "Roads" inside feature
                // dataset "Transport" becomes "Transport\Roads".
                var datasetPath = BuildDatasetPath(featureDatasetName as IName);
                if (!string.IsNullOrEmpty(datasetPath))
                    path = System.IO.Path.Combine(path, datasetPath);
            }

            // 以Name方式解析DataItem
            var invalidPathChars = System.String.Join("", System.IO.Path.GetInvalidPathChars().Select(c => Regex.Escape(c.ToString())));
            // Strips invalid path characters plus colon, backslash and forward slash, so the
            // dataset name forms a single path segment; "a/b:c" becomes "abc".
            string itemExt = Regex.Replace(dsName.Name, "[" + invalidPathChars + @":\\/]", string.Empty);

            IWorkspaceName wsName = dsName.WorkspaceName;
            path = System.IO.Path.Combine(path, itemExt);

            // Only file-system workspaces can get an extension; paths in other workspace types are
            // returned bare.
            if (wsName.Type != esriWorkspaceType.esriFileSystemWorkspace)
                return path;

            try
            {
                // Feature classes in a shapefile workspace get ".shp" and tables get ".dbf", so
                // "Roads" becomes "Roads.shp"; other dataset types get nothing. Errors while
                // reading the factory class ID are swallowed and the path is returned without an
                // extension.
                var isShpDb = wsName.WorkspaceFactory.GetClassID().Compare(_shapefileWorkspaceFactoryUid);
                if (isShpDb)
                {
                    switch (dsName.Type)
                    {
                        case esriDatasetType.esriDTFeatureClass:
                            path += ".shp";
                            break;
                        case esriDatasetType.esriDTTable:
                            path += ".dbf";
                            break;
                    }
                }
            }
            catch { }

            return path;
        }

        /// <summary>
        /// 由路径获得数据集名称
        /// </summary>
        public static string GetDatasetNameFromPath(WorkspaceLocator locator, string path)
        {
            // The locator is tried first; on a hit the workspace is opened from its path and
            // handed, with the raw name, to GetUnqualifiedDatasetName.
            IDatasetName datasetName = locator.FindDatasetUnfiltered(path);
            if (datasetName != null)
                return SoldeVik.Utils.AL.DatasetUtils.GetUnqualifiedDatasetName(WorkspaceExtensions.OpenWorkspace(datasetName.WorkspaceName.PathName), datasetName.Name);

            // When the locator finds nothing, the remaining fallbacks work on the path text alone
            // and touch no disk.
            var fileName = System.IO.Path.GetFileName(path);
            if (fileName.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ||
                fileName.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase))
            {
                // Drops the four-character extension, so "roads.SHP" gives "roads".
                return fileName.Substring(0, fileName.Length - 4);
            }

            // Inside a folder ending in ".gdb", only the last dot-separated part is kept:
            // "C:\d\a.gdb\owner.Roads" gives "Roads", and a name without dots is returned whole.
            if (System.IO.Path.GetDirectoryName(path).EndsWith(".gdb", StringComparison.OrdinalIgnoreCase))
            {
                var names = fileName.Split(new char[] { '.' });
                return names[names.Length - 1];
            }
            return fileName;
        }

        /// <summary>
        /// 检查名称对象是否可以打开
        /// </summary>
        /// <param name="datasetName">数据集或工作空间名称</param>
        /// <returns></returns>
        public static bool IsWorkspaceAvailable(IName datasetName)
        {
            // Opening the name is the availability test; the opened object is released in finally,
            // whichever branch returns.
            object data = null;
            try
            {
                data = datasetName.Open();

                var workspaceName = datasetName as IWorkspaceName;
                if (workspaceName != null)
                {
                    // For workspaces made by the factory from GetSdcWorkspaceFactory, a successful
                    // Open is not enough: the path must also exist as a file or a directory.
                    var sdcFactUid = SoldeVik.Utils.AL.WorkspaceExtensions.GetSdcWorkspaceFactory().GetClassID();

                    if (workspaceName.WorkspaceFactory.GetClassID().Compare(sdcFactUid))
                        return File.Exists(workspaceName.PathName) || Directory.Exists(workspaceName.PathName);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure to open is logged and reported as false instead of being rethrown.
                Logger.Error(ex);
            }
            finally
            {
                if (data != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(data);
            }
            return false;
        }

        /// <summary>
        /// 解析 GxObject，获得其工作空间
        /// </summary>
        public static IName FindContainedWorkspace(IGxObject gxObject, UID _uid = null)
        {
            // Dataset and workspace names are returned directly; only file names of container
            // objects are resolved any further.
            var datasetName = gxObject.InternalObjectName;
            if ((datasetName is IDatasetName) || (datasetName is IWorkspaceName))
                return datasetName;

            var fileName = datasetName as IFileName;
            if (fileName == null)
                return null;

            var gxObjectContainer = gxObject as IGxObjectContainer;
            if (gxObjectContainer == null)
                return null;

            var folderChildren = gxObjectContainer.Children;
            if (folderChildren == null)
                return null;

            var datasetNames = folderChildren.AsEnumerable().Select(child => child.InternalObjectName).OfType<IDatasetName>().Select(datasetname => datasetname.WorkspaceName);

            // Keeps the child workspaces whose path, with trailing separators trimmed, equals the
            // folder path by exact case-sensitive comparison, so "C:\data\" matches "C:\data".
            // Duplicates are then removed with WorkspaceNameComparer.
            var workspaceNames = datasetNames.Where(name => name != null && string.Equals(fileName.Path, name.PathName.TrimEnd(PathSeparators))).Distinct(new WorkspaceNameComparer()).ToList();

            if (!workspaceNames.Any())
                return null;

            if (workspaceNames.Count == 1)
                return workspaceNames[0] as IName;

            // When several workspace factories share the folder and no UID is given, the first one
            // wins. With a UID, the first name whose factory class matches it is returned,
            // otherwise the first name.
            if (_uid == null)
                return workspaceNames[0] as IName;

            var workspaceName = workspaceNames.FirstOrDefault(name => name.WorkspaceFactory.GetClassID().Compare(_uid));
            return (workspaceName ?? workspaceNames[0]) as IName;
        } 

        /// <summary>
        /// 获得 Document 所属应用程序的文档路径
        /// </summary>
        public static string GetParentAppPath(IDocument document)
        {
            // A document with no parent, or a null path result, gives an empty string.
            var appRef = document.Parent;
            var result = appRef != null ? ArcGisExtensions.GetApplicationDocumentPath(appRef as IApplication) : null;
            return result ?? string.Empty;
        }

        /// <summary>
        /// 获取路径对应的目录对象，并缓存查找结果
        /// </summary>
        public static object ResolveCachedCatalogObject(Dictionary<string, Tuple<int, object>> cache, IGxCatalog gxCatalog, string pathName, out int matchCount)
        {
            // A cache hit returns the stored count and object without touching the catalog; this
            // includes cached misses stored as (0, null). Paths rejected by IsFile are never
            // cached, so they are checked again on every call.
            if (cache.ContainsKey(pathName))
            {
                var cache_tmp = cache[pathName];
                matchCount = cache_tmp.Item1;
                return cache_tmp.Item2;
            }

            if (!IsFile(pathName))
            {
                matchCount = 0;
                return null;
            }

            var gxSources = new GxObjectArrayClass();

            string searchName = pathName;
            int searchLength = searchName.Length;

            // A trailing backslash is trimmed except at a drive root: "C:\data\" becomes
            // "C:\data", while "C:\" stays as it is.
            if (searchName[searchLength - 1] == '\\' && !IsDriveRoot(searchName, searchLength))
            {
                searchName = searchName.Substring(0, searchLength - 1);
            }

            var gxObject = gxCatalog as IGxObject;
            if (gxObject != null)
            {
                // The catalog root is compared case-insensitively; on a match the array itself is
                // returned with count 1, and this result is not cached.
                if (string.Compare(searchName, gxObject.Name, true) == 0)
                {
                    matchCount = 1;
                    gxSources.Insert(-1, gxObject);
                    return gxSources;
                }
            }

            // Fills gxSources with every matching object found under the catalog.
            ReverseSearchGxObject(gxCatalog, gxObject, searchName, gxSources);

            matchCount = gxSources.Count;
            // Zero matches are cached and return null, and one match returns the single object.
            // More matches return the array as IEnumGxObject, so callers must read matchCount to
            // know which shape they received.
            switch (matchCount)
            {
                case 0:
                    cache[pathName] = new Tuple<int, object>(0, null);
                    return null;
                case 1:
                    var result = new Tuple<int, object>(1, gxSources.Item(0));
                    cache[pathName] = result;
                    return result.Item2;
            }

            var defaultResult = new Tuple<int, object>(matchCount, gxSources);
            cache[pathName] = defaultResult;
            return gxSources as IEnumGxObject;
        }

        private static bool IsFile(string pathName)
        {
            // A ".shp" or ".dbf" suffix, compared case-sensitively, needs only the file to exist.
            if (pathName.EndsWith(".shp") || pathName.EndsWith(".dbf"))
                return File.Exists(pathName);

            // Known single-file extensions are accepted only when the file exists; no further
            // checks are made.
            if (pathName.EndsWith(".shp", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".sdc", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".tab", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".mdb", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".pdb", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(".mif", StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(StringLookup.Decrypt("", 61380), StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(StringLookup.Decrypt("", 58473), StringComparison.InvariantCultureIgnoreCase) ||
                pathName.EndsWith(StringLookup.Decrypt("", 58916), StringComparison.InvariantCultureIgnoreCase))
            {
                return File.Exists(pathName);
            }

            // Workbook-and-sheet paths are accepted once IsExcelSheet finds the sheet.
            if (IsExcelSheet(pathName))
                return true;

            // The path may contain one of these markers; each block below checks that its marker
            // is not repeated, that no marker checked later appears, and that the prefix ending at
            // the marker exists on disk.
            var memberIndex = pathName.IndexOf("|");
            var shapefileIndex = pathName.IndexOf(".shp", StringComparison.OrdinalIgnoreCase);
            var coverageIndex = pathName.IndexOf(".dbf", StringComparison.OrdinalIgnoreCase);
            var mdbIndex = pathName.IndexOf(".mdb", StringComparison.OrdinalIgnoreCase);
            var sdeIndex = pathName.IndexOf(".sde", StringComparison.OrdinalIgnoreCase);

            if (memberIndex >= 0)
            {
                if (pathName.IndexOf("|", memberIndex + 4) >= 0 ||
                    shapefileIndex >= 0 ||
                    coverageIndex >= 0 ||
                    mdbIndex >= 0 ||
                    sdeIndex >= 0 ||
                    !Directory.Exists(pathName.Substring(0, memberIndex + 4)))
                    return false;
            }

            // For example, "C:\d\a.shp\x" requires the file "C:\d\a.shp" to exist and must not
            // also contain ".dbf", ".mdb" or ".sde".
            if (shapefileIndex >= 0)
            {
                if (pathName.IndexOf(".shp", shapefileIndex + 4, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    coverageIndex >= 0 ||
                    mdbIndex >= 0 ||
                    sdeIndex >= 0 ||
                    !File.Exists(pathName.Substring(0, shapefileIndex + 4)))
                    return false;
            }

            if (coverageIndex >= 0)
            {
                if (pathName.IndexOf(".dbf", coverageIndex + 4, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    mdbIndex >= 0 ||
                    sdeIndex >= 0 ||
                    !File.Exists(pathName.Substring(0, coverageIndex + 4)))
                    return false;
            }

            if (mdbIndex >= 0)
            {
                if (pathName.IndexOf(".mdb", mdbIndex + 4, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    sdeIndex >= 0 ||
                    !File.Exists(pathName.Substring(0, mdbIndex + 4)))
                    return false;
            }

            // Any marker that survived the checks accepts the path; a path whose only marker is
            // ".sde" gets no disk check here.
            if (memberIndex >= 0 || shapefileIndex >= 0 || coverageIndex >= 0 || mdbIndex >= 0 || sdeIndex >= 0)
                return true;

            // A ".gdb" anywhere in the path is accepted without checking that it exists.
            if (pathName.IndexOf(".gdb", StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            // Otherwise the path must be an existing folder holding a TIN or a file folder
            // connection.
            return IsValidTinFolder(pathName) || IsFileFolderConnection(pathName);
        }

        /// <summary>
        /// 判断路径是否指向已存在工作簿中的工作表
        /// </summary>
        private static bool IsExcelSheet(string pathName)
        {
            var excelExtensions = new[]
            {
                StringLookup.Decrypt("", 60432),
                StringLookup.Decrypt("", 59528)
            };

            foreach (var extension in excelExtensions)
            {
                // Takes the last position of the extension followed by either separator string;
                // the workbook is the text up to and including the extension, and the sheet is the
                // text after one more character.
                var index = Math.Max(
                    pathName.LastIndexOf(extension + StringLookup.Decrypt("", 62845), StringComparison.InvariantCultureIgnoreCase),
                    pathName.LastIndexOf(extension + StringLookup.Decrypt("", 63417), StringComparison.InvariantCultureIgnoreCase));
                if (index <= -1)
                    continue;

                var workbookPath = pathName.Substring(0, index) + extension;
                var sheetName = pathName.Substring(index + extension.Length + 1);
                // The first extension found decides the result: a missing workbook returns false
                // without trying the other extension.
                if (!File.Exists(workbookPath))
                    return false;

                // The sheet name is compared case-insensitively against the sheet names read from
                // the workbook.
                return ExcelInteropUtils.GetSheetNamesInExcelBoox(workbookPath).ToArray().Contains(sheetName, StringComparer.InvariantCultureIgnoreCase);
            }

            return false;
        }

        private static bool IsFileFolderConnection(string folder)
        {
            if (!Directory.Exists(folder))
                return false;

            // Without a file matching the search pattern, the folder qualifies only if all four
            // named files exist in it.
            var file = Directory.EnumerateFiles(folder, StringLookup.Decrypt("", 59281)).FirstOrDefault();
            if (file == null)
            {
                var exts = new[]
                {
                    StringLookup.Decrypt("", 57601),
                    StringLookup.Decrypt("", 61968),
                    StringLookup.Decrypt("", 63500),
                    StringLookup.Decrypt("", 59225)
                };

                if (exts.Any(ext => !File.Exists(System.IO.Path.Combine(folder, ext))))
                    return false;
                return true;
            }

            bool resolved;
            // The connection map is built from the parent directory; an unresolved map rejects the
            // folder before any record is read.
            var connectionPaths = ResolveServerContextsExtension(System.IO.Path.GetDirectoryName(folder), out resolved);
            if (!resolved)
                return false;

            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                // Reads fixed 18-byte records while more than 18 bytes remain: 4 bytes are
                // skipped, then a 14-character name is trimmed of spaces and NULs.
                while (reader.BaseStream.Position + 18 < reader.BaseStream.Length)
                {
                    reader.ReadBytes(4);
                        
                    var name = new string(reader.ReadChars(14)).Trim(new[] { ' ', '\0' });
                    // Each record name, with the suffix added, must be a key in the map, its
                    // target file must exist, and that file's directory must itself pass this
                    // check recursively; any failure rejects the whole folder.
                    if (!connectionPaths.ContainsKey(name + StringLookup.Decrypt("", 62277)))
                        return false;

                    var serverContextConnectionPath = connectionPaths[name + StringLookup.Decrypt("", 62277)];
                    if (!File.Exists(serverContextConnectionPath))
                        return false;

                    if(!IsFileFolderConnection(System.IO.Path.GetDirectoryName(serverContextConnectionPath)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Maps keys, compared case-insensitively, to resolved file paths. isResolvedAll is false
        /// when a needed index or XML file is missing.
        /// </summary>
        private static Dictionary<string, string> ResolveServerContextsExtension(string folderPath, out bool isResolvedAll)
        {
            var connectionPath = System.IO.Path.Combine(folderPath, StringLookup.Decrypt("", 62049));
            var connectionPathMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            // A missing subfolder means there is nothing to resolve, so an empty map counts as
            // fully resolved.
            if (!Directory.Exists(connectionPath))
            {
                isResolvedAll = true;
                return connectionPathMap;
            }

            var filePath = System.IO.Path.Combine(connectionPath, StringLookup.Decrypt("", 61421));

            if (!File.Exists(filePath))
            {
                isResolvedAll = false;
                return connectionPathMap;
            }

            using (var reader = new BinaryReader(File.OpenRead(filePath)))
            {
                // Reads fixed 380-byte records while more than 380 bytes remain: a 32-byte key, an
                // 8-byte type name, and 340 skipped bytes.
                while (reader.BaseStream.Position + 380 < reader.BaseStream.Length)
                {
                    // Each field is cut at its first space or NUL, so a field holding "ABC"
                    // followed by padding gives "ABC".
                    var key = Encoding.ASCII.GetString(reader.ReadBytes(32).TakeWhile(x => x != ' ' && x != '\0').ToArray());
                    var type = Encoding.ASCII.GetString(reader.ReadBytes(8).TakeWhile(x => x != ' ' && x != '\0').ToArray()) + ".xml";

                    reader.ReadBytes(340);
                    var xmlPath = System.IO.Path.Combine(connectionPath, type);
                    // A missing XML file stops reading and returns the partial map as unresolved.
                    if (!File.Exists(xmlPath))
                    {
                        isResolvedAll = false;
                        return connectionPathMap;
                    }

                    // The XML file's trimmed text is a path relative to the subfolder, made
                    // absolute here; a duplicate key makes Add throw.
                    connectionPathMap.Add(key, System.IO.Path.GetFullPath(System.IO.Path.Combine(connectionPath, File.ReadAllText(xmlPath).TrimEnd())));
                }
            }

            isResolvedAll = true;
            return connectionPathMap;
        }

        private static bool IsValidTinFolder(string folder)
        {
            if (!Directory.Exists(folder))
                return false;

            var filesNeededForTin = new[]
            {
                StringLookup.Decrypt("", 62214),
                StringLookup.Decrypt("", 62585),
                StringLookup.Decrypt("", 63327),
                StringLookup.Decrypt("", 62817),
                StringLookup.Decrypt("", 58313),
                StringLookup.Decrypt("", 63492),
                StringLookup.Decrypt("", 59644),
            };

            // Every one of the seven files must exist directly inside the folder.
            foreach (string t in filesNeededForTin)
            {
                if (!File.Exists(folder + System.IO.Path.DirectorySeparatorChar + t))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 递归遍历文件夹获取工作空间或数据名称的分发对象迭代器
        /// </summary>
        private static void ReverseSearchGxObject(IGxCatalog gxCatalog, IGxObject gxObject, string pathName, IGxObjectArray gxSources)
        {
            var gxObjectContainer = gxObject as IGxObjectContainer;
            if (gxObjectContainer == null)
                return;

            // Containers that support their own child search handle the whole remaining path, and
            // no other strategy is tried.
            var folderContainer2 = gxObject as IGxObjectContainer2;
            if (folderContainer2 != null)
            {
                folderContainer2.SearchChildren(pathName, gxSources);
                return;
            }

            if (!gxObjectContainer.HasChildren)
                return;

            var gxFolderAdmin = gxObject as IGxFolderAdmin;
            if (gxFolderAdmin != null)
            {
                // Looks up only the first path segment: "data\roads.shp" finds child folder "data"
                // and recurses with "roads.shp". A path without a backslash is looked up whole. A
                // leading backslash, or a failed lookup, falls through to enumerating the
                // children.
                int firstIndex = pathName.IndexOf('\\');
                if (firstIndex < 0)
                    firstIndex = pathName.Length;
                if (firstIndex > 0)
                {
                    string namePrefix = pathName.Substring(0, firstIndex);

                    var gxContainerChild = gxFolderAdmin.FindChildFolder(namePrefix);

                    if (gxContainerChild != null)
                    {
                        if (firstIndex == pathName.Length)
                            gxSources.Insert(-1, gxContainerChild);
                        else
                            ReverseSearchGxObject(gxCatalog, gxContainerChild, pathName.Substring(firstIndex + 1), gxSources);
                        return;
                    }
                }
            }

            int messageState = 0;
            try 
            { 
                // Messages are turned off only for database containers, and finally turns them
                // back on only when DisableShowMessage returned non-zero.
                if ((gxObjectContainer is IGxDatabase))
                    messageState = GxObjectUtils.DisableShowMessage(gxObjectContainer);
                var objectEnum = gxObjectContainer.Children;
                if (objectEnum == null)
                    return;
                objectEnum.Reset();
                IGxObject childObject;

                while ((childObject = objectEnum.Next()) != null)
                {
                    var name = string.Empty;
                    var data = string.Empty;
                    var path = string.Empty;

                    name = childObject.Name;
                    // Display names are considered only for direct children of the catalog root.
                    if (gxObject == gxCatalog)
                    {
                        var gxDisplayName = childObject as IGxDisplayName;
                        if (gxDisplayName != null)
                            data = gxDisplayName.DisplayName;
                    }

                    var remoteDatabaseFolder = childObject as IGxRemoteDatabaseFolder;
                    if (remoteDatabaseFolder != null)
                        path = remoteDatabaseFolder.Path;

                    if (string.IsNullOrEmpty(data))
                        data = name;

                    if (string.IsNullOrEmpty(path))
                        path = name;

                    int index;
                    bool endSlash;
                    // The name, the display name and the remote folder path are tried in that
                    // order; the out values come from the first one that matches.
                    if (MatchObject(name, pathName, out index, out endSlash) ||
                        MatchObject(data, pathName, out index, out endSlash) ||
                        MatchObject(path, pathName, out index, out endSlash))
                    {
                        // 名称匹配不用继续向下搜索
                        if (0 == (pathName.Length - index))
                        {
                            // The name used up the whole remaining path, so the child is a result
                            // and the search moves on to its siblings.
                            gxSources.Insert(-1, childObject);
                            continue;
                        }
                        // The remainder skips the separator after the name unless the name already
                        // ends in a backslash: with path "C:\data", name "C:" leaves "data" and
                        // name "C:\" also leaves "data".
                        var subIndex = index;
                        if (!endSlash)
                            ++subIndex;

                        // The child is connected before descending, so a child that has no
                        // children yet can be enumerated.
                        ConnectGxObject(childObject);

                        ReverseSearchGxObject(gxCatalog, childObject, pathName.Substring(subIndex), gxSources);
                    }
                    else if (childObject is IGxFolderConnections)
                    {
                        // Folder-connection nodes that do not match are searched again with the
                        // unchanged path.
                        ReverseSearchGxObject(gxCatalog, childObject, pathName, gxSources);
                    }
                }
            }
            finally
            {
                if (messageState != 0)
                    GxObjectUtils.EnableShowMessage(gxObjectContainer);
            }
        }

        /// <summary>
        /// 匹配 GxObject 名称是否为路径的前缀
        /// </summary>
        private static bool MatchObject(string name, string pathName, out int valLength, out bool endSlash)
        {
            if (string.IsNullOrEmpty(name))
                name = string.Empty;

            int length = name.Length;
            valLength = length;
            endSlash = name[length - 1] == '\\';
            // A case-insensitive comparison of the first name-length characters; "C:\data" matches
            // "c:\DATA\roads.shp" and sets valLength to 7.
            return string.Compare(name, 0, pathName, 0, length, true) == 0;
        }

        /// <summary>
        /// 对尚无子节点的 GxObject 建立连接
        /// </summary>
        private static bool ConnectGxObject(IGxObject gxObject)
        {
            var gxObjectContainer = gxObject as IGxObjectContainer;
            if (gxObjectContainer == null)
                return false;

            // Only containers that have no children yet are connected.
            if (gxObjectContainer.HasChildren)
                return false;

            try
            {
                // A remote connection is connected directly; if it throws, the wizard route below
                // is tried.
                var remoteConnection = gxObject as IGxRemoteConnection;
                if (remoteConnection != null)
                {
                    remoteConnection.Connect();
                    return true;
                }
            }
            catch { }

            try
            {
                var objectWizard = gxObject as IGxObjectWizard;
                if (objectWizard == null)
                    return false;

                // Any failure of the wizard invocation returns false rather than propagating.
                objectWizard.Invoke(0);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断路径是否为盘符根目录
        /// </summary>
        private static bool IsDriveRoot(string pathName, int length)
        {
            if (pathName[length - 1] != '\\')
                return false;

            // "C:\" gives true, while "C:\data\" gives false because the character before its last
            // backslash is not a colon.
            return pathName[length - 2] == ':';
        }

        /// <summary>
        /// Read once when the type is initialised and compared in BuildDatasetPath.
        /// </summary>
        private static readonly UID _shapefileWorkspaceFactoryUid = SoldeVik.Utils.AL.WorkspaceExtensions.GetShapefileWorkspaceFactory().GetClassID();

        /// <summary>
        /// Both separator characters, so trimming in FindContainedWorkspace handles either slash.
        /// </summary>
        public static readonly char[] PathSeparators = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };

        /// <summary>
        /// 工作空间比较器
        /// </summary>
        public sealed class WorkspaceNameComparer : IEqualityComparer<IWorkspaceName>
        {
            /// <summary>
            /// 是否两个 WorkspaceName 的 PathName 相同
            /// </summary>
            public bool Equals(IWorkspaceName x, IWorkspaceName y)
            {
                // Equality is delegated to WorkspaceExtensions.Equals.
                return WorkspaceExtensions.Equals(x, y);
            }

            /// <summary>
            /// 返回工作空间的 PathName
            /// </summary>
            public int GetHashCode(IWorkspaceName obj)
            {
                // Hashing uses the PathName text, so Distinct calls Equals only for names whose
                // path strings hash alike.
                return obj.PathName.GetHashCode();
            }
        }
    }
}
