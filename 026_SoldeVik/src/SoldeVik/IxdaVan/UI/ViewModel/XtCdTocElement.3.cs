/*
 * Part of a tree view model for a table-of-contents element whose data source path can be changed
 * by mapping, by search or by the user. Group elements pass mapping and flattening on to their
 * children, while leaf elements replace their DataSource through the data source manager and
 * record the new source in the manual change history. Searches run per workspace: every flattened
 * leaf is marked active, but only one search is started for each workspace path. BeforeSearch and
 * AfterSearch bracket a search, timing it and then adopting the most relevant automatically found
 * source. Manual changes cancel any pending search before swapping the data source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.FormElements;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Providers;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;
using IxdaVan.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
	{
		#region Properties

		/// <summary>
		/// The command is created once, on first access; the license check throws before Reset runs
		/// when the product is not licensed.
		/// </summary>
		public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new RelayCommand(_ =>
		{
			XtCommonHelpers.CheckLicensedForException();

			Reset();
		}));

		/// <summary>
		/// Yields an empty sequence when Children or its SourceCollection is null, so callers can
		/// enumerate without null checks.
		/// </summary>
		public IEnumerable<XtCdTocElement> SourceChildren => Children?.SourceCollection?.Cast<XtCdTocElement>() ?? Enumerable.Empty<XtCdTocElement>();

		public Dispatcher ModelDispatcher { get; set; }

		public CancellationTokenSource SearchCancellationTokenSource => _searchCancellationTokenSource;

		#endregion

		#region Public methods

		public ChangeDatasourceByType? ChangeDatasourceByTypeProp
		{
			get { return _changeDatasourceByType; }
			// Assigning null stores User instead.
			set { _changeDatasourceByType = value ?? ChangeDatasourceByType.User; }
		}

		/// <summary>
		/// Mappings are keyed by an element's current full path. A blank target clears the
		/// DataSource, and an unmatched path leaves the element unchanged.
		/// </summary>
		public void ApplyMappings(IDictionary<string, string> mappings)
		{
			if (mappings == null)
				return;

			if (IsGroupLayer)
			{
				foreach (var element in SourceChildren)
					element.ApplyMappings(mappings);

				return;
			}

			var fullPath = DataSource?.FullPath;

			if (String.IsNullOrWhiteSpace(fullPath))
				return;

			if (!mappings.TryGetValue(fullPath, out var newPath))
				return;

			if (String.IsNullOrWhiteSpace(newPath))
				DataSource = null;

			else
			{
				var ds = _dataSourceManager.CreateDataSource(newPath);

				DataSource = ds;

				// The full path is taken from the created source rather than from the raw mapping
				// value.
				SetFullPath(DataSource?.FullPath);

				ChangesHistory.ManualInternal.Add(ds);
			}
		}

		#endregion

		#region Filtering

		public static bool FilterTocItem(IXtTocItem tocItem) =>
			XtChangeDatasourcesTool.IsTocItemAppropriate(tocItem);

		/// <summary>
		/// Walks the tree depth-first and lazily, skipping null entries and yielding only non-group
		/// leaves.
		/// </summary>
		public static IEnumerable<XtCdTocElement> FlattenElements(IEnumerable<XtCdTocElement> tocElements)
		{
			foreach (var element in tocElements)
			{
				if (element is null)
					continue;

				if (element.IsGroupLayer)
				{
					var children = FlattenElements(element.SourceChildren);

					foreach (var child in children)
					{
						yield return child;
					}
				}
				else
				{
					yield return element;
				}
			}
		}

		public static Task SearchAll(IEnumerable<XtCdTocElement> tocElements, bool forceSearch, XtDataSourceSearchParameters searchParams = null)
		{
			// This is a lazy sequence, so the GroupBy below walks the tree a second time.
			var flattenedElements = FlattenElements(tocElements);

			foreach (var element in flattenedElements)
			{
				element.SearchTask.IsActive = true;
			}

			// Example: three leaves, two in workspace A and one in B, give two Search calls, each
			// run by the first leaf of its group.
			return Task.WhenAll(flattenedElements.GroupBy(element => element.SearchTask.DataSource.WorkspacePath)
				.Select(group => group.First().SearchTask.Search(forceSearch, searchParams)));
		}

		#endregion

		private void BeforeSearch()
		{
			FoundItemsCount = 0;
			SearchInProgress = true;

			if (SearchTask != null)
			{
				SearchTask.IsActive = true;
			}
			_stopwatch.Reset();
			_stopwatch.Start();
		}

		private void AfterSearch()
		{
			_stopwatch.Stop();
			StatisticsRegistry.AppendValue(
				XtSingleton<XtChangeDatasourcesTool>.Instance.Name,
				StatisticsPropertyType.SearchTime,
				_stopwatch.ElapsedMilliseconds,
				1);

			SearchInProgress = false;
			FoundItemsCount = 0;

			if (SearchTask != null)
			{
				SearchTask.IsActive = false;
			}

			// When automatic history has a candidate, it replaces the DataSource. The flag is not
			// updated inside SetFullPath because it is set to Map explicitly below.
			var originalFullPath = ChangesHistory.GetMostRelevantAuto();
			if (originalFullPath == null)
				return;

			DataSource = originalFullPath;
			SetFullPath(DataSource?.FullPath, updateChangeDatasourceByType: false);

			_changeDatasourceByType = ChangeDatasourceByType.Map;
		}

		/// <summary>
		/// Change workspace directly to a new path
		/// </summary>
		/// <returns>True if changed successfully, otherwise false</returns>
		internal bool ChangeWorkspaceDirectly(string newPath, bool addName = true, bool addToHistory = true)
		{
			// The separator is added only when needed: "C:\data\" and "C:\data" both become
			// "C:\data\roads" for the name "roads".
			var separator = newPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? String.Empty : Path.DirectorySeparatorChar.ToString();
			// The name is the last segment of the current source path, or DisplayName when there
			// is no source.
			var name = DataSource != null ? DataSource.FullPath.SplitPathByLastSeparator().Item2 : DisplayName;
			var nameSuffix = addName ? separator + name : String.Empty;

			var newDataSource = _dataSourceManager.CreateDataSource(newPath + nameSuffix);
			// On failure the current source is marked invalid, but the attempted path is still
			// stored so it remains visible. Without addName, _fullPath is set directly and
			// SetFullPath is bypassed.
			if (newDataSource == null)
			{
				if (DataSource != null)
				{
					DataSource.IsValid = false;
					DataSourceState = XtDataSourceStateType.Invalid;
				}
				if (addName)
					SetFullPath($"{newPath}{nameSuffix}");
				else
					_fullPath = newPath;
				return false;
			}

			// A running search is cancelled only after the new source was created successfully.
			_searchCancellationTokenSource?.Cancel();

			DataSource = newDataSource;

			if (addToHistory)
				ChangesHistory.ManualInternal.Add(newDataSource);

			_changeDatasourceByType = ChangeDatasourceByType.User;

			return true;
		}

		/// <summary>
		/// Lets the user pick a new path, starting from the original source. It returns silently
		/// when there is no history, no original source, no chosen path or no created source.
		/// </summary>
		private void Change()
		{
			if (ChangesHistory == null)
				return;

			var originatingDatasource = ChangesHistory.OriginalDataSource;
			if (originatingDatasource == null)
				return;

			var newPath = _ioProvider.ChooseDataSource(ChangesHistory.OriginalDataSource);

			if (String.IsNullOrWhiteSpace(newPath))
				return;

			var ds = _dataSourceManager.CreateDataSource(newPath);
			if (ds is null)
				return;

			_searchCancellationTokenSource?.Cancel();

			_fullPath = newPath;

			DataSource = ds;

			ChangesHistory.ManualInternal.Add(ds);

			_changeDatasourceByType = ChangeDatasourceByType.User;
		}
	}
}
