/*
 * Drives an auto-complete box by turning text edits into filtered suggestions, choosing which
 * entry to highlight, and keeping the drop-down, an optional Selector and the chosen items in
 * step. The view, an items factory and pluggable filtering and highlight behaviors supply the
 * data. A selection source built for the AutoCompleteSelectionMode holds the chosen items, and a
 * strategy built for the AutoCompleteMode handles keys and the highlighted index. User edits flow
 * through OnTextChangedByUserInteraction, RefreshSuggestions and ShowSuggestions, and events from
 * the strategy and the selection source come back through SetSelectedIndex and OnSelectionChanged.
 * The selection source must exist before the strategy is built, and both must share the same text
 * source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SoldeVik.IxdaVan.UI.View;

namespace IxdaVan
{
    internal sealed class AutoCompleteController
    {
        readonly IAutoCompleteBox autoCompleteBox;
        string currentDelimiter;
        /// <summary>
        /// Starts empty so the highlight lookup in ShowSuggestions always gets a string.
        /// </summary>
        string searchText                       = string.Empty;
        Selector selector;
        /// <summary>
        /// Starts empty rather than null; RefreshSuggestions replaces it with the view's current
        /// selection on each refresh.
        /// </summary>
        IEnumerable<object> currentSelection    = Enumerable.Empty<object>();
        Func<IList> itemsFactory;
        ITextSource activeTextSource;
        TextSearchMode textSearchMode;
        EmptySearchTextMode emptySearchTextMode;
        AutoCompleteSelectionMode currentSelectionMode;
        AutoCompleteMode currentMode;
        SelectionChangedEventHandler selectionChanged;
        IFilteringBehavior filter;
        IHighlightBehavior highlighter;
        AutoCompleteBase strategy;
        AutoCompleteSourceBase selectionSource;

        public AutoCompleteController(IAutoCompleteBox view, Func<IList> collectionFactory, string delimiter, TextSearchMode searchMode,
            EmptySearchTextMode emptyText, AutoCompleteSelectionMode multiSelect, AutoCompleteMode autoCompleteMode,
            IFilteringBehavior filterBehavior, IHighlightBehavior highlightBehavior)
        {
            // ResetSelectionSource must run before ApplyMode, because CreateStrategy hands the new
            // strategy the current SelectionMode. At this point no text source is set yet, so both
            // receive null until SetTextSource is called.
            autoCompleteBox      = view;
            itemsFactory         = collectionFactory;
            currentDelimiter     = delimiter;
            textSearchMode       = searchMode;
            emptySearchTextMode  = emptyText;
            currentSelectionMode = multiSelect;
            currentMode          = autoCompleteMode;
            HighlightBehavior    = highlightBehavior;
            SetFilteringBehavior(filterBehavior);
            ResetSelectionSource();
            ApplyMode();
        }

        public IFilteringBehavior FilteringBehavior
        {
            get { return filter; }
            set { filter = value; }
        }

        public IHighlightBehavior HighlightBehavior
        {
            get { return highlighter; }
            set { highlighter = value; }
        }

        public AutoCompleteBase Strategy
        {
            get { return strategy; }
            set { strategy = value; }
        }

        public AutoCompleteSourceBase SelectionMode
        {
            get { return selectionSource; }
            set { selectionSource = value; }
        }

        public object SelectedItem
        {
            get { return SelectionMode.SelectedItem; }
            set
            {
                // Compares references, so selecting the item that is already selected does not
                // call SelectItem again.
                if (SelectionMode.SelectedItem != value) {
                    SelectionMode.SelectItem(value);
                }
            }
        }

        public IEnumerable SelectedItems
        {
            get { return SelectionMode.SelectedItems; }
            // A value that is not an IList reaches the selection source as null.
            set { SelectionMode.SelectedItems = value as IList; }
        }

        public int SelectedIndex { set { Strategy.SelectedIndex = value; } }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                // Lock-free update: the delegate is read, combined with the handler, and swapped
                // in only if the field still holds what was read. If another thread changed it in
                // the meantime, CompareExchange returns the newer delegate and the loop tries
                // again.
                SelectionChangedEventHandler c;
                SelectionChangedEventHandler a = selectionChanged;
                do
                {
                    c = a;
                    a = System.Threading.Interlocked.CompareExchange(ref selectionChanged,
                        (SelectionChangedEventHandler) Delegate.Combine(c, value), c);
                }
                while (!ReferenceEquals(a, c));
            }

            remove
            {
                // Same compare-and-swap retry as add, but using Delegate.Remove.
                SelectionChangedEventHandler c;
                SelectionChangedEventHandler a = selectionChanged;
                do
                {
                    c = a;
                    a = System.Threading.Interlocked.CompareExchange(ref selectionChanged,
                        (SelectionChangedEventHandler) Delegate.Remove(c, value), c);
                }
                while (!ReferenceEquals(a, c));
            }
        }

        public bool RouteKey(Key key, bool shift) { return Strategy.ProcessKeyDown(key, shift); }

        public void RefreshSuggestions(string keyword)
        {
            // The view can cancel population by returning false, and the previous suggestions then
            // stay as they were.
            if (!autoCompleteBox.OnPopulating(keyword)) {
                return;
            }

            searchText       = keyword;
            // Missing view selection becomes an empty list, so the filtering and highlight
            // behaviors never get a null selection.
            currentSelection = autoCompleteBox.SelectedItems == null ? Enumerable.ToList(Enumerable.Empty<object>()) : autoCompleteBox.SelectedItems.OfType<object>();
            // itemsFactory is called on every refresh, so the items are filtered fresh each time.
            var list = FilteringBehavior.FindMatchingItems(keyword, itemsFactory(), currentSelection, currentDelimiter, textSearchMode, emptySearchTextMode);
            ShowSuggestions(list);
        }

        public void ReloadView() { Strategy.SyncSelectionRange(); }

        public void SetSearchText(string delimiter)
        {
            currentDelimiter           = delimiter;
            // The same string becomes the strategy's Text and the selection source's SelectedText,
            // as well as the stored delimiter that is used for later filtering.
            Strategy.Text              = currentDelimiter;
            SelectionMode.SelectedText = currentDelimiter;
        }

        public void SetTextSearchMode(TextSearchMode searchMode)
        {
            textSearchMode      = searchMode;
            Strategy.SearchMode = searchMode;
        }

        public void SetEmptySearchTextMode(EmptySearchTextMode searchTextMode)
        {
            emptySearchTextMode        = searchTextMode;
            Strategy.EmptyTextBehavior = searchTextMode;
        }

        public void SetSelectionBehavior(AutoCompleteSelectionMode selectionMode)
        {
            currentSelectionMode = selectionMode;
            // The strategy still holds the old, disposed source, so it must be given the rebuilt
            // one.
            ResetSelectionSource();
            Strategy.SelectionMode = SelectionMode;
        }

        public void SetTextSource(ITextSource textSource)
        {
            // Unhooking the previous source keeps one edit from triggering several refreshes.
            if (activeTextSource != null) {
                activeTextSource.TextChangedByUserInteraction -= OnTextChangedByUserInteraction;
            }

            activeTextSource = textSource;
            activeTextSource.TextChangedByUserInteraction += OnTextChangedByUserInteraction;
            // Both collaborators must read the same text source; the handler refreshes suggestions
            // from SelectionMode.GetSourceText().
            SelectionMode.TextSource                      = activeTextSource;
            Strategy.TextSource                           = activeTextSource;
        }

        public void SetSelector(Selector selector) { this.selector = selector; }

        public void SetMode(AutoCompleteMode mode)
        {
            currentMode = mode;
            // The old strategy's handlers are detached before it is disposed, so it cannot keep
            // driving SetSelectedIndex or closing the drop-down.
            if (Strategy != null) {
                Strategy.SelectedIndexChanged -= OnSelectedIndexChanged;
                Strategy.Dismissed            -= OnDismissed;
                Strategy.Dispose();
            }

            Strategy = CreateStrategy();
            Strategy.SelectedIndexChanged += OnSelectedIndexChanged;
            Strategy.Dismissed            += OnDismissed;
            Strategy.SelectionMode         = SelectionMode;
            Strategy.TextSource            = activeTextSource;
        }

        public void SetDropDownOpen(bool isOpen)
        {
            // The strategy's selection is committed only when isOpen is true.
            if (isOpen) {
                Strategy.CommitSelection();
            }

            autoCompleteBox.IsDropDownOpen = false;
        }

        public void SetSelectedIndex(int index)
        {
            if (selector != null) {
                // An out-of-range index, for example 3 with two items or -1, clears the selector's
                // selection. The strategy still receives the raw index in either case.
                if (index >= 0 && index < selector.Items.Count) {
                    selector.SelectedItem = selector.Items[index];
                } else {
                    selector.SelectedItem = null;
                }

                Strategy.SelectedItem = selector.SelectedItem;
            }

            Strategy.SelectedIndex = index;
        }

        public string GetItemText() { return SelectionMode.GetSourceText(); }

        public void SelectItem(object obj) { SelectionMode.TryRemoveItem(obj); }

        void OnTextChangedByUserInteraction(object sender, TextChangedByUserInteractionEventArgs e)
        {
            // The highlighted index is cleared before new suggestions arrive.
            Strategy.SelectedIndex = -1;
            RefreshSuggestions(SelectionMode.GetSourceText());
        }

        void OnSelectedIndexChanged(object sender, EventArgs e) { SetSelectedIndex(Strategy.SelectedIndex); }

        void OnDismissed(object sender, EventArgs e)
        {
            autoCompleteBox.FilteredItems = Enumerable.Empty<object>();
            UpdateDropDownState();
        }

        void UpdateDropDownState()
        {
            // The drop-down opens only when there is at least one filtered item and the strategy
            // is enabled; otherwise it is closed.
            if (autoCompleteBox.FilteredItems.OfType<object>().Any()) {
                autoCompleteBox.IsDropDownOpen = Strategy.IsEnabled;
            } else {
                autoCompleteBox.IsDropDownOpen = false;
            }
        }

        void UpdateHighlightedIndex(IEnumerable<object> list)
        {
            // A single match is highlighted at 0. Otherwise the highlight index that
            // ShowSuggestions stored in Strategy.ItemCount is kept only if it is below the count.
            // For example, 5 matches with ItemCount 2 give 2, while 3 matches with ItemCount 3
            // give -1.
            int count = list.Count();
            int index = count == 1 ? 0 : (count > Strategy.ItemCount ? Strategy.ItemCount : -1);
            // A strategy SelectedItem that is no longer among the matches forces -1.
            Strategy.ItemCount = Strategy.SelectedItem != null && !list.Contains(Strategy.SelectedItem) ? -1 : index;
            if (index == -1) {
                SetSelectedIndex(-1);
            }
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The suggestions are cleared first, so UpdateDropDownState closes the drop-down after
            // a selection.
            autoCompleteBox.FilteredItems = Enumerable.Empty<object>();
            autoCompleteBox.SelectedItem  = SelectionMode.SelectedItem;
            UpdateDropDownState();
            selectionChanged(sender, e);
        }

        void ResetSelectionSource()
        {
            // The old source is unhooked and disposed so that it stops raising SelectionChanged
            // into this controller.
            if (SelectionMode != null) {
                SelectionMode.SelectionChanged -= OnSelectionChanged;
                SelectionMode.Dispose();
            }

            SelectionMode = CreateSelectionSource();
            SelectionMode.SelectionChanged += OnSelectionChanged;
            SelectionMode.SelectedText      = currentDelimiter;
            SelectionMode.TextSource        = activeTextSource;
            // The selection source works directly on the view's selected-items list; RefreshAction
            // lets it ask the view to create that collection when needed.
            SelectionMode.SelectedItems     = autoCompleteBox.GetSelectedItems() as IList;
            SelectionMode.RefreshAction     = autoCompleteBox.InitializeSelectedItemsCollectionIfRequired;
            SyncSelectedText();
        }

        void ShowSuggestions(IEnumerable<object> list)
        {
            autoCompleteBox.FilteredItems = list;
            // The highlight behavior's index is stored in Strategy.ItemCount first, and then
            // checked against the list by UpdateHighlightedIndex.
            Strategy.MaxSuggestions       = list.Count();
            Strategy.ItemCount            = HighlightBehavior.FindHighlightedIndex(searchText, list.ToList(), currentSelection, currentDelimiter, textSearchMode);
            UpdateHighlightedIndex(list);
            Strategy.RefreshItems();
            UpdateDropDownState();
            // OnPopulated runs last, after the drop-down state reflects the new list.
            autoCompleteBox.OnPopulated(searchText);
        }

        void SyncSelectedText()
        {
            // Multiple mode clears the text box. Single mode puts the first selected item into
            // SelectedItem and shows its formatted value.
            if (currentSelectionMode == AutoCompleteSelectionMode.Multiple && SelectionMode.TextSource != null) {
                SelectionMode.TextSource.Text = string.Empty;
            }

            if (currentSelectionMode == AutoCompleteSelectionMode.Single && autoCompleteBox.SelectedItem != null) {
                if (SelectionMode.SelectedItems != null) {
                    SelectedItem = SelectionMode.SelectedItems.OfType<object>().FirstOrDefault();
                }

                if (SelectionMode.TextSource != null) {
                    SelectionMode.TextSource.Text = SelectionMode.FormatValue(SelectedItem);
                }
            }
        }

        void ApplyMode() { SetMode(currentMode); }

        AutoCompleteSourceBase CreateSelectionSource()
        {
            switch (currentSelectionMode) {
                case AutoCompleteSelectionMode.Multiple:
                    return new MultiItemSource();
                case AutoCompleteSelectionMode.Single:
                    return new SingleItemSource();
                default:
                    // Any other mode value yields no selection source.
                    return null;
            }
        }

        AutoCompleteBase CreateStrategy()
        {
            // Suggest needs no initial text, while Append and SuggestAppend start with the current
            // delimiter as Text. Any other mode yields no strategy.
            switch (currentMode) {
                default:
                    return null;
                case AutoCompleteMode.Suggest:
                    return new SimpleSelectionBehavior {SelectionMode = SelectionMode};
                case AutoCompleteMode.Append:
                    return new BoundedSelectionBehavior {
                        Text = currentDelimiter,
                        SelectionMode = SelectionMode
                    };
                case AutoCompleteMode.SuggestAppend:
                    return new WrappingSelectionBehavior {
                        Text = currentDelimiter,
                        SelectionMode = SelectionMode
                    };
            }
        }

        internal void SetFilteringBehavior(IFilteringBehavior behavior) {
            this.FilteringBehavior = behavior;
        }

    }
}
