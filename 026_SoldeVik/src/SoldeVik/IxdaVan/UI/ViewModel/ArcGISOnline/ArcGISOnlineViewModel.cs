/*
 * Holds a filterable list of portal item view models for a menu and fills it page by page. Setting
 * TextFilter or ItemsSource clears the list and reloads it through InitializeItems, LoadMoreItems
 * and GetItems, while LoadMoreItemsCommand appends the next page. GetItems reads favorites locally
 * or queries the portal at an offset taken from the current item count, then wraps each result in
 * a WebMapItemViewModel. The time-limited license is checked again after most changes, and a
 * failed check empties the list. Children exposes the list through a WPF collection view that
 * groups by "Group" and filters favorites by text.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Mvvm.Commands;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;
using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline.Favorites;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public sealed class ArcGISOnlineViewModel : XtBaseVM, IAvailabilityChecker
    {
        private readonly ObservableCollection<BaseArcGISOnlineItemViewModel> _items;

        /// <summary>
        /// Each load calls Cancel on this shared source before taking its token; GetItems drops
        /// results when that token reports cancellation.
        /// </summary>
        private readonly LoadCancellationSource _loadingCancelTokenSource =
            new LoadCancellationSource();

        private MenuItemStyle _desiredItemStyle;
        private bool _isAvailable;
        /// <summary>
        /// Re-entry guard, so a check triggered while another check is running returns the last
        /// known result instead of checking again.
        /// </summary>
        private bool _checking;
        private ICollectionView _children;
        private ItemsSource _itemsSource = ItemsSource.All;
        private bool _isLoading;
        private ICommand _loadMoreItemsCommand;
        private string _textFilter;
        private bool _isPopupOpen;
        private MenuItemStyle _state;
        private ICommand _helpCommand;

        public ArcGISOnlineViewModel()
        {
            _items = new ObservableCollection<BaseArcGISOnlineItemViewModel>();
            CheckAvailability();
        }

        public bool IsAvailable
        {
            get { return _isAvailable; }
            set { SetProperty(ref _isAvailable, value, "IsAvailable"); }
        }
        public bool CheckAvailability()
        {
            if (_checking) { return IsAvailable; }

            _checking = true;
            try
            {
                // The flag is reset in the finally block, so an exception from the license check
                // does not leave later checks stuck returning the cached value.
                IsAvailable = TimeLimitedLicense.Check(false, true);
                if (!IsAvailable)
                {
                    // Without a license the loaded items are dropped, so the view shows nothing.
                    _items.Clear();
                }
            }
            finally
            {
                _checking = false;
            }

            return IsAvailable;
        }

        public MenuItemStyle DesiredItemStyle
        {
            get { return _desiredItemStyle; }
            set
            {
                // An unchanged value returns early, which skips the notifications, the State
                // update and the license check.
                if (value == _desiredItemStyle) { return; }

                OnPropertyChanging("IsCompact");
                _desiredItemStyle = value;
                OnPropertyChanged("IsCompact");
                State = _desiredItemStyle;

                CheckAvailability();
            }
        }

        public ICollectionView Children
        {
            get
            {
                if (_items == null) { return null; }

                // Built once, on first access. Filter and grouping are set on the default view of
                // _items, so other bindings to that collection share them.
                if (_children == null)
                {
                    _children = CollectionViewSource.GetDefaultView(_items);
                    _children.Filter = FilterItems;
                    _children.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
                }

                return _children;
            }
        }

        private bool FilterItems(object obj)
        {
            var source = ItemsSource;

            // Only favorites are filtered locally. For the other sources the text is sent to the
            // portal query as its filter.
            if (source != ItemsSource.Favorites) { return true; }

            var item1 = obj as BaseArcGISOnlineItemViewModel;

            if (item1 == null) { return false; }

            if (!string.IsNullOrEmpty(_textFilter))
            {
                // The match is a case-insensitive substring. For example, the filter "road"
                // matches the caption "Road Network".
                if (InternalSearch(item1.Caption, _textFilter)) { return true; }
                if (InternalSearch(item1.Description, _textFilter)) { return true; }

                var item = item1;
                // An item with no caption or description match is kept when Tags is null. When
                // tags exist, at least one tag must contain the filter.
                if (item.Tags == null) { return true; }

                return item.Tags.Any(tag => InternalSearch(tag, _textFilter));
            }

            return true;
        }

        private bool InternalSearch(string property, string filter)
        {
            // An empty property never matches, but an empty filter matches any non-empty property.
            if (string.IsNullOrEmpty(property)) { return false; }

            if (string.IsNullOrEmpty(filter)) { return true; }

            return property.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public async Task InitializeItems(string filter)
        {
            // Clearing first makes the next query start at offset 1. The yield lets the caller
            // continue before the query runs.
            _items.Clear();
            await Task.Yield();
            await LoadMoreItems(filter);
            OnPropertyChanged("Items");
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value, "IsLoading"); }
        }

        private async Task LoadMoreItems(string filter)
        {
            _loadingCancelTokenSource.Cancel();
            if (!CheckAvailability()) { return; }

            // IsLoading is reset and the license rechecked in finally, even when the query throws
            // or returns null.
            IsLoading = true;
            try
            {
                var items = await GetItems(filter, _loadingCancelTokenSource.Token);
                if (items == null) { return; }
                foreach (var item in items) { _items.Add(item); }
                OnPropertyChanged("Items");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while loading ArcGIS Online items");
            }
            finally
            {
                IsLoading = false;
                CheckAvailability();
            }
        }

        private async Task<WebMapItemViewModel[]> GetItems(string filter, CancellationToken cancellationToken)
        {
            ArcGISOnlineItem[] items = null;
            switch (ItemsSource)
            {
                case ItemsSource.Favorites:
                    // Favorites replace the whole list: it is cleared here and every favorite is
                    // read, so no paging applies. LoadMoreItemsCommand returns early for this
                    // source.
                    var favoritesPortalUrl = PortalItemQuery.GetCurrentPortalUrl();
                    _items.Clear();
                    var favoriteItems = ArcGISOnlineFavoritesManager.GetFavoriteItems(favoritesPortalUrl);
                    items = favoriteItems.Select(
                        favoriteItem => new ArcGISOnlineItem(favoriteItem.Guid)
                        {
                            Caption = favoriteItem.Caption,
                            Description = favoriteItem.Description,
                            Summary = favoriteItem.Summary,
                            PortalItemType = favoriteItem.PortalItemType,
                            ThumbnailPath = favoriteItem.ThumbnailPath,
                            Tags = favoriteItem.Tags
                        }).ToArray();
                    break;
                case ItemsSource.Organization:
                    var org = await PortalService.GetOrganizationIdAsync();
                    // With no organization id, items stays null, GetItems returns null and nothing
                    // is added.
                    if (string.IsNullOrEmpty(org)) { break; }
                    // The start index is one past the items already loaded, and the page size is
                    // 50. With 50 items loaded, the next request starts at 51.
                    items = await PortalService.QueryItemsAsync(filter, "", "", org, _items.Count + 1, 50);
                    break;
                default:
                    items = await PortalService.QueryItemsAsync(filter, "", "", "", _items.Count + 1, 50);
                    break;
            }

            if (items == null) { return null; }

            // Checked after the await, so a result that arrives after a newer load has cancelled
            // the token is discarded.
            if (cancellationToken.IsCancellationRequested) { return null; }

            var portal = PortalService.GetPortalUrl();
            return
                items.Select(
                    item =>
                        new WebMapItemViewModel(portal, this)
                        {
                            Caption = item.Caption,
                            Description = item.Description,
                            Summary = item.Summary,
                            ThumbnailPathBase = item.ThumbnailPath,
                            Tags = item.Tags,
                            WebMapId = item.Id,
                            Type = item.PortalItemType,
                            SearchByTagAction =
                                delegate (string s)
                                {
                                    // For portal sources a clicked tag becomes a query such as
                                    // tags:"roads". For favorites the plain tag text is used,
                                    // because the local filter searches tags directly. Either way,
                                    // setting TextFilter reloads the list.
                                    TextFilter = ItemsSource != ItemsSource.Favorites
                                        ? "tags:\"" + s + "\""
                                        : s;
                                }
                        }).ToArray();
        }

        public ICommand LoadMoreItemsCommand
        {
            // Created on first access and cached. The command does nothing for favorites, which
            // are always loaded in full.
            get { return _loadMoreItemsCommand ?? (_loadMoreItemsCommand =
                SoldeVik.Mvvm.Commands.RelayCommand.Create(
                    async () =>
                    {
                        if (ItemsSource == ItemsSource.Favorites) { return; }

                        await LoadMoreItems(TextFilter);
                    }, null, false)); }
        }

        public void DisableGrouping()
        {
            _children.GroupDescriptions.Clear();
        }

        public void EnableGrouping()
        {
            _children.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
        }

        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                // The comparison ignores case, so changing only the letter case neither notifies
                // nor reloads.
                if (string.Equals(_textFilter, value, StringComparison.CurrentCultureIgnoreCase)) { return; }

                SetProperty(ref _textFilter, value, "TextFilter");
                // The reload is not awaited, so the setter returns before loading finishes.
                InitializeItems(_textFilter);
            }
        }

        public bool IsPopupOpen
        {
            get { return _isPopupOpen; }
            set
            {
                SetProperty(ref _isPopupOpen, value, "IsPopupOpen");
            }
        }

        public MenuItemStyle State
        {
            get { return _state; }
            set
            {
                SetProperty(ref _state, value, "State");
            }
        }

        public ItemsSource ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                SetProperty(ref _itemsSource, value, "ItemsSource");

                // Clearing a non-empty filter already reloads through the TextFilter setter. The
                // return avoids loading a second time.
                if (!string.IsNullOrEmpty(TextFilter))
                {
                    TextFilter = string.Empty;
                    return;
                }

                InitializeItems(TextFilter);
            }
        }

        public ICommand HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new SoldeVik.IxdaVan.UI.Common.RelayCommand(
                param =>
                {
                    try
                    {
                        HelpService.Instance.ShowHelpTopicById(null, ErrorCodeMap2.GetErrorCode("http://www.arcgis.com/home"));
                        StatisticsRegistry.IncrementValue("http://www.arcgis.com/home", StatisticsPropertyType.HelpGeneral, 1);
                    }
                    finally
                    {
                        // In finally, so the license is rechecked even when showing help throws.
                        CheckAvailability();
                    }
                })); }
        }
    }
}
