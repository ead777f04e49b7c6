/*
 * Hosts a tool's parameter pages in a wizard view, keeps the page list, the scroll position and
 * the current page in step, and drives one tool run from validation to the final result dialog. On
 * load it initializes the tool view model once the parent window has rendered, and records open
 * statistics. A run click checks page errors, completeness and an optional confirmation, then
 * shows a progress dialog whose controller is shared through fields with a one-second polling loop
 * and with the completion callback passed to ExecuteTool. The callback clears the executing flag,
 * closes the progress dialog, records the result and shows a cancel, error or success dialog
 * before closing the window. Mouse-wheel and scroll handlers keep open popups and drop-downs
 * working while the page list scrolls.
 */
using ESRI.ArcGIS;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geoprocessing;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Geoprocessing;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtWizard.xaml
    /// </summary>
    public partial class XtWizard : UserControl
    {
        /// <summary>
        /// Progress controller for the current run; the click handler's polling loop and
        /// ToolExecutionFinished both read it, and it is replaced on every run.
        /// </summary>
        private XtProgressDialogController _controller;
        /// <summary>
        /// Error text from starting a run; it is reset at the start of each run, and a non-empty
        /// value makes ToolExecutionFinished skip its own failure dialog.
        /// </summary>
        private string _executionError = string.Empty;
        /// <summary>
        /// True from just before ExecuteTool until ToolExecutionFinished runs; the polling loop in
        /// runToolCommand_Click ends when it turns false.
        /// </summary>
        private bool _toolExecuting;
        /// <summary>
        /// Scroll viewer from the page list template, cached on load for page scrolling and
        /// screenshots.
        /// </summary>
        private ScrollViewer _scroller;
        /// <summary>
        /// Guards runToolCommand_Click against a second run starting while one is in progress;
        /// every exit path resets it.
        /// </summary>
        private bool _isToolRunning;

        public XtWizard()
        {
            InitializeComponent();
            Loaded += XtWizard_Loaded;
        }


        private XtBaseToolVM ToolViewModel
        {
            // Direct cast, so a DataContext of another type throws here, while a null DataContext
            // yields null.
            get { return (XtBaseToolVM)DataContext; }
        }
         
        private MetroWindow ParentWindow
        {
            get
            {
                // Window.GetWindow gives null for a detached element or a window that is not a
                // MetroWindow; the loop then walks up the logical tree from Parent until it
                // reaches a MetroWindow.
                MetroWindow parentWindow = Window.GetWindow(this) as MetroWindow;
                while (parentWindow == null)
                {
                    DependencyObject o = this.Parent;
                    while (!(o is MetroWindow))
                        o = TreeHelper.GetParentObject(o);
                    parentWindow = o as MetroWindow;
                }
                return parentWindow;
            }
        }


        public void HideLeftPanel()
        {
            // Hide panel 
            tocGrid.Visibility = System.Windows.Visibility.Hidden;
        }

        public void ShowLeftPanel()
        {
            // Show panel 
            tocGrid.Visibility = System.Windows.Visibility.Visible;
        }


        private void XtWizard_Loaded(object sender, RoutedEventArgs e)
        {
            var toolViewModel = ToolViewModel;

            var toolName = toolViewModel?.ToolName;

            // Without a parent window the view model is initialized at ContextIdle, once pending
            // layout and binding work has run; otherwise initialization waits for the window's
            // ContentRendered.
            var parentWindow = ParentWindow;
            if (parentWindow == null)
                Dispatcher.BeginInvoke(new Action<XtBaseToolVM>(x => x?.Initialize()), DispatcherPriority.ContextIdle,
                    toolViewModel);
            else
            {
                // Declared before assignment so the lambda can unsubscribe itself, making the
                // handler run only on the first ContentRendered.
                EventHandler eventHandler = null;
                eventHandler = async (a, b) =>

                {
                    parentWindow.ContentRendered -= eventHandler;

                    // Initializing the view before the binding was properly refreshed caused problems with
                    // styles not being applied, so wait a bit first.
                    await Task.Delay(300).ConfigureAwait(false);

                    // The delay continues with ConfigureAwait(false) on a pool thread, so
                    // Initialize and the statistics call are marshalled back to the UI thread
                    // through the Dispatcher.
                    await Dispatcher.BeginInvoke(new Action<XtBaseToolVM>(x => x?.Initialize()), DispatcherPriority.ContextIdle, toolViewModel).Task.ConfigureAwait(false);

                    // Ends the OpenTime measurement only after initialization has finished, so the
                    // recorded time covers the full open.
                    if (!string.IsNullOrEmpty(toolName))
                        await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() => global::IxdaVan.StatisticsRegistry.StopTracking(toolName, StatisticsPropertyType.OpenTime)));
                };
                parentWindow.ContentRendered += eventHandler;
            }

            // The scroller is a named part inside the list's template, so it can only be found
            // once the template is applied, which has happened by Loaded.
            _scroller =
                (ScrollViewer)
                (listOfParams.Template.FindName(@"listScroller", listOfParams));

            if (XtButtonListOptions != null)
                XtButtonListOptions.Screenshot = _scroller;

            // Counts one open per load; a missing tool name records nothing.
            if (!string.IsNullOrEmpty(toolName))
                global::IxdaVan.StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.Open, 1);
        }

        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // Cast assumes every item in the view is a page view model; hidden pages are filtered
            // out of the list.
            var input = (XtBaseParamPageVM)e.Item;
            e.Accepted = input.Visible;
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Searches all current presentation sources for a root visual whose parent is an open
            // Popup; the first one found is used.
            Popup popup =
                PresentationSource.CurrentSources.OfType<HwndSource>()
                    .Select(h => h.RootVisual)
                    .OfType<FrameworkElement>()
                    .Select(f => f.Parent)
                    .OfType<Popup>().Where(p => p.IsOpen).FirstOrDefault();
            // With no open popup the scroll is left alone.
            if (popup == null)
                return;

            // When the content grows while a popup is open, the offset shift is undone, e.g.
            // offset 120 after a change of 40 is scrolled back to 80.
            if (!e.Handled && e.ExtentHeightChange > 0.0 && e.VerticalChange != 0.0)
            {
                ((ScrollViewer)sender).ScrollToVerticalOffset(e.VerticalOffset - e.VerticalChange);
            }

            if (e.ExtentHeightChange > 0.0)
            {
                // Closing and reopening the popup makes it place itself again next to its target
                // after the layout changed.
                popup.IsOpen = false;
                popup.IsOpen = true;
            }
        }

        private void pageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Scrolls the list to the page whose entry was clicked or selected with Space, then moves
        /// focus into that page.
        /// </summary>
        private void ScrollIntoPage(ListBox listBox, DependencyObject originalSource)
        {
            // The try covers only finding the item and queuing the action; the queued work runs
            // later, outside it.
            try
            {
                // Maps the clicked element to its ListBoxItem; clicks outside any item return
                // early.
                var item = ItemsControl.ContainerFromElement(listBox, originalSource) as ListBoxItem;
                if (item == null) return;
                var dataContext = item.Content as XtBaseParamPageVM;
                if (dataContext == null) return;

                // Queued on the Dispatcher so the selection change and layout are done before
                // heights are read.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Sums the heights of the visible pages before the target, e.g. pages of 200
                    // and 150 ahead of it give an offset of 350.
                    double accumulatedHeight = 0;
                    foreach (
                        var page in
                            ToolViewModel.Pages.Where(x => x.Visible)
                                         .TakeWhile(page => page != dataContext))
                    {
                        // Each page's view sits inside a HeaderedContentControl, whose
                        // ActualHeight includes the header; a page without one adds nothing.
                        var pageView = page.View.TryFindParent<HeaderedContentControl>();
                        if (pageView != null) accumulatedHeight += pageView.ActualHeight;
                    }

                    // A SelectedIndex of -1 means nothing is selected, so no scrolling takes
                    // place.
                    if (pageList.SelectedIndex >= 0)
                        _scroller.AnimateScrollIntoView(accumulatedHeight);

                    // A custom control names its own default element to focus; other pages focus
                    // their header host if it accepts focus.
                    var customControl = dataContext.View as IXtCustomControl;
                    if (customControl != null)
                    {
                        var defaultElement = customControl.GetDefaultElement();
                        if (defaultElement != null && defaultElement.Focusable)
                            defaultElement.Focus();
                    }
                    else
                    {
                        var hCC = dataContext.View.TryFindParent<HeaderedContentControl>();
                        if (hCC != null && hCC.Focusable)
                            hCC.Focus();
                    }
                }));
            }
            catch
            {
            }
        }

        private void pageList_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only left and right button releases count as a page pick.
            if (e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Right) return;

            ScrollIntoPage(sender as ListBox, e.OriginalSource as DependencyObject);
        }

        private void pageList_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Space is the keyboard equivalent of picking a page.
            if (e.Key != Key.Space) return;

            ScrollIntoPage(sender as ListBox, e.OriginalSource as DependencyObject);
        }

        /// <summary>
        /// Keeps the view model's CurrentPage in step with whichever page grid gets focus, e.g. by
        /// tabbing between pages.
        /// </summary>
        private void pageGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var pageGrid = sender as Grid;

                if (pageGrid == null) return;

                // The page view model is read from the child named tabContent inside the grid; any
                // missing piece returns without change.
                var tabContent = TreeHelper.FindChild<MetroContentControl>(pageGrid, "tabContent");

                if (tabContent == null) return;

                var pageVm = tabContent.DataContext as XtBaseParamPageVM;
                if (pageVm == null) return;

                var toolVm = ToolViewModel;

                if (toolVm != null)
                    toolVm.CurrentPage = pageVm;
            }
            catch
            {
            }
        }

        /// <summary>
        /// async void event handler; exceptions after the guard are caught below and shown in a
        /// general error dialog.
        /// </summary>
        private async void runToolCommand_Click(object sender, RoutedEventArgs e)
        {
            if (_isToolRunning)
                return;

            _isToolRunning = true;

            // Both are read once and reused, since the callback and dialogs refer to the same
            // window.
            var parentWindow = ParentWindow;
            var toolViewModel = ToolViewModel;

            if (parentWindow == null || toolViewModel == null)
            {
                _isToolRunning = false;
                return;
            }

            string generalErrorMessage = null;
            string generalErrorDetails = null;

            try
            {
                // Read but not used further in this method.
                var closeMainWindowOnToolRun = toolViewModel.CloseToolWindowOnRun;
                parentWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

                _executionError = string.Empty;

                // Execute first validation handling

                var errorsSb = new System.Text.StringBuilder();
                // Pass one collects validation errors from every page as "Title: error" lines; any
                // error stops the run.
                foreach (var page in toolViewModel.Pages)
                {
                    var error = page.Error;
                    if (!string.IsNullOrWhiteSpace(error))
                        errorsSb.Append(page.Title).Append(@": ").Append(error).AppendLine();
                }

                if (errorsSb.Length > 0)
                {
                    await DialogManager.ShowMessageAsync(parentWindow,
                        SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_FixErrors_Message, errorsSb.ToString(),
                        MessageDialogStyle.Affirmative);

                    _isToolRunning = false;
                    return;
                }

                // Pass two lists incomplete pages; for an options page its incomplete sub-pages
                // are listed instead of the page itself.
                if (!toolViewModel.Complete)
                {
                    var incompleteSb = new System.Text.StringBuilder();
                    foreach (var page in toolViewModel.Pages.Where(x => !x.Complete))
                    {
                        if (page is XtOptionsPageVM optionsPage)
                            foreach (var item in optionsPage.SubPages.Where(x => !x.Complete))
                                incompleteSb.Append(item.Title).AppendLine();
                        else
                            incompleteSb.Append(page.Title).AppendLine();
                    }
                    await DialogManager.ShowMessageAsync(parentWindow,
                        SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_Incomplete_Message, incompleteSb.ToString(),
                        MessageDialogStyle.Affirmative);

                    _isToolRunning = false;
                    return;
                }

                // The view model may ask for confirmation; empty button texts fall back to the Yes
                // and No resources.
                var confirmationParameters = toolViewModel.NeedConfirmation();
                if (confirmationParameters != null && confirmationParameters.NeedConfirmation)
                {
                    var button1Text = confirmationParameters.AffirmativeButtonText;
                    var button2Text = confirmationParameters.NegativeButtonText;

                    var settings = new MetroDialogSettings()
                    {
                        ColorScheme = MetroDialogColorScheme.Accented,
                        AffirmativeButtonText = !string.IsNullOrWhiteSpace(button1Text)
                            ? button1Text
                            : Core.Properties.Resources.Yes,

                        NegativeButtonText = !string.IsNullOrWhiteSpace(button2Text)
                            ? button2Text
                            : Core.Properties.Resources.No
                    };
                    var result = await DialogManager.ShowMessageAsync(parentWindow,
                        confirmationParameters.Caption ?? toolViewModel.Title,
                        confirmationParameters.Question ?? string.Empty,
                        MessageDialogStyle.AffirmativeAndNegative,
                        settings).ConfigureAwait(continueOnCapturedContext: true);

                    // ContinueOnAffirmativeButtonClick picks which button aborts: when true the
                    // Negative button aborts, when false the Affirmative button aborts and
                    // Negative continues.
                    if (result == (confirmationParameters.ContinueOnAffirmativeButtonClick
                            ? MessageDialogResult.Negative
                            : MessageDialogResult.Affirmative))
                    {
                        _isToolRunning = false;
                        return;
                    }
                }

                try
                {
                    // The progress dialog can be cancelled but starts without a background option;
                    // that option is enabled once the tool is confirmed to be running.
                    var progressDialog = new XtProgressDialog(parentWindow)
                    {
                        Message = string.Empty,
                        Title =
                            string.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_RunTool_Message,
                                          toolViewModel.Title),
                        IsCancelable = true,
                        IsBackgroundable = false
                    };

                    await DialogManager.ShowMetroDialogAsync(parentWindow, progressDialog);

                    // Hides the dialog only if it is still the current one, so a dialog opened on
                    // top is not closed by mistake.
                    async Task CloseProgressDialogAsync()
                    {
                        if (await DialogManager.GetCurrentDialogAsync<XtProgressDialog>(parentWindow) == progressDialog)
                            await DialogManager.HideMetroDialogAsync(parentWindow, progressDialog);
                    }

                    // Use a new controller
                    _controller = new XtProgressDialogController(progressDialog, CloseProgressDialogAsync);
                    // Progress starts indeterminate until the tool reports values.
                    _controller.SetIndeterminate();

                    // Set progress report handling to be done by our SR

                    XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker =
                        new XtMahappCancelTracker(_controller);

                    // Set before ExecuteTool because the completion callback clears it and may run
                    // before control returns here.
                    _toolExecuting = true;

                    // Execute tool
                    toolViewModel.ExecuteTool(ToolExecutionFinished);
                }
                catch (Exception ex)
                {
                    // A ToolException message is shown as is; other exceptions are logged and
                    // wrapped in the start-error template.
                    if (ex is global::IxdaVan.ToolException)
                    {
                        _executionError = ex.Message;
                    }
                    else
                    {
                        // Unknown exceptions
                        Logger.Error(ex, "Starting Execution of Tool '{0}' failed", toolViewModel.Title);

                        if (string.IsNullOrWhiteSpace(_executionError))
                        {
                            string message = SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_StartToolError_Message;
                            // When the exception text begins with a line break, the placeholder
                            // and the colon before the line break are stripped from the template,
                            // so the formatted text is the template alone.
                            if (ex.Message.StartsWith(Environment.NewLine))
                                message = message.Replace("{0}", "").Replace(": " + Environment.NewLine, "");
                            _executionError =
                                string.Format(
                                    message,
                                    ex.Message);
                        }
                        else
                            _executionError = string.Empty;
                    }
                }
                finally
                {
                    //Remove CancelTracker
                    XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker = null;
                }

                // Reaching here with the tool still running lets the user move the run to the
                // background.
                if (_controller != null)
                {
                    if (_toolExecuting) _controller.SetBackgroundable(true);
                }

                // A start error closes the progress dialog and shows the error dialog instead of
                // polling.
                if (!string.IsNullOrWhiteSpace(_executionError))
                {
                    if (_controller != null)
                    {
                        if (_controller.IsOpen)
                            await _controller.CloseAsync();
                    }


                    await DialogManager.ShowMetroDialogAsync(parentWindow,
                        new XtErrorDialogTool(parentWindow)
                        {
                            Title = SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_StartToolError_Title,
                            Message = _executionError,
                            ReportCommand = ToolViewModel.ButtonListOptionsVM.ClipboardReportCommand
                        });

                    _isToolRunning = false;
                    return;
                }

                // Polls once per second until ToolExecutionFinished clears _toolExecuting or the
                // user cancels or backgrounds the run.
                while (_toolExecuting && _controller != null)
                {
                    if (_controller.IsCanceled)
                    {
                        toolViewModel.CancelToolExecution();
                        break;
                    }

                    // Backgrounding closes the progress dialog, hands the run to SendToBackground
                    // and closes the hosting window.
                    if (_controller.IsRequestedToCloseWindow)
                    {
                        await _controller.CloseAsync();

                        // Move the execution to background and close the XtWizard window
                        toolViewModel.SendToBackground();

                        parentWindow.Close();
                        break;
                    }

                    // Wait a bit and check again
                    await Task.Delay(1000);
                }

                // Local only; clearing it has no effect outside this method.
                confirmationParameters = null;
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and reported once in the general error
                // dialog with full details.
                Logger.Error(ex, "Starting Execution of Tool '{0}' failed", toolViewModel.Title);
                generalErrorMessage = ex.Message;
                generalErrorDetails = ex.ToString();
            }

            if (!string.IsNullOrEmpty(generalErrorMessage))
            {
                await DialogManager.ShowMetroDialogAsync(parentWindow,
                    new XtErrorDialogTool(parentWindow)
                    {
                        Title = SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GeneralError_Title,
                        ExceptionString = generalErrorDetails,
                        Message = string.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GenericRunToolFailure_Message, generalErrorMessage),
                        ReportCommand = ToolViewModel.ButtonListOptionsVM.ClipboardReportCommand
                    });
            }

            // Reached on the normal path and after the general error dialog, so a new run can
            // start.
            _isToolRunning = false;
        }

        /// <summary>
        /// Tool execution finished
        /// </summary>
        private async void ToolExecutionFinished()
        {
            try
            {
                // Cleared first so the polling loop in runToolCommand_Click stops on its next
                // check.
                _toolExecuting = false;
                // Without a controller no run was started from this view, so nothing is shown.
                if (_controller != null)
                {
                    var parentWindow = ParentWindow;

                    var toolName = ToolViewModel.ToolName;
                    var isGpTool = !ToolViewModel.IsGpTool;

                    var result = ToolViewModel.ToolExecutionStatus;
                    var resultMessage = ToolViewModel.ToolExecutionMessage;

                    // The message is trimmed so surrounding whitespace does not count as content
                    // below.
                    if (!string.IsNullOrEmpty(resultMessage))
                        resultMessage = resultMessage.Trim();

                    // The progress dialog must close before a result dialog can be shown on the
                    // same window.
                    if (_controller.IsOpen)
                        await _controller.CloseAsync();

                    // Any non-blank message marks the run as finished with messages, whatever the
                    // result.
                    if (!string.IsNullOrWhiteSpace(resultMessage))
                        global::IxdaVan.StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.FinishedWithMessages, true);

                    if (result == XtGpResult.Cancel)
                    {
                        if (isGpTool)
                            global::IxdaVan.StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.RunResult, RunResultType.Cancelled);

                        await DialogManager.ShowMessageAsync(parentWindow,
                            SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_ToolCancelled_Title, 
                            SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_ToolCancelled_Message,
                            MessageDialogStyle.Affirmative);
                        parentWindow.Close();
                    }
                    else if (result == XtGpResult.Failure)
                    {
                        if (isGpTool)
                            global::IxdaVan.StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.RunResult, RunResultType.Failed);

                        // A failure already reported as a start error is not shown a second time.
                        if (string.IsNullOrWhiteSpace(_executionError))
                        {
                            _executionError = resultMessage;

                            await DialogManager.ShowMetroDialogAsync(parentWindow,
                                new XtErrorDialogTool(parentWindow)
                                {
                                    Title = SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GeneralError_Title,
                                    Message = resultMessage,
                                    ReportCommand = ToolViewModel.ButtonListOptionsVM.ClipboardReportCommand
                                });
                        }

                        // Releases the tool's statistics except OpenTime and Click.
                        global::IxdaVan.StatisticsRegistry.ReleaseProperties(toolName, true, new[] { StatisticsPropertyType.OpenTime, StatisticsPropertyType.Click });
                    }
                    else if (result == XtGpResult.Success)
                    {
                        if (isGpTool)
                            global::IxdaVan.StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.RunResult, RunResultType.Ran);

                        // Parameter state is saved only after a successful run.
                        ToolViewModel.SaveState();

                        // Combine any messages from the tool
                        // This could be a message reporting something was wrong (due to the user parameter settings),
                        // a tip, or any general messages.
                        if (!string.IsNullOrWhiteSpace(ToolViewModel.ResultMessage))
                        {
                            // Messages are joined with a blank line, e.g. "A" and "B" become "A",
                            // an empty line, then "B"; either part alone is shown unchanged.
                            if (!string.IsNullOrWhiteSpace(resultMessage))
                            {
                                resultMessage += Environment.NewLine;
                                resultMessage += Environment.NewLine;
                            }
                            resultMessage += ToolViewModel.ResultMessage;
                        }

                        // Opening output folders is passed as a callback; the success dialog
                        // decides whether it runs.
                        await ShowToolSuccessDialogAsync(ParentWindow, ToolViewModel.ToolName,
                            SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GeneralSuccess_Title,
                            resultMessage, ToolViewModel.RequestOpenOutputFolder,
                            OpenOutputFolders);

                        parentWindow.Close();
                    }
                    else
                    {
                        // Any other result closes the window without a dialog.
                        parentWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the result handling are logged and shown, since an async void
                // method has no caller to receive them.
                Logger.Error(ex, "Executing a tool has failed '{0}'", ToolViewModel.Title);

                await DialogManager.ShowMetroDialogAsync(ParentWindow,
                    new XtErrorDialogTool(ParentWindow)
                        {
                            Title = SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GeneralError_Title,
                            ExceptionString = ex.ToString(),
                            Message = string.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtWizard_GenericRunToolFailure_Message, ex.Message),
                            ReportCommand = ToolViewModel.ButtonListOptionsVM.ClipboardReportCommand
                        });
            }
        }

        /// <summary>
        /// Makes the wheel scroll the whole page list unless an open drop-down or popup should take
        /// it.
        /// </summary>
        private void scroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A control holding mouse capture with an open drop-down or popup scrolls itself, so
            // the event is left untouched.
            var captured = e.MouseDevice.Captured as DependencyObject;
            if (captured != null)
            {
                // Let open drop-downs and popups scroll themselves
                var comboBox = captured as ComboBox;
                if (comboBox != null && comboBox.IsDropDownOpen)
                    return;

                var autoCompleteBox = captured as AutoCompleteBox;
                if (autoCompleteBox != null && autoCompleteBox.IsDropDownOpen)
                    return;

                var popup = captured.TryFindParent<Popup>();
                if (popup != null && popup.IsOpen)
                    return;
            }

            // The focus scope is taken from the wheel's original source to find the focused
            // element there.
            var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope((DependencyObject)e.OriginalSource)) as DependencyObject;
            if (focusedElement != null)
            {
                var focusedAutoCompleteBox = focusedElement.TryFindParent<AutoCompleteBox>();
                if (focusedAutoCompleteBox != null && focusedAutoCompleteBox.IsDropDownOpen)
                {
                    // With the focused drop-down open and the pointer elsewhere, the wheel is
                    // swallowed so the page does not scroll away from the list; over the drop-down
                    // it scrolls the list itself.
                    if (!focusedAutoCompleteBox.IsMouseOver)
                        e.Handled = true;
                    return;
                }

                var popupButton = focusedElement.TryFindParent<PopupButton>();
                if (popupButton != null && popupButton.IsPopupOpen)
                {
                    if (!popupButton.IsMouseOver)
                        e.Handled = true;
                    return;
                }
            }

            // Otherwise the outer scroller handles the wheel, moving by Delta in pixels, e.g.
            // offset 500 with Delta 120 goes to 380.
            e.Handled = true;
            var scroller = (ScrollViewer)sender;
            scroller.ScrollToVerticalOffset(scroller.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// Shows the success dialog and, when the output folder option was offered and the
        /// affirmative button pressed, records, applies and stores the user's choice before hiding
        /// the dialog.
        /// </summary>
        public static async Task ShowToolSuccessDialogAsync(MetroWindow metroWindow, string toolName, string title, string message, 
            bool requestOpenOutputFolder,  Action openAction)
        {
            var tool = XtSingleton<XtBehaviorTool>.Instance;

            // The checkbox starts from the saved option: never, always, or for Ask the last stored
            // choice; an unknown option throws.
            bool ShouldOpenOutputFolder()
            {
                switch (tool.OpenOutputFolderOption)
                {
                    case OpenOutputFolderOption.DoNotOpen:
                        return false;
                    case OpenOutputFolderOption.Open:
                        return true;
                    case OpenOutputFolderOption.Ask:
                        return tool.OpenOutputFolder;
                    default:
                        throw new NotImplementedException();
                }
            }

            var dialog = new ToolSuccessDialog(metroWindow)
            {
                Title = title, 
                Message = message, 
                OpenOutputFolderVisibility = requestOpenOutputFolder ? Visibility.Visible : Visibility.Collapsed,
                OpenOutputFolder = ShouldOpenOutputFolder()
            };

            await DialogManager.ShowMetroDialogAsync(metroWindow, dialog);
            // Waits until a button is pressed; the dialog stays shown until hidden below.
            var dialogResult = await dialog.WaitForButtonPressAsync();

            if (requestOpenOutputFolder && dialogResult == MessageDialogResult.Affirmative)
            {
                var openOutputFolder = dialog.OpenOutputFolder;
                global::IxdaVan.StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.OpenOutputFolder, openOutputFolder);
                if (openOutputFolder)
                    openAction?.Invoke();
                // Stored so the next Ask starts with this choice.
                tool.OpenOutputFolder = openOutputFolder; // save the state
            }

            await DialogManager.HideMetroDialogAsync(metroWindow, dialog);
        }

        private void OpenOutputFolders()
        {
            try
            {
                // Each output path is shown in the file explorer in order; the first exception is
                // logged and stops the remaining paths.
                var paths = ToolViewModel.GetOutputPaths();
                for (var i = 0; i < paths.Length; i++)
                {
                    FileExplorerUtilities.Show(paths[i]);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Opening an output folder");
            }
        }
    }
}
