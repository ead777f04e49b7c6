/*
 * Hosts the Find Features dialog: on load it initialises the view model and records open
 * statistics, and the OK button copies the view model's choices into a parameter object, runs the
 * search on a worker thread behind a cancelable progress dialog, then shows either a results
 * window or a message. The _forceClosing flag is shared between CloseWindow and OnClosing: closes
 * that go through CloseWindow pass straight through, while any other close attempt is held back if
 * a Metro dialog is still visible.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.ViewModel.FindFeatures;
using SoldeVik.IxdaVan.WinFormsControls;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtFindFeaturesWindow : MetroWindow
    {
        public XtFindFeaturesWindow()
        {
            // WPF elements default to en-US for formatting, so the current culture is set before
            // InitializeComponent for the XAML elements to inherit it.
            Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, XtFindFeaturesUtilities.ToolName, StatisticsPropertyType.DialogClosedByUser);
        }

        private bool _forceClosing = false;

        /// <summary>
        /// Shared by every instance; the accented colour scheme is the only setting it changes.
        /// </summary>
        private static readonly MetroDialogSettings MessageDialogSettings = new MetroDialogSettings
        {
            ColorScheme = MetroDialogColorScheme.Accented
        };

        /// <summary>
        /// Created anew on each OK click and cancelled either from the progress dialog's Cancel
        /// button or by a close attempt while a dialog is showing.
        /// </summary>
        private System.Threading.CancellationTokenSource _cancellationTokenSource;

        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        /// <summary>
        /// Null when the DataContext is missing or of another type, which is why callers test it or
        /// use ?.
        /// </summary>
        private XtFindFeaturesVM ViewModel => DataContext as XtFindFeaturesVM;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.Initialize();

            // The handler removes itself on its first call, so OpenTime tracking stops once, after
            // the first render, at ContextIdle priority so pending layout and render work runs
            // first.
            EventHandler contentRendered = null;
            contentRendered = async (a, b) =>
                {
                    ContentRendered -= contentRendered;
                    await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => global::IxdaVan.StatisticsRegistry.StopTracking(XtFindFeaturesUtilities.ToolName, StatisticsPropertyType.OpenTime)));
                };
            ContentRendered += contentRendered;

            global::IxdaVan.StatisticsRegistry.IncrementValue(XtFindFeaturesUtilities.ToolName, StatisticsPropertyType.Open, 1);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaching both handlers keeps a later load of this window from initialising the view
            // model or counting an open again.
            Loaded -= OnLoaded;
            Unloaded -= OnUnloaded;
        }

        private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            SystemCommands.CloseWindow(this);
        }

        private void OnCloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;

            // This runs on every CanExecute query of the close command, not only when the command
            // executes.
            _closedByUserStatisticsHelper.WriteStatistics();
        }

        private void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, global::IxdaVan.ErrorCodeMap2.GetErrorCode(XtFindFeaturesUtilities.ToolName));
            global::IxdaVan.StatisticsRegistry.IncrementValue(XtFindFeaturesUtilities.ToolName, StatisticsPropertyType.HelpGeneral, 1);
        }

        private void OnHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private async void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // ConfigureAwait(true) here and below resumes on the UI thread, which the controller,
            // the window and the later dialogs require.
            var controller = (await DialogManager.ShowProgressAsync(this, XtFindFeaturesUtilities.ToolName, Properties.Resources.XtFindFeatures_Processing_Message, isCancelable: true).ConfigureAwait(true));
            // A 0 to 1 range with no SetProgress calls here.
            controller.Minimum = 0;
            controller.Maximum = 1;
            // Cancel does not stop the dialog at once; it changes the message and signals the
            // token source, and the check happens after the search returns.
            controller.Canceled += OnProgressDialogControllerCanceled;

            var processStopwatch = Stopwatch.StartNew();

            var message = string.Empty;
           
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var param = new XtFindFeaturesUtilities.FindFeaturesParameter
            {
                FindWorkspacePath = ViewModel.FindWorkspacePath,
                Workspaces = ViewModel.Workspaces,
                UseFeatureClasses = ViewModel.UseFeatureClasses,
                UseTables = ViewModel.UseTables,
                Datasets = ViewModel.Datasets,
                FeatureClasses = ViewModel.FeatureClasses,
                Tables = ViewModel.Tables,
                Action = ViewModel.Action,
                SearchTarget = ViewModel.SearchTarget,
                Operator = ViewModel.Operator,
                IsNot = ViewModel.IsNot,
                FilterIds = ViewModel.FilterIds,
                FilterShape = ViewModel.FilterShape,
                FilterShapeText = ViewModel.FilterShapeText,
                UseLimits = ViewModel.UseLimits,
                UseCountLimit = ViewModel.UseCountLimit,
                CountLimitValue = ViewModel.CountLimitValue,
                UseAreaLimit = ViewModel.UseAreaLimit,
                AreaLimitValue = ViewModel.AreaLimitValue,
                UseGeographicAreaLimit = ViewModel.UseGeographicAreaLimit,
                GeographicAreaLimitValue = ViewModel.GeographicAreaLimitValue,
                UseResultsOutput = ViewModel.UseResultsOutput,
                ResultsFormat = ViewModel.ResultsFormat,
                ResultsFolderPath = ViewModel.ResultsFolderPath,
                UseSelectionInMap = ViewModel.UseSelectionInMap,
                ClearSelection = ViewModel.ClearSelection,
                FindShowHelp = XtToolsProSettings.XtFindFeaturesShowHelp,
                FindWindowWidth = Convert.ToDouble((Width / 10)*10),
                FindWindowHeight = Convert.ToDouble((Height / 10) * 10),
            };
            XtFindFeaturesResult result = null;
            // The search runs on a thread pool task, so the UI stays responsive; result is
            // assigned inside the lambda and read only after the await completes.
            await System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                {
                    result = XtFindFeaturesResult.Find(param);
                });

            message = result.FormatDetail(param.Action == Core.FindFeatures.FindFeaturesAction.Find);

            await controller.CloseAsync().ConfigureAwait(true);

            // A cancelled run closes the window with no results or message shown.
            if (controller.IsCanceled)
            {
                CloseWindow(true);
                return;
            }

            // Stopped after the progress dialog has closed, so the elapsed time passed to the
            // results window includes that close.
            processStopwatch.Stop();

            if (!string.IsNullOrEmpty(result.ResultsText))
            { 
                var id = await WindowIntegrationMethods.ShowXtFindFeaturesResultWindow(this, result.ResultsText, param.Action == Core.FindFeatures.FindFeaturesAction.Find, processStopwatch.Elapsed).ConfigureAwait(true);
                if (id == 5)
                {
                    // Find Next
                    XtFindFeatures.FindFeaturesAndSelectAllForFindNextAction(param.UseTables, result);
                    // Returns without CloseWindow, so on this path the dialog stays open.
                    return;
                }
            }
            else
            { 
                // With no results text, the detail message from FormatDetail is shown instead, and
                // the window then closes.
                await this.ShowMessageAsync(XtFindFeaturesUtilities.ToolName, message).ConfigureAwait(true);
            }
            CloseWindow(true);
        }

        private void OnProgressDialogControllerCanceled(object sender, EventArgs e)
        {
            (sender as ProgressDialogController)?.SetMessage(Properties.Resources.XtFindFeatures_Cancelling_Message);
            _cancellationTokenSource?.Cancel();
        }

        private void CloseWindow(bool force)
        {
            // Setting the flag before calling CloseWindow lets the OnClosing that follows skip the
            // open-dialog check.
            _forceClosing = force;
            // Unregisters this window from dialog participation before it closes.
            DialogParticipation.SetRegister(this, null);
            SystemCommands.CloseWindow(this);
        }

        protected override async void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Only a close attempt not already cancelled and not started through CloseWindow is
            // checked here, for example the title bar close button.
            if (!e.Cancel && !_forceClosing)
            {
                var dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);
                if (dialog != null && dialog.IsVisible)
                {
                    // A visible dialog means work is in progress; the token is signalled and the
                    // close is held back.
                    _cancellationTokenSource?.Cancel();
                    e.Cancel = true;
                    return;
                }
                // Re-enters the closing sequence with _forceClosing set, so the second OnClosing
                // passes straight through.
                CloseWindow(true);
            }
        }
    }
}
