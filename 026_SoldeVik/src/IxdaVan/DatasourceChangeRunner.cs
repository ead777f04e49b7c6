/*
 * Runs data-source search tasks on one dedicated STA thread in two modes. When an active task
 * carries search parameters, cached workspace metadata is overwritten to match the reference data
 * source and the search starts from its workspace path. Otherwise any overwritten metadata is put
 * back and a broad search runs over the search folder, parent folders, other locations and,
 * optionally, folder connections. ChangeAsync resets the active tasks, runs SearchForDataSources,
 * then deactivates every task. The five dictionaries hold the original values that
 * CaptureWorkspaceState saves and RestoreWorkspaceState puts back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Threading;
using SoldeVik.IxdaVan.Core.Utilities;
using static SoldeVik.IxdaVan.Core.Utilities.WorkspaceUtils;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;

namespace IxdaVan
{
	internal sealed partial class DatasourceChangeRunner
	{
		private static readonly XtChangeDatasourcesTool ChangeDatasourcesTool = XtSingleton<XtChangeDatasourcesTool>.Instance;

		/// <summary>
		/// May be null or empty, in which case SearchInSearchFolder does nothing.
		/// </summary>
		private readonly string _searchFolderPath;
		private readonly WorkspaceLocator _workspaceLocator;
		private readonly DataSourceSearcher _dataSourceSearcher;
		private readonly IList<string> _folderConnectionsPaths;
		/// <summary>
		/// A single-thread STA scheduler, so all search work started by ChangeAsync runs on one
		/// thread in a single-threaded apartment.
		/// </summary>
		private readonly TaskFactory _staTaskFactory = new TaskFactory(new SingleThreadTaskScheduler(ApartmentState.STA));
		/// <summary>
		/// Together these five dictionaries hold the values replaced in each cached entry. They are
		/// filled together and emptied together, and RestoreWorkspaceState checks only this one for
		/// presence, so they must stay in step.
		/// </summary>
		private Dictionary<DatasourceComparer, esriWorkspaceType> _originalWorkspaceTypes = new Dictionary<DatasourceComparer, esriWorkspaceType>();
		private Dictionary<DatasourceComparer, string> _originalFactoryProgIds = new Dictionary<DatasourceComparer, string>();
		private Dictionary<DatasourceComparer, string> _originalBrowseNames = new Dictionary<DatasourceComparer, string>();
		private Dictionary<DatasourceComparer, string> _originalSearchFolders = new Dictionary<DatasourceComparer, string>();
		private Dictionary<DatasourceComparer, string> _originalDirectoryPaths = new Dictionary<DatasourceComparer, string>();
		/// <summary>
		/// The same lock object is handed to every searcher call.
		/// </summary>
		private object _syncRoot = new object();

		public DatasourceChangeRunner(string searchFolderPath, WorkspaceLocator dsFinder)
		{
			_searchFolderPath = searchFolderPath;
			_workspaceLocator = dsFinder;
			_dataSourceSearcher = new DataSourceSearcher(dsFinder);
			// A snapshot taken at construction, so folder connections added later are not searched
			// by this instance.
			_folderConnectionsPaths = ConnectionUtils.FolderConnectionsPaths.ToList();
		}

		public async Task ChangeAsync(IEnumerable<XtDataSourceSearchTask> searchTasks, XtDataSourceSearchParameters searchParams, CancellationToken token)
		{
			// With no active task, nothing is scheduled and no IsActive flags are cleared.
			if (!searchTasks.Any((XtDataSourceSearchTask t) => t.IsActive))
			{
				return;
			}
			await _staTaskFactory.StartNew(delegate
			{
				token.ThrowIfCancellationRequested();
				foreach (XtDataSourceSearchTask item in searchTasks.Where((XtDataSourceSearchTask t) => t != null && t.IsActive))
				{
					item.SearchParams = searchParams;
					item.Reset();
				}
				// The start-folder preference is read from the tool singleton on each run.
				SearchForDataSources(searchTasks, token, ChangeDatasourcesTool.FixLinks.StartSearchFolder, _syncRoot);
				// Clears every task, not just the ones that ran, so each must be reactivated
				// before the next call.
				foreach (XtDataSourceSearchTask item2 in searchTasks)
				{
					item2.IsActive = false;
				}
			}, token);
		}

		private void SearchForDataSources(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token, PreferableSearchFolder searchFolder, object syncRoot)
		{
			token.ThrowIfCancellationRequested();
			// Only the first active task with non-null parameters decides the mode and supplies
			// the reference source.
			XtDataSourceSearchParameters xtDataSourceSearchParameters = searchTasks.Where((XtDataSourceSearchTask t) => t.IsActive).Select((XtDataSourceSearchTask t) => t.SearchParams).Where((XtDataSourceSearchParameters ds) => ds != null)
				.FirstOrDefault();
			if (xtDataSourceSearchParameters == null)
			{
				// Put back any metadata overwritten by an earlier capture before searching with
				// the original workspace details.
				RestoreWorkspaceState(searchTasks, token);
				// Source preference searches the configured search folder before the parent
				// folders; any other value reverses the order.
				if (searchFolder == PreferableSearchFolder.Source)
				{
					SearchInSearchFolder(searchTasks, token, syncRoot);
					SearchInParentFolders(searchTasks, token, syncRoot);
				}
				else
				{
					SearchInParentFolders(searchTasks, token, syncRoot);
					SearchInSearchFolder(searchTasks, token, syncRoot);
				}
				SearchInOtherLocations(searchTasks, token, syncRoot);
				if (ChangeDatasourcesTool.FixLinks.SearchInFoldersConnections)
				{
					SearchInFolderConnections(searchTasks, token, syncRoot);
				}
				return;
			}
			string fullPath = xtDataSourceSearchParameters.ReferenceDataSource.WorkspacePath;
			// Name patterns are applied before the cached entries are rewritten.
			_dataSourceSearcher.ApplyNamePatterns(searchTasks, token);
			CaptureWorkspaceState(searchTasks, token);
			// Remote database references go through SearchDataSources with the remote flag set;
			// all other types go through SearchFolders.
			if (xtDataSourceSearchParameters.ReferenceDataSource.WorkspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
			{
				_dataSourceSearcher.SearchDataSources(searchTasks, fullPath, true, token, syncRoot, true);
			}
			else
			{
				_dataSourceSearcher.SearchFolders(fullPath, searchTasks, token, 0, 1, syncRoot);
			}
		}

		private void SearchInSearchFolder(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token, object syncRoot)
		{
			if (string.IsNullOrEmpty(_searchFolderPath))
			{
				return;
			}
			// GetTempPath ends with a separator, so GetDirectoryName yields the temp folder
			// itself, and any search folder under it is skipped.
			string text = Path.GetDirectoryName(Path.GetTempPath());
			if (text != null && _searchFolderPath.StartsWith(text))
			{
				return;
			}
			_dataSourceSearcher.SearchDataSources(searchTasks, _searchFolderPath, false, token, syncRoot, false);
		}

		private void SearchInParentFolders(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token, object syncRoot)
		{
			// Tasks are grouped by workspace type, then by a parent folder key, so each distinct
			// folder is searched once per type.
			foreach (IGrouping<esriWorkspaceType, XtDataSourceSearchTask> item in searchTasks.GroupBy((XtDataSourceSearchTask t) => t.DataSource.WorkspaceName.Type).ToList())
			{
				IEnumerable<XtDataSourceSearchTask> tasksOfSameType = Enumerable.AsEnumerable(item);
				IEnumerable<IGrouping<string, XtDataSourceSearchTask>> enumerable = tasksOfSameType.GroupBy(delegate(XtDataSourceSearchTask x)
				{
					// The key is Item1 of SplitPathByLastSeparator. It is split again up to two
					// more times while the directory does not exist, so at most three splits are
					// made, and the key may still name a missing folder.
					string parentFolder = x.DataSource.FullPath.SplitPathByLastSeparator().Item1;
					if (!Directory.Exists(parentFolder))
					{
						parentFolder = parentFolder.SplitPathByLastSeparator().Item1;
					}
					if (!Directory.Exists(parentFolder))
					{
						parentFolder = parentFolder.SplitPathByLastSeparator().Item1;
					}
					return parentFolder;
				}).Where((IGrouping<string, XtDataSourceSearchTask> g) => !string.IsNullOrEmpty(g.Key));
				foreach (IGrouping<string, XtDataSourceSearchTask> item2 in enumerable)
				{
					// Every task is passed in, not only the group's own tasks. The remote flag is
					// set when the group's workspace type is remote database.
					_dataSourceSearcher.SearchDataSources(searchTasks, item2.Key, item.Key == esriWorkspaceType.esriRemoteDatabaseWorkspace, token, syncRoot, false);
				}
			}
		}

		private void SearchInFolderConnections(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token, object syncRoot)
		{
			foreach (string folderConnectionsPath in _folderConnectionsPaths)
			{
				_dataSourceSearcher.SearchDataSources(searchTasks, folderConnectionsPath, false, token, syncRoot, false);
			}
		}

		/// <summary>
		/// Only tasks with both SearchParams and OriginalDataSource, whose FullPath has a cached
		/// entry, are changed. Each entry's five values are saved and then replaced from the
		/// reference workspace name. Both SearchFolder and DirectoryPath receive PathName.
		/// </summary>
		public void CaptureWorkspaceState(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token)
		{
			foreach (XtDataSourceSearchTask item in searchTasks)
			{
				token.ThrowIfCancellationRequested();
				if (item.SearchParams != null && item.SearchParams.OriginalDataSource != null)
				{
					DatasourceComparer keyForDataSource = SearchService.GetCachedEntry(item.DataSource.FullPath);
					if (keyForDataSource == null)
					{
						continue;
					}
					_originalWorkspaceTypes[keyForDataSource] = keyForDataSource.WorkspaceType;
					_originalFactoryProgIds[keyForDataSource] = keyForDataSource.FactoryProgId;
					_originalBrowseNames[keyForDataSource] = keyForDataSource.BrowseName;
					_originalSearchFolders[keyForDataSource] = keyForDataSource.SearchFolder;
					_originalDirectoryPaths[keyForDataSource] = keyForDataSource.DirectoryPath;
					IWorkspaceName workspaceName = item.SearchParams.ReferenceDataSource.WorkspaceName;
					keyForDataSource.WorkspaceType = workspaceName.Type;
					keyForDataSource.FactoryProgId = workspaceName.WorkspaceFactoryProgID;
					keyForDataSource.BrowseName = workspaceName.BrowseName;
					keyForDataSource.SearchFolder = workspaceName.PathName;
					keyForDataSource.DirectoryPath = workspaceName.PathName;
				}
			}
		}

		/// <summary>
		/// Only active tasks whose cached entry was captured are restored. Each entry's saved
		/// values are removed as they are written back, so a second call for the same entry does
		/// nothing. The type dictionary is cleared last because it is the presence check.
		/// </summary>
		public void RestoreWorkspaceState(IEnumerable<XtDataSourceSearchTask> searchTasks, CancellationToken token)
		{
			foreach (XtDataSourceSearchTask item in searchTasks)
			{
				token.ThrowIfCancellationRequested();
				if (!item.IsActive)
				{
					continue;
				}
				DatasourceComparer keyForDataSource = SearchService.GetCachedEntry(item.DataSource.FullPath);
				if (keyForDataSource == null || !_originalWorkspaceTypes.ContainsKey(keyForDataSource))
				{
					continue;
				}
				keyForDataSource.WorkspaceType = _originalWorkspaceTypes[keyForDataSource];
				keyForDataSource.FactoryProgId = _originalFactoryProgIds[keyForDataSource];
				_originalFactoryProgIds.Remove(keyForDataSource);
				keyForDataSource.BrowseName = _originalBrowseNames[keyForDataSource];
				_originalBrowseNames.Remove(keyForDataSource);
				keyForDataSource.SearchFolder = _originalSearchFolders[keyForDataSource];
				_originalSearchFolders.Remove(keyForDataSource);
				keyForDataSource.DirectoryPath = _originalDirectoryPaths[keyForDataSource];
				_originalDirectoryPaths.Remove(keyForDataSource);
				_originalWorkspaceTypes.Remove(keyForDataSource);
			}
		}
	}
}
