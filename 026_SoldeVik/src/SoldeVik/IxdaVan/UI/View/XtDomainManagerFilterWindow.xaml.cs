/*
 * Code-behind for a filter editor dialog that lists filter view models in FiltersDataGrid and
 * records usage statistics under the domain manager tool's name. Opening the window counts a show.
 * OK validates every filter, closes the window and counts an apply. The close command closes
 * without validation. The add, select-all and delete button handlers only raise their counters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtDomainManagerFilterWindow
    {
        /// <summary>
        /// Tracks the closed-by-user statistic; the close command writes it and OK clears it.
        /// </summary>
        private WindowClosedByUserStatisticsHelper _closedByUserStatisticsHelper;

        public XtDomainManagerFilterWindow()
        {
            // Set before InitializeComponent so that XAML bindings format numbers and dates with
            // the user's current culture instead of the WPF default en-US.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            InitializeComponent();

            _closedByUserStatisticsHelper = new WindowClosedByUserStatisticsHelper(this, ToolName,
                StatisticsPropertyType.FilterEditorClosedByUser);

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterEditorShow, 1);
        }

        /// <summary>
        /// Read from the tool singleton on each access.
        /// </summary>
        string ToolName { get { return XtSingleton<XtDomainManagerTool>.Instance.Name; } }

        private void CloseWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            if (!ComponentDispatcher.IsThreadModal)
            {
                DialogResult = false;
            }

            _closedByUserStatisticsHelper.WriteStatistics();

            SystemCommands.CloseWindow(this);
        }

        private void CloseWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void NewCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = FiltersDataGrid != null && ((IEditableCollectionView)FiltersDataGrid.Items).CanAddNew;
            e.Handled = true;
        }

        private void NewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var editableItems = FiltersDataGrid != null ? (IEditableCollectionView)FiltersDataGrid.Items : null;
            if (editableItems != null && editableItems.CanAddNew)
            {
                // CommitNew right after AddNew adds the item as a finished row instead of leaving
                // it in a pending-edit state.
                var newItem = editableItems.AddNew();
                editableItems.CommitNew();

                // Scrolling and selection are queued on the dispatcher so they run after the grid
                // has produced a row for the new item.
                Dispatcher.BeginInvoke(new Action<DataGrid, object>((dataGrid, obj) =>
                    {
                        dataGrid.ScrollIntoView(obj);
                        dataGrid.SelectedItem = obj;
                    }), FiltersDataGrid, newItem);
            }

            e.Handled = true;
        }

        private async void OKButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // OfType skips entries that are not filter view models; a single invalid filter shows
            // a message and keeps the window open with nothing applied.
            if (FiltersDataGrid.Items.OfType<XtDomainFilterViewModel>().Any(x => !x.IsValid))
            {
                await
                    DialogManager.ShowMessageAsync(this, Properties.Resources.XtDomainManager_FilterEditor_Title,
                        Properties.Resources.XtDomainManager_FilterEditor_FilterErrors);
                return;
            }
            
            if (!ComponentDispatcher.IsThreadModal)
            {
                DialogResult = true;
            }

            // Cleared here, whereas the close command writes it.
            _closedByUserStatisticsHelper.ClearStatistics();

            SystemCommands.CloseWindow(this);

            // The apply count is raised only after validation has passed.
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterEditorApply, 1);
        }

        private void SelectAllItemsButton_Click(object sender, RoutedEventArgs e)
        {
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterEditorSelectAll, 1);
        }

        private void AddNewItemButton_Click(object sender, RoutedEventArgs e)
        {
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterEditorAdd, 1);
        }

        private void DeleteSelectedItemsButton_Click(object sender, RoutedEventArgs e)
        {
            StatisticsRegistry.IncrementValue(ToolName, StatisticsPropertyType.FilterEditorDelete, 1);
        }
    }
}
