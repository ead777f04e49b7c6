/*
 * Hosts the domain manager window: it forwards commands and button clicks to the
 * XtDomainManagerViewModel held in DataContext and shows confirmations, errors and progress as
 * Metro dialogs on the window. Import and export run as tool wizards in a modal window through
 * ShowSimpleToolDialog, with the view model's IsBusy flag set around them so that clicks cannot
 * overlap. Saving goes through TryToSaveChanges, which closing, the OK button and workspace
 * changes all use when changes are pending. OnClosing holds the close back while the view model is
 * busy, another dialog is open or the user has not yet confirmed dropping changes. A domain usage
 * search fills the usage tree and stops when its popup closes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using IxdaVan;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;
using CoreResources = SoldeVik.IxdaVan.Core.Properties.Resources;
using UiResources = SoldeVik.IxdaVan.UI.Properties.Resources;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtDomainManagerWindow.xaml
    /// </summary>
    public partial class XtDomainManagerWindow
    {
        #region Fields

        /// <summary>
        /// Read once from the tool singleton. The names below are built from it and serve as
        /// settings keys when the filter editor and find-usage windows are shown.
        /// </summary>
        private static readonly string DomainManagerToolName = XtSingleton<XtDomainManagerTool>.Instance.Name;
        private static readonly string FilterEditorWindowName = DomainManagerToolName + "_FilterEditor";
        private static readonly string FindUsageWindowName = DomainManagerToolName + "_FindUsage";
        private ScrollViewer _domainPropertiesScrollViewer;
        /// <summary>
        /// When true, OnClosing skips every check and lets the close go ahead.
        /// CloseDomainManagerWindow sets it before each close it starts.
        /// </summary>
        private bool _forceClosing;
        /// <summary>
        /// The tracker for the most recent usage search. Disposing it marks it cancelled, and
        /// closing and opening the popup again both do so.
        /// </summary>
        private PopupCancelTracker _popupCancelTracker;
        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        #endregion

        #region Initialization

        /// <summary>
        /// XtDomainManagerWindow constructor
        /// </summary>
        public XtDomainManagerWindow()
        {
            // Set before InitializeComponent so that XAML bindings format numbers and dates with
            // the current culture rather than WPF's default en-US language.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            // Records a DialogClosedByUser statistic when WriteStatistics is called.
            // TryToSaveChanges clears it after a validated save starts.
            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, ToolName, StatisticsPropertyType.DialogClosedByUser);

            Loaded += XtDomainManagerWindow_Loaded;
            Unloaded += XtDomainManagerWindow_Unloaded;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A hard cast: a DataContext of another type throws InvalidCastException, and a null
        /// DataContext gives null, which most handlers below check for.
        /// </summary>
        private XtDomainManagerViewModel DomainManagerVM => (XtDomainManagerViewModel)DataContext;
        private string ToolName => XtSingleton<XtDomainManagerTool>.Instance.Name;

        #endregion

        #region Events


        #region Protected

        /// <summary>
        /// <see cref="Window.OnClosing(CancelEventArgs)"/> event
        /// </summary>
        /// <param name="e">Event parameters</param>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // The base call runs first so that a Cancel already set by other Closing handlers is
            // seen by the check below.
            base.OnClosing(e);

            // if the closing is already canceled or the window is forced to close -> do nothing 
            if (e.Cancel || _forceClosing)
                return;

            var vm = DomainManagerVM;
            if (vm == null)
                return;

            // While a save or tool run is in progress, the close is refused without a prompt.
            if (vm.IsBusy)
            {
                e.Cancel = true;
                return;
            }

            // This is an async void override, so WPF reads e.Cancel as soon as the handler first
            // yields. A Cancel set after an await only steers the code later in this method.
            var dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);

            // if currently another dialog is shown then cancel the closing
            if (dialog != null && dialog.IsVisible)
            {
                e.Cancel = true;
                return;
            }

            if (vm.HasPendingChanges())
            {
                // Cancel is set before awaiting the prompt, so the close is held back while the
                // user answers. If they confirm, the window closes again through a forced close,
                // which passes the _forceClosing check at the top.
                e.Cancel = true;

                var closeConfirmed = await SaveChangesDialogCall() == MessageDialogResult.Affirmative;
                // This value is read by the check below, so history is only updated and the usage
                // search only cancelled when the close is going ahead.
                e.Cancel = !closeConfirmed;
                if (closeConfirmed)
                    CloseDomainManagerWindow(true);
            }

            if (!e.Cancel)
            {
                vm.UpdateHistory();

                if (_popupCancelTracker != null)
                {
                    // Disposing the tracker marks it cancelled and unhooks it from the popup's
                    // Closed event.
                    _popupCancelTracker.Dispose();
                }
            }
        }

        #endregion

        #region Private

        #region UI events

        private void XtDomainManagerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The scroll viewer lives inside the ItemsControl's template, so it can only be found
            // once the template has been applied, which is the case by Loaded.
            var domainPropertiesScrollViewer = DomainPropertiesItemsControl.Template.FindName("DomainPropertiesScrollViewer", DomainPropertiesItemsControl) as ScrollViewer;
            _domainPropertiesScrollViewer = domainPropertiesScrollViewer;
            if (_domainPropertiesScrollViewer != null)
                _domainPropertiesScrollViewer.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(DomainPropertiesScrollViewer_MouseWheel), true);

            var vm = DataContext as XtDomainManagerViewModel;
            // Workspace selections raised by the view model take the same save-then-switch path as
            // the open-database button.
            vm.WorkspaceSelected += OnWorkspacePathSelected;

            // Update the screenshot visibility
            XtButtonListOptions.Screenshot = vm == null || vm.DomainCollectionView.OfType<XtDomainViewModel>().Any() ? (FrameworkElement)_domainPropertiesScrollViewer : NoDomainsLabel;

            ContentRendered += XtDomainManagerWindow_ContentRendered;

            // Write the statistic for opening the window
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.Open, 1);
        }

        /// <summary>
        /// Runs once, because it unsubscribes on the first call. Queuing at ContextIdle puts the
        /// stop after pending layout and render work, so OpenTime covers the window being usable
        /// rather than just created.
        /// </summary>
        private async void XtDomainManagerWindow_ContentRendered(object sender, EventArgs e)
        {
            ((Window)sender).ContentRendered -= XtDomainManagerWindow_ContentRendered;

            // Stop measuring the window opened duration in ContextIdle Dispatcher Priority
            await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                StatisticsRegistry.StopTracking(ToolName, StatisticsPropertyType.OpenTime);
            })).Task;
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor and in Loaded. RemoveHandler works with
        /// a new delegate because delegates with the same target and method are equal.
        /// </summary>
        private void XtDomainManagerWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= XtDomainManagerWindow_Loaded;
            Unloaded -= XtDomainManagerWindow_Unloaded;

            if (_domainPropertiesScrollViewer != null)
                _domainPropertiesScrollViewer.RemoveHandler(MouseWheelEvent, new MouseWheelEventHandler(DomainPropertiesScrollViewer_MouseWheel));

            (DataContext as XtDomainManagerViewModel).WorkspaceSelected -= OnWorkspacePathSelected;
        }

        /// <summary>
        /// Only wheel events already handled by something inside a Selector, such as a list or
        /// combo box, are acted on here. The outer viewer scrolls anyway, so the panel still moves:
        /// a Delta of +120 lowers the vertical offset by 120, which scrolls up.
        /// </summary>
        private void DomainPropertiesScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled)
            {
                var d = Mouse.DirectlyOver as DependencyObject;
                if (d != null && TreeHelper.TryFindParent<Selector>(d) != null)
                {
                    if (sender is ScrollViewer domainPropertiesScrollViewer)
                        domainPropertiesScrollViewer.ScrollToVerticalOffset(domainPropertiesScrollViewer.VerticalOffset - e.Delta);
                }
            }
        }
        #endregion

        #region Commands

        #region CloseWindow

        /// <summary>
        /// The close is not forced, so OnClosing still applies its busy, open-dialog and
        /// pending-changes checks.
        /// </summary>
        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _closedByUserStatisticsHelper.WriteStatistics();
            CloseDomainManagerWindow();
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        #endregion

        #region DeleteDomains

        /// <summary>
        /// With no view model the event is left unhandled and CanExecute keeps its default of
        /// false.
        /// </summary>
        private void DeleteDomainsCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null)
                return;

            e.CanExecute = vm.DeleteDomains.CanExecute(e.Parameter);
            e.Handled = true;
        }

        private async void DeleteDomainsCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null)
                return;

            e.Handled = true;
            // Closes the menu the command came from before the confirmation dialog is shown over
            // the window.
            vm.IsOtherCommandsMenuOpened = false;

            // ReSharper disable once UseObjectOrCollectionInitializer
            var dialogSettings = new MetroDialogSettings();
            dialogSettings.ColorScheme = MetroDialogColorScheme.Accented;
            dialogSettings.AffirmativeButtonText = CoreResources.Yes;
            dialogSettings.NegativeButtonText = CoreResources.No;
            // The delete runs only on Affirmative. A Negative answer or a dismissed dialog does
            // nothing.
            var messageResult = await DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtDomainManager_DeleteConfirmation, MessageDialogStyle.AffirmativeAndNegative, dialogSettings);
            if (messageResult == MessageDialogResult.Affirmative)
                vm.DeleteDomains.Execute(e.Parameter);
        }
        #endregion

        #region Help

        /// <summary>
        /// The <see cref="ApplicationCommands.Help"/> event handler.
        /// </summary>
        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows the help for this tool
            var buttonListOptionalVm = DataContext as IXtButtonListOptionalVM;
            buttonListOptionalVm?.ShowHelp();

            // Statistic for click on help button
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.HelpGeneral, 1);
        }

        /// <summary>
        /// The <see cref="ApplicationCommands.Help"/> can execute event handler.
        /// </summary>
        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Handled is not set, so the query may keep routing, but CanExecute is already decided
            // from the DataContext type.
            e.CanExecute = DataContext is IXtButtonListOptionalVM;
        }
        #endregion
        #endregion

        #region Filter

        /// <summary>
        /// The filters are edited as clones, so cancelling the editor leaves the view model's
        /// filters unchanged. Only a true dialog result copies the edited list back. Errors are
        /// collected and shown once the finally block has released the statistics.
        /// </summary>
        private async void OpenFilterDialogButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null)
                return;

            string searchErrorMessage = null;
            try
            {
                // Null entries are dropped and each remaining filter is cloned into a new
                // collection, which the editor receives through its default collection view.
                var filtersCopy = new ObservableCollection<XtDomainFilterViewModel>(vm.Filters.Where(f => f != null).Select(f => f.Clone()));
                XtDomainManagerFilterWindow filterEditor;
                // ReSharper disable once RedundantAssignment
                if (GuiSettingsManager.ShowDialog(FilterEditorWindowName, filterEditor = new XtDomainManagerFilterWindow
                {
                    Title = string.Format("{0} - {1} - {2}", UiResources.XtDomainManager_FilterEditor_Title, vm.Caption, XtDomainManagerWindow.DomainManagerToolName),
                    DataContext = CollectionViewSource.GetDefaultView(filtersCopy),
                    Owner = this
                }, new WindowInteropHelper(this).EnsureHandle()) == true)
                {
                    if (filtersCopy.Any())
                    {
                        // Add statistics only if there are filters
                        StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterDomainsByFilterEditor, 1);
                    }
                    // The list is replaced item by item rather than swapped for a new collection,
                    // so anything bound to vm.Filters keeps seeing the same instance.
                    vm.Filters.Clear();
                    foreach (var f in filtersCopy)
                        vm.Filters.Add(f);

                    var collectionView = vm.DomainCollectionView;
                    // The domain view is refreshed so that the new filters apply. If the current
                    // item was filtered out, the first visible domain becomes current and is
                    // scrolled into view.
                    collectionView.Refresh();
                    if (!collectionView.IsEmpty)
                    {
                        if (collectionView.CurrentItem == null)
                            collectionView.MoveCurrentToFirst();

                        if (collectionView.CurrentItem != null)
                            DomainListBox.ScrollIntoView(collectionView.CurrentItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error occurred while search.");
                searchErrorMessage = ex.Message;
            }
            finally
            {
                // Releases the statistics gathered under this tool's name in every case, including
                // errors and cancelled dialogs.
                StatisticsRegistry.ReleaseProperties(ToolName, false);
            }

            if (!string.IsNullOrEmpty(searchErrorMessage))
                await DialogManager.ShowMessageAsync(this, vm.Caption, searchErrorMessage);
        }

        #endregion

        #region Domain Table

        private void ExportDomainToTable_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            // IsBusy doubles as a re-entry guard. It is set here and cleared in finally, so
            // OnClosing and the other table commands refuse to run meanwhile.
            if (vm == null || vm.IsBusy)
                return;

            vm.IsBusy = true;

            try
            {
                var domain = vm.SelectedDomain.Model;
                // The export result is not checked. The wizard is given a tool for the selected
                // domain's model, and any exception is only logged.
                ShowSimpleToolDialog(doc => new XtExportDomainToTableViewModel(new XtDomain2TableTool(domain), doc));
            }
            catch (Exception x)
            {
                Logger.Error(x, "Domain 2 Table failed");
            }
            finally
            {
                vm.IsBusy = false;

                StatisticsRegistry.ReleaseProperties(XtSingleton<XtDomain2TableTool>.Instance.Name, false);
            }
        }

        private async void ImportDomainFromTable_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null || vm.IsBusy)
                return;

            if (vm.Model.IsReadOnly)
            {
                // A read-only model cannot take new domains, so a message is shown and IsBusy is
                // never set.
                await DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtDomainManager_Table2Domain_CantCreateNewDomainMessage, MessageDialogStyle.Affirmative, /* settings: */ null);
                return;
            }

            vm.IsBusy = true;

            try
            {
                var tool = new XtTable2DomainTool(vm.Model);
                if (ShowSimpleToolDialog(doc => new XtImportDomainFromTableViewModel(tool, doc)))
                {
                    var domain = tool.ResultDomain;
                    // The import counts as a success only if the wizard returned true, the tool
                    // runner's Result is 0 and the tool produced a domain. Otherwise nothing is
                    // added.
                    if (XtSingleton<GpToolRunner>.Instance.Result == 0 && domain != null)
                    {
                        // A new view model of the imported domain's type is created, its shared
                        // properties are copied, and then type-specific data follows.
                        var domainVm = vm.CreateNewDomain(domain.Type);
                        domainVm.Name = domain.Name;
                        domainVm.Description = domain.Description;
                        domainVm.FieldType = domain.FieldType;
                        domainVm.MergePolicy = domain.MergePolicy;
                        domainVm.SplitPolicy = domain.SplitPolicy;

                        if (domain.Type == XtDomainType.CodedValue)
                        {
                            // Entries are cleared before copying so that only the imported pairs
                            // remain. Entry i takes GetValue(i) as its code and GetName(i) as its
                            // description.
                            domainVm.Entries.Clear();
                            var cv = (XtCodedValueDomain)domain;
                            for (int i = 0; i < cv.Count; i++)
                                domainVm.Entries.Add(new XtCodedValueEntryViewModel
                                {
                                    Code = cv.GetValue(i),
                                    Description = cv.GetName(i)
                                });
                        }
                        else if (domain.Type == XtDomainType.Range)
                        {
                            var range = (XtRangeDomain)domain;
                            domainVm.MinValue = range.MinValue;
                            domainVm.MaxValue = range.MaxValue;
                        }

                        // The filled view model is handed to the AddNewDomain command rather than
                        // added directly.
                        vm.AddNewDomain.Execute(domainVm);
                    }
                }
            }
            catch (Exception x)
            {
                Logger.Error(x, "Table 2 Domain failed");
            }
            finally
            {
                vm.IsBusy = false;

                StatisticsRegistry.ReleaseProperties(XtSingleton<XtTable2DomainTool>.Instance.Name, false);
            }
        }

        private async void ImportValuesFromTable_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null || vm.IsBusy)
                return;

            var domainVm = vm.SelectedDomain;
            if (domainVm == null)
                return;

            // Values can only be imported when neither the whole model nor the selected domain is
            // read-only.
            if (vm.Model.IsReadOnly || domainVm.IsReadonly)
            {
                await DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtDomainManager_Table2DomainValues_CantUpdateDomain,
                    MessageDialogStyle.Affirmative, /* settings: */ null);
                return;
            }

            vm.IsBusy = true;

            try
            {
                // Builds a separate domain model that mirrors the selected domain, including its
                // Owner and Id, so the tool works on a copy and the view model is only touched
                // after success.
                var domain = vm.Model.CreateNewDomain(domainVm.Type, null);
                domain.Owner = domainVm.Owner;
                domain.Id = domainVm.Model.Id;
                domain.Name = domainVm.Name;
                domain.Description = domainVm.Description;
                domain.FieldType = domainVm.FieldType;
                domain.MergePolicy = domainVm.MergePolicy;
                domain.SplitPolicy = domainVm.SplitPolicy;

                if (domain.Type == XtDomainType.CodedValue)
                {
                    var cv = (XtCodedValueDomain)domain;
                    // The copy is seeded with the domain's current coded values, or with its range
                    // below, before the tool runs.
                    foreach (var entry in domainVm.Entries)
                        cv.Add(entry.Code, entry.Description);
                }
                else if (domain.Type == XtDomainType.Range)
                {
                    var range = (XtRangeDomain)domain;
                    range.MinValue = domainVm.MinValue;
                    range.MaxValue = domainVm.MaxValue;
                }

                var tool = new XtTable2DomainValuesTool(vm.Model, domain);
                // Both the wizard's true result and a runner Result of 0 are required. On any
                // other outcome the view model keeps its old values.
                if (ShowSimpleToolDialog(doc => new XtImportDomainFromTableViewModel(tool, doc)) && XtSingleton<GpToolRunner>.Instance.Result == 0)
                {
                    if (domain.Type == XtDomainType.CodedValue)
                    {
                        // The view model's entries, or its range, are replaced with whatever the
                        // copy holds after the tool has run.
                        domainVm.Entries.Clear();
                        var cv = (XtCodedValueDomain)domain;
                        for (int i = 0; i < cv.Count; i++)
                            domainVm.Entries.Add(new XtCodedValueEntryViewModel
                            {
                                Code = cv.GetValue(i),
                                Description = cv.GetName(i)
                            });
                    }
                    else if (domain.Type == XtDomainType.Range)
                    {
                        var range = (XtRangeDomain)domain;
                        domainVm.MinValue = range.MinValue;
                        domainVm.MaxValue = range.MaxValue;
                    }
                }
            }
            catch (Exception x)
            {
                Logger.Error(x, "Table 2 Domain values failed");
            }
            finally
            {
                vm.IsBusy = false;

                StatisticsRegistry.ReleaseProperties(XtSingleton<XtTable2DomainValuesTool>.Instance.Name, false);
            }
        }

        /// <summary>
        /// Runs a tool view model in a modal wizard window owned by this window and returns true
        /// only when the dialog result is true. The tool view model is created from the document
        /// and disposed when the dialog closes. OpenTime tracking starts here, and callers release
        /// the properties in their finally blocks.
        /// </summary>
        private bool ShowSimpleToolDialog(Func<IXtDocument, XtBaseToolVM> viewModelCreator)
        {
            if (viewModelCreator == null)
                throw new ArgumentNullException("viewModelCreator");

            var vm = DomainManagerVM;
            if (vm == null)
                return false;

            // The using block disposes the tool view model even when ShowDialog throws. The return
            // value is captured before disposal.
            using (var toolVm = viewModelCreator(vm.Document))
            {
                var toolWindow = new XtSimpleWizardWindow
                {
                    DataContext = toolVm
                };

                StatisticsRegistry.StartTracking(toolVm.ToolName, StatisticsPropertyType.OpenTime);
                // The window's own Name property and its native handle are passed to
                // GuiSettingsManager.ShowDialog.
                var retVal = GuiSettingsManager.ShowDialog(Name, toolWindow, new WindowInteropHelper(this).EnsureHandle()) == true;

                return retVal;
            }
        }
        #endregion

        #region SaveDomains

        private async void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;

            //If a database is selected and changes were made, try to save them before closing.
            if (vm.IsDatabaseSelected && vm.HasPendingChanges())
                await TryToSaveChanges();

            // Closes whether or not the save worked. The close is not forced, so OnClosing asks
            // again if changes are still pending.
            CloseDomainManagerWindow();
        }

        /// <summary>
        /// Returns true when there was nothing to do, because the view model is missing or busy, or
        /// when the save succeeded. It returns false when validation errors block the save or
        /// applying changes failed. The caller decides what to do with the result.
        /// </summary>
        private async Task<bool> TryToSaveChanges()
        {
            var vm = DomainManagerVM;
            if (vm == null || vm.IsBusy)
                return true;

            // Runs the tool command first. Domains are checked for errors only afterwards, and any
            // domain with errors aborts the save before anything is applied.
            vm.ToolVm.RunToolCommand.Execute(null);

            if (vm.DomainCollectionView.SourceCollection.Cast<XtDomainViewModel>().Any(x => x.HasErrors))
            {
                await DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtDomainManager_FixErrorsMessage);
                return false;
            }

            _closedByUserStatisticsHelper.ClearStatistics();

            // The log file is named from the tool name and a yyyyMMdd_HHmmss timestamp, under
            // ApplicationData\SoldeVik\IxdaVan. It is only written if the save throws an
            // AggregateException.
            var logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SoldeVik", "IxdaVan",
                string.Format("{0}_{1:yyyyMMdd_HHmmss}.log", DomainManagerToolName, DateTime.Now));
            XtProgressDialogController progressController = null;
            string errorMessage = null;

            try
            {
                var progressDialog = new XtProgressDialog(this)
                {
                    Message = UiResources.XtDomainManager_ProgressMessage,
                    Title = vm.Caption,
                    IsCancelable = false,
                    IsBackgroundable = false
                };
                await DialogManager.ShowMetroDialogAsync(this, progressDialog, null);
                // Waits one second after showing the progress dialog before the changes are
                // applied.
                await Task.Delay(1000);

                // The controller is given a callback that hides this exact progress dialog, which
                // CloseAsync uses below.
                progressController = new XtProgressDialogController(progressDialog, () => DialogManager.HideMetroDialogAsync(this, progressDialog, null));
                progressController.SetIndeterminate();
                // The cancel tracker wraps the progress controller. The dialog was created with
                // IsCancelable and IsBackgroundable set to false.
                vm.ApplyChanges(new XtMahappCancelTracker(progressController));
            }
            catch (AggregateException ax)
            {
                // Flattening turns nested AggregateExceptions into a single list of inner
                // exceptions. Their messages go to the log, one per line, in UTF-8.
                var flattened = ax.Flatten();
                try
                {
                    File.WriteAllLines(logFilePath, flattened.InnerExceptions.Select(x => x.Message), Encoding.UTF8);
                    errorMessage = string.Format(UiResources.XtDomainManager_ErrorMessage, logFilePath);
                }
                catch (Exception x)
                {
                    Logger.Error(x, "Writing the error log failed");
                    // If the log cannot be written, that write error is shown instead, and without
                    // a log file the dialog below keeps a single button.
                    errorMessage = x.Message;
                }
            }
            catch (Exception x)
            {
                Logger.Error(x, "Saving domains failed");
                errorMessage = x.Message;
            }

            await progressController.CloseAsync();

            if (!string.IsNullOrEmpty(errorMessage))
            {
                var style = MessageDialogStyle.Affirmative;
                MetroDialogSettings dialogSettings = null;
                // The second button, which opens the log, is offered only when the log file
                // actually exists.
                if (File.Exists(logFilePath))
                {
                    style = MessageDialogStyle.AffirmativeAndNegative;
                    dialogSettings = new MetroDialogSettings
                    {
                        ColorScheme = MetroDialogColorScheme.Accented,
                        AffirmativeButtonText = UiResources.XtDomainManager_OK_DisplayName,
                        NegativeButtonText = UiResources.XtDomainManager_OpenLogFile_DisplayName
                    };
                }

                if (await DialogManager.ShowMessageAsync(this, vm.Caption, errorMessage, style, dialogSettings) == MessageDialogResult.Negative)
                    Process.Start(logFilePath);

                return false;
            }

            await DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtWizard_GeneralSuccess_Title);
            return true;
        }

        /// <summary>
        /// Returns the dialog task unawaited, so callers compare the awaited result with
        /// Affirmative themselves.
        /// </summary>
        private Task<MessageDialogResult> SaveChangesDialogCall()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            var dialogSettings = new MetroDialogSettings();
            dialogSettings.ColorScheme = MetroDialogColorScheme.Accented;
            dialogSettings.AffirmativeButtonText = CoreResources.Yes;
            dialogSettings.NegativeButtonText = CoreResources.No;

            var vm = DomainManagerVM;
            return DialogManager.ShowMessageAsync(this, vm.Caption, UiResources.XtDomainManager_CloseConfirmation, MessageDialogStyle.AffirmativeAndNegative, dialogSettings);
        }
        #endregion
        #endregion
        #endregion

        #region XtDomainManagerViewModel events

        #region OpenDatabaseButton

        /// <summary>
        /// On click open a workspace browse dialog.
        /// </summary>
        public async void OpenDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DomainManagerVM;
            if (vm == null)
                return;

            // Returns without changes when the user cancels the browser. The native handle makes
            // this window the browser's owner.
            var browser = new CatalogBrowser("Select Workspace", "Select Workspace", vm.WorkspaceFilters, false, true);
            var handle = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
            if (!browser.BrowseForItems(handle))
                return;

            await TryChangeWorkspace(browser.FirstSelectedPath);
        }
        #endregion

        #region WorkspaceSelected
        /// <summary>
        /// On workspace selected changes.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">The event arguments</param>
        public async void OnWorkspacePathSelected(object sender, WorkspacePathSelectedEventArgs e)
        {
            var workspace = e.WorkspacePath;

            await TryChangeWorkspace(workspace);
        }
        #endregion

        /// <summary>
        /// When there are pending changes and the confirmation dialog does not return Affirmative,
        /// TryToSaveChanges runs, and a failed save leaves the workspace as it is. Every other path
        /// calls ChangeWorkspace with the path.
        /// </summary>
        private async Task TryChangeWorkspace(string path)
        {
            if (DomainManagerVM.HasPendingChanges() && await SaveChangesDialogCall() != MessageDialogResult.Affirmative)
            {
                if (!await TryToSaveChanges())
                    return;
            }

            DomainManagerVM.ChangeWorkspace(path);
        }

        private void CloseDomainManagerWindow(bool force = false)
        {
            // The flag is set before closing because OnClosing runs synchronously inside
            // CloseWindow and reads it on entry.
            _forceClosing = force;
            SystemCommands.CloseWindow(this);
        }
        #endregion

        #region DomainFindUsage events

        /// <summary>
        /// Each opening counts a statistic, cancels the previous search's tracker, resets the usage
        /// tree and then runs a new search. The finally block clears IsUsageFinding and disposes
        /// the tracker, which unhooks it from the popup.
        /// </summary>
        private async void FindDomainUsagePopup_Opened(object sender, EventArgs e)
        {
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ShowDomainUsage, 1);
            if (_popupCancelTracker != null)
            {
                _popupCancelTracker.Dispose();
            }

            var vm = DomainManagerVM;
            if (vm == null || vm.IsBusy)
                return;

            var domainVm = vm.SelectedDomain;
            if (domainVm == null)
                return;

            var usage = vm.DomainUsage;
            // The DomainName notification makes the root node show the newly selected domain
            // before its children are refilled.
            usage.OnPropertyChanged(XtDomainUsageRootViewModel.PropertyNames.DomainName);
            usage.Children.Clear();
            usage.IsExpanded = true;
            vm.IsUsageFinding = true;

            await Task.Delay(1000); //Give the popup time to open.

            // The sender must be a PopupButton, or this cast throws. It sits outside the try
            // block.
            var popupButton = (PopupButton)sender;
            try
            {
                var popup = popupButton.FindChildren<Popup>(true).FirstOrDefault();
                // A domain whose model Id is negative is not searched, so its usage tree stays
                // empty.
                if (domainVm.Model.Id >= 0)
                {
                    // A fresh tracker is bound to the popup, so closing the popup marks this
                    // search cancelled.
                    _popupCancelTracker = new PopupCancelTracker(popup);

                    // Results are added one dataset at a time as children of the usage root.
                    foreach (var ds in vm.Model.FindUsage(domainVm.Model, _popupCancelTracker))
                        usage.Children.Add(new XtDomainUsageDatasetViewModel(usage, ds));
                }
            }
            catch (Exception x)
            {
                Logger.Error(x, "Domain usage cancelled");
            }
            finally
            {
                vm.IsUsageFinding = false;

                if (_popupCancelTracker != null)
                {
                    _popupCancelTracker.Dispose();
                }
            }
        }

        /// <summary>
        /// Implements the cancel tracker interface for the usage search. The progress members do
        /// nothing or only store values, and only IsCanceled carries state. It becomes cancelled
        /// when the popup closes or when the tracker is disposed.
        /// </summary>
        sealed class PopupCancelTracker : IDisposable, IXtMahappCancelTracker
        {
            readonly Popup _popup;

            bool _canceled;

            public PopupCancelTracker(Popup popup)
            {
                _popup = popup;
                // A weak event subscription means the popup does not keep the tracker alive
                // through this handler.
                WeakEventManager<Popup, EventArgs>.AddHandler(_popup, "Closed", Popup_Closed);
            }

            public bool IsCanceled
            {
                get
                {
                    // Once cancelled, reading IsCanceled pumps pending dispatcher work through
                    // ApplicationExtensions.DoEvents before returning true.
                    if (_canceled)
                        ApplicationExtensions.DoEvents();

                    return _canceled;
                }
            }

            public string Message
            {
                // ReSharper disable once ValueParameterNotUsed
                set { }
            }

            public void SetIndeterminate() { }

            public int CurrentPosition { get; set; }

            public void Step() { }

            public int MinRange { get; set; }

            public int MaxRange { get; set; }

            public int StepValue { get; set; }

            void Popup_Closed(object sender, EventArgs e)
            {
                _canceled = true;
            }

            public void Dispose()
            {
                // Disposing also sets the cancelled flag, so a search still reading IsCanceled
                // stops. Repeated calls only repeat the remove and set.
                if (_popup != null)
                    WeakEventManager<Popup, EventArgs>.RemoveHandler(_popup, "Closed", Popup_Closed);

                _canceled = true;
            }
        }

        #endregion

        #region UI stuff

        private void DomainPropertiesItemsControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Matches the screenshot choice made in Loaded: the properties scroll viewer while the
            // properties are visible, and the no-domains label otherwise.
            var isVisible = (bool)e.NewValue;
            var screenshot = isVisible
                ? DomainPropertiesItemsControl.Template.FindName("DomainPropertiesScrollViewer", DomainPropertiesItemsControl) as FrameworkElement
                : NoDomainsLabel;
            this.XtButtonListOptions.Screenshot = screenshot;
        }

        /// <summary>
        /// Ensures dynamically added BusinessRulePropertyTextBox controls
        /// update their binding sources after localization is applied.
        /// </summary>
        private void RangeDomainPlaceholder_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ContentControl contentControl)
            {
                // A control without a binding on Content is left alone. Otherwise the current
                // Content value is written back to the bound source once the control has loaded.
                var bindingExpression = contentControl.GetBindingExpression(ContentControl.ContentProperty);
                if (bindingExpression == null)
                    return;
                bindingExpression.UpdateSource();
            }
        }
        #endregion
    }
}
