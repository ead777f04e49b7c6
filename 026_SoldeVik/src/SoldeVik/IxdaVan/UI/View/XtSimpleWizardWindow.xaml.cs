/*
 * Code-behind for a MetroWindow whose DataContext is an XtBaseToolVM; it checks the view model's
 * pages when OK is clicked, optionally runs the tool under a cancelable progress dialog, then
 * reports the outcome and closes. Loaded schedules view-model initialization and hooks mouse-wheel
 * handling on the parameter list's scroll viewer, and Unloaded unhooks it. Usage statistics are
 * recorded at open, first render, help, customize, user close and run. The caller sets ExecuteTool
 * and ShowSuccessMessage before OK is clicked, and _controller holds the progress dialog of the
 * current run.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Geoprocessing;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.IxdaVan.UI.WinFormsControls.ExtensionMethods;
using SoldeVik.IxdaVan.Utilities;
using System.Text;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtSimpleWizardWindow : MetroWindow
    {
        /// <summary>
        /// Created only when a tool view model with a non-empty tool name becomes the DataContext,
        /// so it can stay null and the close command calls it with ?. .
        /// </summary>
        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Set on each run; read after ExecuteTool returns or throws, to close the progress dialog
        /// if it is still open.
        /// </summary>
        private XtProgressDialogController _controller;

        /// <summary>
        /// When false, OK only saves the view model state and closes; when true, OK runs the tool
        /// first.
        /// </summary>
        public bool ExecuteTool { get; set; }
        public bool ShowSuccessMessage { get; set; }

        private XtBaseToolVM ToolViewModel
        {
            get
            {
                // The direct cast throws if DataContext holds another type and gives null when
                // DataContext is null.
                return (XtBaseToolVM)DataContext;
            }
        }

        private string ToolName
        {
            get
            {
                return ToolViewModel.ToolName;
            }
        }

        /// <summary>
        /// Cancels the close while a visible Metro dialog is shown; otherwise clears the window's
        /// DialogParticipation registration before the base closing logic runs.
        /// </summary>
        protected override async void OnClosing(CancelEventArgs e)
        {
            // Keep the window open while a dialog is visible
            if (!e.Cancel)
            {
                var dialog = await this.GetCurrentDialogAsync<BaseMetroDialog>();
                if (dialog != null && dialog.IsVisible)
                {
                    e.Cancel = true;
                }
            }

            if (!e.Cancel)
            {
                DialogParticipation.SetRegister(this, null);
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Set up the closed-by-user statistics helper when the data context changes
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads the incoming data context; if it is not a tool view model or has no tool name,
            // the existing helper is kept.
            var oldViewModel = e.NewValue as XtBaseToolVM;
            var toolName = oldViewModel?.ToolName;
            if (string.IsNullOrEmpty(toolName))
                return;

            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, toolName,
                StatisticsPropertyType.DialogClosedByUser);
        }

        private void SimpleWizardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = ToolViewModel;

            // ContextIdle priority delays Initialize until work queued at higher dispatcher
            // priorities has run; the ?. allows a null view model.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action<XtBaseToolVM>)(x => x?.Initialize()), viewModel);

            // Looks the scroll viewer up by name inside the list's template; the cast throws if
            // the named element has another type, and the result is null if no element has that
            // name.
            _scrollViewer = (ScrollViewer)listOfParams.Template.FindName(XtDynamicResource.ScrollViewer_Name, listOfParams);
            if (_scrollViewer != null)
            {
                // Passing true subscribes for handledEventsToo, so wheel events already marked
                // handled by inner controls still reach this handler.
                _scrollViewer.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(ScrollViewer_MouseWheel), true);
            }

            // Log when the window content is shown
            string toolName = ToolName;
            // Declared as null first so the lambda can refer to itself and unsubscribe, which
            // makes it run on the first ContentRendered only.
            EventHandler onContentRendered = null;
            onContentRendered = async (a, b) =>
            {
                ((Window)a).ContentRendered -= onContentRendered;
                if (string.IsNullOrEmpty(toolName))
                    return;

                // OpenTime tracking is stopped at ContextIdle after the first render.
                await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    (Action)(() => StatisticsRegistry.StopTracking(toolName, StatisticsPropertyType.OpenTime)));
            };
            ContentRendered += onContentRendered;
            if (!String.IsNullOrEmpty(toolName))
                StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.Open, 1);
        }

        private void ScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only events already marked handled reach the scrolling code below; unhandled ones
            // are left to the scroll viewer's own wheel handling.
            if (!e.Handled)
            {
                return;
            }

            // Ignore mouse wheel events when dropdown lists are open
            var focused = e.MouseDevice.Captured as DependencyObject;
            if (focused != null)
            {
                if (focused is ComboBox && ((ComboBox)focused).IsDropDownOpen)
                    return;
                
                var autoCompleteBox = focused as AutoCompleteBox;
                if (autoCompleteBox != null && autoCompleteBox.IsDropDownOpen)
                    return;

                // if focused is inside a popup, we're done
                var popup = focused.TryFindParent<Popup>();
                if (popup != null && popup.IsOpen)
                    return;
            }

            // Second check: the keyboard-focused element in the focus scope of the event source,
            // searched up to an enclosing AutoCompleteBox or PopupButton.
            DependencyObject focusScope = FocusManager.GetFocusScope(e.OriginalSource as DependencyObject);
            if ((focused = FocusManager.GetFocusedElement(focusScope) as DependencyObject) != null)
            {
                var autoCompleteBox = focused.TryFindParent<AutoCompleteBox>();
                if (autoCompleteBox != null && autoCompleteBox.IsDropDownOpen)
                    return;

                var popupButton = focused.TryFindParent<PopupButton>();
                if (popupButton != null && popupButton.IsPopupOpen)
                    return;
            }

            // Scroll the parameter list
            if (sender is ScrollViewer scrollViewer)
            {
                // Delta is positive when the wheel turns away from the user, so an offset of 300
                // with a Delta of 120 becomes 180 and the list scrolls up.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            }
        }

        private void SimpleWizardWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes both lifecycle handlers, so reloading the window runs neither of them
            // again.
            Loaded -= SimpleWizardWindow_Loaded;
            Unloaded -= SimpleWizardWindow_Unloaded;

            var scrollViewer = _scrollViewer;
            // A new delegate over the same instance method compares equal, so this removes the
            // handler that Loaded added.
            scrollViewer?.RemoveHandler(MouseWheelEvent, new MouseWheelEventHandler(ScrollViewer_MouseWheel));
        }

        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only a null name is skipped; the cast below throws if the view model does not
            // implement IXtButtonListOptionalVM.
            var toolName = ToolViewModel.ToolName;
            if (toolName != null)
            {
                StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.HelpGeneral, 1);
            }
            ((IXtButtonListOptionalVM)ToolViewModel).ShowHelp();
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CustomizeBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The error text is kept so that the message is shown after the finally block has
            // released the customize window's statistics.
            string error = null;
            var toolName = ToolName;
            if (!string.IsNullOrWhiteSpace(toolName))
                StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.Customize, 1);
            try
            {
                var component = ((IXtButtonListOptionalVM)ToolViewModel).CustomTool.Component;
                // Opens the customize dialog for the tool's component, with the owner handle taken
                // from this window's interop helper.
                GuiSettingsManager.ShowDialog("xtCustomizeToolWindow", new XtCustomizeDialog
                {
                    DataContext = new XtCustomizeViewModel(XtToolCustomizer.GetAll(), XtToolCustomizer.Get(component))
                }, new WindowInteropHelper(this).Owner);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Could not customize {0}", toolName);
                error = ex.Message;
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties("xtCustomizeToolWindow", false, new StatisticsPropertyType[0]);
            }

            if(!String.IsNullOrWhiteSpace(error))
            {
	            // Not awaited, so the handler returns while the message dialog is still open.
	            DialogManager.ShowMessageAsync(this, Properties.Resources.XtWizard_GeneralError_Title,
	                string.Format(Properties.Resources.XtWizard_Error_FailToOpenCustomize, error),
	                MessageDialogStyle.Affirmative,
	                new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Accented });
            }
        }

        private void CustomizeBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns if another handler has already handled the command, so statistics are
            // written and the window closed at most once per execution.
            if (e.Handled)
            {
                return;
            }

            // Records that the user closed the dialog, before the window actually closes.
            _closedByUserStatisticsHelper?.WriteStatistics();

            e.Handled = true;

            // DialogResult can only be set when the window is modal
            if(ComponentDispatcher.IsThreadModal)
            {
                DialogResult = false;
            }

            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Waits synchronously on the dialog lookup; close stays disabled while a visible Metro
            // dialog is open.
            var dialog = DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this).Result;
            e.CanExecute = dialog == null || !dialog.IsVisible;
            e.Handled = true;
        }

        private async void OKButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Validation runs in two passes: page errors block first, and incompleteness is
            // checked only when no page reports an error.
            var viewModel = (XtBaseToolVM)this.DataContext;
            { 
                var sb = new StringBuilder();
                foreach (var entry in viewModel.Pages)
                {
                    var error = entry.Error;
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        // Each failing page adds one line, for example "Extent: value required".
                        sb.Append(entry.Title).Append(": ").Append(error).AppendLine();
                    }
                }

                if (sb.Length > 0)
                {
                    await this.ShowMessageAsync(Properties.Resources.XtWizard_FixErrors_Message, sb.ToString());

                    return;
                }

                // The builder is empty here, since any error would have returned above, so it
                // collects only incomplete page titles.
                if (!viewModel.Complete)
                {
                    foreach (var entry in viewModel.Pages.Where(x => !x.Complete))
                    {
                        sb.Append(entry.Title).AppendLine();
                    }

                    await this.ShowMessageAsync(Properties.Resources.XtWizard_Incomplete_Message, sb.ToString());

                    return;
                }
            }

            if (ExecuteTool)
            {
                String fullLog = string.Empty;
                try
                {
                    // The user can cancel but cannot send the run to the background.
                    var progressDialog = new XtProgressDialog(this) { Message = string.Empty, Title = viewModel.Title, IsCancelable = true, IsBackgroundable = false };

                    await this.ShowMetroDialogAsync(progressDialog);

                    // The controller's close callback hides this same dialog from this window.
                    _controller = new XtProgressDialogController(progressDialog, () => DialogManager.HideMetroDialogAsync(this, progressDialog, null));
                    
                    _controller.SetIndeterminate();

                    try
                    {
                        // The cancel tracker is installed only while ExecuteTool runs, so
                        // cancelling in the dialog can reach the tool; the finally clears it even
                        // if the tool throws.
                        XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker = new XtMahappCancelTracker(_controller);
                        
                        viewModel.ExecuteTool(null);
                    }
                    finally
                    {
                        XtSingleton<XtMahappCancelTrackerProvider>.Instance.CancelTracker = null;
                    }
                }
                catch (Exception ex)
                {
                    // ToolException is not logged, but its message is still shown in the error
                    // dialog below.
                    if (!(ex is global::IxdaVan.ToolException))
                    {
                        Logger.Error(ex, "Could not execute {0}", viewModel.Title);
                    }
                    fullLog = ex.Message;
                }

                // Runs after both success and exception, so the progress dialog does not stay open
                // over the result or error messages.
                if (_controller?.IsOpen == true)
                {
                    await _controller.CloseAsync();
                }

                string toolName = ToolName;
                bool isGpTool = viewModel.IsGpTool;

                // Load the execution result status
                var toolExecutionStatus = viewModel.ToolExecutionStatus;

                // Log whether the tool finished with messages
                var toolExecutionMessage = viewModel.ToolExecutionMessage?.Trim();
                if (!string.IsNullOrEmpty(toolExecutionMessage))
                    StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.FinishedWithMessages, true);

                // Statuses not matched by the switch keep the Completed result.
                RunResultType resultStatus = RunResultType.Completed;
                switch (toolExecutionStatus)
                {
                    case XtGpResult.Success:
                        // State is saved only after a successful run.
                        viewModel.SaveState();

                        if (!string.IsNullOrWhiteSpace(viewModel.ResultMessage))
                        {
                            // Append result message
                            if (!string.IsNullOrWhiteSpace(toolExecutionMessage))
                            {
                                // Two newlines put a blank line between the tool's messages and
                                // the result message.
                                toolExecutionMessage += Environment.NewLine;
                                toolExecutionMessage += Environment.NewLine;
                            }

                            toolExecutionMessage += viewModel.ResultMessage;
                        }

                        if (ShowSuccessMessage)
                        {
                            await this.ShowMessageAsync(Properties.Resources.XtWizard_GeneralSuccess_Title, toolExecutionMessage);
                        }

                        break;

                    case XtGpResult.Failure:
                        resultStatus = RunResultType.Error;
                        // use the execution message when no exception message was captured
                        if (string.IsNullOrWhiteSpace(fullLog))
                            fullLog = toolExecutionMessage;
                        // Only the failure path releases the tool's statistics properties here,
                        // passing OpenTime and Click.
                        StatisticsRegistry.ReleaseProperties(toolName, true,
                            new[] { StatisticsPropertyType.OpenTime, StatisticsPropertyType.Click });
                        break;

                    case XtGpResult.Cancel:
                        resultStatus = RunResultType.Cancelled;
                        await this.ShowMessageAsync(Properties.Resources.XtWizard_ToolCancelled_Title, Properties.Resources.XtWizard_ToolCancelled_Message);
                        break;
                }

                // RunResult is recorded only for tools that are not GP tools.
                if (!isGpTool)
                    StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.RunResult, resultStatus);

                // When an error was captured, an error dialog is shown and the method returns,
                // leaving the window open so the parameters can be changed and the run retried.
                if (!string.IsNullOrWhiteSpace(fullLog))
                {
                    var errorDialog = new XtErrorDialogTool(this, null)
                    {
                        Title = Properties.Resources.XtWizard_StartToolError_Title,
                        Message = fullLog,
                        ReportCommand = ToolViewModel.ButtonListOptionsVM.ClipboardReportCommand
                    };

                    await DialogManager.ShowMetroDialogAsync(this, errorDialog, null);

                    return;
                }
            }
            else
            {
                // Without execution, OK just keeps the current parameter values.
                viewModel.SaveState();
            }
            
            // Same modal check as in the close command; DialogResult true tells a ShowDialog
            // caller the wizard was confirmed.
            if (ComponentDispatcher.IsThreadModal)
            {
                DialogResult = true;
            }

            SystemCommands.CloseWindow(this);
        }
    }
}
