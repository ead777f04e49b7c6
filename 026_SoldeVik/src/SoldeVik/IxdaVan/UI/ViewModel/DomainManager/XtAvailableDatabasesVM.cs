/*
 * View model for two lists of databases: those from the current document and those used recently.
 * AddToHistory keeps the recent list in most-recent-first order, with no case-insensitive
 * duplicates and at most nine entries. It then refreshes the view, saves the list through
 * HistoryUtils and raises notifications. The Show flags are true only when their list exists and
 * has items. IsEmpty is true when neither flag is.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.DomainManager
{
    public class XtAvailableDatabasesVM : XtBaseVM
    {
        private readonly string DomainManagerName;
        private readonly string RecentFilesKeyName;

        private ObservableCollection<string> _databasesFromCurrenDocument;
        private LinkedList<string> _recentDatabases;

        public ICollectionView DatabasesFromCurrentDocument { get; }
        public ICollectionView RecentDatabases { get; }
        public bool ShowCurrentDatabases { get { return _databasesFromCurrenDocument?.Count > 0; } }
        public bool ShowRecentDatabases { get { return _recentDatabases?.Count > 0; } }
        public bool IsEmpty { get { return !ShowCurrentDatabases && !ShowRecentDatabases; } }

        public void AddToHistory(string databasePath)
        {
            if (string.IsNullOrEmpty(databasePath))
                return;

            // If an existing name already exists in the list, we remove it in order
            // to place it at the beginning
            if (_recentDatabases.Count > 0)
            {
                LinkedListNode<string> sameName = null;
                // Linear scan that stops at the first case-insensitive match and leaves sameName
                // null when nothing matches. Adding "c:\data\A.gdb" when "C:\Data\a.gdb" is listed
                // removes the old entry, and the new spelling goes to the front.
                for (sameName = _recentDatabases.First; sameName != null; sameName = sameName.Next)
                    if (sameName.Value.Equals(databasePath, StringComparison.OrdinalIgnoreCase))
                        break;
                if (sameName != null)
                    _recentDatabases.Remove(sameName);
            }

            // Oldest entries are trimmed from the end. If nine entries are listed and a new path
            // arrives, the count reaches ten and one RemoveLast brings it back to nine.
            _recentDatabases.AddFirst(databasePath);

            // Remove the oldest database from the list
            while (_recentDatabases.Count > 9)
                _recentDatabases.RemoveLast();

            // Refresh the recent databases list
            RecentDatabases.Refresh();

            // The list is stored after trimming, so the saved history matches what is shown. The
            // key joins the two names with an underscore.
            HistoryUtils.StoreHistory(string.Join("_", DomainManagerName, RecentFilesKeyName),
                HistoryUtils.CacheType.STRINGLIST, _recentDatabases);

            OnPropertyChanged(nameof(RecentDatabases),
                nameof(ShowRecentDatabases),
                nameof(IsEmpty));
        }
    }
}
