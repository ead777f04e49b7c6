/*
 * Backs the domain manager window: it wraps the domains of an XtDomainManager model in
 * XtDomainViewModel objects and shows them through a sorted, filtered and optionally owner-grouped
 * ICollectionView. Add, delete, copy and paste edits are pushed back into the model. The
 * constructor builds the enum views and commands, then calls GetDomainsCollection, which must run
 * before anything reads Domains or DomainCollectionView; ChangeWorkspace calls UnsubscribeAll and
 * then rebuilds the same way. Edits to the selected domain are watched through weak handlers, so a
 * type or field-type change replaces its model in the manager, and each domain's HasErrors change
 * re-filters the list while the error filter is on. ApplyChanges commits the model and rebuilds
 * the wrappers, keeping the selection by name where it can.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.DomainManager;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using System.Reflection;
using SoldeVik.IxdaVan.Utilities.Commands;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.UI.Utilities;
using System.Windows;
using SoldeVik.IxdaVan.UI.Properties;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Tools.DomainManager;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDomainManagerViewModel : XtBaseVM<XtDomainManager>, IDisposable, INotifyPropertyChanged, IXtButtonListOptionalVM
    {    
        #region const fields
        /// <summary>
        /// Custom clipboard format name. CopyDomainsImpl stores domain XML under it, and
        /// CanPasteDomains and PasteDomainsImpl act only when the clipboard holds data in this
        /// format, so pasting plain text does nothing.
        /// </summary>
        internal const string ClipboardDomainFormatName = "IxdaVan_XmlDomains";

        #endregion

        #region Fields

        private readonly IXtDocument _document;
        private XtDomainViewModel _selectedDomain;

        private ICommand _addNewDomainCmd;

        private ICommand _deleteDomainsCmd;
        private ICommand _copyDomainsCmd;
        private ICommand _pasteDomainsCmd;
        private ICommand _showDomainWithErrorCmd;
        private ICommand _showUnusedDomainsCmd;
        private ICommand _deleteAllDomainCmd;
        private ICommand _browseMxdFileCmd;
        private ICommand _selectDatabaseCommand;
        private string _filter;
        /// <summary>
        /// Model of the selected domain, captured by SelectedDomainPropertyChanging just before its
        /// Type or FieldType changes. SelectedDomainPropertyChanged deletes it from the manager and
        /// clears the field.
        /// </summary>
        private XtDomain _changingTypeDomain;
        private bool _isBusy;
        private bool _isUsageFinding;

        /// <summary>
        /// Cache for CanDeleteDomains on the selected domain: when Model.CanDelete was last called
        /// and what it returned. The answer is reused for ten seconds, and the SelectedDomain
        /// setter clears both fields.
        /// </summary>
        private DateTime? _lastCanDeleteCheckTimestamp;
        private bool _lastSelectedDomainCanDelete;

        /// <summary>
        /// Read by FilterImpl on every refresh. The two flags are kept exclusive by the commands
        /// that toggle them.
        /// </summary>
        private bool _showDomainsWithErrors;
        private bool _showUnusedDomains;
        private bool _disposed;
        private bool _isOtherCommandsMenuOpened;
        private ICollectionView _domainCollectionView;
        private LinkedList<string> _databasesHistory; 
        private string _selectedDatabase;
        private bool _isAvailableDatabasesPopupOpen;

        #endregion

        #region Ctor

        public XtDomainManagerViewModel(XtDomainManagerToolVM toolVm)
        {
            if (toolVm == null)
            {
                throw new ArgumentNullException(nameof(toolVm));
            }

            _document = toolVm.Document;

            ToolVm = toolVm;
            Tool = toolVm.Tool;

            // The available-databases view model gets the document's workspace lookup and zoom
            // methods as delegates rather than the document itself.
            AvailableDatabases = new XtAvailableDatabasesVM(_document.TryGetAvailableWorkspaces, _document.TryZoomToWorkspace);

            // Read before anything else changes, so the database open at construction can be added
            // to the history at the end of the constructor.
            string selectedDatabase = Model.Database;

            SelectedDomainEditableProperties = XtDomainEditableProperties.None;

            // Each enum view gets a filter that hides values the selected domain does not support.
            // With no selection every value shows, and the SelectedDomain setter refreshes all
            // three views.
            FieldTypes = XtViewModelHelper.CreateCollectionView(XtEnumUIItemFactory.Value.FieldTypes);
            FieldTypes.Filter = FieldTypeFilter;

            MergePolicies = XtViewModelHelper.CreateCollectionView(XtEnumUIItemFactory.Value.MergePolicies);
            MergePolicies.Filter = MergePolicyFilter;

            SplitPolicies = XtViewModelHelper.CreateCollectionView(XtEnumUIItemFactory.Value.SplitPolicies);
            SplitPolicies.Filter = SplitPolicyFilter;

            // Created before GetDomainsCollection runs, because that method subscribes to this
            // command's CanExecuteChanged.
            ShowHideDomainsWithErrorsCommand = new RelayCommand(ExecuteShowHideDomainsWithErrors, CanExecuteShowHideDomainsWithErrors);

            // Two extra domain filters. FilterImpl applies only those whose IsValid is true.
            Filters = new ObservableCollection<XtDomainFilterViewModel>
                          {
                              new XtDomainFilterViewModel(global::IxdaVan.StringLookup.Decrypt("enotai\bils\fglm~||]HBShoDBSuuun_r^pjv~^t]^f~",4077)), 
                              new XtDomainFilterViewModel(global::IxdaVan.StringLookup.Decrypt("enotai\bils\fglm~||]HBShoDBSuuun_r^pjv~^t]^zmxza",20636)), 
                          };

            // Builds Domains, DomainCollectionView and the first selection. The members set after
            // this line read them.
            GetDomainsCollection(Model);

            DomainUsage = new XtDomainUsageRootViewModel(this);

            InputWorkspaceVM = new XtDataSourceSelectorVM(toolVm.Document.InputWorkspace);
            
            OnPropertyChanged(nameof(Title));

            // The settings history is copied into a new list, so GetDefaultView returns a view
            // over this instance's own list.
            var databasesHistory = new List<string>();
            foreach (string databasePath in XtToolSettings.DatabasesHistory)
            {
                databasesHistory.Add(databasePath);
            }

            DatabasesHistory = CollectionViewSource.GetDefaultView(databasesHistory);
            if (DatabasesHistory.CanSort)
            {
                DatabasesHistory.SortDescriptions.Add(new SortDescription(nameof(Caption), ListSortDirection.Descending));
            }

            // Records the database open at construction. Later additions go through UpdateHistory
            // from ChangeWorkspace.
            AvailableDatabases.AddToHistory(selectedDatabase);
        }

        #region Initialization

        /// <summary>
        /// Wraps every model domain with ToViewModel and configures the default view: ascending by
        /// Name, filtered by FilterImpl, grouped by Owner only when the workspace has a user name,
        /// with live sorting so a rename reorders its row. The first visible domain becomes
        /// selected. Collection-change handlers on both the list and the view keep DomainCountText
        /// current and attach or detach HasErrors handlers as items come and go. UnsubscribeAll
        /// undoes these subscriptions and must run before this method is called again.
        /// </summary>
        private void GetDomainsCollection(XtDomainManager domainManager)
        {
            var domains = new ObservableCollection<XtDomainViewModel>(Model.Domains.Select(ToViewModel));

            if (domainManager.IsReadOnly)
            {
                // A ReadOnlyObservableCollection makes Domains.IsReadOnly true. The add, delete,
                // paste and apply paths check that flag before writing.
                Domains = new ReadOnlyObservableCollection<XtDomainViewModel>(domains);
            }
            else
            {
                Domains = domains;
            }

            // GetDefaultView returns the view that WPF bindings to this list also use, so the
            // sorting, filtering and grouping set here apply to the bound control.
            ICollectionView domainCollectionView = CollectionViewSource.GetDefaultView(Domains);

            if (domainCollectionView.CanSort)
            {
                domainCollectionView.SortDescriptions.Add(new SortDescription(XtDomainViewModel.PropertyNames.Name, ListSortDirection.Ascending));
            }

            if (domainCollectionView.CanFilter)
            {
                // The lambda is evaluated for each item on every Refresh, which RefreshDomainsList
                // performs whenever a filter input changes.
                domainCollectionView.Filter = (item) => FilterImpl(item as XtDomainViewModel);
            }

            if (domainCollectionView.CanGroup && HasOwner)
            {
                domainCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(XtDomainViewModel.PropertyNames.Owner));
            }

            DomainCollectionView = domainCollectionView;

            // Picks the first item in sorted and filtered order. When the view is empty, no
            // selection is made here.
            if (!domainCollectionView.IsEmpty)
            {
                SelectDomain(domainCollectionView.OfType<XtDomainViewModel>().First());
            }

            // Live sorting re-sorts an item when its Name changes. Name is also registered as a
            // live-filtering property.
            var liveShaping = domainCollectionView as ICollectionViewLiveShaping;
            if (liveShaping != null)
            {
                liveShaping.IsLiveSorting = true;
                liveShaping.LiveFilteringProperties.Add(XtDomainViewModel.PropertyNames.Name);
            }

            // Only the items present now are subscribed here. Items added later are subscribed by
            // HandleCollectionChanged.
            foreach (var domainViewModel in domains)
            {
                SubscribeToDomainViewModelEvents(domainViewModel);
            }

            // Weak event managers, so these subscriptions do not keep this view model reachable
            // through the collection or the view.
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)Domains, HandleCollectionChanged);
            CollectionChangedEventManager.AddHandler(domainCollectionView, HandleCollectionChanged);
            // An ordinary event subscription, removed again in UnsubscribeAll.
            ShowHideDomainsWithErrorsCommand.CanExecuteChanged += OnShowHideDomainsWithErrorsCommandCanExecuteChanged;

            OnPropertyChanged(PropertyNames.DomainCountText);
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Represents a method that handles database path (workspace or path to feature dataset) selection
        /// </summary>
        /// <param name="sender">Event source object</param>
        /// <param name="args">Contains database path</param>
        public event EventHandler<WorkspacePathSelectedEventArgs> WorkspaceSelected;

        #endregion

        #region Interface

        public IEnumerable WorkspaceFilters
        {
            get
            {
                return Model.Filters;
            }
        }

        /// <summary>
        /// Resolves the path to a workspace through the tool. Nothing happens when its path equals
        /// the current workspace path, ignoring case; a null model or workspace compares as a null
        /// path. Otherwise the old subscriptions are dropped, the model is pointed at the new
        /// workspace, the list and view are rebuilt, and the database-related properties are
        /// announced.
        /// </summary>
        public void ChangeWorkspace(string path)
        {
            IXtWorkspace workspace = Tool.GetWorkspace(path);

            if (!string.Equals(Model?.Workspace?.PathName, workspace?.PathName, StringComparison.OrdinalIgnoreCase))
            {
                UnsubscribeAll();

                Model.Workspace = workspace;
                GetDomainsCollection(Model);
                OnPropertyChanged(nameof(Database));
                OnPropertyChanged(nameof(DatabaseName));
                OnPropertyChanged(nameof(UserName));
                // UpdateHistory runs before _selectedDatabase is overwritten, so the database
                // being left, not the new one, goes into the history. On the first switch the
                // field is still null and nothing is added.
                UpdateHistory();
                _selectedDatabase = Model.Database;
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(DomainCountText));
            }
        }

        /// <summary>
        /// Adds the last tracked database to the available-databases history. Does nothing while
        /// _selectedDatabase is null or empty, which holds until ChangeWorkspace first sets it.
        /// </summary>
        public void UpdateHistory()
        {
            if (!string.IsNullOrEmpty(_selectedDatabase))
            {
                AvailableDatabases.AddToHistory(_selectedDatabase);
            }
        }

        private string ToolName
        {
            get
            {
                return XtSingleton<XtDomainManagerTool>.Instance.Name;
            }
        }

        /// <summary>
        /// Holds either an ObservableCollection or a read-only wrapper around one, chosen in
        /// GetDomainsCollection. Writers check IsReadOnly first.
        /// </summary>
        protected IList<XtDomainViewModel> Domains { get; private set; }

        #endregion

        #region Public properties

        public XtDomainManagerTool Tool { get; }

        internal XtDomainManagerToolVM ToolVm { get; }

        public XtAvailableDatabasesVM AvailableDatabases { get; }

        public IXtDocument Document
        {
            get
            {
                return _document;
            }
        }

        /// <summary>
        /// Gets a view model that provides various options for the tool.
        /// </summary>
        public XtButtonListOptionsVM ButtonListOptionsVM { get; }

        public ICollectionView DomainCollectionView
        {
            get
            {
                return _domainCollectionView;
            }
            set
            {
                // Notifies only when a different view instance is assigned.
                if (_domainCollectionView == value)
                {
                    return;
                }
                _domainCollectionView = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the tool display name
        /// </summary>
        public string Caption
        {
            get
            {
                return Tool.DisplayName;
            }
        }

        /// <summary>
        /// Gets tool window title (display name + database name)
        /// </summary>
        public string Title
        {
            get
            {
                // String concatenation treats a null Database as empty, so with no database the
                // title starts with " - ".
                return Database + " - " + Tool.DisplayName + " - " + ApplicationService.FrameworkName;
            }
        }

        /// <summary>
        /// Gets display domain's count message
        /// </summary>
        public string DomainCountText
        {
            get
            {
                // The cast to CollectionView gives Count, the number of items that pass the
                // filter; the second argument is the full list count. For example, a filter hiding
                // 7 of 10 domains passes 3 and 10.
                return string.Format(Resources.XtDomainManager_DisplayedDomainCount, ((CollectionView)DomainCollectionView).Count, Domains.Count);
            }
        }

        /// <summary>
        /// Gets or sets if only domains with errors should be displayed
        /// </summary>
        public bool ShowDomainsWithErrors
        {
            get
            {
                return _showDomainsWithErrors;
            }
            // Only stores the flag and notifies. Callers must call RefreshDomainsList afterwards
            // for the list to change.
            set
            {
                if (value == _showDomainsWithErrors)
                {
                    return;
                }
                OnPropertyChanging();
                _showDomainsWithErrors = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets if only unused domains should be displayed
        /// </summary>
        public bool ShowUnusedDomains
        {
            get
            {
                return _showUnusedDomains;
            }
            // Like ShowDomainsWithErrors, this only stores the flag; the list changes on the next
            // RefreshDomainsList.
            set
            {
                if (value == _showUnusedDomains)
                {
                    return;
                }
                OnPropertyChanging();
                _showUnusedDomains = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets selected domain
        /// </summary>
        public XtDomainViewModel SelectedDomain
        {
            get
            {
                return _selectedDomain;
            }
            set
            {
                // Moves the weak change handlers from the old domain to the new one and clears the
                // CanDelete cache. It refreshes the three enum views so they list only values the
                // new domain supports, resets the usage view and recomputes which properties may
                // be edited.
                var oldValue = _selectedDomain;
                var newValue = value;
                if (oldValue == newValue)
                {
                    return;
                }

                if (_selectedDomain != null)
                {
                    // The handlers leave the old domain first, so later edits to a domain that is
                    // no longer selected do not run the type-change logic.
                    WeakEventManager<XtDomainViewModel, PropertyChangingEventArgs>.RemoveHandler(_selectedDomain, nameof(XtDomainViewModel.PropertyChanging), SelectedDomainPropertyChanging);
                    PropertyChangedEventManager.RemoveHandler(_selectedDomain, SelectedDomainPropertyChanged, string.Empty);
                }

                OnPropertyChanging(PropertyNames.SelectedDomain);
                _selectedDomain = value;

                _lastCanDeleteCheckTimestamp = null;
                _lastSelectedDomainCanDelete = false;

                FieldTypes.Refresh();
                MergePolicies.Refresh();
                SplitPolicies.Refresh();

                // Passing string.Empty as the property name subscribes to every property change of
                // the domain, including "all properties" notifications.
                if (_selectedDomain != null)
                {
                    WeakEventManager<XtDomainViewModel, PropertyChangingEventArgs>.AddHandler(_selectedDomain, nameof(XtDomainViewModel.PropertyChanging), SelectedDomainPropertyChanging);
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_selectedDomain, SelectedDomainPropertyChanged, string.Empty);
                }

                OnPropertyChanged(PropertyNames.SelectedDomain);
                OnPropertyChanged(PropertyNames.IsEnabledScreenshot);
                DomainUsage.Reset();

                UpdateSelectedDomainEditableProperties();
            }
        }

        public XtDomainEditableProperties SelectedDomainEditableProperties { get; private set; }

        /// <summary>
        /// Indicates if there is any domain owner.
        /// </summary>
        public bool HasOwner
        {
            // Also decides in GetDomainsCollection whether the view is grouped by owner.
            get
            {
                return !string.IsNullOrWhiteSpace(UserName);
            }
        }

        public bool IsAvailableDatabasesEmpty
        {
            get { return AvailableDatabases.IsEmpty; }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the popup showing all databases available in the current document is open.
        /// </summary>
        public bool IsAvailableDatabasesPopupOpen
        {
            get
            {
                return _isAvailableDatabasesPopupOpen;
            }
            set
            {
                if (value == _isAvailableDatabasesPopupOpen)
                {
                    return;
                }
                OnPropertyChanging();
                _isAvailableDatabasesPopupOpen = value;
                OnPropertyChanged();
            }
        }

        public string Database
        {
            get
            {
                var workspace = Model;

                if (workspace == null)
                    return null;

                return workspace.Database;
            }
        }

        public string DatabaseName
        {
            get
            {
                string databasePath = Database;

                if (databasePath == null)
                    return null;

                // Returns the second item of the split result, or null when the split yields
                // nothing.
                var result = databasePath.SplitPathByLastSeparator();
                if (result == null)
                    return null;

                return result.Item2;
            }
        }

        /// <summary>
        /// Gets if database has been selected
        /// </summary>
        public bool IsDatabaseSelected
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Database);
            }
        }

        public string UserName
        {
            get
            {
                var workspace = Model;

                if (workspace == null)
                    return null;

                return workspace.Owner;
            }
        }

        /// <summary>
        /// Gets or sets filter string
        /// </summary>
        public string Filter
        {
            get
            {
                return _filter;
            }

            set
            {
                // The input is trimmed and compared ignoring case, so changing only case or
                // surrounding spaces neither notifies nor re-filters. For example, " abc" after
                // "ABC" is ignored.
                string trimmedValue = value != null ? value.Trim() : null;
                if (string.Equals(_filter, trimmedValue, StringComparison.CurrentCultureIgnoreCase))
                {
                    return;
                }

                OnPropertyChanging(PropertyNames.Filter);
                _filter = trimmedValue;
                OnPropertyChanged(PropertyNames.Filter);
                RefreshDomainsList();
                // The statistic is counted on each accepted change to a non-empty filter, not when
                // the filter is cleared.
                if (!string.IsNullOrEmpty(_filter))
                {
                    global::IxdaVan.StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterDomainsByKeyboard, 1);
                }
            }
        }

        /// <summary>
        /// Gets domain filters
        /// </summary>
        public ObservableCollection<XtDomainFilterViewModel> Filters { get; private set; }

        public XtDataSourceSelectorVM InputWorkspaceVM { get; private set; }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the command that opens a database from list of available databases.
        /// </summary>
        public ICommand SelectDatabaseCommand
        {
            get
            {
                // The parameter is cast to string, so the command expects a database path or null.
                // The popup closes whether or not anyone handles the event.
                return _selectDatabaseCommand ?? (_selectDatabaseCommand = new RelayCommand((parameter) =>
                {
                    // Copies the delegate to a local, so a handler removed between the check and
                    // the call cannot lead to invoking null.
                    var availableWorkspaceSelected = WorkspaceSelected;
                    if (availableWorkspaceSelected != null)
                    {
                        availableWorkspaceSelected(this, new WorkspacePathSelectedEventArgs((string)parameter));
                    }

                    IsAvailableDatabasesPopupOpen = false;
                }));
            }
        }

        /// <summary>
        /// The ICommand associated with the Add New Domain button
        /// </summary>
        public ICommand AddNewDomain
        {
            get
            {
                // Available only with a database selected and a writable list. The parameter may
                // be a prepared domain view model; anything else makes AddNewDomainImpl build a
                // default domain.
                return _addNewDomainCmd ?? (_addNewDomainCmd = new RelayCommand(
                    (p) => AddNewDomainImpl(p as XtDomainViewModel),
                    (_) => IsDatabaseSelected && !Domains.IsReadOnly));
            }
        }

        /// <summary>
        /// The ICommand associated with the Delete Domain button
        /// </summary>
        public ICommand DeleteDomains
        {
            get
            {
                return _deleteDomainsCmd ?? (_deleteDomainsCmd = new RelayCommand(
                    (parameter) => DeleteDomainsImpl(parameter),
                    (parameter) => CanDeleteDomains(parameter)));
            }
        }

        /// <summary>
        /// The ICommand associated with the Copy Domain button
        /// </summary>
        public ICommand CopyDomains
        {
            get
            {
                return _copyDomainsCmd ?? (_copyDomainsCmd = new RelayCommand(
                    (parameter) => CopyDomainsImpl(parameter as IList),
                    (parameter) => CanCopyDomains(parameter as IList)));
            }
        }

        /// <summary>
        /// The ICommand associated with the Paste Domain button
        /// </summary>
        public ICommand PasteDomains
        {
            get
            {
                return _pasteDomainsCmd ?? (_pasteDomainsCmd = new RelayCommand(
                    (_) => PasteDomainsImpl(),
                    (_) => CanPasteDomains()));
            }
        }

        public ICommand ShowUnusedDomainsCommand
        {
            get
            {
                // The two special filters are exclusive: turning this one on clears the error
                // filter, and ShowHideDomainsWithErrors does the reverse before toggling its own
                // flag.
                return _showUnusedDomainsCmd ?? (_showUnusedDomainsCmd = new RelayCommand((_) =>
                {
                    ShowDomainsWithErrors = false;
                    ShowUnusedDomains = !ShowUnusedDomains;
                    RefreshDomainsList();
                    if (ShowUnusedDomains)
                    {
                        global::IxdaVan.StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterDomainsByFilterEditor, 1);
                    }
                }));
            }
        }

        public ICommand DeleteAllShowndDomainsCommand
        {
            get
            {
                return _deleteAllDomainCmd ?? (_deleteAllDomainCmd = new RelayCommand((_) =>
                {
                    RefreshDomainsList();
                }));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command menu is open.
        /// </summary>
        public bool IsOtherCommandsMenuOpened
        {
            get
            {
                return _isOtherCommandsMenuOpened;
            }
            set
            {
                var oldValue = _isOtherCommandsMenuOpened;
                var newValue = value;

                if (oldValue == newValue) return;

                _isOtherCommandsMenuOpened = value;
                OnPropertyChanged();
            }
        }

        public ICommand ShowHideDomainsWithErrorsCommand { get; }
        #endregion

        #region Views

        public ICollectionView FieldTypes { get; }

        public ICollectionView MergePolicies { get; }

        public ICollectionView SplitPolicies { get; }

        public XtDomainUsageRootViewModel DomainUsage { get; }

        /// <summary>
        /// Get or sets if any domains' operation is in progress
        /// </summary>
        public bool IsBusy
        {
            // Set by ApplyChanges around the commit and checked by it to refuse a nested call.
            get
            {
                return _isBusy;
            }
            set
            {
                if (_isBusy != value)
                {
                    OnPropertyChanging(PropertyNames.IsBusy);
                    _isBusy = value;
                    OnPropertyChanged(PropertyNames.IsBusy);
                }
            }
        }

        public bool IsUsageFinding
        {
            get
            {
                return _isUsageFinding;
            }
            set
            {
                if (_isUsageFinding != value)
                {
                    OnPropertyChanging(PropertyNames.IsUsageFinding);
                    _isUsageFinding = value;
                    OnPropertyChanged(PropertyNames.IsUsageFinding);
                }
            }
        }

        public ICollectionView DatabasesHistory { get; private set; }
        #endregion

        #region Public methods

        public bool HasPendingChanges()
        {
            return Model.HasChanges;
        }

        /// <summary>
        /// Creates a model domain of the given type with the tool's default name. It then copies
        /// the tool's default field type, merge policy and split policy onto it, each only when the
        /// domain supports that value; an unsupported default leaves the domain's own value. The
        /// field type is applied first, so the policy checks run against the updated domain. The
        /// wrapper is returned without being added; AddNewDomainImpl adds it to the model and the
        /// list.
        /// </summary>
        public XtDomainViewModel CreateNewDomain(XtDomainType domainType)
        {
            XtDomain newDomainViewmodel = Model.CreateNewDomain(domainType, Tool.DomainName);

            XtFieldType fieldType = Tool.FieldType;
            if (newDomainViewmodel.IsFieldTypeSupported(fieldType))
            {
                newDomainViewmodel.FieldType = fieldType;
            }

            XtDomainMergePolicy mergePolicy = Tool.MergePolicy;
            if (newDomainViewmodel.IsMergePolicySupported(mergePolicy))
            {
                newDomainViewmodel.MergePolicy = mergePolicy;
            }

            XtDomainSplitPolicy splitPolicy = Tool.SplitPolicy;
            if (newDomainViewmodel.IsSplitPolicySupported(splitPolicy))
            {
                newDomainViewmodel.SplitPolicy = splitPolicy;
            }

            return ToViewModel(newDomainViewmodel);
        }

        /// <summary>
        /// Selects specified domain
        /// </summary>
        public void SelectDomain(XtDomainViewModel domainViewModel)
        {
            // A domain the view does not contain leaves the selection unchanged.
            if (DomainCollectionView.Contains(domainViewModel))
            {
                SelectedDomain = domainViewModel;
            }
        }

        #endregion

        #region Base class overrides

        /// <summary>
        /// Applies the pending domain changes
        /// </summary>
        public void ApplyChanges(IXtMahappCancelTracker tracker)
        {
            // Returns at once while a commit is already running or the list is read-only.
            if (_isBusy || Domains.IsReadOnly)
            {
                return;
            }

            try
            {
                IsBusy = true;
                Model.ApplyChanges(tracker);
            }
            finally
            {
                if (!Domains.IsReadOnly)
                {
                    // The name is captured before Clear drops the old wrappers. It is compared
                    // with ==, which is ordinal and case-sensitive.
                    string selectedDomainName = _selectedDomain != null ? _selectedDomain.Name : null;
                    // Clearing and re-adding raises collection-change events, and
                    // HandleCollectionChanged attaches a HasErrors handler to each new wrapper.
                    Domains.Clear();

                    foreach (var item in Model.Domains.Select(ToViewModel))
                    {
                        Domains.Add(item);
                    }

                    if (!DomainCollectionView.IsEmpty)
                    {
                        // Selection is restored by name. If "Roads" was selected and is still
                        // visible after the commit, its new wrapper is selected; otherwise the
                        // first visible domain is.
                        XtDomainViewModel domainViewModelToSelect = DomainCollectionView.OfType<XtDomainViewModel>().FirstOrDefault((x) =>
                        {
                            return x.Name == selectedDomainName;
                        }) ?? DomainCollectionView.OfType<XtDomainViewModel>().First();

                        SelectDomain(domainViewModelToSelect);
                    }
                }
                IsBusy = false;
            }
        }

        /// <summary>
        /// Handles events from both Domains and the view. It updates the count text, detaches
        /// removed items and attaches added ones. A Reset event carries no item lists, so for it
        /// only the count text is updated.
        /// </summary>
        protected virtual void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(PropertyNames.DomainCountText);

            var oldMessages = e.OldItems == null ? null : e.OldItems.OfType<XtDomainViewModel>();
            foreach (var xtMessage in oldMessages ?? Enumerable.Empty<XtDomainViewModel>())
            {
                UnsubscribeFromDomainViewModelEvents(xtMessage);
            }

            var newMessages = e.NewItems == null ? null : e.NewItems.OfType<XtDomainViewModel>();
            foreach (var xtMessage in newMessages ?? Enumerable.Empty<XtDomainViewModel>())
            {
                SubscribeToDomainViewModelEvents(xtMessage);
            }
        }

        #endregion

        #region Next domain edit detection

        private void SelectedDomainPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            XtDomainViewModel domainViewModel = (XtDomainViewModel)sender;

            // An empty property name means every property changed, so it counts as a possible type
            // change as well.
            if (string.IsNullOrEmpty(e.PropertyName) ||
                string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.Type) == 0 ||
                string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.FieldType) == 0)
            {
                _changingTypeDomain = domainViewModel.Model;
            }
        }

        private void SelectedDomainPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            XtDomainViewModel domainViewModel = (XtDomainViewModel)sender;
            bool allPropertiesChanged = string.IsNullOrEmpty(e.PropertyName);

            if (allPropertiesChanged ||
                string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.Type) == 0 ||
                string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.FieldType) == 0)
            {
                // The domain's model captured before the change and its current model are handled
                // as separate domains: the old one is removed from the manager and the current one
                // added. FieldTypes is then refreshed for the new type.
                Model.Delete(_changingTypeDomain);
                Model.Add(domainViewModel.Model);
                _changingTypeDomain = null;
                FieldTypes.Refresh();
            }

            // Supported merge and split policies are re-checked when the field type changes, so
            // those views are refreshed too.
            if (allPropertiesChanged ||
                string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.FieldType) == 0)
            {
                MergePolicies.Refresh();
                SplitPolicies.Refresh();
            }

            // On a rename, the usage view is told about the new name, and the name is validated
            // against every other domain in the list, excluded by reference, so a domain never
            // clashes with its own name.
            if (string.CompareOrdinal(e.PropertyName, XtDomainViewModel.PropertyNames.Name) == 0)
            {
                DomainUsage.OnPropertyChanged(XtDomainUsageRootViewModel.PropertyNames.DomainName);
                domainViewModel.ValidateName(
                    Model.NameValidator,
                    Domains.Where((x) => !ReferenceEquals(x, domainViewModel)).Select((x) => x.Name));
            }
        }

        #endregion

        #region Add Domain

        /// <summary>
        /// A supplied view model has its model added as is. Otherwise a default domain is built
        /// from the tool's domain type, falling back to the enum default when the stored value is
        /// not a defined member. The new domain is then added to the list and selected if the view
        /// shows it.
        /// </summary>
        private void AddNewDomainImpl(XtDomainViewModel newDomainViewModel)
        {
            if (newDomainViewModel != null)
            {
                Model.Add(newDomainViewModel.Model);
            }
            else
            {
                XtDomainType toolDomainType = Tool.DomainType;
                if (!Enum.IsDefined(typeof(XtDomainType), toolDomainType))
                {
                    toolDomainType = default(XtDomainType);
                }

                newDomainViewModel = CreateNewDomain(toolDomainType);
                Model.Add(newDomainViewModel.Model);
            }

            Domains.Add(newDomainViewModel);
            SelectDomain(newDomainViewModel);
        }

        #endregion

        #region Delete domains

        /// <summary>
        /// Accepts a single view model, a one-item list (treated as that item), or any other
        /// sequence, which can be deleted when at least one of its domains can. A null or
        /// unrecognized argument yields false, as does a one-item list whose item is not a domain
        /// view model.
        /// </summary>
        private bool CanDeleteDomains(object domains)
        {
            if (Domains.IsReadOnly)
            {
                return false;
            }

            XtDomainViewModel domainViewModel = domains as XtDomainViewModel;

            if (domainViewModel == null)
            {
                var domainList = domains as IList;
                if (domainList != null &&
                    domainList.Count == 1)
                {
                    domainViewModel = domainList[0] as XtDomainViewModel;
                }
                else
                {
                    var domainIList = domains as IEnumerable;
                    if (domainIList != null)
                    {
                        return domainIList.OfType<XtDomainViewModel>().Any((x) => Model.CanDelete(x.Model));
                    }
                }
            }

            if (domainViewModel != null)
            {
                // For the selected domain the Model.CanDelete answer is cached. A check at t=0 s
                // is reused when asked again at t=8 s, and recomputed at t=11 s. Math.Abs lets a
                // clock that stepped backwards still fall inside the window.
                if (domainViewModel == _selectedDomain)
                {
                    if (_lastCanDeleteCheckTimestamp.HasValue)
                    {
                        var timespan = DateTime.UtcNow - _lastCanDeleteCheckTimestamp.Value;
                        if (Math.Abs(timespan.TotalSeconds) <= 10)
                        {
                            return _lastSelectedDomainCanDelete;
                        }
                    }

                    _lastSelectedDomainCanDelete = Model.CanDelete(domainViewModel.Model);
                    _lastCanDeleteCheckTimestamp = DateTime.UtcNow;
                    return _lastSelectedDomainCanDelete;
                }

                return Model.CanDelete(domainViewModel.Model);
            }

            return false;
        }

        /// <summary>
        /// Any sequence is narrowed to the domains the model can delete. A lone view model that is
        /// not a sequence is deleted only if the model allows it.
        /// </summary>
        private void DeleteDomainsImpl(object domains)
        {
            if (Domains.IsReadOnly)
            {
                return;
            }

            XtDomain toDelete;

            List<XtDomainViewModel> domainsToDelete = null;

            var domainIList = domains as IEnumerable;
            if (domainIList != null)
            {
                domainsToDelete = domainIList.OfType<XtDomainViewModel>().Where((x) => Model.CanDelete(x.Model)).ToList();
            }
            else
            {
                XtDomainViewModel implicitDomain = domains as XtDomainViewModel;
                if (implicitDomain != null &&
                    Model.CanDelete(implicitDomain.Model))
                {
                    domainsToDelete = new List<XtDomainViewModel> {implicitDomain};

                    // When the lone domain is the view's current item, the current position moves
                    // to the next item, or to the previous one at the end, so a neighbour is
                    // selected after the removal.
                    if (DomainCollectionView.CurrentItem == implicitDomain)
                    {
                        if (!DomainCollectionView.MoveCurrentToNext())
                        {
                            DomainCollectionView.MoveCurrentToPrevious();
                        }
                    }
                }
            }

            if (domainsToDelete != null &&
                domainsToDelete.Count > 0)
            {
                foreach (var domainViewModel in domainsToDelete)
                {
                    // Each wrapper is removed from the list before its model is deleted from the
                    // manager.
                    Domains.Remove(domainViewModel);
                    toDelete = domainViewModel.Model;
                    Model.Delete(toDelete);
                }

                // Turns the error filter off when no remaining domain has errors, so the list does
                // not stay filtered to nothing.
                TryResetShowHideDomainsWithErrors();

                // Asks WPF to re-query every command's CanExecute, since delete, paste and the
                // error toggle depend on the list contents.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region Copy domains

        private bool CanCopyDomains(IList domains)
        {
            // A null or empty selection cannot be copied.
            return domains != null && domains.Count > 0;
        }

        private void CopyDomainsImpl(IList domains)
        {
            if (!CanCopyDomains(domains))
                return;

            try
            {
                // GetDataFormat registers the custom format name with the system if it is not
                // registered yet.
                DataFormat domainFormat = DataFormats.GetDataFormat(ClipboardDomainFormatName);
                string domainsAsXml = global::IxdaVan.DomainXmlSerializer.DomainsToXml(domains.OfType<XtDomainViewModel>().Select((d) => d.Model));
                Clipboard.Clear();

                var data = new DataObject();
                data.SetData(domainFormat.Name, domainsAsXml);
                Clipboard.SetDataObject(data);
            }
            catch (Exception ex)
            {
                // Any failure while serializing or accessing the clipboard is logged instead of
                // propagating out of the command.
                Logger.Error(ex, Resources.Error_FailedToCopyDomains);
            }
        }

        #endregion

        #region Paste domains

        private bool CanPasteDomains()
        {
            return 
                !Domains.IsReadOnly && 
                Clipboard.ContainsData(ClipboardDomainFormatName);
        }

        private void PasteDomainsImpl()
        {
            if (!CanPasteDomains())
                return;

            // Clipboard data that is not a string, or is blank, is ignored.
            string domainsAsXml = Clipboard.GetData(ClipboardDomainFormatName) as string;
            if (string.IsNullOrWhiteSpace(domainsAsXml))
                return;

            try
            {
                XtDomain[] domainsToPast = global::IxdaVan.DomainXmlSerializer.ParseDomains(domainsAsXml);

                XtDomainViewModel newDomainViewModel = null;
                for (int i = 0; i < domainsToPast.Length; i++)
                {
                    XtDomain domainToPast = domainsToPast[i];
                    // Each pasted domain gets its name from GenerateValidDomainName before it is
                    // added to the model and the list.
                    domainToPast.Name = Model.GenerateValidDomainName(domainToPast.Name);

                    Model.Add(domainToPast);
                    newDomainViewModel = ToViewModel(domainToPast);
                    Domains.Add(newDomainViewModel);
                    // Each pasted domain is selected in turn, so the last one the view shows ends
                    // up selected.
                    SelectDomain(newDomainViewModel);
                }
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Show/Hide domains with errors

        private void ShowHideDomainsWithErrors()
        {
            ShowUnusedDomains = false;
            ShowDomainsWithErrors = !ShowDomainsWithErrors;
            RefreshDomainsList();
            if (ShowDomainsWithErrors)
            {
                global::IxdaVan.StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterDomainsByError, 1);
            }
        }

        private bool CanShowHideDomainsWithErrors()
        {
            // True when any domain, visible or not, has errors. This also serves as the command's
            // CanExecute.
            return Domains.Any((d) => d.HasErrors);
        }

        private void ExecuteShowHideDomainsWithErrors(object parameter)
        {
            ShowHideDomainsWithErrors();
        }

        private bool CanExecuteShowHideDomainsWithErrors(object parameter)
        {
            return CanShowHideDomainsWithErrors();
        }

        /// <summary>
        /// Whenever the command's CanExecute may have changed, the error filter is switched off if
        /// no domain has errors any more.
        /// </summary>
        private void OnShowHideDomainsWithErrorsCommandCanExecuteChanged(object sender, EventArgs e)
        {
            TryResetShowHideDomainsWithErrors();
        }

        private void TryResetShowHideDomainsWithErrors()
        {
            if (ShowDomainsWithErrors && !CanShowHideDomainsWithErrors())
            {
                ShowDomainsWithErrors = false;
                RefreshDomainsList();
            }
        }

        #endregion

        /// <summary>
        /// Re-runs FilterImpl for every item. If the current item was filtered out and the view
        /// still has items, the current position moves to the first one. Then every command's
        /// CanExecute is re-queried.
        /// </summary>
        private void RefreshDomainsList()
        {
            DomainCollectionView.Refresh();
            if (!DomainCollectionView.IsEmpty &&
                DomainCollectionView.CurrentItem == null)
            {
                DomainCollectionView.MoveCurrentToFirst();
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// An item must pass every active condition, checked in order: has errors when the error
        /// filter is on, has no usage when the unused filter is on, passes every valid extra
        /// filter, and contains the text filter in its Name, ignoring case. For example, the filter
        /// "road" matches "Main_Roads". A domain with a blank name never matches a non-empty
        /// filter.
        /// </summary>
        private bool FilterImpl(XtDomainViewModel domainViewModel)
        {
            if (ShowDomainsWithErrors)
            {
                if (!domainViewModel.HasErrors)
                {
                    return false;
                }
            }

            if (ShowUnusedDomains)
            {
                // FindUsage is called with null as its second argument, and any result at all
                // hides the domain.
                if (Model.FindUsage(domainViewModel.Model, null).Any())
                {
                    return false;
                }
            }

            if (!Filters.Where((f) => f.IsValid).All((f) => f.Check(domainViewModel)))
            {
                return false;
            }

            string filter = Filter;
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }

            if (domainViewModel != null)
            {
                string domainValue = domainViewModel.Name;
                return !string.IsNullOrWhiteSpace(domainValue) && domainValue.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }

            return false;
        }

        private bool FieldTypeFilter(object type)
        {
            if (SelectedDomain == null)
            {
                return true;
            }

            // Items in this view are EnumUIItem<XtFieldType> entries from XtEnumUIItemFactory;
            // their RealValue is tested against the selected domain.
            return SelectedDomain.Model.IsFieldTypeSupported(((EnumUIItem<XtFieldType>)type).RealValue);
        }

        private bool MergePolicyFilter(object policy)
        {
            if (SelectedDomain == null)
            {
                return true;
            }

            return SelectedDomain.Model.IsMergePolicySupported(((EnumUIItem<XtDomainMergePolicy>)policy).RealValue);
        }

        private bool SplitPolicyFilter(object policy)
        {
            if (SelectedDomain == null)
            {
                return true;
            }

            return SelectedDomain.Model.IsSplitPolicySupported(((EnumUIItem<XtDomainSplitPolicy>)policy).RealValue);
        }

        private void SubscribeToDomainViewModelEvents(XtDomainViewModel domainViewModel)
        {
            // Only HasErrors changes are observed, through the weak PropertyChangedEventManager.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)domainViewModel, OnDomainViewModelHasErrorsChanged, nameof(XtDomainViewModel.HasErrors));
        }

        private void UnsubscribeFromDomainViewModelEvents(XtDomainViewModel domainViewModel)
        {
            PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)domainViewModel, OnDomainViewModelHasErrorsChanged, nameof(XtDomainViewModel.HasErrors));
        }

        private void OnDomainViewModelHasErrorsChanged(object sender, PropertyChangedEventArgs e)
        {
            // HasErrors affects FilterImpl only through ShowDomainsWithErrors, so no refresh is
            // needed while that filter is off.
            if (ShowDomainsWithErrors)
            {
                RefreshDomainsList();
            }
        }

        private XtDomainViewModel ToViewModel(XtDomain domain)
        {
            // A wrapper is read-only when the whole model is, or when the domain has Id >= 0 and
            // was not created by the owner. For example, Id 5 from another owner is read-only,
            // while Id -1 skips the owner check and stays editable.
            return new XtDomainViewModel(domain)
            {
                IsReadonly = Model.IsReadOnly || (domain.Id >= 0 && !Model.IsCreatedByOwner(domain))
            };
        }

        private void UpdateSelectedDomainEditableProperties()
        {
            // Starts from All. Nothing is editable when there is no selection, the model is
            // read-only, or the domain was not created by the owner.
            var result = XtDomainEditableProperties.All;

            if (_selectedDomain == null ||
                Model.IsReadOnly ||
                !Model.IsCreatedByOwner(_selectedDomain.Model))
            {
                result = XtDomainEditableProperties.None;
            }
            else if (_selectedDomain.Model.Id >= 0)
            {
                var toLock = XtDomainEditableProperties.None;

                if (!Model.CanDelete(_selectedDomain.Model))
                {
                    toLock |= XtDomainEditableProperties.FieldType | XtDomainEditableProperties.DomainType;
                }

                if (!Model.CanRename(_selectedDomain.Model))
                {
                    toLock |= XtDomainEditableProperties.Name;
                }

                if (toLock != XtDomainEditableProperties.None)
                {
                    result &= ~toLock;
                }
            }

            SelectedDomainEditableProperties = result;

            OnPropertyChanged(PropertyNames.SelectedDomainEditableProperties);
        }

        #region IXtButtonListOptionalVM Members

        string IXtButtonListOptionalVM.HelpName { get { return Tool.Name; } }

        void IXtButtonListOptionalVM.ShowHelp() { global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, global::IxdaVan.ErrorCodeMap2.GetErrorCode(Tool.Name)); }

        bool IXtButtonListOptionalVM.CanSave { get { return false; } }

        bool IXtButtonListOptionalVM.CanRunAsScript { get { return false; } }

        bool IXtButtonListOptionalVM.CanScreenshot { get { return true; } }

        bool IXtButtonListOptionalVM.IsCustomizable { get { return true; } }

        bool IXtButtonListOptionalVM.IsEnabledScreenshot { get { return true; } }

        bool IXtButtonListOptionalVM.IsEnabledSave { get { return false; } }

        /// <summary>
        /// Gets the video id for the tool.
        /// </summary>
        public string VideoId
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the video link for the tool.
        /// </summary>
        public string VideoLink
        {
            get
            {
                return ToolVideoLinks.VideoLinkText58;
            }
        }

        XtToolParametersEventArgs IXtButtonListOptionalVM.PythonScriptParameters { get { return null; } }

        /// <summary>
        /// A new event-args object wrapping the tool is created on each read, and the same holds
        /// for CustomTool.
        /// </summary>
        XtComponentEventArgs IXtButtonListOptionalVM.ReportParameters { get { return new XtComponentEventArgs(Tool); } }

        XtComponentEventArgs IXtButtonListOptionalVM.CustomTool { get { return new XtComponentEventArgs(Tool); } }

        ICommand IXtButtonListOptionalVM.SaveCommand
        {
            get;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Runs its cleanup once; later calls do nothing. With disposing true it detaches the
        /// handlers added in GetDomainsCollection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    UnsubscribeAll();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Reverses GetDomainsCollection's subscriptions for the current Domains and view.
        /// ChangeWorkspace calls it before building a new list so the old one stops raising events
        /// here.
        /// </summary>
        private void UnsubscribeAll()
        {
            foreach (var domainViewModel in Domains)
            {
                UnsubscribeFromDomainViewModelEvents(domainViewModel);
            }

            CollectionChangedEventManager.RemoveHandler((INotifyCollectionChanged)Domains, HandleCollectionChanged);
            ShowHideDomainsWithErrorsCommand.CanExecuteChanged -= OnShowHideDomainsWithErrorsCommandCanExecuteChanged;
            CollectionChangedEventManager.RemoveHandler(DomainCollectionView, HandleCollectionChanged);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion

        /// <summary>
        /// Property names resolved once, in the static constructor, from lambda expressions, so
        /// they stay in step with the members they name; they are passed to OnPropertyChanging and
        /// OnPropertyChanged. IsEnabledScreenshot is resolved through the interface because this
        /// class implements that member explicitly.
        /// </summary>
        public abstract class PropertyNames
        {
            static PropertyNames()
            {
                IsUsageFinding = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, bool>((p) => p.IsUsageFinding);
                IsBusy = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, bool>((p) => p.IsBusy);
                SelectedDomain = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, XtDomainViewModel>((p) => p.SelectedDomain);
                Filter = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, string>((p) => p.Filter);
                SelectedDomainEditableProperties = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, XtDomainEditableProperties>((p) => p.SelectedDomainEditableProperties);
                IsEnabledScreenshot = ReflectionUtils.GetPropertyName<IXtButtonListOptionalVM, bool>((p) => p.IsEnabledScreenshot);

                DomainCountText = ReflectionUtils.GetPropertyName<XtDomainManagerViewModel, string>((p) => p.DomainCountText);
            }

            protected PropertyNames()
            { }

            public static readonly string DomainCountText;

            public static readonly string Filter;

            public static readonly string IsBusy;

            public static readonly string IsEnabledScreenshot;

            public static readonly string IsUsageFinding;

            public static readonly string SelectedDomain;

            public static readonly string SelectedDomainEditableProperties;
        }
    }
}
