/*
 * Hosts the window of the data-source change tool and guards how it closes. It records opening,
 * open time and help use in the statistics registry, and applies the view model's
 * DataSourceReplacements either from the OK button or when the user confirms on close. A running
 * search is stopped through StopAllSearchings before any close. CloseWindow sets _forceClosing so
 * OnClosing skips its checks, and _dialogCancellationTokenSource lets a repeated close request
 * dismiss the pending save prompt.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaktionslogik für XtChangeDatasourcesWindow.xaml
    /// </summary>
    public partial class XtChangeDatasourcesWindow : MetroWindow
    {
        /// <summary>
        /// When true, OnClosing returns before any prompt. It is set by each CloseWindow call.
        /// </summary>
        private bool _forceClosing;
        /// <summary>
        /// Created for each save-on-close prompt in OnClosing and cancelled when another close is
        /// attempted while a dialog is visible.
        /// </summary>
        private CancellationTokenSource _dialogCancellationTokenSource;

        public XtChangeDatasourcesWindow()
        {
            // Uses the current culture for the window's language, so culture-dependent formatting
            // in bindings follows the user's settings.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            Loaded += OnLoaded;
            InitializeComponent();
        }

        private string ToolName
        {
            get { return Core.Utilities.XtSingleton<XtChangeDatasourcesTool>.Instance.Name; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            EventHandler renderedHandler = null;
            // The handler removes itself on the first ContentRendered, so open time is stopped
            // only once. It queues the stop at ContextIdle priority so it runs after rendering
            // work has finished.
            renderedHandler = async (renderedSender, renderedArgs) =>
                                        {
                                            ((Window)renderedSender).ContentRendered -= renderedHandler;
                                            await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() => global::IxdaVan.StatisticsRegistry.StopTracking(ToolName, StatisticsPropertyType.OpenTime)));
                                        };
            this.ContentRendered += renderedHandler;

            global::IxdaVan.StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.Open, 1);
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The help topic is looked up through the tool's name and shown with no owner control.
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById((global::System.Windows.Forms.Control)null, global::IxdaVan.ErrorCodeMap2.GetErrorCode(ToolName));
            global::IxdaVan.StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.HelpGeneral, 1);
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private async void okButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as XtChangeDatasourcesVM;
            if (viewModel == null)
                return;

            var forceClose = false;

            // OK during a search needs confirmation; declining leaves the window open and applies
            // nothing.
            if (viewModel.SearchInProgress)
            {
                var okWhileSearchInProgress = await ShowMessage(Resources.XtChangeDatasources_Title, Resources.XtChangeDatasources_OkWhileSearchInProgress);
                if (okWhileSearchInProgress)
                {
                    viewModel.StopAllSearchings();
                    // The window is force-closed before the license check below, so forceClose
                    // stops a second close after the sources are set.
                    CloseWindow(true);

                    forceClose = true;
                }
                else
                    return;
            }

            // The replacements are applied only if the time-limited license check passes;
            // otherwise nothing is applied.
            if (TimeLimitedLicense.Check(false, false))
            {
                XtChangeDatasourcesTool.SetDataSources(viewModel.DataSourceReplacements);
                if (!forceClose)
                    CloseWindow(true);
            }
        }

        private void CloseWindow(bool force = false)
        {
            _forceClosing = force;
            SystemCommands.CloseWindow(this);
        }

        protected override async void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // A close already cancelled by the base class, or started by CloseWindow(true), goes
            // through without prompts.
            if (e.Cancel || _forceClosing)
                return;

            // If a dialog is already open, this close request cancels that dialog's token and
            // keeps the window open, so the dialog is dismissed rather than stacked.
            var dialog = await this.GetCurrentDialogAsync<BaseMetroDialog>();
            if (dialog != null && dialog.IsVisible)
            {
                _dialogCancellationTokenSource?.Cancel();
                e.Cancel = true;
                return;
            }

            var viewModel = DataContext as XtChangeDatasourcesVM;
            if (viewModel == null)
                return;

            if (viewModel.SearchInProgress)
            {
                // Keeps the window open while asking; confirming stops the searches, records a
                // Cancel run result and closes by force.
                e.Cancel = true;

                var closeWhileSearching = await ShowMessage(Resources.XtChangeDatasources_Title, Resources.XtChangeDatasources_CloseWhileSearchInProgress);
                if (closeWhileSearching)
                {
                    viewModel.StopAllSearchings();
                    global::IxdaVan.StatisticsRegistry.SetValue(Core.Utilities.XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.RunResult, RunResultType.Cancel);
                    CloseWindow(true);
                }
                return;
            }

            // With no pending changes (null or empty), the window closes without asking.
            if (!(viewModel.Changes?.Any() ?? false))
                return;

            e.Cancel = true;

            // A new source is made for each prompt, so a token cancelled by an earlier close
            // request does not dismiss this one.
            _dialogCancellationTokenSource = new CancellationTokenSource();
            var metroDialogSettings = new MetroDialogSettings()
                                      {
                                          ColorScheme = MetroDialogColorScheme.Accented,
                                          AffirmativeButtonText = Core.Properties.Resources.Yes,
                                          NegativeButtonText = Core.Properties.Resources.No,
                                          FirstAuxiliaryButtonText = Core.Properties.Resources.Cancel,
                                          DefaultButtonFocus = MessageDialogResult.Affirmative,
                                          CancellationToken = _dialogCancellationTokenSource.Token
                                      };

            var closing = await DialogManager.ShowMessageAsync(this, Resources.XtChangeDatasources_Title, Resources.XtChangeDatasources_CloseWhileChangesExist, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, metroDialogSettings);

            // Yes saves the replacements and closes, No discards them and closes, and the
            // auxiliary Cancel button keeps the window open.
            if (closing == MessageDialogResult.Affirmative)
            {
                XtChangeDatasourcesTool.SetDataSources(viewModel.DataSourceReplacements);
                CloseWindow(true);
            }
            else if (closing == MessageDialogResult.Negative)
            {
                // A Negative result that comes after the token was cancelled counts as a dismissed
                // prompt, not a No, so the window stays open and no Cancel result is recorded.
                if (_dialogCancellationTokenSource.IsCancellationRequested)
                    e.Cancel = true;
                else
                {
                    global::IxdaVan.StatisticsRegistry.SetValue(Core.Utilities.XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.RunResult, RunResultType.Cancel);
                    CloseWindow(true);
                }
            }
            else if (closing == MessageDialogResult.FirstAuxiliary)
                e.Cancel = true;
        }

        /// <summary>
        /// Shows a Yes/No dialog inside this window and returns true only for Yes, so any other
        /// result counts as declining.
        /// </summary>
        private async Task<bool> ShowMessage(string title, string message)
        {
            var result = await DialogManager.ShowMessageAsync(this, title, message,
                    MessageDialogStyle.AffirmativeAndNegative,
                    new MetroDialogSettings
                    {
                        ColorScheme = MetroDialogColorScheme.Accented,
                        AffirmativeButtonText = Core.Properties.Resources.Yes,
                        NegativeButtonText = Core.Properties.Resources.No,
                    });

            return result == MessageDialogResult.Affirmative;
        }
    }
}
