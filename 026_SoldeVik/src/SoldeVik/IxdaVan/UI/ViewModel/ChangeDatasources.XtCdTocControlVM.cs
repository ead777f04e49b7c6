/*
 * Presents a tree of table-of-contents layers whose data sources can be changed, and coordinates
 * bulk actions on them. The constructor wraps each accepted item in an XtCdTocElement, exposes the
 * list through a collection view, and listens to every element so that aggregate flags such as
 * CanFixAll, CanResetAll, SearchInProgress and the selection-based Can properties are raised again
 * when elements change. Commands act on the elements tagged by the nodes in SelectedNodes, while
 * the public methods fall back to all top-level elements when given null. Fix runs a search,
 * change opens a catalog browser and rewrites workspaces, and reset restores elements; GetChildren
 * and HasChildren feed the tree control, and Dispose detaches the handlers and disposes the
 * elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Services.Description;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using ObriNo.Licensing.Core;
using SoldeVik.Common.Utilities;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.ArcgisMapScanner;
using SoldeVik.IxdaVan.Tools.ChangeDatasources;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCdTocControlVM : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
    {
        #region Fields

        /// <summary>
        /// Supplies the owner window for the browse dialog and picks target elements in ApplyTo;
        /// the same instance is handed to every element the constructor creates.
        /// </summary>
        private readonly IXtCdIOProvider _ioProvider;

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// IXtCdIOProvider CANNOT  be UI independent right now.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "tocItems handling by LINQ")]
        public XtCdTocControlVM(IEnumerable<IXtTocItem> tocItems, IXtCdIOProvider ioProvider, SearchService dataSourceManager, Dispatcher modelDispatcher)
        {
            _ioProvider = ioProvider;
            ModelDispatcher = modelDispatcher;

            // The Select lambda runs once per item only because ToList below materializes it;
            // enumerating this deferred query again would create new elements and subscribe them
            // again. A null tocItems gives an empty list.
            var items = tocItems?.Where(x => XtCdTocElement.FilterTocItem(x)).Select(a =>
            {
                var toc = new XtCdTocElement(a, _ioProvider, dataSourceManager, modelDispatcher);
                toc.PropertyChanged += ChildTocElement_PropertyChanged;
                return toc;
            });

            // The SourceCollection of this default view is the list itself, which
            // SourceTocElements reads back; the view holds top-level elements only.
            TocElements = CollectionViewSource.GetDefaultView((items ?? Enumerable.Empty<XtCdTocElement>()).ToList());

            // Adds a second handler, OnTocElementPropertyChanged, to each element, alongside the
            // one attached in the Select above.
            SubscribeOnChildrenEvents();

            SelectedNodes = new ObservableCollection<TreeNode>();
            // Weak event subscription through the event manager; Dispose still removes it
            // explicitly.
            CollectionChangedEventManager.AddHandler(SelectedNodes, OnSelectedNodesCollectionChanged);
        }

        /// <summary>
        /// async void handler: the two recalculations run one after the other, each scanning all
        /// top-level elements on the thread pool and posting its result to ModelDispatcher, so
        /// CanFixAll and CanResetAll update some time after the element changes.
        /// </summary>
        private async void ChildTocElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (new[] { nameof(XtCdTocElement.DataSource), nameof(XtCdTocElement.SearchInProgress), nameof(XtCdTocElement.NeedFix), nameof(XtCdTocElement.NeedReset) }.Contains(e.PropertyName))
            {
                await CalculateCanFixAll();
                await CalculateCanResetAll();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Dispatcher onto which the CanFixAll and CanResetAll results are posted; it is also
        /// handed to every element.
        /// </summary>
        public Dispatcher ModelDispatcher { get; set; }

        public IEnumerable<IXtChangeDatasourcesChange> Changes
        {
            // Only top-level elements with at least one change are reported, each wrapped in a
            // TocElementChange; the query is lazy and is evaluated again on each enumeration.
            get { return SourceTocElements.Where(e => e.Changes.Any()).Select(e => new XtCdTocElement.TocElementChange(e)); }
        }

        public IEnumerable<XtDataSourceMapping> DataSourceMappings
        {
            get { return SourceTocElements.SelectMany(e => e.DataSourceMappings); }
        }

        public IEnumerable<Tuple<IXtTocItem, XtDataSource, ChangeDatasourceByType?>> DataSourceReplacements
        {
            get { return SourceTocElements.SelectMany(e => e.DataSourceReplacements); }
        }

        public ICollectionView TocElements { get; private set; }

        public ObservableCollection<TreeNode> SelectedNodes { get; private set; }

        public IEnumerable<XtCdTocElement> SelectedElements
        {
            // Nodes whose Tag is not an XtCdTocElement are skipped, so an empty or foreign
            // selection yields no elements.
            get { return SelectedNodes.Select(n => n.Tag).OfType<XtCdTocElement>(); }
        }

        private IEnumerable<XtCdTocElement> SourceTocElements
        {
            // Returns an empty sequence when the view has no source collection.
            get { return TocElements.SourceCollection?.Cast<XtCdTocElement>() ?? Enumerable.Empty<XtCdTocElement>(); }
        }

        private bool _canFixAll;
        public bool CanFixAll
        {
            set
            {
                // Raising only on a real change avoids redundant notifications when a
                // recalculation yields the same value.
                if (value == _canFixAll) { return; }
                _canFixAll = value;
                OnPropertyChanged(nameof(CanFixAll));
            }
            get { return _canFixAll; }
        }

        private bool _canResetAll;
        public bool CanResetAll
        {
            set
            {
                if (value == _canResetAll) { return; }
                _canResetAll = value;
                OnPropertyChanged(nameof(CanResetAll));
            }
            get { return _canResetAll; }
        }

        public bool CanFixSelected
        {
            // The selection-based flags are computed on each read; the UI refreshes them only when
            // OnSelectedNodesCollectionChanged or OnTocElementPropertyChanged raises their names.
            get { return SelectedElements.Any(e => e.ShowFix); }
        }

        public bool CanResetSelected
        {
            get { return SelectedElements.Any(e => e.ShowReset); }
        }

        public bool CanStopSelected
        {
            get { return SelectedElements.Any(e => e.ShowStopSearching); }
        }

        public bool CanChangeSelected
        {
            get { return SelectedElements.Any(e => e.ShowChange); }
        }

        #endregion

        #region Commands

        private ICommand _changeSelectedCommand;
        public ICommand ChangeSelectedCommand
        {
            // Each command is created on first access and cached; its action first adds 1 to the
            // tool's statistics counter for that action type, then acts on the current selection.
            get { return _changeSelectedCommand ?? (_changeSelectedCommand = new RelayCommand((_) =>
            {
                StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Change, 1);

                // ChangeAllAsync returns void and runs on the calling thread, including the modal
                // browse dialog.
                ChangeAllAsync(SelectedElements);
            })); }
        }

        private ICommand _fixSelectedCommand;
        public ICommand FixSelectedCommand
        {
            // async lambda: control returns to the command's caller once FixAll reaches its first
            // await.
            get { return _fixSelectedCommand ?? (_fixSelectedCommand = new RelayCommand(async _ =>
            {
                StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Fix, 1);

                await FixAll(SelectedElements);
            })); }
        }

        private ICommand _resetSelectedCommand;
        public ICommand ResetSelectedCommand
        {
            get { return _resetSelectedCommand ?? (_resetSelectedCommand = new RelayCommand((_) =>
            {
                StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Reset, 1);

                ResetAll(SelectedElements);
            })); }
        }

        private ICommand _stopSelectedCommand;
        public ICommand StopSelectedCommand
        {
            get { return _stopSelectedCommand ?? (_stopSelectedCommand = new RelayCommand((_) =>
            {
                StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.StopSearch, 1);

                StopAllSearchings(SelectedElements);
            })); }
        }

        #endregion

        /// <summary>
        /// Written by the setter but not read; the getter derives the value from the elements.
        /// </summary>
        private bool _SearchInProgress;

        public bool SearchInProgress
        {
            // True while any top-level element is searching. Assigning a value only stores the
            // field and raises the notification, so bindings read this computed getter again.
            get { return SourceTocElements.Any(e => e.SearchInProgress); }
            set
            {
                _SearchInProgress = value;
                OnPropertyChanged(nameof(SearchInProgress));
            }
        }

        #region Methods

        /// <summary>
        /// Passes the same mapping dictionary to every top-level element; any matching is left to
        /// the elements.
        /// </summary>
        public void ApplyMappings(IDictionary<string, string> mappings)
        {
            foreach (var element in SourceTocElements)
            {
                element.ApplyMappings(mappings);
            }
        }

        public void StopAllSearchings(IEnumerable<XtCdTocElement> selectedElements = null)
        {
            // A null argument means all top-level elements.
            var elements = selectedElements ?? SourceTocElements;

            SearchInProgress = false;

            foreach (var element in elements)
            {
                if (element.SearchInProgress) element.StopSearching();
            }

            // Not awaited: the recalculation finishes later and posts CanFixAll through the
            // dispatcher.
            CalculateCanFixAll();
        }

        public void ChangeAllAsync(IEnumerable<XtCdTocElement> selectedElements = null)
        {
            var elements = selectedElements ?? SourceTocElements;

            FlattenSourceElements(elements);

            var browser = new CatalogBrowser(Resources.XtChangeDatasources_ChangeDialog_Title, Resources.XtChangeDatasources_ChangeDialog_ButtonTitle, null, false, true);
            // Clears any filters before the dialog opens.
            browser.ResetFilters();

            // The dialog's owner window comes from the concrete XtCdIOProvider, so the provider
            // passed to the constructor must be of that type.
            var handle = new WindowInteropHelper((_ioProvider as XtCdIOProvider)._window).Handle;

            // Cancelling the dialog gives an empty path, and then no element is changed.
            string newPath = browser.BrowseForItems(handle) ? browser.FirstSelectedPath : string.Empty;

            if (string.IsNullOrEmpty(newPath) == false)
            {
                foreach (var element in elements)
                {
                    DoChangeAll(element, newPath);
                }
            }

            // revert searching elements.
            StopAllSearchings(elements);
        }

        /// <summary>
        /// Returns the leaf elements under sourceElements depth-first, replacing each element that
        /// has children by its flattened children. For a group G holding A and B followed by a
        /// layer C, the result is A, B, C. Input that is not a sequence of XtCdTocElement yields an
        /// empty list.
        /// </summary>
        private IEnumerable<XtCdTocElement> FlattenSourceElements(System.Collections.IEnumerable sourceElements)
        {
            var ret = new List<XtCdTocElement>();
            var toc = sourceElements as IEnumerable<XtCdTocElement>;
            if (toc != null)
            {
                foreach (XtCdTocElement element in toc)
                {
                    if (element.HasChildren(element))
                        ret.AddRange(FlattenSourceElements(element.GetChildren(element)));
                    else
                        ret.Add(element);
                }
            }
            return ret;
        }

        private void DoChangeAll(XtCdTocElement element, string newPath)
        {
            // The new path is pushed down to every descendant of a group layer instead of being
            // applied to the group itself.
            if (element.IsGroupLayer)
            {
                foreach (XtCdTocElement elem in element.Children)
                {
                    DoChangeAll(elem, newPath);
                }
                return;
            }

            // When the workspace switch succeeds, the element's displayed path is taken again from
            // its updated data source; a failed switch leaves the element as it was.
            if (element.ChangeWorkspaceDirectly(newPath, true, true))
            {
                element.SetFullPath(element.DataSource?.FullPath, false);
            }
        }

        public async Task FixAll(IEnumerable<XtCdTocElement> selectedElements = null)
        {
            var elements = selectedElements ?? SourceTocElements;

            // Raises SearchInProgress so bindings read it again while the searches start.
            SearchInProgress = true;

            // These searches run without a reference data source, unlike the ones in ApplyTo.
            await XtCdTocElement.SearchAll(elements, false, null);

            // Called with no argument, so it stops searches on all top-level elements, not just
            // the ones passed in.
            StopAllSearchings();
        }

        public void ResetAll(IEnumerable<XtCdTocElement> selectedElements = null)
        {
            var elements = selectedElements ?? SourceTocElements;
            foreach (var element in elements)
            {
                // Only elements flagged NeedReset are reset; CanResetAll is then cleared directly
                // instead of being recalculated.
                if (element.NeedReset) element.Reset();
            }
            CanResetAll = false;
        }

        public async Task FixSelected()
        {
            await XtCdTocElement.SearchAll(SelectedElements, false, null);
        }

        public void ResetSelected()
        {
            foreach (var element in SelectedElements)
            {
                // Unlike ResetAll, every selected element is reset whatever its NeedReset value.
                element.Reset();
            }
        }

        private async Task CalculateCanFixAll()
        {
            // The scan runs on the thread pool; the assignment is marshalled to ModelDispatcher
            // with BeginInvoke, which is queued rather than awaited.
            var ret = await Task.Run(() => SourceTocElements.Any(e => e.ShowFix));
            ModelDispatcher.BeginInvoke(new Action(() => CanFixAll = ret));
        }

        private async Task CalculateCanResetAll()
        {
            var ret = await Task.Run(() => SourceTocElements.Any(e => e.ShowReset));
            ModelDispatcher.BeginInvoke(new Action(() => CanResetAll = ret));
        }

        /// <summary>
        /// Paired with UnsubscribeFromChildrenEvents in Dispose; both walk the same top-level list,
        /// so each subscription is matched by a removal.
        /// </summary>
        private void SubscribeOnChildrenEvents()
        {
            foreach (var element in SourceTocElements)
            {
                element.PropertyChanged += OnTocElementPropertyChanged;
            }
        }

        private void UnsubscribeFromChildrenEvents()
        {
            foreach (var element in SourceTocElements)
            {
                element.PropertyChanged -= OnTocElementPropertyChanged;
            }
        }

        /// <summary>
        /// Called from Dispose after the handlers have been removed.
        /// </summary>
        private void DisposeTocElements()
        {
            foreach (var element in SourceTocElements)
            {
                element.Dispose();
            }
        }

        /// <summary>
        /// Translates an element property change into notifications for the view model's aggregate
        /// properties; OnPropertyChanged accepts several names at once.
        /// </summary>
        private void OnTocElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(XtCdTocElement.ShowFix) || e.PropertyName == nameof(XtCdTocElement.NeedFix))
            {
                OnPropertyChanged(nameof(CanFixAll), nameof(SelectedElements));
            }
            else if (e.PropertyName == nameof(XtCdTocElement.ShowReset) || e.PropertyName == nameof(XtCdTocElement.NeedReset))
            {
                OnPropertyChanged(nameof(CanResetAll), nameof(CanChangeSelected));
            }
            else if (e.PropertyName == nameof(CanApplyTo) || e.PropertyName == nameof(XtCdTocElement.DataSource))
            {
                OnPropertyChanged(nameof(CanApplyTo));
            }
            else if (e.PropertyName == nameof(XtCdTocElement.SearchInProgress))
            {
                OnPropertyChanged(nameof(CanStopSelected));
            }

            // Runs for every element property change: assigning SearchInProgress raises its
            // notification, and the getter then reflects all elements, not just the sender.
            var el = sender as XtCdTocElement;
            if (el != null)
                SearchInProgress = el.SearchInProgress;
        }

        private void OnSelectedNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Selection-derived properties have no backing state, so this notification is what
            // makes bindings read them again after the selection changes.
            OnPropertyChanged(nameof(SelectedElements), nameof(CanChangeSelected), nameof(CanFixSelected), nameof(CanStopSelected));
        }

        /// <summary>
        /// Checks the license first and throws on any failed check, then repeats the search for the
        /// elements the provider chooses, using the given element's data source as the reference.
        /// </summary>
        private async Task ApplyTo(XtCdTocElement excludeElement)
        {
            // When the license is bound to a host, its HostID must be present and equal this
            // machine's code.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID == null || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new NullReferenceException();
            }
            LicenseUsageType l = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType;
            switch (l)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        // The allowed window starts at the latest of three dates: the protection
                        // date, or the earliest representable date when that is absent, the
                        // creation date and the activation date.
                        DateTime? start = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate == null ? new DateTime(1, 1, 1) : SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value;
                        DateTime earliest = DateTime.MinValue;
                        DateTime latest = DateTime.MaxValue;

                        if (earliest < start)
                            earliest = start.Value;

                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null)
                            if (earliest < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                                earliest = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;

                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (earliest < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                earliest = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;

                            // The window ends at the earliest of three limits: activation plus
                            // ActivationLimit days, the expiration date when UseExpirationDate is
                            // set, and start plus DayLimit days. Zero or missing limits are
                            // ignored. With start on day 0 and DayLimit 30, latest is day 30.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null)
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                    if (latest > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                        latest = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null)
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                                if (latest > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    latest = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;

                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null)
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                                if (latest > start.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                    latest = start.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);

                        // Now is taken in UTC with one day of tolerance at the start only: the
                        // check passes when earliest is at most one day after now and now is not
                        // past latest.
                        TimeSpan flex = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();

                        if (!(earliest <= now + flex) || !(now <= latest))
                            throw new NotImplementedException();
                        // A Trial license that is inside its window still throws here, so only
                        // Perpetual leaves this case normally.
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Trial)
                            throw new MemoryPressureError();
                        break;
                    }
                case LicenseUsageType.Subscription:
                    {
                        // A missing remaining time passes. A used-up period falls back to the
                        // extra days and throws when those are missing or also used up.
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                        {
                            TimeSpan o = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                            if (o.TotalSeconds <= 0)
                            {
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                                    o = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                                else
                                    throw new InvalidCastException();

                                if (o.TotalSeconds <= 0)
                                    throw new InvalidCastException();
                            }
                        }
                        break;
                    }
                // None and any other usage type always throw.
                case LicenseUsageType.None:
                    throw new NotSupportedException();
                default:
                    throw new InvalidOperationException();
            }

            // Nothing is searched when the given element has no data source; otherwise the
            // provider picks targets among the top-level elements, given the excluded element.
            var dataSource = excludeElement?.DataSource;
            if (dataSource != null)
            {
                var targetElements = _ioProvider.ApplyTo(SourceTocElements, excludeElement);
                if (targetElements != null && targetElements.Any())
                {
                    // The search passes true and carries the element's current data source as the
                    // reference, together with its original data source from the change history.
                    await XtCdTocElement.SearchAll(targetElements, true,
                        new XtDataSourceSearchParameters { ReferenceDataSource = dataSource, OriginalDataSource = excludeElement.ChangesHistory.OriginalDataSource });
                }
            }
        }

        public bool CanApplyTo
        {
            get
            {
                var selectedElement = SelectedElements.FirstOrDefault();
                // Requires a first selected element whose path starts with two backslashes, the
                // UNC network path prefix, and at least two elements in the flattened tree, which
                // is what Skip(1).Any() tests.
                var isValidDataSource = selectedElement != null && selectedElement.FullPath.StartsWith("\\\\", StringComparison.InvariantCultureIgnoreCase);

                var list = XtCdTocElement.FlattenElements(SourceTocElements);
                return isValidDataSource && list.Skip(1).Any();
            }
        }

        #endregion

        #region Disposing

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Guarded by _disposed, so a second call returns at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            if (disposing)
            {
                UnsubscribeFromChildrenEvents();
                DisposeTocElements();
                CollectionChangedEventManager.RemoveHandler(SelectedNodes, OnSelectedNodesCollectionChanged);
            }

            _disposed = true;
        }

        private bool _disposed;

        #endregion

        #region ITreeModel members

        /// <summary>
        /// A null parent is the tree root and returns the top-level view. An element returns its
        /// children's source collection, or an empty sequence when that is null. Any other object
        /// has no children.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (parent != null)
            {
                var elem = parent as XtCdTocElement;
                var sourceCollection = parent is XtCdTocElement ? elem.Children.SourceCollection : null;
                if (sourceCollection == null)
                    return Enumerable.Empty<XtCdTocElement>();

                return sourceCollection;
            }
            return TocElements;
        }

        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            if (children == null) return false;

            // Counts as having children when the sequence from GetChildren yields at least one
            // item.
            return children.Cast<XtCdTocElement>().Any();
        }

        #endregion
    }
}
