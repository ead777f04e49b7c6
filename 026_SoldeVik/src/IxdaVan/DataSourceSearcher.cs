using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
// ReSharper disable AccessToModifiedClosure

namespace IxdaVan
{
    /// <summary>
    /// This helper class contains the methods used to search the paths
    /// for the Fix Links / Change Datasources tool.
    /// </summary>
    internal sealed partial class DataSourceSearcher
    {
        private readonly WorkspaceLocator _helper;

        private static readonly XtChangeDatasourcesTool _ChangeDatasourcesTool = XtSingleton<XtChangeDatasourcesTool>.Instance;

        public DataSourceSearcher(WorkspaceLocator helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// Searches for data sources based on the given search tasks. 
        /// </summary>
        /// <param name="tasks">The enumeration of data source search task to search for.</param>
        /// <param name="referenceFolder">The reference folder to be used for searching.</param>
        /// <param name="isWorkspace">flag indicating that the reference folder is a workspace to be searched directly.</param>
        /// <param name="token">The token.</param>
        /// <param name="syncFoundItems"></param>
        /// <param name="persistResults">passed on to the search in the reference folder; if set, sibling folders are not searched.</param>
        public void SearchDataSources(IEnumerable<XtDataSourceSearchTask> tasks, string referenceFolder, bool isWorkspace, CancellationToken token, object syncFoundItems, bool persistResults = false)
        {
            if(isWorkspace)
            {
                Search(tasks, referenceFolder, token, syncFoundItems);
                return;
            }
            Search(referenceFolder, tasks, token, syncFoundItems, persistResults);
            Search(referenceFolder, tasks, token, 0, _ChangeDatasourcesTool.FixLinks.FoldersNestingDepth, syncFoundItems);
            if(persistResults)
            {
                return;
            }
            if(_ChangeDatasourcesTool.FixLinks.SearchInSiblingsFolders)
            {
                Search(referenceFolder, tasks, token, _ChangeDatasourcesTool.FixLinks.FoldersNestingDepth, syncFoundItems);
            }
        }

        private void Search(IEnumerable<XtDataSourceSearchTask> tasks, string workspacePath, CancellationToken token, object syncFoundItems)
        {
            var workspace = workspacePath.OpenWorkspace();
            if(workspace == null)
            {
                return;
            }
            foreach(var task in tasks)
            {
                token.ThrowIfCancellationRequested();
                if(task.IsActive)
                {
                    var dataSources = new List<XtDataSource>();
                    string user;
                    string instance;
                    if(task.SearchParams != null)
                    {
                        var referencePath = GetDatasetName(task.SearchParams.ReferenceDataSource.FullPath);
                        workspace.GetDatabaseAndUser(referencePath, out instance, out user);
                    }
                    else
                    {
                        instance = WorkspaceConnectionProperty.GetProperty(workspace.ConnectionProperties, "INSTANCE").ToString();
                    }
                    var datasourceName = WorkspaceHelper.GetDatasetNameFromPath(_helper, task.DataSource.FullPath);
                    datasourceName = datasourceName.Replace("\\", "");
                    if(string.IsNullOrEmpty(datasourceName))
                    {
                        continue;
                    }
                    if(task.SearchParams != null)
                    {
                        if(!string.IsNullOrEmpty(task.SearchParams.Prefix))
                        {
                            datasourceName = task.SearchParams.Prefix + datasourceName;
                        }
                        if(!string.IsNullOrEmpty(task.SearchParams.Suffix))
                        {
                            datasourceName += task.SearchParams.Suffix;
                        }
                    }
                    var shapeType = esriGeometryType.esriGeometryNull;
                    IFeatureClassName baseFeatureClass = null;
                    var baseDataset = GetBaseDataset(task.DataSource.FullPath);
                    if(baseDataset == null)
                    {
                        shapeType = esriGeometryType.esriGeometryAny;
                    }
                    if(baseDataset is IFeatureClassName)
                    {
                        baseFeatureClass = (IFeatureClassName)baseDataset;
                    }
                    if(baseFeatureClass != null)
                    {
                        if(shapeType == esriGeometryType.esriGeometryNull)
                        {
                            shapeType = baseFeatureClass.ShapeType;
                        }
                    }
                    var datasetNameEnum = workspace.get_DatasetNames(task.DatasetType);
                    if(datasetNameEnum == null)
                    {
                        continue;
                    }
                    datasetNameEnum.Reset();
                    dataSources.AddRange(SearchDatasetsIn(datasetNameEnum, workspace, shapeType, instance, datasourceName, token));
                    if(shapeType != esriGeometryType.esriGeometryNull)
                    {
                        datasetNameEnum = workspace.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
                        if(datasetNameEnum == null)
                        {
                            continue;
                        }
                        datasetNameEnum.Reset();
                        IDatasetName featureDataset;
                        while((featureDataset = datasetNameEnum.Next() as IDatasetName) != null)
                        {
                            var subsetNames = featureDataset.SubsetNames;
                            if(subsetNames == null)
                            {
                                continue;
                            }
                            dataSources.AddRange(SearchDatasetsIn(subsetNames, workspace, shapeType, instance, datasourceName, token));
                        }
                    }
                    lock(syncFoundItems)
                    {
                        task.AddFoundDataSources(dataSources);
                    }
                }
            }
        }

        private IDatasetName GetBaseDataset(string path)
        {
            return _helper.FindDatasetUnfiltered(path);
        }

        private string GetDatasetName(string path)
        {
            var dataset = GetBaseDataset(path);
            if(dataset != null)
            {
                return dataset.Name;
            }
            return string.Empty;
        }

        private List<XtDataSource> SearchDatasetsIn(IEnumDatasetName datasetNames, IWorkspace workspace, esriGeometryType shapeType, string instance, string datasourceName, CancellationToken token)
        {
            datasetNames.Reset();
            var dataSources = new List<XtDataSource>();
            IDatasetName datasetName;
            while((datasetName = datasetNames.Next()) != null)
            {
                token.ThrowIfCancellationRequested();
                if(!MatchesGeometryType(shapeType, datasetName))
                {
                    continue;
                }
                if(string.Compare(workspace.GetUnqualifiedDatasetName(datasetName.Name), datasourceName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }
                string database;
                string user;
                workspace.GetDatabaseAndUser(datasetName.Name, out database, out user);
                if(string.Compare(instance, database, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }
                dataSources.Add(new XtDataSource((IName)datasetName, true));
            }
            return dataSources;
        }

        /// <summary>
        /// Searches the specified folder, its files and its nested folders up to the given depth for data sources.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="tasks">The enumeration of data source search task to search for.</param>
        /// <param name="token">The token.</param>
        /// <param name="depth">The current nesting depth.</param>
        /// <param name="maxDepth">The maximum nesting depth.</param>
        /// <param name="syncFoundItems"></param>
        public void SearchFolders(string folderPath, IEnumerable<XtDataSourceSearchTask> tasks, CancellationToken token, int depth, int maxDepth, object syncFoundItems)
        {
            token.ThrowIfCancellationRequested();
            var folder = new DirectoryInfo(folderPath);
            if(folder.Exists)
            {
                if((folder.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    return;
                }
                if((folder.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    return;
                }
            }
            foreach(var task in tasks)
            {
                token.ThrowIfCancellationRequested();
                if(!task.IsActive)
                {
                    continue;
                }
                lock(syncFoundItems)
                {
                    task.AddFoundDataSources(SearchDatasetsIn(folderPath, task, token));
                    if(folderPath.EndsWith(StringLookup.Decrypt("", 62515)))
                    {
                        Search(folderPath, task, token);
                    }
                }
            }
            SearchFiles(folderPath, tasks, token, syncFoundItems);
            if(depth < maxDepth)
            {
                Search(folderPath, tasks, token, depth + 1, maxDepth, syncFoundItems);
            }
        }

        private void SearchFiles(string folderPath, IEnumerable<XtDataSourceSearchTask> tasks, CancellationToken token, object syncFoundItems)
        {
            if(!Directory.Exists(folderPath))
            {
                return;
            }
            var files = Directory.GetFiles(folderPath, StringLookup.Decrypt("", 59914));
            for(var index = 0; index < files.Length; index++)
            {
                var file = files[index];
                token.ThrowIfCancellationRequested();
                var attributes = new FileInfo(file).Attributes;
                if(attributes.HasFlag(FileAttributes.Hidden) || attributes.HasFlag(FileAttributes.System))
                {
                    continue;
                }
                foreach(var task in tasks.Where(t => !t.SearchedFolders.Contains(folderPath)))
                {
                    token.ThrowIfCancellationRequested();
                    if(!task.IsActive)
                    {
                        continue;
                    }
                    lock(syncFoundItems)
                    {
                        task.AddFoundDataSources(SearchDatasetsIn(file, task, token));
                        Search(file, task, token);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the workspace at the specified path and adds the datasources found in its feature datasets to the task's enumeration of found
        /// data sources.
        /// </summary>
        /// <param name="workspacePath">The workspace path.</param>
        /// <param name="task">The task.</param>
        /// <param name="token">The token.</param>
        [HandleProcessCorruptedStateExceptions]
        private void Search(string workspacePath, XtDataSourceSearchTask task, CancellationToken token)
        {
            if (task.SearchedFolders.Contains(workspacePath))
            {
                return;
            }
            if (!task.SearchedFolders.Add(workspacePath))
            {
                return;
            }
            var workspaceName = _helper.FindWorkspaceName(workspacePath);
            if(workspaceName == null)
            {
                return;
            }
            var workspace = NameUtils.OpenSilent((IName)workspaceName) as IWorkspace;
            if (workspace == null)
            {
                return;
            }
            IEnumDatasetName datasetNames = null;
            try
            {
                datasetNames = workspace.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
                if (datasetNames == null)
                {
                    return;
                }
                datasetNames.Reset();
                IDatasetName datasetName;
                while ((datasetName = datasetNames.Next()) != null)
                {
                    token.ThrowIfCancellationRequested();
                    task.AddFoundDataSources(SearchDatasetsIn(Path.Combine(workspacePath, datasetName.Name), task, token));
                }
            }
// ReSharper disable EmptyGeneralCatchClause
            catch
// ReSharper restore EmptyGeneralCatchClause
            {
            }
            finally
            {
                if (workspace.IsPersonalGdbWorkspace())
                {
                    Marshal.FinalReleaseComObject(workspace);
                    if (datasetNames != null)
                    {
                        Marshal.FinalReleaseComObject(datasetNames);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the passed dataset does match the filter for a defined BaseFeatureClass (if defined) for the given search task.
        /// </summary>
        /// <param name="task">The task to be considered.</param>
        /// <param name="dataset">The dataset to be checked.</param>
        /// <returns>
        ///   <c>true</c> if the task's data source is not valid, no base feature class is defined for the task or if the given dataset matches,
        /// otherwise <c>false</c>.
        /// </returns>
        public static bool IsCompatibleDataset(XtDataSourceSearchTask task, IDatasetName dataset)
        {
            if(!task.DataSource.IsValid)
            {
                return true;
            }
            var baseFeatureClass = task.DataSource.Name as IFeatureClassName;
            if(baseFeatureClass == null)
            {
                return true;
            }
            var datsetFeatureClass = dataset as IFeatureClassName;
            // prevent annotation classes from being treated the same way as 
            // polyline shape files their shape type is recognised as esriGeometryType.esriGeometryPolyline
            // although they don't contain polylines at all.
            if(datsetFeatureClass == null)
            {
                return false;
            }
            var shapeType = baseFeatureClass.ShapeType;
            if (shapeType == esriGeometryType.esriGeometryNull)
            {
                return true;
            }
            return shapeType == datsetFeatureClass.ShapeType;
        }

        /// <summary>
        /// Checks if the passed dataset does match the shape type (which is the same as
        /// the shape type of the base dataset if a base feature class is defined for the given search task).
        /// </summary>
        /// <param name="shapeType">The shape type to be considered.</param>
        /// <param name="dataset">The dataset to be checked.</param>
        /// <returns>
        ///   <c>true</c> if the shape type is null or any, or if the given dataset is a feature class of that shape type,
        /// otherwise <c>false</c>.
        /// </returns>
        public static bool MatchesGeometryType(esriGeometryType shapeType, IDatasetName dataset)
        {
            switch (shapeType)
            {
                case esriGeometryType.esriGeometryNull:
                    return true;
                case esriGeometryType.esriGeometryAny:
                    return true;
            }
            var datsetFeatureClass = dataset as IFeatureClassName;
            // prevent annotation classes from being treated the same way as 
            // polyline shape files their shape type is recognised as esriGeometryType.esriGeometryPolyline
            // although they don't contain polylines at all.
            if(datsetFeatureClass == null)
            {
                return false;
            }
            return shapeType == datsetFeatureClass.ShapeType;
        }

        /// <summary>
        /// Derives the prefix and suffix of each search task from its original and reference data sources. 
        /// </summary>
        /// <param name="tasks">The enumeration of data source search task to search for.</param>
        /// <param name="token">The token.</param>
        public void ApplyNamePatterns(IEnumerable<XtDataSourceSearchTask> tasks, CancellationToken token)
        {
            string referencePath;
            foreach(var task in tasks)
            {
                token.ThrowIfCancellationRequested();
                var searchParams = task.SearchParams;
                if(searchParams == null)
                {
                    continue;
                }
                if (task.SearchParams.OriginalDataSource == null)
                {
                    continue;
                }
                var originalPath = WorkspaceHelper.GetDatasetNameFromPath(_helper, task.SearchParams.OriginalDataSource.FullPath);
                referencePath = WorkspaceHelper.GetDatasetNameFromPath(_helper, task.SearchParams.ReferenceDataSource.FullPath);
                var idx = referencePath.IndexOf(originalPath, StringComparison.OrdinalIgnoreCase);
                if(idx < 0)
                {
                    continue;
                }
                task.SearchParams.Prefix = idx == 0 ? string.Empty : referencePath.Substring(0, idx);
                task.SearchParams.Suffix = referencePath.Substring(idx + originalPath.Length);
                task.SetPattern();
            }
        }
    }
}
