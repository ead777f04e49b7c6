/*
 * Code-behind for a data source selector that ties a popup, a grid of data elements, a path text
 * box and a catalog button to a view model. The grid's DataContext carries the DataSourcesChanged
 * subscription: it moves to each new view model and is dropped on unload. Each change, and each
 * resize of the path box, makes the grid remeasure its second column. The catalog button passes
 * browsed paths back to the view model, and key presses in the path box are recorded as keyboard
 * changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

using ESRI.ArcGIS.Geodatabase;

using IxdaVan;

using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Statistics;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
  /// <summary>
  /// Interaction logic for XtDataSourceSelectorX.xaml
  /// </summary>
  public partial class XtDataSourceSelectorX : UserControl, IXtCustomControl
  {
    public XtDataSourceSelectorX()
    {
        // ReSharper disable once DoNotCallOverridableMethodsInConstructor
        InitializeComponent();
        // Unloading removes the DataSourcesChanged handler so the view model stops calling into a
        // control that has left the visual tree.
        Unloaded += XtDataSourceSelectorX_Unloaded;
    }

    private void MapContentPopupButton_PopupOpened(object sender, EventArgs e)
    {
        // Reads the grid's DataContext, not the control's; the view model is suspended only while
        // the popup is open.
        var typedSender = (dataElementsList.DataContext as XtDataSourceSelectorXVM);
        var model = typedSender;
        if (model != null)
        {
            model.IsSuspended = true;
        }
    }

    private void MapContentPopupButton_PopupClosed(object sender, EventArgs e)
    {
        var typedSender = (dataElementsList.DataContext as XtDataSourceSelectorXVM);
        var model = typedSender;
        if (model != null)
        {
            model.IsSuspended = false;
        }
    }

    public UIElement GetDefaultElement()
    {
        // Focus target: the grid when shown with at least one row; an empty or hidden grid gives
        // the path text box.
        return dataElementsList.IsVisible && dataElementsList.HasItems ? dataElementsList : (UIElement)newPathTextBox;
    }

    private void XtDataSourceSelectorX_Unloaded(object sender, RoutedEventArgs e)
    {
        if (dataElementsList == null)
            return;

        var viewModel = dataElementsList.DataContext as XtDataSourceSelectorXVM;
        if (viewModel != null)
        {
            viewModel.DataSourcesChanged -= DataSourceSelectorViewModel_DataSourcesChanged;
        }
    }

    private void catalogButton_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // A DataContext not implementing IDataSourceSelectorCatalog throws here; the catch below
        // logs and shows it.
        var viewModel = (IDataSourceSelectorCatalog)DataContext;

        var browser = new CatalogBrowser(Properties.Resources.OutputStorageControl_SaveButtonCaption,
                                         Properties.Resources.OutputStorageControl_SaveButtonCaption,
                                         viewModel.Filters, viewModel.Multiselect, true);

        IntPtr hwnd = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
        // Open mode browses existing items, otherwise a save path; paths are passed on only when
        // the dialog returns true, so cancelling changes nothing.
        if (viewModel.IsOpenMode)
        {
            if (browser.BrowseForItems(hwnd))
                viewModel.SetSelectedDataSources(browser.SelectedPaths);
        }
        else if (browser.BrowseForSavePath(hwnd))
            viewModel.SetSelectedDataSources(browser.SelectedPaths);

      }
      catch (Exception ex)
      {
        Logging.Logger.Error(ex);
        MessageBox.Show(ex.Message, @"", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    private void dataElementsList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Moving the handler from old to new keeps one subscription, to the current view model
        // only.
        var oldViewModel = e.OldValue as XtDataSourceSelectorXVM;
        if (oldViewModel != null)
        {
            oldViewModel.DataSourcesChanged -= DataSourceSelectorViewModel_DataSourcesChanged;
        }

        var newViewModel = e.NewValue as XtDataSourceSelectorXVM;
        if (newViewModel != null)
        {
            newViewModel.DataSourcesChanged += DataSourceSelectorViewModel_DataSourcesChanged;
        }
    }

    private void DataSourceSelectorViewModel_DataSourcesChanged(object sender, EventArgs e)
    {
        UpdateDataSourceColumn();
    }

    private void pathTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdateDataSourceColumn();
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Need to report any unexpected exception back to the user.")]
    [SuppressMessage("Microsoft.Usage", "CA2219:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Context is being provided.")]
    private void newPathTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Uses the control's own DataContext; the entry is written only when both the changed-by
        // property and the tool are set.
        var viewModel = this.DataContext as XtDataSourceSelectorXVM;
        var viewModel2 = viewModel;
        if (viewModel2 != null)
        {
            var changedByStatisticsProperty = viewModel2.ChangedByStatisticsProperty;
            var tool = viewModel2.Tool;
            if (changedByStatisticsProperty != null && tool != null)
            {
                StatisticsRegistry.SetValue(tool.Name, changedByStatisticsProperty.Value, DataSourceChangedByType.Keyboard);
            }
        }
    }

    private void UpdateDataSourceColumn()
    {
        var column = dataElementsList.Columns[1];
        // Pinning the column to its actual width and then setting Auto forces a new measurement,
        // which assigning Auto to an Auto column would not. Fewer than two columns throws.
        column.Width = new DataGridLength(column.ActualWidth);
        column.Width = DataGridLength.Auto;
    }
  }
}
