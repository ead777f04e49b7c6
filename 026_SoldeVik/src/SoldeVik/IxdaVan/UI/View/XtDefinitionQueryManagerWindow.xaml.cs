/*
 * Code-behind for a WPF MahApps Metro window that edits a set of queries through an
 * XtDefinitionQueryManagerVM, which exposes Initialize, Changes and Save. It holds a tree of
 * elements, a list of queries, a left panel that slides out of view and a tags panel on the right
 * that can be collapsed. Panel widths are saved and restored through IGuiSettings, and the minimum
 * and actual window width are recomputed whenever a panel is shown or hidden. The constructor and
 * LoadSettings set a width correction from the stored widths, and OnLoaded initializes the view
 * model and applies the initial panel state. Closing asks for confirmation while there are unsaved
 * changes, and opens, help requests, OK results and closes by the user are recorded as usage
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View.Screenshot;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using CoreResources = SoldeVik.IxdaVan.Core.Properties.Resources;
using UIResources = SoldeVik.IxdaVan.UI.Properties.Resources;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtDefinitionQueryManagerWindow : IWindowMinSize, IGuiSettings, IWindowCorrection
    {
        /// <summary>
        /// Base minimum width in unscaled units; GetMinWidth subtracts the left panel and tags
        /// panel allowances from it.
        /// </summary>
        public static readonly double WindowMinWidth = 900;
        public static readonly double LeftPanelMinWidth = 250;
        public static readonly double RightPanelMinWidth = 250;

        #region internal

        /// <summary>
        /// Set by CloseWindow(true) so that OnClosing skips the open-dialog check and the
        /// unsaved-changes prompt.
        /// </summary>
        private bool _forceClosing;
        
        /// <summary>
        /// Exposed as WidthCorrection; the constructor and LoadSettings make it negative when the
        /// left panel is hidden, and OnClosing sets it to the scaled left panel width or to 0.
        /// </summary>
        private double _widthCorrection;
        /// <summary>
        /// Tags panel width plus 6, kept while the panel is collapsed so the window can grow back
        /// by the same amount and SaveSettings can still report a width.
        /// </summary>
        private double _tagsPanelWidth;

        /// <summary>
        /// Created for each close-confirmation dialog, so that a second close attempt while that
        /// dialog is visible can cancel it.
        /// </summary>
        private CancellationTokenSource _dialogCancellationTokenSource;

        /// <summary>
        /// statistics
        /// </summary>
        private readonly WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        public XtDefinitionQueryManagerWindow()
        {
            // The current culture becomes the window language, so bindings format numbers and
            // dates with it rather than the WPF default.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            DataContextChanged += OnDataContextChanged;

            // Only when the left panel is hidden in dialogs does the saved left width become a
            // negative correction, e.g. a saved 300 at scale 1.25 gives -375.
            var settings = GuiSettingsManager.GetGuiSettings(ToolName);
            if (settings != null && !XtUIManager.ShowLeftPanelInDialogs)
            {
                object leftPanelWidth;
                if (settings.TryGetValue(GuiSettingsKeys.LeftPanelWidthKey, out leftPanelWidth) && leftPanelWidth != null)
                    _widthCorrection = -Convert.ToDouble(leftPanelWidth) * XtUIManager.CurrentUIScale;
            }

            //statistics
            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, ToolName, StatisticsPropertyType.DialogClosedByUser);
        }

        /// <summary>
        /// Key used for both the GUI settings lookup and every statistics entry of this window.
        /// </summary>
        private string ToolName => XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Changes made before loading are skipped because OnLoaded initializes the view model
            // itself; re-setting the same object does not initialize it twice.
            if (!IsLoaded || e.NewValue == e.OldValue)
                return;

            if (e.NewValue is XtDefinitionQueryManagerVM vm)
                vm.Initialize();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs here because it looks up a part inside the queries list template, which only
            // exists once the window is loaded.
            SetupScreenshotDescriptor();

            var vm = DataContext as XtDefinitionQueryManagerVM;
            if (vm != null)
                vm.Initialize();

            // Detached again in OnUnloaded so the global manager keeps no reference to a closed
            // window.
            XtUIManager.ShowLeftPanelChanged += XtUIManager_ShowLeftPanelChanged;
            // Passing false applies the panel state without resizing the window, since the stored
            // width correction already accounts for the panel.
            if (XtUIManager.ShowLeftPanelInDialogs)
                ShowLeftPanel(false);
            else
                HideLeftPanel(false);

            if (!vm.ShowTagsPanel)
            {
                // The splitter is collapsed together with the tags panel so no empty divider
                // remains.
                tagsPanel.Visibility = splitterBetweenCenterAndRightAreas.Visibility = Visibility.Collapsed;
            }

            //statistics
            var contentRenderedHandler = default(EventHandler);
            // The handler removes itself on first render, then defers stopping the open-time
            // measurement to ContextIdle priority so it runs after the dispatcher has finished
            // higher-priority work.
            contentRenderedHandler = new EventHandler(async delegate
            {
                ContentRendered -= contentRenderedHandler;
                await Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
                {
                    StatisticsRegistry.StopTracking(ToolName, StatisticsPropertyType.OpenTime);
                }));
            });
            ContentRendered += contentRenderedHandler;
            // Counted once for each load of the window.
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.Open, 1);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Loaded is detached too, so a later reload of the same window does not run the
            // initialization again.
            Loaded -= OnLoaded;
            Unloaded -= OnUnloaded;
            XtUIManager.ShowLeftPanelChanged -= XtUIManager_ShowLeftPanelChanged;
        }

        #region commands

        /// <summary>
        /// The close is recorded as a user close before the window closes; _forceClosing stays
        /// false, so OnClosing can still ask about unsaved changes.
        /// </summary>
        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            //statistics
            _closedByUserStatisticsHelper.WriteStatistics();

            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Help is forwarded only when the view model supports it, but the help counter is
        /// incremented in every case.
        /// </summary>
        private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var vm = DataContext as IXtButtonListOptionalVM;
            if (vm != null)
                vm.ShowHelp();

            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.HelpGeneral, 1);
        }

        private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is enabled only while the DataContext implements the help interface.
            e.CanExecute = DataContext is IXtButtonListOptionalVM;
        }

        #endregion

        #region commands: activeQuery

        /// <summary>
        /// The clicked button carries the target query in its CommandParameter; selection and
        /// scrolling are queued with BeginInvoke so they run after the current click has been
        /// processed.
        /// </summary>
        private void goToActiveQueryButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;

            var query = button.CommandParameter as XtDqmQueryVM;
            if (query == null)
                return;

            Dispatcher.BeginInvoke(new Action(delegate
                {
                    ListBoxItemHelper.SelectByObject(queriesList, query);
                    queriesList.AnimateScrollIntoObject(query);
                }), null);
        }

        #endregion

        #region commands: window

        /// <summary>
        /// With force set to true, OnClosing skips both the visible-dialog check and the save
        /// prompt.
        /// </summary>
        private void CloseWindow(bool force = false)
        {
            _forceClosing = force;
            SystemCommands.CloseWindow(this);
        }

        /// <summary>
        /// Saves only when Changes has entries, and counts ResultOK only in that case. Statistics
        /// are cleared so this close is not recorded as a close by the user, and the forced close
        /// skips the confirmation.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as XtDefinitionQueryManagerVM;
            if (vm != null && vm.Changes.Any())
            {
                vm.Save();

                //statistics
                StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.ResultOK, 1);
            }

            _closedByUserStatisticsHelper.ClearStatistics();

            CloseWindow(true);
        }
        #endregion

        #region toc

        /// <summary>
        /// A newly selected node is left alone when its element has a feature layer and no
        /// children. For any other node, the view model's selected element is set to the element of
        /// the node that lost the selection, or to null when there was none.
        /// </summary>
        private void toc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var toc = sender as TreeList;
            if (toc == null)
                return;

            var addedNode = e.AddedItems?.OfType<TreeNode>().FirstOrDefault();
            if (addedNode == null)
                return;

            var addedElement = addedNode.Tag as XtDqmTocElement;
            if (addedElement?.FeatureLayer != null && !addedNode.HasChildren)
                return;

            XtDqmTocElement removedElement = null;
            var removedNode = e.RemovedItems?.OfType<TreeNode>().FirstOrDefault();
            if (removedNode != null)
                removedElement = removedNode.Tag as XtDqmTocElement;
            var tocControlVM = toc.DataContext as XtDqmTocControlVM;
            if (tocControlVM != null)
                tocControlVM.SelectedElement = removedElement;
        }

        private void toc_NodeExpanded(object sender, TreeNode node)
        {
            var vm = DataContext as XtDefinitionQueryManagerVM;
            if (vm == null)
                return;

            // The view model receives null when the node is null or its Tag is not a
            // table-of-contents element.
            vm.OnElementExpanded(node?.Tag as XtDqmTocElement);
        }
        #endregion

        /// <summary>
        /// The width correction is recorded first, before any cancellation: 0 while the left panel
        /// is shown, otherwise the left panel width times the UI scale.
        /// </summary>
        protected override async void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            _widthCorrection = XtUIManager.ShowLeftPanelInDialogs ? 0 : leftPanel.ActualWidth * XtUIManager.CurrentUIScale;

            // Nothing else is checked when another handler already cancelled the close or when the
            // close was forced.
            if (!e.Cancel && !_forceClosing)
            {
                var dialog = await this.GetCurrentDialogAsync<BaseMetroDialog>();
                if (dialog != null && dialog.IsVisible)
                {
                    // this allows to close the window at the second attempt of closing
                    _dialogCancellationTokenSource?.Cancel();
                    e.Cancel = true;
                    return;
                }

                // With no view model, or with Changes empty or null, the close goes ahead without
                // a prompt.
                var vm = DataContext as XtDefinitionQueryManagerVM;
                if (vm == null)
                    return;

                var changes = vm.Changes;
                if (changes == null || !changes.Any())
                    return;

                // to be able to control CloseConfirmation dialog outside the ctrl;
                // in this case a dialog is shown manually
                e.Cancel = true;

                // Stored in the field so that a close attempt made while this dialog is open
                // reaches its token through the branch above.
                _dialogCancellationTokenSource = new CancellationTokenSource();

                // Yes saves and closes, No closes without saving, and the auxiliary Cancel button
                // keeps the window open.
                var settings = new MetroDialogSettings
                {
                    ColorScheme = MetroDialogColorScheme.Accented,
                    AffirmativeButtonText = CoreResources.Yes,
                    NegativeButtonText = CoreResources.No,
                    FirstAuxiliaryButtonText = CoreResources.Cancel,
                    DefaultButtonFocus = MessageDialogResult.Affirmative,
                    CancellationToken = _dialogCancellationTokenSource.Token
                };

                var dialogResult = await this.ShowMessageAsync(
                    UIResources.XtDefinitionQueryManager_Title,
                    UIResources.XtDefinitionQueryManager_CloseConfirmation,
                    MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);

                if (dialogResult == MessageDialogResult.Affirmative)
                {
                    vm.Save();
                    // The close is forced so OnClosing does not prompt a second time.
                    CloseWindow(true);
                }
                else if (dialogResult == MessageDialogResult.Negative)
                {
                    // A Negative result with a cancelled token is treated as the dialog being
                    // dismissed by a second close attempt, so the window stays open; an explicit
                    // No closes it without saving.
                    if (_dialogCancellationTokenSource.IsCancellationRequested)
                        e.Cancel = true;
                    else
                        CloseWindow(true);
                }
                else if(dialogResult == MessageDialogResult.FirstAuxiliary)
                    e.Cancel = true;
            }
        }

        #region UI

        private void SetupScreenshotDescriptor()
        {
            // The screenshot covers four parts stacked vertically; the last is the items presenter
            // looked up by name in the applied template of the queries list.
            var screenshotDescriptor = new XtElementScreenshotDescriptorsGroup(Orientation.Vertical);
            screenshotDescriptor.Elements.AddRange(new[]
                {
                    new XtElementScreenshotDescriptor(centerAreaToolbarWrapper),
                    new XtElementScreenshotDescriptor(selectionLayerFieldsValuesWarningWrapper),
                    new XtElementScreenshotDescriptor(createOptionsToolbarWrapper),
                    new XtElementScreenshotDescriptor((FrameworkElement) queriesList.Template.FindName("listBoxItemsPresenter", queriesList))
                } 
            );

            buttonListOptions.ScreenshotDescriptor = screenshotDescriptor;
        }

        private void queriesScroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // While an element holds mouse capture and its drop-down or popup is open, the wheel
            // event is left to that element.
            var capturedElement = e.MouseDevice.Captured as DependencyObject;
            if (capturedElement != null)
            {
                // an open drop-down processes the wheel itself
                var comboBox = capturedElement as ComboBox;
                if (comboBox != null && comboBox.IsDropDownOpen)
                    return;

                var autoCompleteBox = capturedElement as AutoCompleteBox;
                if (autoCompleteBox != null && autoCompleteBox.IsDropDownOpen)
                    return;

                var popup = capturedElement.TryFindParent<Popup>();
                if (popup != null && popup.IsOpen)
                    return;
            }

            // When the focused editor or popup button has its drop-down open, the wheel is
            // swallowed while the mouse is outside it so the list does not scroll beneath the open
            // drop-down; over the editor, the event passes through.
            var focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope((DependencyObject)e.OriginalSource)) as DependencyObject;
            if (focusedElement != null)
            {
                var focusedEditor = focusedElement.TryFindParent<AutoCompleteBox>();
                if (focusedEditor != null && focusedEditor.IsDropDownOpen)
                {
                    if (!focusedEditor.IsMouseOver)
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

            // Handling the event stops the default scrolling, and the raw Delta is applied
            // instead, e.g. a Delta of 120 moves the offset up by 120 units.
            e.Handled = true;

            var scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }

        #endregion

        #region IGuiSettings

        /// <summary>
        /// Uses Add, so the dictionary must not already contain these keys. While the tags panel is
        /// collapsed, the remembered width including the extra 6 is saved instead of the panel's
        /// actual width.
        /// </summary>
        public void SaveSettings(IDictionary<string, object> settings)
        {
            settings.Add(GuiSettingsKeys.LeftPanelWidthKey, leftPanel.ActualWidth);
            settings.Add(GuiSettingsKeys.RightPanelWidthKey, tagsPanel.Visibility != Visibility.Collapsed ? tagsPanel.ActualWidth : _tagsPanelWidth);
        }

        public void LoadSettings(IDictionary<string, object> settings)
        {
            var columnDefinitions = rootGrid.ColumnDefinitions;
            // Columns 0 and 4 of the root grid hold the left panel and the tags panel widths.
            SetColumnWidth(columnDefinitions[0], settings, GuiSettingsKeys.LeftPanelWidthKey);
            SetColumnWidth(columnDefinitions[4], settings, GuiSettingsKeys.RightPanelWidthKey);

            // The extra 6 matches what showHideTagsPanel_Click adds when it remembers the panel
            // width.
            _tagsPanelWidth = columnDefinitions[4].Width.Value + 6;
            if (!XtUIManager.ShowLeftPanelInDialogs)
            {
                // When the left panel is hidden, the window shrinks by column 4's width times the
                // UI scale, e.g. 250 at scale 1.2 reduces Width by 300.
                _widthCorrection = -columnDefinitions[4].Width.Value * XtUIManager.CurrentUIScale;
                Width += _widthCorrection;
            }
        }

        private static void SetColumnWidth(ColumnDefinition columnDefinition, IDictionary<string, object> settings, string widthKey)
        {
            object value;
            if (settings.TryGetValue(widthKey, out value) && value != null)
                columnDefinition.Width = new GridLength(Convert.ToDouble(value));
        }

        public double WidthCorrection => _widthCorrection;

        /// <summary>
        /// Shared by the constructor, SaveSettings and LoadSettings, so stored and read keys always
        /// match.
        /// </summary>
        private static class GuiSettingsKeys
        {
            public const string LeftPanelWidthKey = "LeftPanelWidth";
            public const string RightPanelWidthKey = "RightPanelWidth";
        }

        #endregion

        #region left panel

        /// <summary>
        /// Slides the root grid left by the panel width over 200 ms by animating X of its
        /// RenderTransform, which must therefore be a TranslateTransform. The panel is hidden only
        /// when the storyboard completes.
        /// </summary>
        private void HideLeftPanel(bool updateWindowWidth)
        {
            var animation = new DoubleAnimation
            {
                To = -leftPanel.ActualWidth,
                Duration = TimeSpan.FromMilliseconds(200),
            };
            var storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            storyboard.Completed += OnHideLeftPanelStoryboardCompleted;

            // Binds MinWidth to the parent Grid's ActualWidth plus the panel width, e.g. 700 + 250
            // = 950, so the shifted grid still fills the visible area.
            var minWidthBinding = new Binding(ActualWidthProperty.Name)
            {
                RelativeSource = new RelativeSource { Mode = RelativeSourceMode.FindAncestor, AncestorType = typeof(Grid), },
                Converter = new MathOperationConverter { Operation = MathOperation.Addition },
                // ReSharper disable once PossibleNullReferenceException
                ConverterParameter = leftPanel.ActualWidth,
                Mode = BindingMode.OneWay,
            };

            Storyboard.SetTargetProperty(storyboard, new PropertyPath($"({UIElement.RenderTransformProperty.Name}).({TranslateTransform.XProperty.Name})", UIElement.RenderTransformProperty, TranslateTransform.XProperty));
            Storyboard.SetTarget(storyboard, rootGrid);
            storyboard.Begin();

            BindingOperations.SetBinding(rootGrid, MinWidthProperty, minWidthBinding);

            if (updateWindowWidth)
                UpdateWidthAccordingWithShowLeftPanel(false);
        }

        /// <summary>
        /// The panel is made visible before the grid slides back to X = 0, and the minimum-width
        /// binding that hiding added is removed.
        /// </summary>
        private void ShowLeftPanel(bool updateWindowWidth)
        {
            leftPanel.Visibility = Visibility.Visible;
            var animation = new DoubleAnimation
            {
                To = 0,
                Duration = TimeSpan.FromMilliseconds(200),
            };
            var storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            rootGrid.MinWidth = 0;
            Storyboard.SetTargetProperty(storyboard, new PropertyPath($"({UIElement.RenderTransformProperty.Name}).({TranslateTransform.XProperty.Name})", UIElement.RenderTransformProperty, TranslateTransform.XProperty));
            Storyboard.SetTarget(storyboard, rootGrid);
            storyboard.Begin();

            BindingOperations.ClearBinding(rootGrid, MinWidthProperty);

            if (updateWindowWidth)
                UpdateWidthAccordingWithShowLeftPanel(true);
        }

        private void XtUIManager_ShowLeftPanelChanged(object sender, bool e)
        {
            // Keeps the toggle in line with the global setting, then adjusts the window width to
            // the new panel state.
            showHideLeftPanelButton.IsChecked = e;
            UpdateWidthAccordingWithShowLeftPanel(e);
        }

        /// <summary>
        /// Pins the grid width, reapplies the minimum size, then grows or shrinks the window by the
        /// scaled panel width. When showing the panel, only the part not already gained from the
        /// new minimum is added, e.g. panel 250 and a 100 gain give +150. Maximized or minimized
        /// windows are not resized.
        /// </summary>
        private void UpdateWidthAccordingWithShowLeftPanel(bool showLeftPanel)
        {
            FreezeRootGridWidth();
            // Captured before SetMinWidth so that any growth forced by the new minimum can be
            // measured afterwards.
            double oldWindowWith = ActualWidth;

            SetMinWidth();

            if (WindowState != WindowState.Normal)
            {
                UnfreezeRootGridWidth(showLeftPanel);
                return;
            }

            var panelWidth = leftPanel.ActualWidth * XtUIManager.CurrentUIScale;

            double windowWidth = double.NaN;
            if (showLeftPanel)
            {
                var rightAreaWidth = ActualWidth - oldWindowWith;
                if (rightAreaWidth < panelWidth)
                    windowWidth = ActualWidth + panelWidth - rightAreaWidth;
            }
            else
            {
                windowWidth = ActualWidth - panelWidth;
            }

            if (!double.IsNaN(windowWidth))
            {
                XtUIManager.SetWindowWidth(this, windowWidth);
            }

            UnfreezeRootGridWidth(showLeftPanel);
        }

        /// <summary>
        /// Removing the bindings and pinning Width to the current ActualWidth keeps the grid from
        /// reflowing while the window is resized.
        /// </summary>
        private void FreezeRootGridWidth()
        {
            BindingOperations.ClearBinding(rootGrid, MinWidthProperty);
            BindingOperations.ClearBinding(rootGrid, WidthProperty);
            rootGrid.Width = rootGrid.ActualWidth;
        }

        /// <summary>
        /// Rebinds Width to the parent Grid's ActualWidth; the MinWidth binding that keeps room for
        /// the slid-out panel is restored only when the panel is hidden.
        /// </summary>
        private void UnfreezeRootGridWidth(bool showLeftPanel)
        {
            if (showLeftPanel)
                BindingOperations.ClearBinding(rootGrid, MinWidthProperty);
            else
            {
                var minWidthBinding = new Binding(ActualWidthProperty.Name)
                {
                    RelativeSource = new RelativeSource { Mode = RelativeSourceMode.FindAncestor, AncestorType = typeof(Grid), },
                    // ReSharper disable once PossibleNullReferenceException
                    Converter = new MathOperationConverter { Operation = MathOperation.Addition },
                    ConverterParameter = leftPanel.ActualWidth,
                    Mode = BindingMode.OneWay,
                };
                BindingOperations.SetBinding(rootGrid, MinWidthProperty, minWidthBinding);
            }

            var binding = new Binding(ActualWidthProperty.Name)
            {
                RelativeSource = new RelativeSource { Mode = RelativeSourceMode.FindAncestor, AncestorType = typeof(Grid), },
                Mode = BindingMode.OneWay,
            };
            BindingOperations.SetBinding(rootGrid, WidthProperty, binding);
        }

        private void OnHideLeftPanelStoryboardCompleted(object sender, EventArgs e)
        {
            // If the setting was switched back to shown while the animation ran, the panel stays
            // visible.
            leftPanel.Visibility = XtUIManager.ShowLeftPanelInDialogs ? Visibility.Visible : Visibility.Hidden;
        }

        private void showHideLeftPanelButton_Click(object sender, RoutedEventArgs e)
        {
            var toggle = sender as ToggleButton;
            if (toggle == null)
                return;

            // A null IsChecked (indeterminate) counts as unchecked and hides the panel.
            if (toggle.IsChecked == true)
                ShowLeftPanel(true);
            else
                HideLeftPanel(true);
        }

        #endregion

        #region right panel

        /// <summary>
        /// Reapplies the minimum size first, and widthDelta is the growth that the new minimum
        /// forced. Collapsing remembers the width plus 6 and shrinks by it scaled, less that
        /// growth, e.g. 244 + 6 = 250 at scale 1 with no growth shrinks by 250; showing grows by
        /// the same amount.
        /// </summary>
        private void showHideTagsPanel_Click(object sender, RoutedEventArgs e)
        {
            var toggle = sender as ToggleButton;
            if (toggle == null)
                return;

            var oldWindowWith = ActualWidth;
            SetMinWidth();
            var widthDelta = ActualWidth - oldWindowWith;

            if (toggle.IsChecked == false)
            {
                _tagsPanelWidth = tagsPanel.ActualWidth + 6;

                Width -= _tagsPanelWidth * XtUIManager.CurrentUIScale - widthDelta;
                tagsPanel.Visibility = splitterBetweenCenterAndRightAreas.Visibility = Visibility.Collapsed;
            }
            else if (toggle.IsChecked == true)
            {
                tagsPanel.Visibility = splitterBetweenCenterAndRightAreas.Visibility = Visibility.Visible;
                Width += _tagsPanelWidth * XtUIManager.CurrentUIScale - widthDelta;
            }
        }
        #endregion

        #region sizing

        /// <summary>
        /// Applies the scaled minimum width and keeps the current MinHeight.
        /// </summary>
        private void SetMinWidth()
        {
            var minSize = GetMinWidth();
            var coef = XtUIManager.CurrentUIScale;
            XtUIManager.SetDialogMinSize(this, minSize * coef, MinHeight);
        }

        /// <summary>
        /// Returns 900, less 250 when the left panel is hidden, less 94 times the UI scale when the
        /// tool hides the tags panel, e.g. 900 - 250 - 94 = 556 at scale 1. Without a tool
        /// instance, the tags adjustment is skipped.
        /// </summary>
        public double GetMinWidth()
        {
            double minSize = WindowMinWidth;
            if (!XtUIManager.ShowLeftPanelInDialogs)
                minSize -= LeftPanelMinWidth;

            var tool = XtSingleton<XtDefinitionQueryManagerTool>.Instance;
            if (tool == null) return minSize;

            if (!tool.ShowTagsPanel)
                minSize -= 94 * XtUIManager.CurrentUIScale;

            return minSize;
        }
        #endregion

        #endregion
    }
}
