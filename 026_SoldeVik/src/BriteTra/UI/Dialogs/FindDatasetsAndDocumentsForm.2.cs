/*
 * Runs the dialog's searches on a background thread and shows their results in list views. The
 * Start button checks that the needed documents, datasets and folders are listed and checked,
 * clears old results and starts a worker thread. That thread builds a worker for the chosen mode,
 * runs it, and sends each item it finds back to the UI thread for the current result view.
 * Stopping sets flags on the shared runOptions and then waits for the thread. isSearching,
 * currentSearchMode, currentSearchRun and processedCount are shared between the UI thread and the
 * worker thread. Column-click sorting and file-drop helpers complete the form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SoldeVik.Common.UI;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.DatasetAssociations;
using BriteTra.Resources;
using BriteTra.Settings;

namespace BriteTra.UI.Dialogs;

internal partial class FindDatasetsAndDocumentsForm : CommandDialogBase, IGuiSettings
{
	/// <summary>
	/// LINQ defers this query, so it reads the checked items anew each time it is enumerated;
	/// BeginSearch calls ToArray on the UI thread to take a fixed copy before the worker thread
	/// gets it.
	/// </summary>
	private IEnumerable<string> CheckedDocumentNames
	{
		get
		{
			return documentResultsView.CheckedItems.Cast<ListViewItem>().Select((ListViewItem lvi) => lvi.Text);
		}
	}

	/// <summary>
	/// Shows nothing once ClearResults has set currentSearchRun to null. Any outcome other than
	/// Failed or Aborted, None included, uses the completed text, and the count shown is the run's
	/// ActionIndex.
	/// </summary>
	private void ShowSearchOutcome(SearchOutcome outcome)
	{
		if (currentSearchRun == null)
		{
			return;
		}
		string text;
		switch (outcome)
		{
		default:
			text = BriteTra.Resources.Resource.FindDatasetsAndDocumentsForm_SearchCompleted;
			break;
		case SearchOutcome.Failed:
			text = BriteTra.Resources.Resource.FindDatasetsAndDocumentsForm_SearchFailed;
			break;
		case SearchOutcome.Aborted:
			text = BriteTra.Resources.Resource.FindDatasetsAndDocumentsForm_SearchCanceled;
			break;
		}
		MessageBox.Show(this, text + Environment.NewLine + Environment.NewLine + string.Format(BriteTra.Resources.Resource.FindDatasetsAndDocumentsForm_FoundItemCount, currentSearchRun.ActionIndex), BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	}

	private void StartButtonClick(object sender, EventArgs e)
	{
		// Stops any running search without a message first, so a new run never overlaps an old
		// one.
		StopSearch(false);
		// Datasets mode needs at least one listed and checked document. Documents mode needs at
		// least one listed and checked dataset and folder. Any other mode skips these checks.
		if (SearchMode == SearchingMode.Datasets)
		{
			if (documentResultsView.Items.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoDocumentsAdded, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (documentResultsView.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoDocumentsSelected, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
		}
		else if (SearchMode == SearchingMode.Documents)
		{
			if (datasetsListView.Items.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoDatasetsAdded, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (datasetsListView.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoDatasetsSelected, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (foldersListView.Items.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoSearchingFoldersAdded, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (foldersListView.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, Resource.FindDatasetsAndDocumentsForm_NoSearchingFoldersSelected, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
		}
		ClearResults();
		BeginSearch();
	}

	private void CancelButtonClick(object sender, EventArgs e)
	{
		StopSearch(true);
	}

	private void BeginSearch()
	{
		// BeginInvoke needs a window handle, so no search starts before the form has one.
		if (isSearching)
		{
			return;
		}
		if (!IsHandleCreated)
		{
			return;
		}
		// The mode is copied so that a later change to SearchMode does not alter the run already
		// started.
		currentSearchMode = SearchMode;
		searchThread = new Thread(new ParameterizedThreadStart(RunSearchThread))
		{
			IsBackground = true,
			Priority = ThreadPriority.BelowNormal,
			Name = Settings.Default.ThreadName + 4
		};
		// The apartment state has to be set before Start is called.
		searchThread.SetApartmentState(ApartmentState.STA);
		object input = null;
		// If the mode is neither value, input stays null, currentSearchRun is not replaced, and
		// the thread creates no worker.
		if (currentSearchMode == SearchingMode.Datasets)
		{
			input = new DatasetsSearchResult(CheckedDocumentNames.ToArray());
			currentSearchRun = new DatasetResultsView(this);
		}
		else if (currentSearchMode == SearchingMode.Documents)
		{
			input = new DocumentsSearchResult(CheckedDatasetNames.ToArray(), CheckedFolderPaths.ToArray());
			currentSearchRun = new DocumentResultsPanel(this);
		}
		isSearching = true;
		// These flags are reset for the new run. IsLicensed set to true later marks the run as
		// canceled, and ShowMessage is copied into the handler's IsComplete.
		runOptions.IsLicensed = false;
		runOptions.ShowMessage = true;
		searchThread.Start(input);
		// Stores the thread id, so the thread's finally block can tell whether it is still the
		// latest run.
		processedCount = searchThread.ManagedThreadId;
		UpdateControlStates();
		UpdateExportState();
	}

	private void StopSearch(bool showMessage)
	{
		if (!isSearching)
		{
			return;
		}
		if (searchThread != null && searchThread.IsAlive)
		{
			runOptions.IsLicensed = true;
			runOptions.ShowMessage = showMessage;
			// Waits at most five times 2000 ms, 10 seconds in all. The state below is cleared
			// whether or not the thread has ended, and the thread is not aborted.
			for (int attempt = 0; attempt < 5; attempt++)
			{
				if (searchThread.Join(2000))
				{
					break;
				}
			}
		}
		searchThread = null;
		isSearching = false;
		currentSearchMode = SearchingMode.None;
		UpdateControlStates();
		UpdateExportState();
	}

	private void RunSearchThread(object input)
	{
		// The outcome starts as None with IsComplete false. If no worker is built, the run still
		// records Success unless a cancel was requested.
		SearchCompletionHandler handler = new SearchCompletionHandler();
		handler.Owner = this;
		handler.Scope = SearchOutcome.None;
		StatisticsPropertyType runResultProperty = StatisticsPropertyType.DatasetsSearchRunResult;
		handler.IsComplete = false;
		NameHelper worker = null;
		handler.Timer = Stopwatch.StartNew();
		try
		{
			BeginInvoke(new MethodInvoker(ShowProgress));
			if (input is DatasetsSearchResult)
			{
				DatasetsSearchResult datasetsInput = (DatasetsSearchResult)input;
				worker = new DocumentAssociationCommand(runOptions, datasetsInput.Documents);
				runResultProperty = StatisticsPropertyType.DatasetsSearchRunResult;
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.DocumentsCount, datasetsInput.Documents.Count);
			}
			else if (input is DocumentsSearchResult)
			{
				DocumentsSearchResult documentsInput = (DocumentsSearchResult)input;
				worker = new WorkspaceDocumentCollector(runOptions, documentsInput.Names, documentsInput.Documents2);
				runResultProperty = StatisticsPropertyType.DocumentsSearchRunResult;
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.DatasetsCount, documentsInput.SerializedLength);
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.FoldersCount, documentsInput.Documents2.Count);
			}
			if (worker != null)
			{
				// Run blocks this thread, and ItemFound handlers run on it, which is why
				// ReportDocumentResult marshals to the UI thread.
				worker.ItemFound += OnSearchCompleted;
				worker.Run();
				handler.IsComplete = runOptions.ShowMessage;
				// Run returning after StopSearch has set IsLicensed counts as Aborted; otherwise
				// the run is Success.
				handler.Scope = runOptions.IsLicensed ? SearchOutcome.Aborted : SearchOutcome.Success;
			}
			StatisticsRegistry.SetValue(StatisticsName, runResultProperty, runOptions.IsLicensed ? RunResultType.Canceled : RunResultType.Success);
		}
		catch (ThreadAbortException p0)
		{
			Logger.Info((Exception)p0, BriteTra.Resources.Resource_UI_FindDatasetsAndDocumentsForm.HandlerThreadWasAborted);
			handler.IsComplete = runOptions.ShowMessage;
			handler.Scope = SearchOutcome.Aborted;
			StatisticsRegistry.SetValue(StatisticsName, runResultProperty, RunResultType.Canceled);
		}
		catch (Exception p2)
		{
			Logger.Error(p2, BriteTra.Resources.Resource_UI_FindDatasetsAndDocumentsForm.HandlerComponentException);
			handler.IsComplete = runOptions.ShowMessage;
			handler.Scope = SearchOutcome.Failed;
			StatisticsRegistry.SetValue(StatisticsName, runResultProperty, RunResultType.Failed);
		}
		finally
		{
			handler.Timer.Stop();
			StatisticsRegistry.ReleaseProperties(StatisticsName, false, new StatisticsPropertyType[0]);
			// The state is reset here too, for runs that end by themselves without StopSearch.
			isSearching = false;
			currentSearchMode = SearchingMode.None;
			if (worker != null)
			{
				worker.ItemFound -= OnSearchCompleted;
				worker.Dispose();
			}
			// A newer BeginSearch overwrites processedCount with its own thread id, so a stale
			// run's completion is dropped. No completion is posted to a disposed form either.
			if (!Disposing && !IsDisposed && processedCount == Thread.CurrentThread.ManagedThreadId)
			{
				BeginInvoke(new MethodInvoker(handler.FinishSearch));
			}
		}
	}

	private void OnSearchCompleted(object sender, DatasetEventArgs e)
	{
		// The found name is converted to bytes with NameUtils.GetBytes before it is reported.
		ReportDocumentResult(NameUtils.GetBytes(e.Name), e.DocumentInfo, e.Valid);
	}

	private void ReportDocumentResult(byte[] data, DocumentInfo document, bool isValid)
	{
		// Called on the worker thread, this method re-posts itself to the UI thread. BeginInvoke
		// does not wait, so the search keeps running.
		if (InvokeRequired)
		{
			BeginInvoke(new MethodInvoker(() => ReportDocumentResult(data, document, isValid)));
			return;
		}
		// Results that arrive after ClearResults has run are ignored.
		if (currentSearchRun == null)
		{
			return;
		}
		UpdateExportState();
		// The result view creates its columns on the first result, through Execute.
		if (!currentSearchRun.HasColumns)
		{
			currentSearchRun.Execute();
		}
		currentSearchRun.SaveDocumentBytes(data, document, isValid);
	}

	private void ClearResults()
	{
		// ListView.Clear removes both items and columns, and a new comparer resets the sorting to
		// case-insensitive ordinal order.
		layersListView.Clear();
		layersListView.Groups.Clear();
		layersListView.ListViewItemSorter = new ListViewItemComparer
		{
			StringComparer = StringComparer.OrdinalIgnoreCase
		};
		// A null run makes late results and the outcome message be ignored.
		currentSearchRun = null;
		UpdateExportState();
	}

	private void OnColumnClick(object sender, ColumnClickEventArgs e)
	{
		ListView lv = sender as ListView;
		if (lv == null)
		{
			return;
		}
		ListViewItemComparer listViewItemComparer = lv.ListViewItemSorter as ListViewItemComparer;
		if (listViewItemComparer == null)
		{
			return;
		}
		// Clicking the sorted column toggles its order, and clicking another column sorts it
		// ascending. For example, column 2 ascending becomes descending on a second click on
		// column 2, and a click on column 0 then sorts column 0 ascending. Lists without a
		// ListViewItemComparer are ignored.
		if (e.Column == listViewItemComparer.ColumnIndex)
		{
			listViewItemComparer.SortOrder = (listViewItemComparer.SortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
		}
		else
		{
			listViewItemComparer.ColumnIndex = e.Column;
			listViewItemComparer.SortOrder = SortOrder.Ascending;
		}
		lv.Sort();
		UpdateSortArrows(lv);
	}

	private void UpdateSortArrows(ListView listView)
	{
		// Header arrows need a window handle.
		if (!listView.IsHandleCreated)
		{
			return;
		}
		ListViewItemComparer listViewItemComparer = listView.ListViewItemSorter as ListViewItemComparer;
		if (listViewItemComparer == null)
		{
			return;
		}
		// Only the sort column gets an arrow, up for ascending and down for descending. With
		// SortOrder.None it falls through and its arrow is hidden, as for every other column.
		foreach (ColumnHeader columnHeader in listView.Columns)
		{
			if (columnHeader.Index == listViewItemComparer.ColumnIndex)
			{
				SortOrder o = listViewItemComparer.SortOrder;
				if (o == SortOrder.Ascending)
				{
					ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(listView, columnHeader.Index);
					continue;
				}
				if (o == SortOrder.Descending)
				{
					ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(listView, columnHeader.Index);
					continue;
				}
			}
			ListViewColumnHeaderImageUtils.HideWindowsArrow(listView, columnHeader.Index);
		}
	}

	private static bool HasAcceptableFileDrop(IDataObject data, Func<string, bool> isAcceptable)
	{
		// Returns true only when the data holds a file list and at least one path passes
		// isAcceptable.
		if (data.GetDataPresent(DataFormats.FileDrop))
		{
			string[] array = data.GetData(DataFormats.FileDrop) as string[];
			if (array != null && array.Any(isAcceptable))
			{
				return true;
			}
		}
		return false;
	}

	private static int HandleFileDrop(IDataObject data, Action<IEnumerable<string>> handler)
	{
		// Passes every dropped path, unfiltered, to the handler and returns how many there were,
		// or 0 when the data holds no file list.
		if (data.GetDataPresent(DataFormats.FileDrop))
		{
			string[] array = data.GetData(DataFormats.FileDrop) as string[];
			if (array != null)
			{
				handler(array);
				return array.Length;
			}
		}
		return 0;
	}
}
