/*
 * Runs a dialog that collects a GeoRSS connection's address and name, validates them through the
 * bound view model, then runs a caller-supplied sequence of steps against a new connection object.
 * The OK handler pushes the text boxes into the view model, checks that the input is complete and
 * valid, and shows a progress dialog. Its cancel button can stop the work between steps, undoing
 * the steps already run in reverse order. Load and close handlers record open counts, open time,
 * run result and closed-by-user statistics under one shared statistics key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using IxdaVan;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class ConnectionPropertiesDialog
    {
        /// <summary>
        /// A named unit of work run against the connection, with a rollback used if the user
        /// cancels after it has run.
        /// </summary>
        public sealed class ExecutionStep
        {
            public ExecutionStep()
            {
                // Both actions default to no-ops, so a step needs to set only the parts it uses,
                // and rollback can call every executed step.
                MainAction = RollbackAction = conn => { };
                IsUncancelable = false;
            }

            public string Name { get; set; }

            /// <summary>
            /// When true, a cancel request seen right after this step is ignored; the request is
            /// checked again after the next step.
            /// </summary>
            public bool IsUncancelable { get; set; }

            public Action<GeoRssConnection> MainAction { get; set; }

            public Action<GeoRssConnection> RollbackAction { get; set; }
        }

        private IEnumerable<ExecutionStep> _steps;

        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        public ConnectionPropertiesDialog(params ExecutionStep[] steps)
        {
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();

            Loaded += OnLoaded;
            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, StringLookup.Decrypt("", 63076), StatisticsPropertyType.DialogClosedByUser);

            // Steps run in the order given; an empty array means OK closes the dialog straight
            // after validation.
            _steps = steps;
        }

        private MetroWindow ParentWindow
        {
            get
            {
                // Falls back to walking up the tree from Parent when GetWindow gives no
                // MetroWindow; the loop ends only when a MetroWindow is reached.
                MetroWindow parentWindow = Window.GetWindow(this) as MetroWindow;
                if (parentWindow != null)
                    return parentWindow;

                var parent = Parent;
                while (!(parent is MetroWindow))
                    parent = TreeHelper.GetParentObject(parent);
                return parent as MetroWindow;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            EventHandler contentRenderedHandler = null;
            // One-shot handler: it unsubscribes itself, then stops the open-time timer at
            // ContextIdle priority, so the measurement ends after the first render and pending
            // higher-priority work.
            contentRenderedHandler = async (renderedSender, args) =>
            {
                ((Window)renderedSender).ContentRendered -= contentRenderedHandler;
                await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    StatisticsRegistry.StopTracking(StringLookup.Decrypt("", 63076), StatisticsPropertyType.OpenTime);
                }));
            };
            ContentRendered += contentRenderedHandler;

            // Counts each Loaded event as one opening.
            StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 63076), StatisticsPropertyType.OpenCount, 1);
        }

        private async void _okButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = (GeoRssConnectionPropertiesViewModel)DataContext;
            var addressBindingExpression = _addressTextBox.GetBindingExpression(TextBox.TextProperty);
            var nameBindingExpression = _nameTextBox.GetBindingExpression(TextBox.TextProperty);
            // Binding errors, such as text the binding cannot accept, stop the click before any
            // progress dialog is shown.
            if (addressBindingExpression.HasError || nameBindingExpression.HasError)
                return;

            // Validate
            ParentWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            var progressController = await this.ShowProgressAsync(SoldeVik.IxdaVan.UI.Properties.Resources.GeoRssConnectionProperties_ProgressTitle, null, true);
            progressController.SetMessage(SoldeVik.IxdaVan.UI.Properties.Resources.GeoRssConnectionProperties_ProgressValidation);
            // Push the current text into the view model before Complete and validation, which read
            // Address and Name from it.
            addressBindingExpression.UpdateSource();
            nameBindingExpression.UpdateSource();
            await viewModel.Complete();

            if (string.IsNullOrWhiteSpace(viewModel.Address))
            {
                await progressController.CloseAsync();
                await this.ShowMessageAsync(SoldeVik.IxdaVan.UI.Properties.Resources.GeoRssConnectionProperties_Incomplete_Message, SoldeVik.IxdaVan.UI.Properties.Resources.GeoRssConnectionProperties_Address, MessageDialogStyle.Affirmative, new MetroDialogSettings
                {
                    ColorScheme = MetroDialogColorScheme.Accented
                });
                return;
            }

            viewModel.ValidateName();
            viewModel.ValidateAddress();
            if (viewModel.Messages.HasErrors())
            {
                await progressController.CloseAsync();
                return;
            }

            // A cancel made during validation exits here with no steps run, so nothing needs
            // rolling back.
            if (progressController.IsCanceled)
            {
                await progressController.CloseAsync();
                return;
            }

            var connection = new GeoRssConnection
            {
                Url = viewModel.Address,
                Name = viewModel.Name
            };

            // Run execution steps
            var executedExecutionSteps = new Stack<ExecutionStep>();
            foreach (var step in _steps)
            {
                progressController.SetMessage(step.Name);
                // MainAction runs on a thread-pool thread, so it must not touch UI elements; steps
                // still run one after another because each is awaited.
                await Task.Run(() => step.MainAction(connection));

                // Pushed before the cancel check so that the step which just finished is rolled
                // back too.
                executedExecutionSteps.Push(step);

                if (progressController.IsCanceled && !step.IsUncancelable)
                {
                    // A Stack enumerates newest first: with steps A, B and C and a cancel seen
                    // after B, rollback runs B and then A, and C never runs.
                    foreach (var executedStep in executedExecutionSteps)
                    {
                        progressController.SetMessage(String.Format(SoldeVik.IxdaVan.UI.Properties.Resources.GeoRssConnectionProperties_ProgressRollingBack, executedStep.Name));
                        await Task.Run(() => executedStep.RollbackAction(connection));
                    }
                    await progressController.CloseAsync();
                    return;
                }
            }

            // Cleared only on this success path; Close_Executed writes these statistics when the
            // user closes the dialog instead.
            _closedByUserStatisticsHelper.ClearStatistics();
            await progressController.CloseAsync();

            StatisticsRegistry.SetValue(StringLookup.Decrypt("", 63076), StatisticsPropertyType.RunResult, RunResultType.Ok);
            DialogResult = true;
            Close();
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = (GeoRssConnectionPropertiesViewModel)DataContext;
            var existingConnection = viewModel.ExistingConnection;
            if (existingConnection != null)
            {
                // Only the address is prefilled here; the name text box keeps whatever its binding
                // supplies.
                _addressTextBox.Text = existingConnection.Url;
            }
        }

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            // Marks the dialog as not confirmed before closing, so a caller checking DialogResult
            // sees false.
            DialogResult = false;
            _closedByUserStatisticsHelper.WriteStatistics();
            SystemCommands.CloseWindow(this);
        }

        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Close is always available; the handler is marked Handled so no outer handler decides
            // instead.
            e.CanExecute = true;
            e.Handled = true;
        }
    }
}
