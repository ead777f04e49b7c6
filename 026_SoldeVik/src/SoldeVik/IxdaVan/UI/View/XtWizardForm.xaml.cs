/*
 * Runs a Metro wizard window that hosts a tool view model. It counts closing, help and left-panel
 * toggles per tool, and it cancels closing while a Metro dialog is visible. When the left panel is
 * shown or hidden, it resizes the window by freezing contentGrid's width, changing the window
 * width, then rebinding contentGrid to its parent Grid. The window follows the static
 * ShowLeftPanelChanged event only between Loaded and Unloaded, and it reports the panel width
 * through WidthCorrection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.Utils.UI;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtWizardForm.xaml
    /// </summary>
    public partial class XtWizardForm : MetroWindow, IWindowCorrection
    {
        /// <summary>
        /// Created only once a view model with a tool name arrives and null until then, which is
        /// why closing uses a null-conditional call.
        /// </summary>
        WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        public XtWizardForm()
        {
            // WPF formats bound values as en-US by default; tying Language to the current culture
            // makes numbers and dates in bindings follow user settings.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();

            // With the left panel hidden in dialogs, the correction is the negative panel width,
            // for example -200 for a 200-wide panel.
            if (!XtUIManager.ShowLeftPanelInDialogs)
                WidthCorrection = -XtUIManager.DialogLeftPanelActualWidth;
            DataContextChanged += OnDataContextChanged;
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = e.NewValue as XtBaseToolVM;
            var toolName = vm?.ToolName;

            // A data context without a tool name leaves any earlier helper in place.
            if (string.IsNullOrEmpty(toolName))
                return;

            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, toolName, StatisticsPropertyType.DialogClosedByUser);
        }

        protected override async void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled while a Metro dialog is still shown in this window.
            if (!e.Cancel)
            {
                var dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);
                if (dialog != null && dialog.IsVisible)
                    e.Cancel = true;
            }

            // Reset to 0 when the panel is shown, otherwise to the positive panel width.
            WidthCorrection = XtUIManager.ShowLeftPanelInDialogs ? 0d : XtUIManager.DialogLeftPanelActualWidth;
            // The window leaves dialog registration only when the close will go ahead.
            if (!e.Cancel)
                DialogParticipation.SetRegister(this, null);

            base.OnClosing(e);
        }

        void MetroWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            XtBaseToolVM vm;

            // Ignores non-tool data contexts and tools with no pages; only the last page is told
            // to fit the window.
            if ((vm = e.NewValue as XtBaseToolVM) == null || vm.Pages.Count <= 0)
                return;

            vm.Pages.Last().FitToWindow = true;
        }

        #region Buttons Handling

        void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A close already handled elsewhere is neither counted nor repeated.
            if (e.Handled)
                return;

            _closedByUserStatisticsHelper?.WriteStatistics();
            SystemCommands.CloseWindow(this);
        }

        void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var vm = DataContext as XtBaseToolVM;

            var toolName = vm?.ToolName;

			// After counting, ShowHelp is reached through a direct cast, which throws
			// InvalidCastException if the data context does not implement IXtButtonListOptionalVM.
			if (toolName != null)
				global::IxdaVan.StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.HelpGeneral, 1);

            ((IXtButtonListOptionalVM) DataContext).ShowHelp();
        }

        void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void showLeftPanelButton_Click(object sender, RoutedEventArgs e)
        {
            var showLeftPanelButton = sender as ToggleButton;

            if (showLeftPanelButton == null)
                return;

            var vm = DataContext as XtBaseToolVM;

            var toolName = vm?.ToolName;
            if (toolName != null)
                global::IxdaVan.StatisticsRegistry.IncrementValue(toolName, StatisticsPropertyType.ShowHideLeftPanel, 1);

            // Only the checked case acts on wizardControl here; unchecking changes just the window
            // width below.
            if (showLeftPanelButton.IsChecked == true)
                wizardControl.ShowLeftPanel();

            var showLeftPanel = showLeftPanelButton.IsChecked == true;
            UpdateWidthAccordingWithShowLeftPanel(showLeftPanel);
        }

        void UpdateWidthAccordingWithShowLeftPanel(bool showLeftPanel)
        {
            // Pins the content to its current width so the window resize below does not stretch or
            // squeeze it.
            FreezeContentGridWidth();
            // Width before SetWizardMinSize; its difference from ActualWidth afterwards is how far
            // the minimum-size change has already widened the window.
            var actualWidth = ActualWidth;
            XtUIManager.SetWizardMinSize(this);
            // A maximized or minimized window keeps its size, and only the content bindings are
            // restored.
            if (WindowState != WindowState.Normal)
            {
                UnfreezeContentGridWidth(showLeftPanel);
                return;
            }

            var newWidth = double.NaN;
            if (!showLeftPanel)
                newWidth = ActualWidth - XtUIManager.DialogLeftPanelActualWidth;
            else
            {
                // Example with a 200-wide panel: 800 widened to 850 gives rightWidth 50, so
                // newWidth is 850 + 200 - 50 = 1000, which is 800 plus the panel. If the window
                // already grew by 200 or more, newWidth stays NaN and the width is left alone.
                var rightWidth = ActualWidth - actualWidth;
                if (rightWidth < XtUIManager.DialogLeftPanelActualWidth)
                    newWidth = ActualWidth + XtUIManager.DialogLeftPanelActualWidth - rightWidth;
            }

            if (!double.IsNaN(newWidth))
                XtUIManager.SetWindowWidth(this, newWidth);
            UnfreezeContentGridWidth(showLeftPanel);
        }

        void FreezeContentGridWidth()
        {
            // Both bindings to the parent Grid are removed so the content no longer follows the
            // window, and Width is fixed at the rendered value.
            BindingOperations.ClearBinding(contentGrid, MinWidthProperty);
            BindingOperations.ClearBinding(contentGrid, WidthProperty);
            contentGrid.Width = contentGrid.ActualWidth;
        }

        void UnfreezeContentGridWidth(bool showLeftPanel)
        {
            if (!showLeftPanel)
            {
                // With the panel hidden, the content's minimum width tracks the enclosing Grid's
                // width plus DialogLeftPanelWidth; with it shown, no minimum is kept.
                BindingOperations.SetBinding(contentGrid, MinWidthProperty, new Binding(ActualWidthProperty.Name)
                {
                    RelativeSource = new RelativeSource
                    {
                        Mode = RelativeSourceMode.FindAncestor,
                        AncestorType = typeof (Grid)
                    },
                    Mode = BindingMode.OneWay,
                    Converter = new MathOperationConverter
                    {
                        Operation = MathOperation.Addition
                    },
                    ConverterParameter = XtUIManager.DialogLeftPanelWidth
                });
            }
            else
            {
                BindingOperations.ClearBinding(contentGrid, MinWidthProperty);
            }

            // Width again follows the enclosing Grid, which undoes the freeze.
            BindingOperations.SetBinding(contentGrid, WidthProperty, new Binding(ActualWidthProperty.Name)
            {
                RelativeSource = new RelativeSource
                {
                    Mode = RelativeSourceMode.FindAncestor,
                    AncestorType = typeof(Grid)
                },
                Mode = BindingMode.OneWay
            });
        }

        void XtUIManager_ShowLeftPanelChanged(object sender, bool e)
        {
            // Keeps the toggle in step with a change made elsewhere, then resizes as a click
            // would, but counts no statistics.
            showLeftPanelButton.IsChecked = e;
            UpdateWidthAccordingWithShowLeftPanel(e);
        }

        void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed again on Unloaded, so the static event does not keep holding
            // the window after it is unloaded.
            XtUIManager.ShowLeftPanelChanged += XtUIManager_ShowLeftPanelChanged;
        }

        void MetroWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            XtUIManager.ShowLeftPanelChanged -= XtUIManager_ShowLeftPanelChanged;
        }

        void HideLeftPanelStoryboard_Completed(object sender, EventArgs e)
        {
            // When the animation ends, the panel matches the global setting, whichever way it
            // points.
            if (!XtUIManager.ShowLeftPanelInDialogs)
                wizardControl.HideLeftPanel();
            else
                wizardControl.ShowLeftPanel();
        }

        #endregion

        #region IWindowCorrection Members

        /// <summary>
        /// Set only by the constructor and OnClosing; read through IWindowCorrection.
        /// </summary>
        public double WidthCorrection { get; private set; }

        #endregion
    }
}
